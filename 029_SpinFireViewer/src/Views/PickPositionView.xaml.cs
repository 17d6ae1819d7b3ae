using SpinFire.Viewer.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static SpinFire.UI.Graphics.Utilities.CoordinateUtilities;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The position of PickPositionViewModel (X, Y, Z in the length unit) and a button per pick
    /// target, which starts that pick (the Caliburn stand-in passes no item argument to a method).
    /// </summary>
    public partial class PickPositionView : UserControl
    {
        public PickPositionView()
        {
            InitializeComponent();
        }

        private void OnPick(object sender, RoutedEventArgs e) =>
            (DataContext as PickViewModel)?.Pick(((KeyValuePair<PickTargetObject, string>)((FrameworkElement)sender).DataContext).Key);
    }
}
