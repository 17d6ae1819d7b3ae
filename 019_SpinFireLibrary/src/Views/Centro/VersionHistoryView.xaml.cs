/*
 * Metro window code-behind; its constructor only instantiates the XAML-declared layout.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Library.Views.Centro
{
    public partial class VersionHistoryView : MetroWindow
    {
        public VersionHistoryView()
        {
            InitializeComponent();
        }
    }
}
