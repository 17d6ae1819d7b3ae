/// <summary>
/// Copies the integer parsed before C or c in a color group into state.hl.
/// </summary>
internal static class XOffsetSetter
{
    public static void SetXOffset(int value, FrameState state)
    {
        state.hl = value;
    }
}
