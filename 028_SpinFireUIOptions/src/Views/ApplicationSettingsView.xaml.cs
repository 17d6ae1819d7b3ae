/*
 * Backs a settings user control that adds no code. The constructor loads the XAML, so any layout
 * or behaviour change belongs in that markup, not here.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro;
using MahApps.Metro.Controls;
using SpinFire.Core;
using SpinFire.UI.Options.ViewModels;
using SpinFire.UI.Graphics;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ApplicationSettingsView.xaml
    /// </summary>
    public partial class ApplicationSettingsView : UserControl
    {
        public ApplicationSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
