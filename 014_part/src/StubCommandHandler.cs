/// <summary>
/// Takes the U or u raster parameter and changes nothing.
/// </summary>
internal static class StubCommandHandler
{
    public static void HandleStubCommand(int value, FrameState state)
    {
    }
}
