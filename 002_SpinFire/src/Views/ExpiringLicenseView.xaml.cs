/*
 * Code-behind for a WPF view; the constructor only loads its XAML markup.
 */
using System.Windows;

namespace SpinFire.Views
{
    public partial class ExpiringLicenseView
    {
        public ExpiringLicenseView()
        {
            InitializeComponent();
        }
    }
}
