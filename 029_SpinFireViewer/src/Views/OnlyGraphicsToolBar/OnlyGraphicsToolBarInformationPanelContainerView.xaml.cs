using System.Windows;

namespace SpinFire.Viewer.Views.OnlyGraphicsToolBar
{
    /// <summary>The borderless window over the graphics in Only Graphics mode: its information panels (the tool bar); dragging it moves it.</summary>
    public partial class OnlyGraphicsToolBarInformationPanelContainerView : Window
    {
        public OnlyGraphicsToolBarInformationPanelContainerView()
        {
            InitializeComponent();
        }
    }
}
