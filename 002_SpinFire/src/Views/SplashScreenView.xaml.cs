/*
 * Code-behind for a plain WPF window; its constructor only calls InitializeComponent to build its
 * XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.License;

namespace SpinFire.Views
{
    public partial class SplashScreenView : Window
    {
        public SplashScreenView()
        {
            InitializeComponent();
        }
    }
}
