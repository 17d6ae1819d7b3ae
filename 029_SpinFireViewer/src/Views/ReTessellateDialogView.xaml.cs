using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The re-tessellation options of ReTessellateDialogViewModel; the view model reloads the option
    /// templates of ReTessellationOptions when the theme changes.
    /// </summary>
    public partial class ReTessellateDialogView : MetroWindow
    {
        public ReTessellateDialogView()
        {
            InitializeComponent();
        }
    }
}
