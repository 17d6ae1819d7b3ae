namespace SpinFire.Enums
{
    /// <summary>
    /// How far a reader of a file format may run beside other imports: Unsafe runs alone, Restricted beside
    /// imports of other formats only, Safe beside any import, AlwaysSafe also beside a running export.
    /// </summary>
    public enum ThreadSafetyMode
    {
        Unsafe,
        Restricted,
        Safe,
        AlwaysSafe
    }
}
