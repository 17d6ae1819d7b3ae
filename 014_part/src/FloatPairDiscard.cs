/// <summary>Anchor corner.</summary>
internal static class FloatPairDiscard
{
    public const string DiscardPairCode = "AC";

    /// <summary>Execute AC.</summary>
    /// <param name="reader">Byte-position aware reader.</param>
    /// <param name="plotter">Target plotter.</param>
    public static void DiscardFloatPair(PlotStreamReader reader, FrameState plotter)
    {
        // The second value is read only when the first one reads. Both values are discarded.
        if (reader.ReadDecimal(out _))
        {
            reader.ReadDecimal(out _); //Anchor point
        }
    }
}
