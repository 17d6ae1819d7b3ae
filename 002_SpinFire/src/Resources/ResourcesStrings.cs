namespace SpinFire.Resources
{
    /// <summary>
    /// Names of the string resources the main window looks up in the language dictionaries;
    /// callers take them with nameof.
    /// </summary>
    public static class ResourcesStrings
    {
        public const string AllSupportedAssemblyFiles = nameof(AllSupportedAssemblyFiles);
        public const string AllSupportedFiles = nameof(AllSupportedFiles);
        public const string AskToCheckLicenseOnlineMessage = nameof(AskToCheckLicenseOnlineMessage);
        public const string ContactSaluesForLicenseFoundMessage = nameof(ContactSaluesForLicenseFoundMessage);
        public const string ErrorDuringLicenseRetrievalMessage = nameof(ErrorDuringLicenseRetrievalMessage);
        public const string LicenseExpiringMessage = nameof(LicenseExpiringMessage);
        public const string NewLicenseFoundMessage = nameof(NewLicenseFoundMessage);
        public const string NoNewLicenseFoundMessage = nameof(NoNewLicenseFoundMessage);
    }
}
