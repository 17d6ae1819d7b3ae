/// <summary>
/// Copies the integer parsed before S or s in a raster group into state.gv.
/// </summary>
internal static class ColumnCountSetter
{
    public static void SetColumnCount(int value, FrameState state)
    {
        state.gv = value;
    }
}
