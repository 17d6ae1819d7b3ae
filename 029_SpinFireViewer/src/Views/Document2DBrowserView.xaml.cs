using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The side panel of Document2DBrowserViewModel: Drawings and Markups switch the panel shown
    /// below them (the conductor's active item).
    /// </summary>
    public partial class Document2DBrowserView : UserControl
    {
        public Document2DBrowserView()
        {
            InitializeComponent();
        }
    }
}
