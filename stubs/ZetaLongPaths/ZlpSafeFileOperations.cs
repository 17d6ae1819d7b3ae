// Stand-in for the ZetaLongPaths library (not served by a package registry): file operations that
// swallow errors instead of throwing.
using System;
using System.IO;

namespace ZetaLongPaths
{
    public static class ZlpSafeFileOperations
    {
        public static bool SafeDirectoryExists(string folderPath)
        {
            try { return !string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath); }
            catch (Exception) { return false; }
        }

        public static void SafeDeleteDirectory(string folderPath)
        {
            try
            {
                if (SafeDirectoryExists(folderPath))
                    Directory.Delete(folderPath, true);
            }
            catch (Exception) { }
        }
    }
}
