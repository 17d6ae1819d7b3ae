using System;
using ZetaLongPaths;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// File helpers of the settings files (long paths allowed).
    /// </summary>
    public static class FileUtilities
    {
        /// <summary>
        /// The file's last write time, or null when it does not exist or cannot be read.
        /// </summary>
        public static DateTime? GetLastWriteTime(string path)
        {
            try
            {
                return ZlpIOHelper.FileExists(path) ? new ZlpFileInfo(path).LastWriteTime : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Folder helpers of the settings and temporary folders (long paths allowed).
    /// </summary>
    public static partial class DirectoryUtilities
    {
        public static bool Exists(string path)
        {
            return !string.IsNullOrEmpty(path) && ZlpIOHelper.DirectoryExists(path);
        }

        /// <summary>
        /// Deletes the folder with everything in it; a null, empty or missing path does nothing.
        /// </summary>
        public static void Delete(string path)
        {
            if (Exists(path))
            {
                ZlpIOHelper.DeleteDirectory(path, true);
            }
        }

        /// <summary>
        /// Makes a folder under the user's temporary folder, named after the given purpose; when unique, a new
        /// folder under it for this caller alone. Returns its path.
        /// </summary>
        public static string CreateTempDirectory(string name, bool unique)
        {
            var path = ZlpPathHelper.Combine(System.IO.Path.GetTempPath(), name);
            if (unique)
            {
                path = ZlpPathHelper.Combine(path, Guid.NewGuid().ToString("N"));
            }

            ZlpIOHelper.CreateDirectory(path);
            return path;
        }
    }
}
