/*
 * Sets up an angle measurement between the normal at a picked surface point and a picked straight
 * edge on a 3D canvas. The constructor sets the display name key and builds both selection models
 * on the canvas's highlighting segment. GetSelectedItems lists them in pick order.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    /// <summary>
    /// This class represents the SurfacePointToEdgeAngle markup operator
    /// </summary>
    public partial class SurfacePointToEdgeAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// The first pick is a surface point together with its normal.
        /// </summary>
        private readonly SelectedNormalOnSurfaceModel _selectedNormalOnSurfaceModel;
        /// <summary>
        /// The second pick is a straight edge.
        /// </summary>
        private readonly SelectedStraightEdgeModel<Interactive3DCanvas, Interactive3DView> _selectedStraightEdgeModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedNormalOnSurfaceModel, _selectedStraightEdgeModel };
        }

        public SurfacePointToEdgeAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "SurfacePointToEdgeAngle";
            _selectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
            _selectedStraightEdgeModel = new SelectedStraightEdgeModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
