/// <summary>
/// Receives the X or x cursor parameter and leaves state unchanged.
/// </summary>
internal static class XAxisHandler
{
    public static void HandleXAxis(int value, FrameState state)
    {
    }
}
