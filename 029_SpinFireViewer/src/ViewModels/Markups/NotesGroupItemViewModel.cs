/*
 * Browser-tree group for notes. Its item view models are built from the notes model, first for the
 * notes that already exist and then for each MarkupAdded event. It handles note delete messages,
 * checks paste against the copy buffer and asks for confirmation before deleting all notes.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class NotesGroupItemViewModel : MarkupGroupItemViewModel, IHandle<DeleteMarkupMessage<NoteModel>>
	{
		/// <summary>
		/// Read when the context menu opens, since the copy buffer may have changed since the last
		/// time.
		/// </summary>
		public override bool IsPasteEnabled => GraphicsModel.IsNotesDataInCopyBuffer;

		/// <summary>
		/// Wraps a model in the item view model for its type; types not listed are skipped without
		/// an error. Anchor3DNote models reuse Note3DItemViewModel.
		/// </summary>
		private void InsertMarkup(MarkupModel markupModel)
		{
			switch (markupModel.Type)
			{
				case MarkupModel.MarkupType.Vertex3DNote:
					AddMarkup(new Vertex3DNoteItemViewModel(_events, _windowManager, (Vertex3DNoteModel)markupModel, this));
					break;

				case MarkupModel.MarkupType.Edge3DNote:
					AddMarkup(new Edge3DNoteItemViewModel(_events, _windowManager, (Edge3DNoteModel)markupModel, this));
					break;
			
				case MarkupModel.MarkupType.Surface3DNote:
					AddMarkup(new Surface3DNoteItemViewModel(_events, _windowManager, (Surface3DNoteModel)markupModel, this));
					break;

				case MarkupModel.MarkupType.Note3D:
					AddMarkup(new Note3DItemViewModel(_events, _windowManager, (Note3DModel)markupModel, this));
					break;

				case MarkupModel.MarkupType.Note2D:
					AddMarkup(new Note2DItemViewModel(_events, _windowManager, (Note2DModel)markupModel, this));
					break;

				case MarkupModel.MarkupType.Anchor3DNote:
					AddMarkup(new Note3DItemViewModel(_events, _windowManager, (Anchor3DNoteModel)markupModel, this));
					break;
			}
		}

		/// <summary>
		/// Create the view model from the model and add the view model.
		/// </summary>
		protected override void OnMarkupAdded(object sender, MarkupEventArgs markupEventArgs)
		{
			InsertMarkup(markupEventArgs.MarkupModel);
		}

		/// <summary>
		/// Does nothing when the group holds no notes.
		/// </summary>
		public void Export()
		{
			if (HasMarkups)
			{
				_events.PublishOnCurrentThread(new ExportTreeItemsMessage(ExportTreeItemsMessage.GroupType.Notes));
			}
		}

		/// <summary>
		/// The notes are removed only if the user answers Yes.
		/// </summary>
		public override void DeleteAll()
		{
			if (MessageBox.Show(Application.Current.TryFindResource("DeleteAllNotesConfirmation").ToString(), Application.Current.TryFindResource("DeleteNotes").ToString(), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning) == System.Windows.MessageBoxResult.Yes)
			{
				base.DeleteAll();
			}
		}

		/// <summary>
		/// Receives the deletes that NoteItemViewModel publishes for note models.
		/// </summary>
		public void Handle(DeleteMarkupMessage<NoteModel> message)
		{
			HandleDeleteMarkupRequest(message.MarkupModel, message.IsUndoing);
		}

		public override void ContextMenuOpening(ContextMenuEventArgs e)
		{
			NotifyOfPropertyChange(() => IsPasteEnabled);
		}

		/// <summary>
		/// Existing notes are wrapped before subscribing to MarkupAdded, so each note is added
		/// once; the check state is then computed from the filled list.
		/// </summary>
		public NotesGroupItemViewModel(IEventAggregator events, IWindowManager windowManager, BrowserMarkupsViewModel browserMarkupsViewModel, NotesModel notesModel) : base(events, windowManager, browserMarkupsViewModel, notesModel)
		{
			foreach (var markupModel in notesModel.MarkupModels)
			{
				InsertMarkup(markupModel);
			}

			notesModel.MarkupAdded += OnMarkupAdded;

			UpdateIsChecked();
		}
	}
}
