using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// The Note2DModel provides support to add text annotation to the 2D view, using this annotation type data contributed specifically for 2D view. 
    /// </summary>
    public class Note2DModel : NoteModel
    {
        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            // The note is drawn in the window-space overlay, so it stays fixed on screen rather
            // than following the model.
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView,
                graphicsView.WindowSpaceOverlay);

            // A 2D note is created with no leader line.
            CreateMarkupNoteText(markupGraphicsModel, graphicsView, null, false);

            return markupGraphicsModel;
        }

        /// <summary>
        /// Creates a new <see cref="Note2DModel"/>-instance that can be added to a <see cref="TextureToolModel"/>.
        /// </summary>
        public static Note2DModel Create
        (
            GraphicsModel graphicsModel,
            in Point3D insertPoint
        )
        {
            var data = new Note2DData
            {
                InsertPoint = insertPoint,
            };

            var markupModel = new Note2DModel(graphicsModel, data);
            markupModel.Initialize();

            return markupModel;
        }

        /// <summary>
        /// The note belongs to the notes model and uses inner-window coordinates, which matches the
        /// overlay segment used for drawing.
        /// </summary>
        public Note2DModel(GraphicsModel graphicsModel, Note2DData note2DData) : base(MarkupType.Note2D,
            graphicsModel.MarkupsModel.NotesModel, note2DData, Coordinate.Space.InnerWindow)
        {
        }
    }

    /// <summary>
    /// The Edge3DNoteModel provides support to add text note that is anchored to a given location and oriented to stay orthogonal with the view.
    /// </summary>
    public class Edge3DNoteModel : Anchor3DNoteModel
    {
        #region Member variables
        private readonly Edge3DNoteData _edge3DNoteData;
        #endregion

        #region Methods
        public static Edge3DNoteModel Create(GraphicsModel graphicsModel, Point3D[] edgePoints,
            in Point3D selectionPoint, in Point3D insertPoint)
        {
            // The picked point on the edge becomes the anchor. The edge points are kept so the
            // edge can be shown with the note.
            var data = new Edge3DNoteData
            {
                EdgePoints = edgePoints,
                AnchorPoint = selectionPoint,
                InsertPoint = insertPoint,
            };

            var markupModel = new Edge3DNoteModel(graphicsModel, data);
            // Initialize runs only after the data is complete, so the anchor and edge are already
            // available when the graphics are first built.
            markupModel.Initialize();

            return markupModel;
        }

        public Edge3DNoteModel(GraphicsModel graphicsModel, Edge3DNoteData edge3DNoteData)
            : base(MarkupType.Edge3DNote, graphicsModel, edge3DNoteData)
        {
            _edge3DNoteData = edge3DNoteData;
        }
        #endregion // Methods
    }
}
