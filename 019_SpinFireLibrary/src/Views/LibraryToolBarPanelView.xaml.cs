/*
 * UserControl code-behind; the constructor calls InitializeComponent to build the XAML-declared
 * tree and adds no other setup.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Resources;
using SpinFire.UI;
using SpinFire.Library.ViewModels;

namespace SpinFire.Library.Views
{
    public partial class LibraryToolBarPanelView : UserControl
    {
        public LibraryToolBarPanelView()
        {
            InitializeComponent();
        }
    }
}
