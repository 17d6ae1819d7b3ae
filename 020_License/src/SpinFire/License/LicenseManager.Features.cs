namespace SpinFire.License
{
    public static partial class LicenseManager
    {
        /// <summary>
        /// Names of the licensed features, as IsLicensed(feature) takes them.
        /// </summary>
        public static class LicenseFeatures
        {
            public const string ConversionModule = "ConversionModule";

            public const string PellenixAuthoring = "PellenixAuthoring";
        }

        /// <summary>
        /// Whether the licence lets the program write its own 3D files (and the formats the
        /// conversion gates with them).
        /// </summary>
        public static bool PellenixAuthoringPermitted => IsLicensed(LicenseFeatures.PellenixAuthoring);
    }
}
