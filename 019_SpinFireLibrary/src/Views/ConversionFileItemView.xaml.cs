using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for ConversionFileItemView.xaml
    /// </summary>
    public partial class ConversionFileItemView : UserControl
    {
        public ConversionFileItemView()
        {
            InitializeComponent();
        }
    }
}
