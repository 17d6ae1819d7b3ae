using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// The 3D packing of Packing3DViewModel: the parts, the container and its padding, the margins,
    /// material and orientations of the parts, the algorithm; Pack, Stop, Reset, Create user view
    /// and Close.
    /// </summary>
    public partial class Packing3DView : MetroWindow
    {
        public Packing3DView()
        {
            InitializeComponent();
        }
    }
}
