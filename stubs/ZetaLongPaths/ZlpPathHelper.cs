// Stand-in for the ZetaLongPaths library (not served by a package registry): path helpers that do
// their work with System.IO.Path.
using System;
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    public static class ZlpPathHelper
    {
        public static string Combine(params string[] paths) =>
            Path.Combine(paths.Where(p => !string.IsNullOrEmpty(p)).ToArray());

        public static string GetFileNameFromFilePath(string filePath) => Path.GetFileName(filePath);

        public static string GetFileNameWithoutExtension(string filePath) => Path.GetFileNameWithoutExtension(filePath);

        public static string GetDirectoryPathNameFromFilePath(string filePath) => Path.GetDirectoryName(filePath);

        /// <summary>The extension with its leading dot, or an empty string.</summary>
        public static string GetExtension(string filePath) => Path.GetExtension(filePath) ?? string.Empty;

        public static string ChangeExtension(string filePath, string extension) => Path.ChangeExtension(filePath, extension);

        public static string GetFullPath(string path) => Path.GetFullPath(path);

        public static bool IsAbsolutePath(string path) => !string.IsNullOrEmpty(path) && Path.IsPathRooted(path);

        /// <summary>Resolves a relative path against a base folder.</summary>
        public static string GetAbsolutePath(string path, string basePath) =>
            IsAbsolutePath(path) ? Path.GetFullPath(path) : Path.GetFullPath(Path.Combine(basePath, path));

        public static bool AreSameFolders(string folderPath1, string folderPath2)
        {
            if (string.IsNullOrEmpty(folderPath1) || string.IsNullOrEmpty(folderPath2))
                return string.IsNullOrEmpty(folderPath1) && string.IsNullOrEmpty(folderPath2);
            var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            return string.Equals(Path.GetFullPath(folderPath1).TrimEnd(separators),
                Path.GetFullPath(folderPath2).TrimEnd(separators), StringComparison.OrdinalIgnoreCase);
        }
    }
}
