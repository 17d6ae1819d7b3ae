using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The print template choice of PrintOptionsViewModel with its Print preview, Print and Cancel buttons.
    /// </summary>
    public partial class PrintOptionsView : MetroWindow
    {
        public PrintOptionsView()
        {
            InitializeComponent();
        }
    }
}
