using SpinFire.License;

namespace SpinFire.Converter
{
    /// <summary>
    /// What the converter process holds of the licence: the licence file read at its start
    /// (Converter.Main); the licence check before each import refuses unless it is valid.
    /// </summary>
    internal static class App
    {
        public static LicenseHelper LicenseInfo => LicenseHelper.Instance;
    }
}
