using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;

namespace SpinFire.Workspace.ViewModels
{
    /// <summary>
    /// The main window's Close and Reset Layout commands, which reach the active viewer (the only
    /// one subscribed while active).
    /// </summary>
    public partial class ViewerViewModel : IHandle<CloseActiveDocumentMessage>, IHandle<ResetViewerLayoutMessage>
    {
        /// <summary>
        /// A document with unsaved changes goes through the viewer's Save and Close dialog, which
        /// closes the tab once saved (cancelling it keeps the document open); otherwise the tab
        /// closes at once.
        /// </summary>
        public async void Handle(CloseActiveDocumentMessage message)
        {
            if (await HasUnsavedChanges())
            {
                await SaveFileAsync(SaveFileMessage.SaveType.SaveClose);
            }
            else
            {
                Close();
            }
        }

        public void Handle(ResetViewerLayoutMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ResetViewerLayout());
    }
}
