namespace SpinFire.Viewer.Interfaces
{
    /// <summary>
    /// Marks the data context of a window that belongs to the busy indicator, so the window may
    /// close while the viewer is busy.
    /// </summary>
    public interface IBusyIndicatorChild
    {
    }
}
