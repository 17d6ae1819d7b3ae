using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// The containers to pack into and the chosen one, with its padding
    /// (Packing3DContainerBoxViewModel).
    /// </summary>
    public partial class Packing3DContainerBoxView : UserControl
    {
        public Packing3DContainerBoxView()
        {
            InitializeComponent();
        }
    }
}
