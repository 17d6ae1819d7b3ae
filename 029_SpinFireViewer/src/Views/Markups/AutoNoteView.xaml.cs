using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>The auto note window: notes from part names or numbers, for all parts or a picked set, with Generate and Cancel.</summary>
    public partial class AutoNoteView : MetroWindow
    {
        public AutoNoteView()
        {
            InitializeComponent();
        }
    }
}
