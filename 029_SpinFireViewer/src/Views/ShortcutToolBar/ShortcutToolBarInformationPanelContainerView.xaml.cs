using System.Windows.Controls;

namespace SpinFire.Viewer.Views.ShortcutToolBar
{
    /// <summary>The shortcut tool bar's place above the document: its information panels (the tool bar).</summary>
    public partial class ShortcutToolBarInformationPanelContainerView : UserControl
    {
        public ShortcutToolBarInformationPanelContainerView()
        {
            InitializeComponent();
        }
    }
}
