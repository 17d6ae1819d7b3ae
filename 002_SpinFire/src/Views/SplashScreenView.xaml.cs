using System.Windows;
using System.Windows.Controls;
using SpinFire.Common.WPF.Converters;
using SpinFire.Common.WPF.Extensions;
using SpinFire.Common.WPF.Interop;
using SpinFire.Common.WPF.Interop.Windows;
using SpinFire.License;

namespace SpinFire.Views
{
    public partial class SplashScreenView : Window
    {
        public SplashScreenView()
        {
            // InitializeComponent must run before anything touches the window, since it loads the
            // XAML-defined content.
            InitializeComponent();
        }
    }
}
