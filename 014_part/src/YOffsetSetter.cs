/// <summary>
/// Copies the integer parsed before B or b in a color group into state.hk.
/// </summary>
internal static class YOffsetSetter
{
    public static void SetYOffset(int value, FrameState state)
    {
        state.hk = value;
    }
}
