/*
 * Fixed baud rate candidate lists for two device groups.
 */
namespace CaltaTor.FlashProgrammer
{
    public static class DeviceData
    {
        public static readonly int[] BaudrateRL78LP = [115200];
        public static readonly int[] BaudrateRL78 = [115200, 250000, 500000, 1000000];
    }
}
