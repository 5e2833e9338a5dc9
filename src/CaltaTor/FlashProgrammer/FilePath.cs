/*
 * Path helpers that swallow exceptions: GetFullPath falls back to the input unchanged,
 * CreateFileDirectory does nothing on failure, and relative paths are resolved against the
 * application directory.
 */
using System.IO;

namespace CaltaTor.FlashProgrammer
{
    public static class FilePath
    {
        public static string GetFullPath(string path)
        {
            try
            {
                return Path.GetFullPath(path);
            }
            catch
            {
            }
            return path;
        }

        public static string GetApplicationFilePath(string path) =>
                    Path.IsPathRooted(path) ? path : Path.Combine(ApplicationInfo.ApplicationDirectory, path);

        public static void CreateFileDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            catch
            {
            }
        }
    }
}
