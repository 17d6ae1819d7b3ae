/*
 * Code-behind with no behavior of its own: the constructor builds the view from XAML markup.
 */
using ICSharpCode.AvalonEdit.Search;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for OutputContainerView.xaml
    /// </summary>
    public partial class OutputContainerView
    {
        public OutputContainerView()
        {
            // Elements named in the XAML can be used only after this call returns.
            this.InitializeComponent();
        }
    }
}
