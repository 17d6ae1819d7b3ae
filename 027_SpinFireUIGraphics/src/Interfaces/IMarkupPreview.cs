namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Class that encapsulates all info related to an annotation Preview.
    /// </summary>
    public interface IMarkupPreview
    {
        /// <summary>
        /// The caller passes the update flag each time the preview is shown.
        /// </summary>
        void ShowPreview(bool update);

        void HidePreview();
    }
}
