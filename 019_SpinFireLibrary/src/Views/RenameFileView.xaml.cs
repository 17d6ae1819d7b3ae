/*
 * Metro window code-behind; constructing it does nothing beyond building the XAML-declared
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using MahApps.Metro.Controls;

namespace SpinFire.Library.Views
{
    public partial class RenameFileView : MetroWindow
    {
        public RenameFileView()
        {
            InitializeComponent();
        }
    }
}
