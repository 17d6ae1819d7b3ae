/*
 * Code-behind for a MahApps Metro window; its constructor only builds the content declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.License;

namespace SpinFire.Views
{
    public partial class AboutView : MahApps.Metro.Controls.MetroWindow
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
