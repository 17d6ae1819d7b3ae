/*
 * Sets up an angle measurement between the normals at two points picked on 3D surfaces. Both picks
 * use the same kind of selection model. Before the second pick becomes active, the surface item
 * found by the first pick is copied into the second model, which links the two picks. Each pick
 * has its own prompt key.
 */
using System.Collections.Generic;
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
    /// This class represents the SurfacePointToSurfacePointAngle markup operator
    /// </summary>
    public partial class SurfacePointToSurfacePointAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// These are the first and second surface picks, in that order in GetSelectedItems.
        /// </summary>
        private readonly SelectedNormalOnSurfaceModel _firstSelectedNormalOnSurfaceModel;
        private readonly SelectedNormalOnSurfaceModel _secondSelectedNormalOnSurfaceModel;

        public SurfacePointToSurfacePointAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "SurfacePointToSurfacePointAngle";
            _firstSelectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
            _secondSelectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
        }
        
        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _firstSelectedNormalOnSurfaceModel, _secondSelectedNormalOnSurfaceModel };
        }

        protected override void BeforeActivateNextSelectedItem()
        {
            // The value is copied as it is, with no check, so the second model sees exactly what
            // the first model held when this hook ran.
            _secondSelectedNormalOnSurfaceModel.PreviousSelectedSurfaceItemModel = _firstSelectedNormalOnSurfaceModel.SelectedSurfaceItemModel;
        }

        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            // The first pick asks for a point on a surface, and the second asks for another point
            // on a surface.
            return new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
            {
                { _firstSelectedNormalOnSurfaceModel, "PickPointOnSurface" },
                { _secondSelectedNormalOnSurfaceModel, "PickSecondPointOnSurface" }
            };
        }
    }
}
