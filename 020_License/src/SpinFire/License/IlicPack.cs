namespace SpinFire.License
{
    /// <summary>
    /// One licence a floating-licence server serves, as its status request lists them.
    /// </summary>
    public sealed class IlicPack
    {
    }
}
