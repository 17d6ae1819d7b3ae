/*
 * Note markup whose text lives in one graphics model per view. Editing state is spread across
 * those per-view text models: reading IsEditing asks whether any of them is editing, and setting
 * it writes to every one. Each new view gets a graphics model with note text attached. New note
 * data is seeded with localized placeholder text before the text defaults and the base defaults
 * are applied.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Notes;
using System.Linq;
using System.Windows;
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;

namespace SpinFire.Graphics.Models.Markups
{
    public class NoteModel : MarkupModel
    {
        public bool IsEditing
        {
            // False when no per-view graphics models exist yet.
            get => MarkupGraphicsModels.Any(a => a.NoteTextModel.IsEditing);
            set
            {
                foreach (var markupGraphicsModel in MarkupGraphicsModels)
                    markupGraphicsModel.NoteTextModel.IsEditing = value;
            }
        }

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView) 
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
            CreateMarkupNoteText(markupGraphicsModel, graphicsView, null, true);

            return markupGraphicsModel;
        }

        public Rect GetEndCharacterRect(GraphicsView graphicsView)
        {
            // First throws InvalidOperationException if this note has no graphics model for the
            // given view, so the view must already be set up.
            return MarkupGraphicsModels.First(a => a.GraphicsView == graphicsView).NoteTextModel.EndCharacterRect;
        }

        public override void AddToGraphicsModel(GraphicsModel graphicsModel)
        {
            graphicsModel.MarkupsModel.NotesModel.AddMarkupModel(this);
        }

        public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            var noteData = markupData as NoteData;
            // markupData must be a NoteData and the TextHere resource must exist; otherwise this
            // line throws.
            noteData.Initialize(Application.Current.TryFindResource("TextHere").ToString());
            MarkupTextModel.InitializeDefaultMarkupData(markupData, graphicsModel);

            base.InitializeDefaultMarkupData(markupData, graphicsModel);
        }

        protected NoteModel(MarkupType markupType, MarkupGroupModel notesModel, NoteData noteData, Coordinate.Space markupSpace = Coordinate.Space.World) : base(markupType, notesModel, noteData, markupSpace)
        {
        }
    }
}
