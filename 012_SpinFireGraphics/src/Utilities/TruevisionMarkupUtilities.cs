namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Stand-in for the markup text engine's helpers that subassembly loading calls before the
    /// memory optimizer runs. This build has no such engine, so it holds no cache to release.
    /// </summary>
    public static class TruevisionMarkupUtilities
    {
        /// <summary>Releases what the markup text engine cached; nothing is cached here.</summary>
        public static void Cleanup()
        {
        }
    }
}
