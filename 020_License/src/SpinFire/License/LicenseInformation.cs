namespace SpinFire.License
{
    /// <summary>
    /// One licence a floating-licence server serves, as GetServerStatus lists them.
    /// </summary>
    public sealed class LicenseInformation
    {
    }
}
