using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// The orientations a part may be packed in, one check box each
    /// (PackingOrientationControlViewModel).
    /// </summary>
    public partial class PackingOrientationControlView : UserControl
    {
        public PackingOrientationControlView()
        {
            InitializeComponent();
        }
    }
}
