/*
 * Code-behind for the HomeView control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace SpinFire.Home.Views
{
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
