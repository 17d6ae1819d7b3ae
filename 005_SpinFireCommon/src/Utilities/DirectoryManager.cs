using System;
using System.IO;
using ZetaLongPaths;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Working folders of the program under the user's temporary folder.
    /// </summary>
    public static class DirectoryManager
    {
        private static readonly string TemporaryRootPath = ZlpPathHelper.Combine(Path.GetTempPath(), "SpinFire");

        /// <summary>
        /// The working folder of the name, created when missing; with unique set a new folder of
        /// its own (the name followed by a unique suffix) is made.
        /// </summary>
        public static string CreateDirectory(string name, bool unique)
        {
            string path = ZlpPathHelper.Combine(TemporaryRootPath, unique ? name + "_" + Guid.NewGuid().ToString("N") : name);
            ZlpIOHelper.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A new folder path of the name that no other call returns; the folder is created when
        /// create is set.
        /// </summary>
        public static string GetUniqueTemporaryDirectory(string name, bool create)
        {
            string path = ZlpPathHelper.Combine(TemporaryRootPath, name + "_" + Guid.NewGuid().ToString("N"));
            if (create)
            {
                ZlpIOHelper.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Whether a file can be written in the folder: a probe file is created and removed.
        /// </summary>
        public static bool CanWriteToFolder(this string folderPath)
        {
            try
            {
                string probePath = Path.Combine(folderPath, Guid.NewGuid().ToString("N") + ".tmp");
                using (File.Create(probePath, 1, FileOptions.DeleteOnClose))
                {
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
