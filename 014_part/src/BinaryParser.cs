/// <summary>Begin plot.</summary>
internal static class BinaryParser
{
    public const string BinaryParserCode = "BP";

    /// <summary>Begin plot parameter kinds.</summary>
    public enum BlockKind
    {
        Comment = 1,
        Tag = 2,
        Width = 3,
        Height = 4,
        End = 5,
    }

    /// <summary>Execute BP.</summary>
    public static void ParseBinary(PlotStreamReader reader, FrameState plotter)
    {
        // BeginPlot runs before the loop. The loop then runs until ReadInteger finds no further
        // kind code.
        reader.BeginPlot(plotter._plotState);
        while (true)
        {
            if (!reader.ReadInteger(out int cmd))
            {
                break;
            }

            switch (cmd)
            {
                case (int)BlockKind.Comment:
                    // Kind 1 skips a quoted string by counting double-quote bytes (34). Each check
                    // at or past the stream end also counts, so an unterminated string ends the
                    // loop there.
                    long endPos = reader.Length;

                    int quotationMarks = 0;
                    while (quotationMarks < 2)
                    {
                        if (reader.Position >= endPos || reader.ReadByte() == 34)
                        {
                            quotationMarks++;
                        }
                    }

                    break;
                case (int)BlockKind.Tag:
                    // Kinds 2 to 5 each consume one integer argument and discard it. Unknown kinds
                    // consume nothing more.
                    reader.ReadInteger(out _);
                    break;
                case (int)BlockKind.Width:
                    reader.ReadInteger(out _);
                    break;
                case (int)BlockKind.Height:
                    reader.ReadInteger(out _);
                    break;
                case (int)BlockKind.End:
                    reader.ReadInteger(out _);
                    break;
            }
        }
    }
}
