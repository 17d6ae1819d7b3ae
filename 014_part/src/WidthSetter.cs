/// <summary>
/// Copies the integer parsed before A or a in a color group into state.hj.
/// </summary>
internal static class WidthSetter
{
    public static void SetWidth(int value, FrameState state)
    {
        state.hj = value;
    }
}
