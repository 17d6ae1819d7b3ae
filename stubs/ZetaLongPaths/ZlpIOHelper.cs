// Stand-in for the ZetaLongPaths library (not served by a package registry): file and folder
// operations that do their work with System.IO.
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32.SafeHandles;

namespace ZetaLongPaths
{
    public static class ZlpIOHelper
    {
        /// <summary>The classic MAX_PATH limit that the long-path operations get around.</summary>
        private const int MaxPath = 260;

        public static bool IsPathLong(string path) => path != null && path.Length >= MaxPath;

        public static bool FileExists(string filePath) => File.Exists(filePath);

        public static bool DirectoryExists(string folderPath) => Directory.Exists(folderPath);

        public static void CreateDirectory(string folderPath) => Directory.CreateDirectory(folderPath);

        public static void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }

        public static void DeleteDirectory(string folderPath, bool recursive)
        {
            if (Directory.Exists(folderPath))
                Directory.Delete(folderPath, recursive);
        }

        public static void CopyFile(string sourceFilePath, string destinationFilePath, bool overwriteExisting) =>
            File.Copy(sourceFilePath, destinationFilePath, overwriteExisting);

        public static void MoveFile(string sourceFilePath, string destinationFilePath) =>
            File.Move(sourceFilePath, destinationFilePath);

        public static long GetFileLength(string filePath) => new FileInfo(filePath).Length;

        public static string ReadAllText(string filePath) => File.ReadAllText(filePath);

        public static void WriteAllText(string filePath, string contents) => File.WriteAllText(filePath, contents);

        public static byte[] ReadAllBytes(string filePath) => File.ReadAllBytes(filePath);

        public static void WriteAllBytes(string filePath, byte[] contents) => File.WriteAllBytes(filePath, contents);

        public static DateTime GetFileCreationTime(string filePath) => File.GetCreationTime(filePath);

        public static DateTime GetFileLastAccessTime(string filePath) => File.GetLastAccessTime(filePath);

        public static DateTime GetFileLastWriteTime(string filePath) => File.GetLastWriteTime(filePath);

        public static ZlpFileInfo[] GetFiles(string folderPath, string pattern) =>
            Directory.GetFiles(folderPath, pattern).Select(f => new ZlpFileInfo(f)).ToArray();

        /// <summary>Opens the file and hands out its handle; the caller wraps it in a FileStream.</summary>
        public static SafeFileHandle CreateFileHandle(string filePath, Native.CreationDisposition creationDisposition,
            Native.FileAccess fileAccess, Native.FileShare fileShare)
        {
            var mode = creationDisposition switch
            {
                Native.CreationDisposition.CreateNew => FileMode.CreateNew,
                Native.CreationDisposition.CreateAlways => FileMode.Create,
                Native.CreationDisposition.OpenAlways => FileMode.OpenOrCreate,
                Native.CreationDisposition.TruncateExisting => FileMode.Truncate,
                _ => FileMode.Open
            };
            var access = (fileAccess & Native.FileAccess.GenericRead) != 0
                ? ((fileAccess & Native.FileAccess.GenericWrite) != 0 ? FileAccess.ReadWrite : FileAccess.Read)
                : FileAccess.Write;
            var stream = new FileStream(filePath, mode, access, (FileShare)(int)fileShare);
            // The handle outlives this stream: its finalizer must not close it.
            GC.SuppressFinalize(stream);
            return stream.SafeFileHandle;
        }
    }
}
