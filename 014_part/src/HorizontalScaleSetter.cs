/// <summary>
/// Scales the value into state.gu; 300 gives 300/720*25.4/0.025 ≈ 423.33.
/// </summary>
internal static class HorizontalScaleSetter
{
    public static void SetHorizontalScale(int value, FrameState state)
    {
        state.gu = (value / 720.0f * 25.4f) / 0.025f;
    }
}
