using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>The 3D document's markups browser: the markups tree (BrowserMarkupsView).</summary>
    public partial class Browser3DMarkupsView : UserControl
    {
        public Browser3DMarkupsView()
        {
            InitializeComponent();
        }
    }
}
