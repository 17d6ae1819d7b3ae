using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SpinFire.Controls.Utilities
{
    /// <summary>File helpers for the save and export dialogs.</summary>
    public static class IOUtilities
    {
        const string LongPathPrefix = @"\\?\";
        const string LongUncPathPrefix = @"\\?\UNC\";

        /// <summary>The file name and folder a save dialog starts with for a path.</summary>
        public class InitialFileData
        {
            public string FileName { get; set; }

            public string Directory { get; set; }
        }

        /// <summary>
        /// Splits a path into the dialog's start values: its file name, and its folder when that
        /// folder exists (else no folder, so the dialog picks one).
        /// </summary>
        public static InitialFileData GetInitialValues(string filePath)
        {
            var data = new InitialFileData { FileName = string.Empty };
            if (string.IsNullOrWhiteSpace(filePath))
                return data;
            filePath = GetPathWithoutPrefix(filePath);
            data.FileName = Path.GetFileName(filePath);
            var directory = Path.GetDirectoryName(filePath);
            data.Directory = !string.IsNullOrEmpty(directory) && Directory.Exists(directory) ? directory : null;
            return data;
        }

        /// <summary>A new file path in the folder of that name under the user's temporary folder (the folder is created).</summary>
        public static string GetTemporaryFilePath(string folderName)
        {
            var folder = Path.Combine(Path.GetTempPath(), folderName ?? string.Empty);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Path.GetRandomFileName());
        }

        /// <summary>
        /// Runs the action on <paramref name="filePath"/>. With a target path the action writes the
        /// temporary file, which then replaces the target (only when <paramref name="overwrite"/>
        /// allows an existing target to be replaced); the temporary file is removed in any case.
        /// </summary>
        public static void DoActionWithFile(Action<string> action, string filePath, string targetPath = null, bool overwrite = false)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                action(filePath);
                return;
            }

            try
            {
                action(filePath);
                if (!File.Exists(filePath))
                    return;
                if (File.Exists(targetPath))
                {
                    if (!overwrite)
                        throw new IOException("The file '" + targetPath + "' already exists.");
                    File.Delete(targetPath);
                }

                File.Move(filePath, targetPath);
            }
            finally
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
        }

        /// <summary>The path without the \\?\ (or \\?\UNC\) long-path prefix.</summary>
        public static string GetPathWithoutPrefix(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            if (path.StartsWith(LongUncPathPrefix, StringComparison.Ordinal))
                return @"\\" + path.Substring(LongUncPathPrefix.Length);
            return path.StartsWith(LongPathPrefix, StringComparison.Ordinal) ? path.Substring(LongPathPrefix.Length) : path;
        }

        /// <summary>The path with short (8.3) names expanded; the path itself when it cannot be expanded.</summary>
        public static string GetLongPathName(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            try
            {
                var buffer = new StringBuilder(32767);
                int length = NativeGetLongPathName(path, buffer, buffer.Capacity);
                return length > 0 && length < buffer.Capacity ? buffer.ToString() : path;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return path;
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "GetLongPathNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int NativeGetLongPathName(string shortPath, StringBuilder longPath, int bufferLength);
    }
}
