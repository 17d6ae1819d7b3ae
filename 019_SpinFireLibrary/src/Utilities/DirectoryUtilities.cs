using System.IO;

namespace SpinFire.Library.Utilities
{
    public static class DirectoryUtilities
    {
        public static bool IsDrive (string path)
        {
            //Fetch all drives (C: D: etc.)
            string[] drives = Directory.GetLogicalDrives();
            bool isDrive = false;
            foreach (string driveLetter in drives)
            {
                // A substring test, so "C:" and "C:\" both count as drives, and an empty path
                // matches every drive.
                if (driveLetter.Contains(path))
                    isDrive = true;
            }
            return isDrive;
        } 

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public static void Delete(string path)
        {
            ZetaLongPaths.ZlpIOHelper.DeleteDirectory(path, true);
        }

        /// <summary>
        /// Creates a new folder of a unique name, starting with the prefix, in the temporary
        /// folder and returns its path.
        /// </summary>
        public static string CreateUniqueDirectoryOnTemp(string prefix)
        {
            string path = Path.Combine(Path.GetTempPath(), prefix + "_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
