/*
 * UserControl code-behind; the constructor just loads XAML, and the KeyEventArgs alias pins that
 * name to the WPF input type.
 */
using SpinFire.Controls;
using SpinFire.Library;
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for NavListView.xaml
    /// </summary>
    public partial class NavListView : UserControl
    {
        public NavListView()
        {
            InitializeComponent();
        }
    }
}
