/*
 * Code-behind for a Metro window; its constructor only loads the content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using SpinFire.Library.ViewModels;

namespace SpinFire.Library.Views
{
    public partial class BatchConvertView : MetroWindow
    {
        public BatchConvertView()
        {
            InitializeComponent();
        }
    }
}
