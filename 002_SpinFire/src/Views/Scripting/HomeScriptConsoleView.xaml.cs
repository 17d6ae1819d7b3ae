/*
 * Code-behind for a window derived from MinimizableWindow; its constructor only loads the XAML
 * markup.
 */
using System.Windows;

namespace SpinFire.Views.Scripting
{
    public partial class HomeScriptConsoleView : SpinFire.Common.MinimizableWindow.MinimizableWindow
    {
        public HomeScriptConsoleView()
        {
            InitializeComponent();
        }
    }
}
