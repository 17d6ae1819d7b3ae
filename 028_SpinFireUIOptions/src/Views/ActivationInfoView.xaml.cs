/*
 * Code-behind for a user control whose content is defined entirely in its XAML. The constructor
 * only loads that markup, and no other logic runs here.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using SpinFire.License;
using SpinFire.UI.Graphics;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ActivationInfoView.xaml
    /// </summary>
    public partial class ActivationInfoView : UserControl
    {
        public ActivationInfoView()
        {
            this.InitializeComponent();
        }
    }
}
