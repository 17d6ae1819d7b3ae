using System.Windows.Controls;

namespace SpinFire.Home.Views
{
    public partial class SampleFileView : UserControl
    {
        public SampleFileView()
        {
            InitializeComponent();
        }
    }
}
