using System.Windows.Controls;

namespace SpinFire.Library.Views.Centro
{
    /// <summary>
    /// Interaction logic for ResourceItemView.xaml
    /// </summary>
    public partial class ResourceItemView : UserControl
    {
        public ResourceItemView()
        {
            InitializeComponent();
        }
    }
}
