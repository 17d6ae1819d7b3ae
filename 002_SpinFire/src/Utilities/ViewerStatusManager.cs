namespace SpinFire.Utilities
{
    /// <summary>
    /// The viewers' states: each viewer process reports its own to its ViewerViewModel, which the
    /// workspace closes when the main window goes, so at shutdown nothing more is left to end here.
    /// </summary>
    public static class ViewerStatusManager
    {
        public static void Shutdown()
        {
        }
    }
}
