/*
 * Attaches a note to a picked point on a surface and works only with 3D canvases and views. Its
 * single selection model is a surface-point model, and CreateNote builds a Surface3DNoteModel
 * anchored at that model's selection point and placed at the initial point. For typed coordinates,
 * the selection is set from the input point and the markup is drawn. The non-anchor flag that the
 * free notes set is not raised, so OnMouseMove still moves this note until editing starts.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    public class Surface3DNoteOperator : NoteOperator<Interactive3DCanvas, Interactive3DView>
    {
        private readonly SelectedPointOnSurfaceModel _selectedPointOnSurfaceModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedPointOnSurfaceModel };
        }

        protected override NoteModel CreateNote(in Point3D initialPoint)
        {
            // With no picked surface point there is no anchor, so no note is made; a null note
            // then blocks key input and markup creation in NoteOperator.
            if (!_selectedPointOnSurfaceModel.SelectionPoint.HasValue)
            {
                return null;
            }
            
            return Surface3DNoteModel.Create(InteractiveCanvas.Graphics3DModel, _selectedPointOnSurfaceModel.SelectionPoint.Value.ToPoint3D(), in initialPoint);
        }
        
        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
            {
                { _selectedPointOnSurfaceModel, "PickSurfacePointOrEnterCoordinatesToAttachNote" }
            };
        }

        public override void AddCoordinateDefinedMarkup(Point inputPoint)
        {
            _selectedPointOnSurfaceModel.SetSelectFromCoordinateInput(inputPoint);
            DrawMarkup(inputPoint);
        }
        
        public Surface3DNoteOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "Surface3DNote";

            _selectedPointOnSurfaceModel = new SelectedPointOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
