using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The axis directions of PickOrientationViewModel (the axis to change, X, Y, Z of each axis) and a button per pick
    /// target, which starts that pick.
    /// </summary>
    public partial class PickOrientationView : UserControl
    {
        public PickOrientationView()
        {
            InitializeComponent();
        }
    }
}
