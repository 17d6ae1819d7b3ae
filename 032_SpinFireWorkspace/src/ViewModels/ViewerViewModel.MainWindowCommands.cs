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
        /// A document with unsaved changes goes through the workspace's unsaved-changes dialog
        /// (save and close, close without saving, or keep it open); otherwise the tab closes at
        /// once.
        /// </summary>
        public void Handle(CloseActiveDocumentMessage message)
        {
            _ = (Parent as WorkspaceViewModel)?.CloseDocumentAsync(this);
        }

        public void Handle(ResetViewerLayoutMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ResetViewerLayout());
    }
}
