using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The position of PickPositionViewModel (X, Y, Z in the length unit) and a button per pick
    /// target, which starts that pick.
    /// </summary>
    public partial class PickPositionView : UserControl
    {
        public PickPositionView()
        {
            InitializeComponent();
        }
    }
}
