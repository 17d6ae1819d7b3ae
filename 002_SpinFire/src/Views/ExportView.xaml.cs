/*
 * Code-behind for a WPF view whose constructor just builds the XAML-declared elements.
 */
using System.Windows;

namespace SpinFire.Views
{
    public partial class ExportView
    {
        public ExportView()
        {
            this.InitializeComponent();
        }
    }
}
