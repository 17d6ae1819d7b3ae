using System;
using System.IO;

namespace SpinFire.Common.Utilities
{
    public static partial class PathUtilities
    {
        /// <summary>
        /// A folder of the name in the computer's temporary folder; unique adds a new GUID to the
        /// name, so that two callers never share the folder. The folder is not created.
        /// </summary>
        public static string GetComputerTemporaryDirectory(string folderName, bool unique)
        {
            return Path.Combine(Path.GetTempPath(), unique ? $"{folderName}-{Guid.NewGuid():N}" : folderName);
        }
    }
}
