/*
 * UserControl code-behind with no logic; its constructor only builds the control's content from
 * XAML markup.
 */
using SpinFire.Common.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Drawing
{
    /// <summary>
    /// Interaction logic for Browser2DDrawingsView.xaml
    /// </summary>
    public partial class Browser2DDrawingsView : UserControl
    {
        public Browser2DDrawingsView()
        {
            this.InitializeComponent();
        }
    }
}
