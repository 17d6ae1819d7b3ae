using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for Packing3DContainersOptionView.xaml
    /// </summary>
    public partial class Packing3DContainersOptionView : UserControl
    {
        public Packing3DContainersOptionView()
        {
            InitializeComponent();
        }
    }
}
