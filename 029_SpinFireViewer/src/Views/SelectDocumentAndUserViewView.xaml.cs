/*
 * MahApps Metro window whose constructor does nothing but load the content declared in its XAML.
 */
using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;
using System.Windows;

namespace SpinFire.Viewer.Views
{
    public partial class SelectDocumentAndUserViewView : MetroWindow
    {
        public SelectDocumentAndUserViewView()
        {
            InitializeComponent();
        }
    }
}
