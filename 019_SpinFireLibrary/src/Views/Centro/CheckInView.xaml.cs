/*
 * Metro window code-behind whose constructor only builds the visual tree declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using MahApps.Metro.Controls;

namespace SpinFire.Library.Views.Centro
{
    public partial class CheckInView : MetroWindow
    {
        public CheckInView()
        {
            InitializeComponent();
        }
    }
}
