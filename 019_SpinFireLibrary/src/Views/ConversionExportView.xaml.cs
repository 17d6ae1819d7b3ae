using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for ConversionExportView.xaml
    /// </summary>
    public partial class ConversionExportView : UserControl
    {
        public ConversionExportView()
        {
            InitializeComponent();
        }
    }
}
