using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// Whether packing weighs the parts and, if so, their material
    /// (PackingMaterialControlViewModel).
    /// </summary>
    public partial class PackingMaterialControlView : UserControl
    {
        public PackingMaterialControlView()
        {
            InitializeComponent();
        }
    }
}
