/*
 * Places a free-standing note positioned in window space, because the constructor passes
 * Coordinate.Space.Window as the markup space. A point selection model drives picking, and
 * CreateNote makes a Note2DModel at the initial point with no anchor. For typed coordinates it
 * stores the point, flags the markup as non-anchor coordinate-defined, draws it, moves it to the
 * point and announces the creation on the UI thread.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    public class Note2DOperator<TInteractiveCanvas, TInteractiveView> : NoteOperator<TInteractiveCanvas, TInteractiveView>
    where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly SelectedPointModel<TInteractiveCanvas, TInteractiveView> _selectedPointModel;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _selectedPointModel };
        }

        protected override NoteModel CreateNote(in Point3D initialPoint)
        {
            return Note2DModel.Create(InteractiveCanvas.GraphicsModel, in initialPoint);
        }
        
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _selectedPointModel, ClickOnSceneOrEnterCoordinatesToPlaceNoteResourceKey }
            };
        }
        
        public override void AddCoordinateDefinedMarkup(Point inputPoint)
        {
            _selectedPointModel.SetPoint(inputPoint);
            CoordinatePoint = inputPoint;
            // With this flag set, NoteOperator.OnMouseMove returns early and leaves the note where
            // it was typed; DisableIME clears the flag when editing ends.
            IsNonAnchorCoordinateDefinedMarkup = true;

            DrawMarkup(inputPoint);
            
            MoveMarkUpToPoint();
            
            _events.PublishOnUIThread(new Messages.CoordinateMarkupCreatedMessage());
        }
        
        public Note2DOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.Window)
        {
            MeasurementDisplayNameResourceKey = "Note2D";

            _selectedPointModel = new SelectedPointModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
