/// <summary>Merge control (read and ignored).</summary>
internal static class ConditionalSkip
{
    public const string ConditionalSkipCode = "MC";

    /// <summary>Execute MC.</summary>
    public static void SkipConditional(PlotStreamReader reader)
    {
        // Reads up to two integers and discards both. The second read is tried only after the
        // first succeeds.
        if (!reader.ReadInteger(out int mergeControl))
        {
            return;
        }

        reader.ReadInteger(out int debugState);
    }
}
