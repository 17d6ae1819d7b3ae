/// <summary>
/// Scales the value into state.gt; 720 gives 720/720*25.4/0.025 = 1016.
/// </summary>
internal static class VerticalScaleSetter
{
    public static void SetVerticalScale(int value, FrameState state)
    {
        state.gt = (value / 720.0f * 25.4f) / 0.025f;
    }
}
