using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>The image export window's copy to clipboard button (ExportImageButtonsViewModel).</summary>
    public partial class ExportImageButtonsView : UserControl
    {
        public ExportImageButtonsView()
        {
            InitializeComponent();
        }
    }
}
