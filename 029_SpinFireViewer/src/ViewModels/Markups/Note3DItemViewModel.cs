/*
 * Tree view model for a 3D note, with all behaviour inherited from NoteItemViewModel. It can be
 * built in two ways: from a Note3DModel under any markup group, or from an Anchor3DNoteModel,
 * which then requires a NotesGroupItemViewModel as its group.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class Note3DItemViewModel : NoteItemViewModel
    {
        public Note3DItemViewModel(IEventAggregator events, IWindowManager windowManager, Note3DModel note3DModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, note3DModel, markupGroupItemViewModel)
        {
            // empty
        }

        public Note3DItemViewModel(IEventAggregator events, IWindowManager windowManager, Anchor3DNoteModel note3DModel, NotesGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, note3DModel, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
