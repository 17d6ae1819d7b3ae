using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.ViewFilters
{
    /// <summary>The view filters window: each filter on or off, and the chosen filter's layers or entities.</summary>
    public partial class FiltersView : MetroWindow
    {
        public FiltersView()
        {
            InitializeComponent();
        }
    }
}
