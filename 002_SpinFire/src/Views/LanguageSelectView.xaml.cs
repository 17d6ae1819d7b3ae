/*
 * Code-behind for a WPF view; construction only loads the controls declared in XAML.
 */
using System.Windows;

namespace SpinFire.Views
{

    public partial class LanguageSelectView
    {
        public LanguageSelectView()
        {
            InitializeComponent();
        }
    }
}
