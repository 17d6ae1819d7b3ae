using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>The 2D document's markups browser: the markups tree (BrowserMarkupsView).</summary>
    public partial class Browser2DMarkupsView : UserControl
    {
        public Browser2DMarkupsView()
        {
            InitializeComponent();
        }
    }
}
