namespace SpinFire.Common.Interfaces
{
    using System.Windows;

    /// <summary>
    /// Interface for showing message boxes
    /// </summary>
    public interface IMessageBoxManager
    {
        /// <summary>
        /// Shows a message box
        /// </summary>
        /// <param name="messageText">The text shown in the message</param>
        /// <param name="captionText">The text of the caption</param>
        /// <param name="messageBoxButton">The button of the message box</param>
        /// <param name="messageBoxImage">The image of the message box</param>
        /// <param name="detailsMessage">The message for details; Can be null</param>
        /// <param name="useActiveWindowAsOwner">If to use this as owner</param>
        /// <returns>The result of the message</returns>
        MessageBoxResult Show(
            string messageText,
            string captionText,
            MessageBoxButton messageBoxButton,
            MessageBoxImage messageBoxImage,
            string detailsMessage = null,
            bool useActiveWindowAsOwner = false);

        /// <summary>
        /// Shows a message box
        /// </summary>
        /// <param name="owner">The owner of the message box</param>
        /// <param name="messageText">The text shown in the message</param>
        /// <param name="captionText">The text of the caption</param>
        /// <param name="messageBoxButton">The button of the message box</param>
        /// <param name="messageBoxImage">The image of the message box</param>
        /// <param name="detailsMessage">The message for details; Can be null</param>
        /// <returns>The result of the message</returns>
        MessageBoxResult Show(
            Window owner,
            string messageText,
            string captionText,
            MessageBoxButton messageBoxButton,
            MessageBoxImage messageBoxImage,
            string detailsMessage = null);

        /// <summary>
        /// Shows a message box
        /// </summary>
        /// <param name="messageText">The text shown in the message</param>
        /// <param name="detailsMessage">The message for details; Can be null</param>
        /// <returns>The result of the message</returns>
        MessageBoxResult Show(string messageText, string detailsMessage = null);
    }
}
