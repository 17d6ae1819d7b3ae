using System.IO;

namespace SpinFire.Common.Utilities
{
    public static partial class DirectoryUtilities
    {
        /// <summary>
        /// The folder path ending with one directory separator, so that "C:\a" and "C:\a\" compare as the same folder.
        /// </summary>
        public static string GetPathEndingWithSeparatorChar(string path) =>
            string.IsNullOrEmpty(path) || path.EndsWith(Path.DirectorySeparatorChar.ToString()) || path.EndsWith(Path.AltDirectorySeparatorChar.ToString())
                ? path
                : path + Path.DirectorySeparatorChar;
    }
}
