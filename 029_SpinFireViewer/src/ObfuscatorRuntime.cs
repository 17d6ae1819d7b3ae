/// <summary>
/// Stand-in for the obfuscator's run-time helper that the shipped build carries (the viewer's main
/// view model calls its start-up hook). No decoder is written here: the hook does nothing.
/// </summary>
internal static class h
{
    public static void e()
    {
    }
}
