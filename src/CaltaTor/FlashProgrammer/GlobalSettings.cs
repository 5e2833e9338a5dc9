/*
 * Process-wide mutable settings. Debug logging is on once LogLevel reaches 10, so the default of 5
 * leaves it off.
 */
namespace CaltaTor.FlashProgrammer
{
    public static class GlobalSettings
    {
        public static int LogLevel { get; set; } = 5;
        public static bool IsEnableDebugLog => LogLevel >= 10;
        public static bool ApiErrorVerbose { get; set; } = false;
        public static bool IsInternalMode { get; set; } = false;
    }
}
