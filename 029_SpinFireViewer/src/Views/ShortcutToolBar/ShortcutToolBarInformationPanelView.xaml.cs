using System.Windows.Controls;

namespace SpinFire.Viewer.Views.ShortcutToolBar
{
    /// <summary>The shortcut tool bar: its buttons; choosing one runs its measurement, note or property tool.</summary>
    public partial class ShortcutToolBarInformationPanelView : UserControl
    {
        public ShortcutToolBarInformationPanelView()
        {
            InitializeComponent();
        }
    }
}
