/// <summary>Label origin.</summary>
internal static class LayerOrderSetter
{
    public const string LayerOrderCode = "LO";

    /// <summary>Execute LO.</summary>
    public static void ApplyLayerOrder(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument the origin returns to 1. Any integer given is stored as it is.
        if (!reader.ReadInteger(out int origin))
        {
            plotter._labelOrigin = 1;
            return;
        }

        plotter._labelOrigin = origin;
    }
}
