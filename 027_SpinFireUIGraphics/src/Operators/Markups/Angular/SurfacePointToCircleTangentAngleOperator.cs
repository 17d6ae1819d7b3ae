/*
 * Creates an angle markup from the normal at a picked surface point and a picked circle on a 3D
 * canvas. The two picks are listed in order, surface point first and circle second. CreateMarkup
 * passes both selection models and the 3D graphics model to a factory method of this class.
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
    /// This class represents the SurfacePointToCircleTangentAngle markup operator
    /// </summary>
    public partial class SurfacePointToCircleTangentAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// The first pick is a point on a surface together with its normal.
        /// </summary>
        private readonly SelectedNormalOnSurfaceModel _selectedNormalOnSurfaceModel;
        /// <summary>
        /// The second pick is a circle.
        /// </summary>
        private readonly SelectedCircleModel<Interactive3DCanvas, Interactive3DView> _selectedCircle;

        public SurfacePointToCircleTangentAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "SurfacePointToCircleTangentAngle";
            _selectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
            _selectedCircle = new SelectedCircleModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
        }

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedNormalOnSurfaceModel, _selectedCircle };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // This override supplies only the canvas's 3D graphics model, the world-space initial
            // point and both selection models. Any checks on the picks happen in the factory.
            return CreateSurfacePointToCircleTangentAngleModel(InteractiveCanvas.Graphics3DModel, in initialPoint, _selectedNormalOnSurfaceModel, _selectedCircle);
        }
    }
}
