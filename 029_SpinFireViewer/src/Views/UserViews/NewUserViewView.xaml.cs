using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.UserViews
{
    /// <summary>Names a new user view (optionally the startup view) or renames one; OK closes it with true.</summary>
    public partial class NewUserViewView : MetroWindow
    {
        public NewUserViewView()
        {
            InitializeComponent();
        }
    }
}
