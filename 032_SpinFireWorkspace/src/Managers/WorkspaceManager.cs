using System.IO;
using SpinFire.License;

namespace SpinFire.Workspace.Managers
{
    /// <summary>
    /// The workspace's view of the licence, read through the licence front end.
    /// </summary>
    public static class WorkspaceManager
    {
        /// <summary>
        /// The licence file: license.al in the shared program data folder.
        /// </summary>
        public static string LicenseFilePath => Path.Combine(StoragePaths.CommonDataDirectory, "license.al");

        /// <summary>
        /// Whether the program holds a valid licence.
        /// </summary>
        public static bool IsReaderLicenseValid()
        {
            return LicenseManager.IsLicensed();
        }

        /// <summary>
        /// Reads the licence file, as each process does once at its start (not in reader mode),
        /// and gives the licence status as the licence front end reads it; ValidGood only for a
        /// valid licence. The licence is read locally, so it is never offline.
        /// </summary>
        public static LicenseStatus IsReaderLicenseValid(bool showMessages, bool readerMode, out bool isOffline)
        {
            isOffline = false;
            if (!readerMode)
            {
                LicenseManager.ReadLicense(LicenseFilePath, out _);
            }

            return LicenseHelper.Instance.LicenseStatus;
        }
    }
}
