using SpinFire.License;

namespace SpinFire.Workspace.Managers
{
    /// <summary>
    /// The workspace's view of the licence, read through the licence front end.
    /// </summary>
    public static class WorkspaceManager
    {
        /// <summary>
        /// Whether the program holds a valid licence.
        /// </summary>
        public static bool IsReaderLicenseValid()
        {
            return LicenseManager.IsLicensed();
        }

        /// <summary>
        /// The licence status as the licence front end reads it; ValidGood only for a valid
        /// licence. The licence is read locally, so it is never offline.
        /// </summary>
        public static LicenseStatus IsReaderLicenseValid(bool showMessages, bool readerMode, out bool isOffline)
        {
            isOffline = false;
            return LicenseHelper.Instance.LicenseStatus;
        }
    }
}
