using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The rendering effects of RenderingEffectsDialogViewModel: a check box per effect, a slider
    /// per setting (enabled with its effect), Reset to default and Close.
    /// </summary>
    public partial class RenderingEffectsDialogView : MetroWindow
    {
        public RenderingEffectsDialogView()
        {
            InitializeComponent();
        }
    }
}
