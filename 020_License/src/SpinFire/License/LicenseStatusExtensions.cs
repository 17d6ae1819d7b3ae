namespace SpinFire.License
{
    public static class LicenseStatusExtensions
    {
        public static bool ProxyAuthenticationRequired(this LicenseStatus status)
        {
            return status == LicenseStatus.ProxyAuthenticationRequired;
        }
    }
}
