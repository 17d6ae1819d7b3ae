namespace SpinFire.Viewer.Models
{
    /// <summary>
    /// The frame rate measured for the active view.
    /// </summary>
    public class FrameRateInformation
    {
        /// <summary>
        /// Frames per second.
        /// </summary>
        public int FrameRate { get; set; }
    }
}
