namespace SpinFire.License
{
    /// <summary>
    /// How a licence date ends: not known, never, or on the date the licence gives.
    /// </summary>
    public enum EndDataMode
    {
        Unknown,
        Forever,
        Input,
    }
}
