using SpinFire.Common.Interfaces;
using System.Windows;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Managers
{
    /// <summary>
    /// The main window's message boxes, shown with the product's own message box.
    /// </summary>
    public class MessageBoxManager : IMessageBoxManager
    {
        public MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null, bool useActiveWindowAsOwner = false)
        {
            return MessageBox.Show(messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage, useActiveWindowAsOwner);
        }

        public MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage);
        }

        public MessageBoxResult Show(string messageText, string detailsMessage = null)
        {
            return MessageBox.Show(messageText, detailsMessage);
        }
    }
}
