using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for MaterialsOptionView.xaml
    /// </summary>
    public partial class MaterialsOptionView : UserControl
    {
        public MaterialsOptionView()
        {
            InitializeComponent();
        }
    }
}
