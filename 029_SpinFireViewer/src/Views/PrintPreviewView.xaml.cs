using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The page of PrintPreviewViewModel in a document viewer (filled by SetDocument once loaded)
    /// with its Print and Close buttons.
    /// </summary>
    public partial class PrintPreviewView : MetroWindow
    {
        public PrintPreviewView()
        {
            InitializeComponent();
        }
    }
}
