/*
 * Places a note attached to a picked edge on an interactive canvas. Its one selection model is an
 * edge model, and CreateNote builds an edge note from that edge's points, its selection point and
 * the note's initial position. For typed coordinates, AddCoordinateDefinedMarkup sets the edge
 * model's selection from the input point and raises a flag only around its DrawMarkup call. Any
 * CreateNote reached during that call then builds a vertex note at the selection point instead of
 * an edge note.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Views;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    public class Edge3DNoteOperator<TInteractiveCanvas, TInteractiveView> : NoteOperator<TInteractiveCanvas, TInteractiveView>
    where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> _attachedEdgeModel;
        /// <summary>
        /// True only while AddCoordinateDefinedMarkup is drawing; CreateNote reads it to choose a
        /// vertex note over an edge note.
        /// </summary>
        private bool _isCoordinateDefinedMarkup;
        
        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _attachedEdgeModel };
        }
        
        protected override NoteModel CreateNote(in Point3D initialPoint)
        {
            if (_isCoordinateDefinedMarkup)
            {
                return Vertex3DNoteModel.Create(InteractiveCanvas.GraphicsModel, initialPoint, _attachedEdgeModel.SelectionPoint.ToPoint3D());
            }
            
            // The edge's points, converted to Point3D, give the edge note its line, anchored at
            // the selection point and placed at initialPoint.
            _attachedEdgeModel.GetEdgePoints(out var linePoints);


            return Edge3DNoteModel.Create(InteractiveCanvas.GraphicsModel, linePoints.ToPoint3Ds(), _attachedEdgeModel.SelectionPoint.ToPoint3D(), initialPoint);
        }

        
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _attachedEdgeModel, "PickEdgeOrEnterCoordinatesToAttachNote" }
            };
        }

        public override void AddCoordinateDefinedMarkup(Point inputPoint)
        {
            _isCoordinateDefinedMarkup = true;
            _attachedEdgeModel.SetSelectFromCoordinateInput(inputPoint);
            DrawMarkup(inputPoint);
            // Reset after drawing so that notes placed by picking build edge notes again.
            _isCoordinateDefinedMarkup = false;
        }
        
        public Edge3DNoteOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas)
        {
            // 2D documents get the "Edge2DNote" display name key, and all others get "Edge3DNote".
            MeasurementDisplayNameResourceKey = interactiveCanvas.GraphicsModel.Type == DocumentType.Document2D ? "Edge2DNote" : "Edge3DNote";

            _attachedEdgeModel = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
