/// <summary>Quality level (parameter read and ignored).</summary>
internal static class IgnoreIntReader
{
    public const string IgnoreIntCode = "QL";

    /// <summary>Execute QL.</summary>
    public static void IgnoreInt(PlotStreamReader reader)
    {
        // The value is read only so it is consumed.
        reader.ReadInteger(out _);
    }
}
