/// <summary>
/// Takes a Y or y raster data parameter and changes nothing.
/// </summary>
internal static class PauseCommandHandler
{
    public static void HandlePause(int value, FrameState state)
    {
    }
}
