/*
 * Tree view model for a 2D note; it inherits all behaviour from NoteItemViewModel and only
 * requires a Note2DModel when constructed.
 */
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class Note2DItemViewModel : NoteItemViewModel
    {
        public Note2DItemViewModel(IEventAggregator events, IWindowManager windowManager, Note2DModel note2DModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, note2DModel, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
