/*
 * Code-behind for a WPF view; the constructor only loads its XAML-defined content.
 */
using System.Windows;

namespace SpinFire.Views
{
    public partial class ResetTranslationsDialogView
    {
        public ResetTranslationsDialogView()
        {
            InitializeComponent();
        }
    }
}
