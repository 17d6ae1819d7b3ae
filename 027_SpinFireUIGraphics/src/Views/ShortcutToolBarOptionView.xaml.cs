using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for ShortcutToolBarOptionView.xaml
    /// </summary>
    public partial class ShortcutToolBarOptionView : UserControl
    {
        public ShortcutToolBarOptionView()
        {
            InitializeComponent();
        }
    }
}
