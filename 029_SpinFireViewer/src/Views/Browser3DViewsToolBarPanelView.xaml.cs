using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>The views browser's tool bar; its button binds by name to Browser3DViewsToolBarPanelViewModel.</summary>
    public partial class Browser3DViewsToolBarPanelView : StackPanel
    {
        public Browser3DViewsToolBarPanelView()
        {
            InitializeComponent();
        }
    }
}
