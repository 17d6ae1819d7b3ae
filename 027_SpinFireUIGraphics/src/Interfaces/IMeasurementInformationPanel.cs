namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Class that encapsulates all info related to an measurement operator information panel.
    /// </summary>
    public interface IMeasurementInformationPanel
    {
        /// <summary>
        /// Gets/sets the information whether information panel LockTool button is checked.
        /// </summary>
        bool IsLockToolChecked { get; set; }

        /// <summary>
        /// Settable and non-nullable, unlike the nullable string members of the markup manager.
        /// </summary>
        string Hyperlink { get; set; }

        /// <summary>
        /// Sets the information panel so that the measurement operator can update the information.
        /// </summary>
        /// <param name="message">New message to be set in information panel.</param>
        void ShowInformationMessage(string message);

        /// <summary>
        /// Closes the information panel which was opened from the measurement operator.
        /// </summary>
        void CloseInformationPanel();
    }
}
