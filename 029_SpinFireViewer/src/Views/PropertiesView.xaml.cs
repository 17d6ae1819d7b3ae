/*
 * MahApps Metro window whose single constructor, kept in a Constructors region, only loads the
 * layout declared in its XAML.
 */
using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;
using System.Windows.Controls;
using System.Windows;

namespace SpinFire.Viewer.Views
{
    public partial class PropertiesView : MetroWindow
    {
        #region Constructors

        public PropertiesView()
        {
            this.InitializeComponent();
        }
        #endregion Constructors
    }
}
