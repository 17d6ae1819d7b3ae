using SpinFire.License;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// The licence level and mode as the telemetry reports them, read from the licence front end
    /// (SpinFire.License). It only reads the state; it grants nothing.
    /// </summary>
    public static class LicenseVersionTracker
    {
        public static bool IsEvaluation => LicenseState.IsInEvaluation;

        public static LicenseVersionInformation.ProgramModeConstants GetLicenseLevel()
        {
            return LicenseManager.IsLicensed() ? LicenseVersionInformation.ProgramModeConstants.Licensed : LicenseVersionInformation.ProgramModeConstants.Reader;
        }

        public static LicenseVersionInformation.ProgramModeConstants GetProgramMode()
        {
            return IsEvaluation ? LicenseVersionInformation.ProgramModeConstants.Trial : GetLicenseLevel();
        }
    }

    public static class LicenseVersionInformation
    {
        public enum ProgramModeConstants
        {
            Reader,
            Trial,
            Licensed
        }
    }
}
