/*
 * Measures the distance from the centre of a picked arc or circle to a picked point on a 3D
 * surface. It is bound to the 3D canvas and view, and supplies a point-on-surface model as the
 * second pick. CreateMarkup takes the centre from Arc or CircleArc and a direction toward the
 * centroid of the arc's edge points. It builds the model on the 3D graphics model, and no
 * length-units factor is passed.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	using HPS;
	using SpinFire.LinearAlgebra.Primitives;
	using SpinFire.UI.Graphics.Canvases;
	using SpinFire.IO.Data.Markups.Linear;
	using SpinFire.Graphics.Models.Markups;
	using SpinFire.UI.Graphics.Models.Markups.Selection;
	using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
	using SpinFire.UI.Graphics.Operators.Markups.Options;
	using SpinFire.UI.Graphics.Views;
	using SpinFire.Visualize;
	using SpinFire.Visualize.Utilities;
	using SpinFire.Graphics;
	using SpinFire.LinearAlgebra.Utilities;
	using SpinFire.Graphics.Utilities;
	using System.Windows;
	using Point = HPS.Point;

	internal class ArcCenterToSurfacePointOperator : ArcCenterToItemOperator<Interactive3DCanvas, Interactive3DView, SelectedPointOnSurfaceModel>
    {
        /// <summary>
        /// The surface-point model is built with its flag off.
        /// </summary>
        protected override SelectedPointOnSurfaceModel CreateSelectedItemModel(Interactive3DCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
        {
            return new SelectedPointOnSurfaceModel(interactiveCanvas, highlightingSegmentKey, false);
        }

        protected override string GetSecondEntityInformationMessageResourceKey()
        {
            return "PickSurfacePointToMeasureItsDistanceFromCenterOfArc";
        }

        protected internal override MarkupModel CreateMarkup(Interactive3DCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<Interactive3DCanvas, Interactive3DView> selectedArcModel,
            SelectedPointOnSurfaceModel selectedPointOnSurfaceModel, DistanceType distanceType)
        {
            // Without a picked surface point there is nothing to measure to, so no markup is made.
            if (!selectedPointOnSurfaceModel.SelectionPoint.HasValue)
            {
                return null;
            }

            // Arc is checked first; CircleArc is used only when Arc has no value.
            if (selectedArcModel.Arc.HasValue)
            {
                var center = selectedArcModel.Arc.Value.Center;
                selectedArcModel.GetEdgePoints(out Point[] edgePoints);
                // The direction points from the centre toward the centroid of the arc's edge
                // points.
                var directionVector = center.DirectionTo(edgePoints.Centroid().ToPoint3D());

                return ArcCenterToSurfacePointModel.Create(interactiveCanvas.Graphics3DModel, in center, selectedPointOnSurfaceModel.SelectionPoint.Value.ToPoint3D(), in directionVector, in initialPoint, distanceType);
            }

            if (selectedArcModel.CircleArc.HasValue)
            {
                var center = selectedArcModel.CircleArc.Value.Center;
                selectedArcModel.GetEdgePoints(out Point[] edgePoints);
                var directionVector = center.DirectionTo(edgePoints.Centroid().ToPoint3D());

                return ArcCenterToSurfacePointModel.Create(interactiveCanvas.Graphics3DModel, in center, selectedPointOnSurfaceModel.SelectionPoint.Value.ToPoint3D(), in directionVector, in initialPoint, distanceType);
            }

            // Reached only when neither Arc nor CircleArc has a value.
            return null;
        }

        public ArcCenterToSurfacePointOperator(Caliburn.Micro.IEventAggregator events, Interactive3DCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            MeasurementDisplayNameResourceKey = "ArcCenterToSurfacePoint";
        }
    }
}
