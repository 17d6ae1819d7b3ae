/// <summary>Transparent data.</summary>
internal static class TypeDefinition
{
    public const string TypeDefinitionCode = "TD";

    /// <summary>Execute TD.</summary>
    public static void ApplyTypeDefinition(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument, transparent data turns Off. Any other integer is cast to the mode enum
        // as given.
        if (!reader.ReadInteger(out int mode))
        {
            plotter._transparentData = PlotterTransparentData.Off;
            return;
        }

        plotter._transparentData = (PlotterTransparentData)mode;
    }
}
