using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Drawing
{
    /// <summary>The 2D document's drawings browser: drawings, sheets and views as a tree.</summary>
    public partial class Browser2DDrawingsView : UserControl
    {
        public Browser2DDrawingsView()
        {
            InitializeComponent();
        }
    }
}
