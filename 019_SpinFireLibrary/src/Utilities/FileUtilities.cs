/*
 * Wraps Win32 and long-path file operations: looking up the shell's type name, reading a file's
 * size, opening its properties sheet and cleaning a string into a file name. For paths too long
 * for the shell, GetFileType copies the first 128 bytes of the file into a temporary folder under
 * the same file name, asks the shell about that copy and then deletes the folder. GetFileLength
 * instead queries the long path directly with FindFirstFile.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using SpinFire.Controls.PInvoke;
using SpinFire.Controls.Utilities;
using ZetaLongPaths;
using Native = ZetaLongPaths.Native;
using SpinFire.Common.Utilities;

namespace SpinFire.Library.Utilities
{
    public static class FileUtilities
    {
        /// <summary>
        /// Name passed to RegistryUtilities to get the folder used for temporary copies of
        /// long-path files.
        /// </summary>
        private const string _libraryLargeFileTmpDirRegistryKey = "LibraryLongFiles";
        private const uint SHGFI_TYPENAME = 0x400;

        public static string GetFileType(string filePath)
        {
            string fileType = null;

            // Any failure, including an exception from the shell call or a failed copy, leaves the
            // result null.
            PerformWithTempFileIfLongPath(tmpFilePath =>
            {
                try
                {
                    var shFileInfo = new NativeMethods.SHFILEINFO();
                    if (IntPtr.Zero != NativeMethods.SHGetFileInfo(tmpFilePath,
                            0,
                            ref shFileInfo,
                            (uint)Marshal.SizeOf(shFileInfo),
                            SHGFI_TYPENAME))
                    {
                        fileType = shFileInfo.szTypeName;
                    }
                }
                catch (Exception) { }
            }, RegistryUtilities.GetOrCreateSoftwareDefinedSubKey(_libraryLargeFileTmpDirRegistryKey, true), filePath);

            return fileType;
        }

        [SecurityCritical]
        public static long GetFileLength(string filePath)
        {
            if (!IOUtilities.IsLongPath(filePath))
            {
                return new FileInfo(filePath).Length;
            }

            filePath = IOUtilities.GetPathWithPrefix(filePath);
            // Trailing backslashes are removed before the search. A handle of INVALID_HANDLE_VALUE
            // means nothing was found, and the length is reported as 0.
            var hFind = NativeMethods.FindFirstFile(filePath.TrimEnd('\\'), out NativeMethods.WIN32_FIND_DATA fd);
            // Read right after the call, before anything else can change the thread's last error.
            var hr = Marshal.GetLastWin32Error();
            if (hFind == NativeMethods.INVALID_HANDLE_VALUE)
                return 0L;

            try
            {
                if (hFind.ToInt64() == 2)
                    return 0L;

                // The wrapper does not own the handle; FindClose in the finally block is what
                // releases it.
                using (var h = new SafeFileHandle(hFind, false))
                {
                    if (h.IsInvalid)
                        switch (hr)
                        {
                            case 0:
                            case 2:
                            case 3:
                            case 21:
                                return 0L;
                            default:
                                return hr;
                        }
                    // Looks like a BUG in CLR. 
                    // Neither 'fd.nFileSizeLow >= 0' nor 'fd.nFileSizeLow >= 0x80000000' work..
                    long fileSize = fd.nFileSizeLow;
                    // Rebuilds the 64-bit size as high × 4294967296 + low, adding 4294967296 when
                    // the low half reads negative. For example, high 1 and low 16 give 4294967312,
                    // and high 0 with low -1 gives 4294967295.
                    return fileSize < 0 && (long)(ulong)fd.nFileSizeHigh > 0 ? fileSize + 4294967296L + fd.nFileSizeHigh * 4294967296L : ((long)(ulong)fd.nFileSizeHigh > 0 ? fileSize + fd.nFileSizeHigh * 4294967296L : (fileSize < 0 ? fileSize + 4294967296L : fileSize));
                }
            }
            finally
            {
                NativeMethods.FindClose(hFind);
            }
        }

        private static void PerformWithTempFileIfLongPath(Action<string> action, string tmpDirPath, string filePath)
        {
            string guid = null;

            // Short paths run the action on the original file with no copy.
            if (ZlpIOHelper.IsPathLong(filePath))
            {
                try
                {
                    // Holds the temporary folder path. The finally block deletes that whole folder
                    // with everything in it, even when the copy or the action fails.
                    guid = tmpDirPath;

                    if (!ZlpSafeFileOperations.SafeDirectoryExists(guid))
                    {
                        ZlpIOHelper.CreateDirectory(guid);
                    }

                    var tmpFilePath = ZlpPathHelper.Combine(guid, ZlpPathHelper.GetFileNameFromFilePath(filePath));
                    // The action runs only if the stub copy was written.
                    if (CopyLongPathForResourceNames(filePath, tmpFilePath))
                    {
                        action(tmpFilePath);
                    }
                }
                finally
                {
                    if (guid != null)
                    {
                        ZlpSafeFileOperations.SafeDeleteDirectory(guid);
                    }
                }
            }
            else
            {
                action(filePath);
            }
        }

        /// <summary>
        /// Returns true only when at least one byte was read and the copy written; any exception
        /// gives false. The copy is always 128 bytes, so a shorter source is padded with zero
        /// bytes.
        /// </summary>
        private static bool CopyLongPathForResourceNames(string sourceFilePath, string destFilePath)
        {
            SafeFileHandle sourceFileHandle = null;
            SafeFileHandle destFileHandle = null;
            try
            {
                // Access the first 128 bytes of the existing file (required by the "load" method for resource files)
                byte[] imageBytes = new byte[128];

                sourceFileHandle = ZlpIOHelper.CreateFileHandle(sourceFilePath,
                                                                    Native.CreationDisposition.OpenExisting,
                                                                    Native.FileAccess.GenericRead,
                                                                    Native.FileShare.Read);

                int numBytesRead;
                using (var file = new FileStream(sourceFileHandle, FileAccess.Read))
                {
                    numBytesRead = file.Read(imageBytes, 0, 128);
                }


                // Create a new file and copy old bytes to have the requested file 'path'
                if (numBytesRead > 0)
                {
                    destFileHandle = ZlpIOHelper.CreateFileHandle(destFilePath,
                                                                        Native.CreationDisposition.CreateAlways,
                                                                        Native.FileAccess.GenericWrite,
                                                                        Native.FileShare.Read);

                    using (var file = new FileStream(destFileHandle, FileAccess.Write))
                    {
                        file.Write(imageBytes, 0, 128);
                    }
                    return true;
                }
            }
            catch (Exception) { }
            finally
            {
                sourceFileHandle?.Dispose();
                destFileHandle?.Dispose();
            }

            return false;
        }

        /// <summary>
        /// Opens the Windows properties sheet of a file or folder (shell32's SHObjectProperties).
        /// </summary>
        public static bool ShowProperties(string path)
        {
            // Passes a null page name and returns the shell call's result.
            return NativeMethods.SHObjectProperties(IntPtr.Zero, NativeMethods.SHOP_FILEPATH, path, null);
        }

        public static string SanitizeFilePath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return string.Empty;
            }

            // Splitting on invalid file name characters plus ';' drops them, separators included,
            // so C:\parts\a;b.stp. becomes Cpartsab.stp once the trailing dots are trimmed.
            var filePathParts = filePath.Split(Path.GetInvalidFileNameChars().Concat(new[] { ';' }).ToArray(), StringSplitOptions.RemoveEmptyEntries);

            return string.Join(string.Empty, filePathParts).TrimEnd('.');
        }
    }
}
