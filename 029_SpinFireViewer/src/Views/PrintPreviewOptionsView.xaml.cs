/*
 * Code-behind that adds no logic; the InitializeComponent call creates every element declared in
 * the XAML.
 */
using SpinFire.Common.Managers;
using SpinFire.Viewer.Utilities;
using SpinFire.Viewer.ViewModels;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for PrintPreviewOptionsView.xaml
    /// </summary>
    public partial class PrintPreviewOptionsView
    {
        public PrintPreviewOptionsView()
        {
            this.InitializeComponent();
        }
    }
}
