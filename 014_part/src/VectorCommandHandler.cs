/// <summary>
/// Takes the V raster data count but reads no bytes and changes no state.
/// </summary>
internal static class VectorCommandHandler
{
    public static void HandleVectorCommand(PlotStreamReader reader, int count, FrameState state)
    {
    }
}
