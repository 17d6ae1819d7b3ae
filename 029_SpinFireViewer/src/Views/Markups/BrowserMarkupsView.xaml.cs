using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>
    /// The markups browser: the tree that BrowserMarkupsViewModel finds by the name "TreeView".
    /// </summary>
    public partial class BrowserMarkupsView : UserControl
    {
        public BrowserMarkupsView()
        {
            this.InitializeComponent();
        }
    }
}
