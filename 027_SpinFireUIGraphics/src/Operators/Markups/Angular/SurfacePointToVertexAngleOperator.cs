/*
 * Sets up an angle measurement between the normal at a picked surface point and a picked vertex on
 * a 3D canvas. The surface pick comes first and the vertex second. CreateMarkup passes both
 * selection models and the 3D graphics model to the point-angle factory of this class.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    /// <summary>
    /// This class represents the SurfacePointToVertexAngle markup operator
    /// </summary>
    public partial class SurfacePointToVertexAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// The first pick is a surface point together with its normal; the second pick is a vertex.
        /// </summary>
        private readonly SelectedNormalOnSurfaceModel _selectedNormalOnSurfaceModel;
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _selectedVertexModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedNormalOnSurfaceModel, _selectedVertexModel };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // The vertex selection is passed to the factory that takes a general point, together
            // with the surface selection and the world-space initial point.
            return CreateSurfacePointToPointAngleModel(InteractiveCanvas.Graphics3DModel, in initialPoint, _selectedNormalOnSurfaceModel, _selectedVertexModel);
        }

        public SurfacePointToVertexAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "SurfacePointToVertexAngle";
            _selectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
            _selectedVertexModel = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey, true);
        }
    }
}
