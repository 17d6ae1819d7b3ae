/// <summary>
/// Reads up to six integers as low and high bounds for red, green and blue, and stores them in the
/// frame state for later colour scaling.
/// </summary>
internal static class ColorRangeReader
{
    public const string ColorRangeTag = "CR";

    public static void ReadColorRanges(PlotStreamReader parameterAcc, FrameState context)
    {
        int r1;
        // Each channel is read as a low bound and then a high bound; a value that is not read
        // becomes 0 for a low bound and 255 for a high bound.
        if (!parameterAcc.ReadInteger(out r1)) { r1 = 0; }
        int r2;
        if (!parameterAcc.ReadInteger(out r2)) { r2 = 255; }
        int g1;
        if (!parameterAcc.ReadInteger(out g1)) { g1 = 0; }
        int g2;
        if (!parameterAcc.ReadInteger(out g2)) { g2 = 255; }
        int b1;
        if (!parameterAcc.ReadInteger(out b1)) { b1 = 0; }
        int b2;
        if (!parameterAcc.ReadInteger(out b2)) { b2 = 255; }

        // Low bounds go in one array and high bounds in the other, both ordered red, green, blue;
        // PaletteBuilder.ApplyPalette reads both arrays by those indices.
        context.rgushBackgroundGreyScaleHSL = new int[] { r1, g1, b1 };
        context.rgushMax256Scaler = new int[] { r2, g2, b2 };
    }
}
