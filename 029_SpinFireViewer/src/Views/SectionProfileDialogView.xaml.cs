using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The section profiles of SectionProfileDialogViewModel in the ProfileList list view the view
    /// model looks up (each column's tag names the profile property exported for it). Selection
    /// changes, visibility clicks and right clicks go to the view model's methods of those names.
    /// </summary>
    public partial class SectionProfileDialogView : MetroWindow
    {
        public SectionProfileDialogView()
        {
            InitializeComponent();
        }
    }
}
