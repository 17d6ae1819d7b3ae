using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>An analysis window's selection box: all parts, picked parts or picked surfaces, with Remove and Clear.</summary>
    public partial class SurfacePartSelectionBoxView : UserControl
    {
        public SurfacePartSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
