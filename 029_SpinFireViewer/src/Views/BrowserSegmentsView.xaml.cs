/*
 * Code-behind with no logic of its own; its constructor only builds the element tree from the XAML
 * markup.
 */
using SpinFire.Common.Interfaces;
using System.Windows;
using System.Windows.Controls;
namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for BrowserSegmentsView.xaml
    /// </summary>
    public partial class BrowserSegmentsView
    {
        public BrowserSegmentsView()
        {
            this.InitializeComponent();
        }
    }
}
