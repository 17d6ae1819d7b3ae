/*
 * Code-behind with no behavior of its own; the constructor loads the element tree defined in XAML.
 */
using SpinFire.Common.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for ErrorsAndWarningsContainerView.xaml
    /// </summary>
    public partial class ErrorsAndWarningsContainerView
    {
        public ErrorsAndWarningsContainerView()
        {
            this.InitializeComponent();
        }
    }
}
