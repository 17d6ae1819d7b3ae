/*
 * Code-behind for a user control that only loads its XAML markup in the constructor.
 */
using System.Windows.Controls;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ServerInfoView.xaml
    /// </summary>
    public partial class ServerInfoView : UserControl
    {
        public ServerInfoView()
        {
            this.InitializeComponent();
        }
    }
}
