using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The select properties dialog of SelectPropertiesViewModel: a check box per parts table
    /// column (checked columns show and feed the charts); Reset defaults, Clear and Close.
    /// </summary>
    public partial class SelectPropertiesView : MetroWindow
    {
        public SelectPropertiesView()
        {
            InitializeComponent();
        }
    }
}
