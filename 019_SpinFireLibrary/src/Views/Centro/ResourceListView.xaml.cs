/*
 * UserControl code-behind; constructing it runs InitializeComponent, which parses the matching
 * XAML and assigns any named elements to fields before the control is used.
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
    /// Interaction logic for ResourceListView.xaml
    /// </summary>
    public partial class ResourceListView : UserControl
    {
        public ResourceListView()
        {
            InitializeComponent();
        }
    }
}
