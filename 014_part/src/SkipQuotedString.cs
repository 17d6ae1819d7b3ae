/// <summary>Comment (double-quote terminated).</summary>
internal static class SkipQuotedString
{
    public const string QuotedCode = "CO";

    /// <summary>Execute CO.</summary>
    public static void SkipQuoted(PlotStreamReader reader, FrameState plotter)
    {
        long endPos = reader.Length;

        int quotationMarks = 0;
        // The loop exits after two quote bytes. Each check at or past the stream end also counts,
        // so an unclosed comment ends there.
        while (quotationMarks < 2)
        {
            if (reader.Position >= endPos || reader.ReadByte() == 34) // ASCII 34 = double quote
            {
                quotationMarks++;
            }
        }
    }
}
