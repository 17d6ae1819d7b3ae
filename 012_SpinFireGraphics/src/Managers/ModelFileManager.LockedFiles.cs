using System;
using System.Collections.Generic;
using System.IO;

namespace SpinFire.Graphics.Managers
{
    public static partial class ModelFileManager
    {
        /// <summary>The open streams that keep .ACT3D files locked, by file path.</summary>
        private static readonly Dictionary<string, FileStream> LockedFiles = new Dictionary<string, FileStream>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Opens (or creates) the .ACT3D file for writing and keeps it open so no other program can write it;
        /// null with the reason when it is in use or cannot be opened.
        /// </summary>
        public static FileStream CreateLockedFileStreamForACT3DFiles(string filePath, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                var stream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                SetLockedFile(filePath, stream);
                return stream;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                errorMessage = ex.Message;
                return null;
            }
        }

        /// <summary>Records the stream that locks the file; null forgets the lock (the caller closes the stream).</summary>
        public static void SetLockedFile(string filePath, FileStream stream)
        {
            lock (LockedFiles)
            {
                if (stream == null)
                {
                    LockedFiles.Remove(filePath);
                }
                else
                {
                    LockedFiles[filePath] = stream;
                }
            }
        }
    }
}
