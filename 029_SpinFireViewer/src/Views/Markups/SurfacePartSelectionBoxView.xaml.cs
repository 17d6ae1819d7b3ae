using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>
    /// The parts or surfaces of a SurfacePartSelectionBoxViewModel (the colour-bar analyses): all
    /// parts, picked parts or picked surfaces, Remove and Clear.
    /// </summary>
    public partial class SurfacePartSelectionBoxView : UserControl
    {
        public SurfacePartSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
