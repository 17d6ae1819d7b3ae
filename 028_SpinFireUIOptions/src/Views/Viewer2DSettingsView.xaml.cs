/*
 * Backs a settings user control with no code of its own. The constructor loads the XAML, so the
 * control's content and behaviour are defined only in that markup.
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
    /// Interaction logic for Viewer2DSettingsView.xaml
    /// </summary>
    public partial class Viewer2DSettingsView : UserControl
    {
        public Viewer2DSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
