using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// The left/right, front/back and top/bottom spaces of a PackingParametersViewModel (margins or
    /// padding), one length each.
    /// </summary>
    public partial class PackingParametersView : UserControl
    {
        public PackingParametersView()
        {
            InitializeComponent();
        }
    }
}
