/*
 * Code-behind for a user control that does nothing beyond calling InitializeComponent. All of its
 * visible content is declared in the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Core;
using SpinFire.UI.Graphics;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for RegistrationView.xaml
    /// </summary>
    public partial class RegistrationView : UserControl
    {
        public RegistrationView()
        {
            this.InitializeComponent();
        }
    }
}
