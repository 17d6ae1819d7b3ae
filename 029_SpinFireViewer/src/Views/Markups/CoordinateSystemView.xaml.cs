using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>Creates or edits a coordinate system: name, what it is relative to, its origin and orientation picks and a rotation.</summary>
    public partial class CoordinateSystemView : MetroWindow
    {
        public CoordinateSystemView()
        {
            InitializeComponent();
        }
    }
}
