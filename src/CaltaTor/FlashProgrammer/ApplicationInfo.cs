/*
 * Exposes the running application's base directory from AppContext.
 */
namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// アプリケーション情報操作クラス
    /// </summary>
    public static class ApplicationInfo
    {
        public static string ApplicationDirectory => AppContext.BaseDirectory;
    }
}
