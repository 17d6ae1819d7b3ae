using System.Windows;

using Xceed.Wpf.Toolkit;

namespace SpinFire.Controls.BusyIndicator
{
    /// <summary>
    /// Interaction logic for BusyIndicator.xaml
    /// </summary>
    public partial class BusyIndicator : Window
    {
        public BusyIndicator()
        {
            // Creates XamlBusyIndicator, which the manager watches and fills with busy content.
            InitializeComponent();
        }

    }
}
