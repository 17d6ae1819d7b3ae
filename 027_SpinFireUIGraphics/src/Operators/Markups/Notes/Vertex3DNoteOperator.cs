/*
 * Attaches a note to a model vertex, either picked on the canvas or given as typed coordinates. A
 * SelectedVertexModel on the base class's highlighting segment is the only selection step. When
 * the base asks for a note, a Vertex3DNoteModel is built from the initial point and the selected
 * vertex. Typed coordinates first set that selection and then draw the markup at the same point.
 * The display name resource depends on whether the document is 2D.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Properties;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    using Resources = SpinFire.UI.Graphics.Properties.Resources;

    public class Vertex3DNoteOperator<TInteractiveCanvas, TInteractiveView> : NoteOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Source of the vertex position used as the note's anchor.
        /// </summary>
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _selectedVertexModel;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _selectedVertexModel };
        }

        /// <summary>
        /// The note gets two points: the initialPoint supplied by the base, and the selected vertex
        /// as its anchor.
        /// </summary>
        protected override NoteModel CreateNote(in Point3D initialPoint)
        {
            return Vertex3DNoteModel.Create(InteractiveCanvas.GraphicsModel, initialPoint, _selectedVertexModel.Point.ToPoint3D());
        }

        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _selectedVertexModel, nameof(Resources.PickVertexOrEnterCoordinatesToAttachNote) }
            };
        }

        /// <summary>
        /// Sets the selection from the typed point before DrawMarkup, so that CreateNote sees the
        /// entered point as the vertex instead of an earlier pick.
        /// </summary>
        public override void AddCoordinateDefinedMarkup(Point inputPoint)
        {
            _selectedVertexModel.SetSelectFromCoordinateInput(inputPoint);
            DrawMarkup(inputPoint);
        }

        public Vertex3DNoteOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            // Chooses the display name by document type: Document2D gives the 2D note name, and
            // every other type gives the 3D one.
            MeasurementDisplayNameResourceKey = interactiveCanvas.GraphicsModel.Type == DocumentType.Document2D ?
                nameof(Resources.Vertex2DNote) : nameof(Resources.Vertex3DNote);
            // Shares the base highlighting segment; the trailing flag is passed through to
            // SelectedVertexModel as given.
            _selectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, true);
        }
    }
}
