using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class Surface3DNoteItemViewModel : NoteItemViewModel
	{
		/// <summary>
		/// Note entry for a surface-anchored note; all behaviour comes from the base class.
		/// </summary>
		public Surface3DNoteItemViewModel(IEventAggregator events, IWindowManager windowManager, Surface3DNoteModel surface3DNoteModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, surface3DNoteModel, markupGroupItemViewModel)
		{
		}
	}
}
