using System.Windows.Controls;

namespace SpinFire.Library.Views.Centro
{
    /// <summary>
    /// Interaction logic for ProjectItemView.xaml
    /// </summary>
    public partial class ProjectItemView : UserControl
    {
        public ProjectItemView()
        {
            InitializeComponent();
        }
    }
}
