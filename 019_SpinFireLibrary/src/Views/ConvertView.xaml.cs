/*
 * Metro window code-behind whose constructor only instantiates the controls declared in its XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using SpinFire.Library.ViewModels;

namespace SpinFire.Library.Views
{
    public partial class ConvertView : MetroWindow
    {
        public ConvertView()
        {
            InitializeComponent();
        }
    }
}
