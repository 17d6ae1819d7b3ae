using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.AdvancedSelection
{
    /// <summary>The advanced selection window: its tabs (selection by attributes).</summary>
    public partial class AdvancedSelectionView : MetroWindow
    {
        public AdvancedSelectionView()
        {
            InitializeComponent();
        }
    }
}
