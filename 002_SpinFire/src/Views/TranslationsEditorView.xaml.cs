/*
 * Code-behind for a WPF view; the constructor only loads the XAML-declared elements.
 */
using System.Windows;
using System.Windows.Controls;

using AvalonDock.Layout;

using SpinFire.Controls.TreeListView;

namespace SpinFire.Views
{
    public partial class TranslationsEditorView
    {
        public TranslationsEditorView()
        {
            // Builds the element tree defined in the XAML markup.
            InitializeComponent();

        }
    }
}
