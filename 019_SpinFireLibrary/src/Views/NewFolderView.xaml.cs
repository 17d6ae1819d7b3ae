/*
 * Metro window code-behind whose constructor only loads its XAML-declared controls and layout.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using MahApps.Metro.Controls;

namespace SpinFire.Library.Views
{
    public partial class NewFolderView : MetroWindow
    {
        public NewFolderView()
        {
            InitializeComponent();
        }
    }
}
