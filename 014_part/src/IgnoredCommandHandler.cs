/// <summary>
/// Does nothing. The parser has already consumed the value and its letter.
/// </summary>
internal static class IgnoredCommandHandler
{
    public static void HandleIgnoredCommand(int value, FrameState state)
    {
    }
}
