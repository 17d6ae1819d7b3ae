/*
 * Code-behind for a WPF view that adds no behavior of its own; its constructor only builds the
 * element tree declared in the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;

using Caliburn.Micro;

using AvalonDock;
using AvalonDock.Layout;
using MahApps.Metro.Controls;

namespace SpinFire.Views
{
    public partial class MainView
    {
        public MainView()
        {
            this.InitializeComponent();
        }
    }
}
