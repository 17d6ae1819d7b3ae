/// <summary>Enable cutter (parameter read and ignored).</summary>
internal static class IntDiscard
{
    public const string IntDiscardCode = "EC";

    /// <summary>Execute EC.</summary>
    public static void DiscardInt(PlotStreamReader reader)
    {
        // The value is read only so it is consumed.
        reader.ReadInteger(out _);
    }
}
