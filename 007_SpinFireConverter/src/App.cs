using SpinFire.License;

namespace SpinFire.Converter
{
    /// <summary>
    /// What the converter process holds of the licence. It reads no licence file of its own, so
    /// the licence check before each import refuses unless this process's licence is valid.
    /// </summary>
    internal static class App
    {
        public static LicenseHelper LicenseInfo => LicenseHelper.Instance;
    }
}
