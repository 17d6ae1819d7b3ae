/*
 * Code-behind for an embeddable UserControl; its constructor only calls InitializeComponent, so
 * the layout is defined in XAML.
 */
using SpinFire.Controls;
using SpinFire.Library;
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using SpinFire.Library.ViewModels.Centro;

namespace SpinFire.Library.Views.Centro
{
    /// <summary>
    /// Interaction logic for ProjectsView.xaml
    /// </summary>
    public partial class ProjectsView : UserControl
    {
        public ProjectsView()
        {
            InitializeComponent();
        }
    }
}
