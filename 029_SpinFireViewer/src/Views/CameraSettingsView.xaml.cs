using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for CameraSettingsView.xaml
    /// </summary>
    public partial class CameraSettingsView
    {
        /// <summary>
        /// Each named button binds by convention to a same-named action. This constructor only
        /// loads the XAML.
        /// </summary>
        public CameraSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
