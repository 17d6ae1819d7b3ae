/*
 * Code-behind for a MahApps Metro window that contains no logic. The constructor calls
 * InitializeComponent to build the window from its XAML, and that markup must load before any
 * named element in it can be used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using MahApps.Metro.Controls.Dialogs;

using MahApps.Metro.Controls;
using SpinFire.Core;
using SpinFire.UI.Graphics;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ServerParametersDialogView.xaml
    /// </summary>
    public partial class ServerParametersDialogView : MahApps.Metro.Controls.MetroWindow
    {
        public ServerParametersDialogView()
        {
            this.InitializeComponent();
        }
    }
}
