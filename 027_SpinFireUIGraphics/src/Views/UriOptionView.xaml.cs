using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for UriOptionView.xaml
    /// </summary>
    public partial class UriOptionView : UserControl
    {
        public UriOptionView()
        {
            InitializeComponent();
        }
    }
}
