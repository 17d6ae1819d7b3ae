/// <summary>
/// Receives the Y or y cursor parameter and leaves state unchanged.
/// </summary>
internal static class YAxisHandler
{
    public static void HandleYAxis(int value, FrameState state)
    {
    }
}
