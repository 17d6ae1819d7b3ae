using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>The drawing compare window's selection box: picking on/off, the picked drawing items, Remove and Clear.</summary>
    public partial class DrawingSelectionBoxView : UserControl
    {
        public DrawingSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
