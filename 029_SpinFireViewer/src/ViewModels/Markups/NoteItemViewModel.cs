/*
 * Browser-tree item for a note markup. It lets notes join multi-selection, exports the whole notes
 * group and deletes the note by publishing a message that its group handles. Specific note kinds
 * derive from it with only constructors.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using SpinFire.Controls.TreeListView;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class NoteItemViewModel : MarkupItemViewModel, ITreeItemEqualType, IGroupType
	{
		private NoteModel NoteModel => (NoteModel) MarkupModel;
		/// <summary>
		/// Every note item may be part of a multi-selection.
		/// </summary>
		public bool CanBeInMultiselect => true;

		#region BrowserMarkupsTreeViewItemViewModel

		public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked == false ? ShowPrefix : HidePrefix,  Application.Current.TryFindResource("Note"));

		#endregion
		/// <summary>
		/// Fixed at 1 for every note item.
		/// </summary>
		public int TypeId => 1;

		#region MarkupItemViewModel

		/// <summary>
		/// Exports the notes group as a whole, not just this note.
		/// </summary>
		public void Export()
		{
			_events.PublishOnCurrentThread(new ExportTreeItemsMessage(ExportTreeItemsMessage.GroupType.Notes));
		}

		public override void Delete(bool showConfirmation, bool updateCanvas = true)
		{
			// Deletion goes through the event aggregator so the owning group handles it and can ask
			// for confirmation. Placeholder entries use the general markup message their group
			// handles.
			if (this is PlaceholderItemViewModel)
				_events.PublishOnUIThread(new DeleteMarkupMessage<MarkupModel>(MarkupModel, showConfirmation, updateCanvas));
			else
				_events.PublishOnUIThread(new DeleteMarkupMessage<NoteModel>(NoteModel, showConfirmation, updateCanvas));
		}

		#endregion

		#region Constructor

		public NoteItemViewModel(IEventAggregator events, IWindowManager windowManager, NoteModel noteModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, noteModel, markupGroupItemViewModel)
		{
		}

		#endregion
		/// <summary>
		/// Accepts any type, so every type compared with a note counts as equal.
		/// </summary>
		public bool IsEqualType(System.Type type)
		{
			return true;
		}
    }
}
