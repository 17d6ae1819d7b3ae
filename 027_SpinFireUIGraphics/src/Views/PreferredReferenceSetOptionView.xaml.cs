using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for PreferredReferenceSetOptionView.xaml
    /// </summary>
    public partial class PreferredReferenceSetOptionView : UserControl
    {
        public PreferredReferenceSetOptionView()
        {
            InitializeComponent();
        }
    }
}
