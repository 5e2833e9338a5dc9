/*
 * Holds one process-wide mutable switch, ApiErrorVerbose, that any code may read or set.
 */
namespace Elmerex.FlashProgrammer
{
    public static class GlobalSettings
    {
        public static bool ApiErrorVerbose;
    }
}
