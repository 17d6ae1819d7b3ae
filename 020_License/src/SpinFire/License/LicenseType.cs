using System.Linq;

namespace SpinFire.License
{
    /// <summary>
    /// Represents the available license types.
    /// </summary>
    public enum LicenseType : int
    {
        /// <summary>
        /// No license is available.
        /// </summary>
        NoLicense = 0,

        /// <summary>
        /// Reader-only mode.
        /// </summary>
        ReaderMode = 1,

        /// <summary>
        /// Node-locked license tied to a specific machine.
        /// </summary>
        NodeLocked = 2,

        /// <summary>
        /// Floating license that can be checked out from a license server.
        /// </summary>
        Floating = 3,

        /// <summary>
        /// Site license.
        /// </summary>
        Site = 4,

        /// <summary>
        /// Guest use without a licence of one's own.
        /// </summary>
        Guest = 5,

        /// <summary>
        /// Time-limited demo licence.
        /// </summary>
        Demo = 6,

        /// <summary>
        /// Subscription licence.
        /// </summary>
        Subscription = 7,

        // Names the callers across the program use for the types above.
        None = NoLicense,
        Nodelocked = NodeLocked,
        SiteLicense = Site,
        NationalLab = Site,
    }
}
