/*
 * Code-behind for a WPF view; all of its layout and controls come from the XAML, which the
 * constructor loads.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using SpinFire.Controls.ExtendedAvalonDock;
using SpinFire.Controls.Zoombox;
using AvalonDock;
using AvalonDock.Layout;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace SpinFire.Views
{
    public partial class TemplatesEditorView
    {
        public TemplatesEditorView()
        {
            // InitializeComponent is generated from the XAML; without it the view would show none
            // of its declared controls.
            this.InitializeComponent();
        }
    }
}
