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

        /// <summary>True when the path is longer than the classic 260-character limit (its folder part than 248).</summary>
        public static bool IsLongPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            path = GetPathWithoutPrefix(path);
            var directory = Path.GetDirectoryName(path);
            return path.Length >= 260 || (directory != null && directory.Length >= 248);
        }

        /// <summary>The path with the \\?\ (or \\?\UNC\ for a share) long-path prefix; a prefixed path stays as it is.</summary>
        public static string GetPathWithPrefix(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
                return path;
            return path.StartsWith(@"\\", StringComparison.Ordinal) ? LongUncPathPrefix + path.Substring(2) : LongPathPrefix + path;
        }

        /// <summary>The path ending in the extension (added unless the path already ends in it, in any letter case).</summary>
        public static string AppendFileExtension(string filePath, string extension)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(extension) || filePath.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return filePath;
            return filePath + extension;
        }

        /// <summary>Splits a path into its folder and file name; false when the path is not a valid one.</summary>
        public static bool TryGetDirectoryAndFileName(string path, out string directory, out string fileName)
        {
            try
            {
                path = GetPathWithoutPrefix(path);
                directory = Path.GetDirectoryName(path);
                fileName = Path.GetFileName(path);
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is PathTooLongException)
            {
                directory = null;
                fileName = null;
                return false;
            }
        }

        /// <summary>Copies a (long-path) file into the folder under its own name and returns the copy's path.</summary>
        public static string CopyFileWithLongPathToTempFolder(string tempFolderPath, string filePath)
        {
            var targetPath = Path.Combine(tempFolderPath, Path.GetFileName(GetPathWithoutPrefix(filePath)));
            File.Copy(GetPathWithPrefix(filePath), targetPath, true);
            return targetPath;
        }

        /// <summary>Copies a folder with all its files and subfolders to a new path (created as needed); a file already there stops the copy with an IOException.</summary>
        public static void CopyFolder(string sourcePath, string targetPath)
        {
            Directory.CreateDirectory(targetPath);
            foreach (var file in Directory.GetFiles(sourcePath))
                File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)), false);
            foreach (var folder in Directory.GetDirectories(sourcePath))
                CopyFolder(folder, Path.Combine(targetPath, Path.GetFileName(folder)));
        }

        /// <summary>Shows the save dialog at the start values; the chosen path, or null when cancelled.</summary>
        public static string DisplaySaveFileDialog(InitialFileData initialValues)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = initialValues?.FileName ?? string.Empty,
                InitialDirectory = initialValues?.Directory ?? string.Empty,
                OverwritePrompt = true
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetLongPathNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int NativeGetLongPathName(string shortPath, StringBuilder longPath, int bufferLength);
    }
}
