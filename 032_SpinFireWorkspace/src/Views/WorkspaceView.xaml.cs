using System.Windows;
using SpinFire.Common.Messages;
using SpinFire.Workspace.ViewModels;

namespace SpinFire.Workspace.Views
{
    /// <summary>
    /// The open documents' tabs (Items, the selected one being the active item) above the active
    /// document's viewer.
    /// </summary>
    public partial class WorkspaceView
    {
        public WorkspaceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A tab's close button closes its document as the main window's Close does: through the
        /// viewer's Save and Close dialog when the document has changes.
        /// </summary>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as ViewerViewModel)?.Handle(new CloseActiveDocumentMessage());
        }
    }
}
