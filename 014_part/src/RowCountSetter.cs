/// <summary>
/// Copies the integer parsed before T or t in a raster group into state.gw.
/// </summary>
internal static class RowCountSetter
{
    public static void SetRowCount(int value, FrameState state)
    {
        state.gw = value;
    }
}
