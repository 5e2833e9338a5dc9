/*
 * Holds fixed device tables: the selectable serial baud rates for two device families and a
 * constant 32-byte block named for SVR off.
 */
namespace Elmerex.FlashProgrammer
{
    public static class DeviceData
    {
        public static readonly int[] BaudrateRL78LP = { 115200 };
        public static readonly int[] BaudrateRL78 =
        {
            115200,
            250000,
            500000,
            1000000
        };

        /// <summary>
        /// These bytes are used exactly as listed.
        /// </summary>
        public static readonly byte[] SvrOffData =
        {
            0x60, 0x88, 0xFF, 0x00,
            0x00, 0x00, 0x00, 0xCC,
            0xC0, 0x00, 0xC0, 0x00,
            0xFF, 0xFF, 0xC0, 0x00,
            0xFF, 0xFF, 0xFF, 0xFF,
            0xFF, 0xFF, 0xFF, 0xFF,
            0xFF, 0xFF, 0xFF, 0xFF,
            0xFF, 0xFF, 0xFF, 0xFF
        };
    }
}
