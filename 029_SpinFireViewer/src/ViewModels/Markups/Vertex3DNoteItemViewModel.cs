/*
 * Browser-tree item for a vertex note; it takes all of its behavior from NoteItemViewModel and
 * only requires a Vertex3DNoteModel.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class Vertex3DNoteItemViewModel : NoteItemViewModel
	{
		public Vertex3DNoteItemViewModel(IEventAggregator events, IWindowManager windowManager, Vertex3DNoteModel vertex3DNoteModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, vertex3DNoteModel, markupGroupItemViewModel)
		{
		}
	}
}
