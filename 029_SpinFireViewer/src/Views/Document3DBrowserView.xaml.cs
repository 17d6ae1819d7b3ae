/*
 * WPF user control with no logic in code; InitializeComponent builds its element tree from the
 * matching XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics;
using SpinFire.UI.Graphics;
using SpinFire.Viewer.ViewModels;
using SpinFire.Controls.ExtendedAvalonDock;

namespace SpinFire.Viewer.Views
{
    public partial class Document3DBrowserView : UserControl
    {
        public Document3DBrowserView()
        {
            this.InitializeComponent();
        }
    }
}
