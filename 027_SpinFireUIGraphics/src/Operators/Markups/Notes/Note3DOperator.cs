/*
 * Places a free-standing note in world space, the NoteOperator default, with a point selection
 * model driving picking. CreateNote makes a Note3DModel at the initial point without any anchor.
 * Typed coordinates follow the same steps as the 2D note: store the point and flag the markup as
 * non-anchor coordinate-defined so mouse moves no longer shift it. It is then drawn and moved to
 * the point, and a CoordinateMarkupCreatedMessage is published on the UI thread.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    public class Note3DOperator<TInteractiveCanvas, TInteractiveView> : NoteOperator<TInteractiveCanvas, TInteractiveView>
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
            return Note3DModel.Create(InteractiveCanvas.GraphicsModel, in initialPoint);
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
            // Must be set before DrawMarkup, because NoteOperator.DrawMarkup calls OnMouseMove
            // once a selected item exists, and OnMouseMove returns early while this is true.
            IsNonAnchorCoordinateDefinedMarkup = true;

            DrawMarkup(inputPoint);

            MoveMarkUpToPoint();
            
            _events.PublishOnUIThread(new Messages.CoordinateMarkupCreatedMessage());
        }

        public Note3DOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas)
        {
            // The display name key is "DrawingNote" for 2D documents and "Note3D" otherwise, so
            // the same operator serves drawings.
            MeasurementDisplayNameResourceKey = interactiveCanvas.GraphicsModel.Type == DocumentType.Document2D ? "DrawingNote" : "Note3D";

            _selectedPointModel = new SelectedPointModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
