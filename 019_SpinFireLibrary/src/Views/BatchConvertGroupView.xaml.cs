/*
 * Code-behind for a MahApps Metro window whose layout is declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using SpinFire.Library.ViewModels;

namespace SpinFire.Library.Views
{
    public partial class BatchConvertGroupView : MetroWindow
    {
        public BatchConvertGroupView()
        {
            InitializeComponent();
        }
    }
}
