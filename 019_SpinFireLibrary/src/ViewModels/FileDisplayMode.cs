namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// How the library's file list shows files (stored by name in the settings).
    /// </summary>
    public enum FileDisplayMode
    {
        List,
        Tiles
    }
}
