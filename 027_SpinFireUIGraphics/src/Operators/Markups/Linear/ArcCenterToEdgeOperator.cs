/*
 * Measures the distance from the centre of a picked arc to a picked edge. It supplies an edge
 * selection model and prompt key to ArcCenterToItemOperator. Its CreateMarkup rejects picks that
 * have no view data or unequal scales. The static Create fits circle points to the edge and finds
 * the one nearest the arc centre. It refines that point against the edge's real points and passes
 * these to ArcCenterToEdgeModel with a direction taken from the arc.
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
	using SpinFire.Graphics.Utilities;
	using SpinFire.LinearAlgebra.Utilities;
	using System.Windows;
	using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
	using Point = HPS.Point;

	internal class ArcCenterToEdgeOperator<TInteractiveCanvas, TInteractiveView> : ArcCenterToItemOperator<TInteractiveCanvas, TInteractiveView, SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>>
    where TInteractiveCanvas : InteractiveCanvas
    where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// The edge model is built with its three flags off and no final argument.
        /// </summary>
        protected override SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> CreateSelectedItemModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
        {
            return new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, highlightingSegmentKey, false, false, false, null);
        }

        protected override string GetSecondEntityInformationMessageResourceKey()
        {
            return "PickAnEdgeToMeasureItsDistanceFromCenterOfArc";
        }

        protected internal override MarkupModel CreateMarkup(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> firstModel,
            SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> secondModel, DistanceType distanceType)
        {
            // If either pick has no view data, no markup is made.
            if (!OperatorUtilities.GetSelectionGeometryViewData(firstModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData firstViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(secondModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData secondViewData))
            {
                return null;
            }

            // Both scales must match, because only the first is passed on as the length-units
            // factor.
            if (!EqualityUtilities.AreEqual(firstViewData.Scale, secondViewData.Scale))
            {
                var caption = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(),
                    caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }

            return Create(interactiveCanvas, in initialPoint, firstModel, secondModel, distanceType, firstViewData.Scale);
        }

        /// <summary>
        /// lengthUnitsFactor defaults to 1 for callers without a view scale.
        /// </summary>
        internal static ArcCenterToEdgeModel Create(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> arcModel,
            SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> edgeModel, DistanceType distanceType, double lengthUnitsFactor = 1)
        {
            arcModel.GetEdgePoints(out Point[] arcEdge);
            edgeModel.GetEdgePoints(out Point[] edge);

            // Arc is preferred, then CircleArc; the origin is used if neither is set.
            Point3D arcCenter = arcModel.Arc?.Center ?? arcModel.CircleArc?.Center ?? Point3D.Origin;
            // Only the circlePoints output is used here; the boolean result and the other output
            // are discarded.
            EdgeUtilities.HasCircleEquation(arcCenter, edge, out _, out Point3D[] circlePoints);
            // This picks, from the fitted circle points, the one nearest the arc centre.
            var nearestEdgePoint = EdgeUtilities.NearestPointOnCircle(circlePoints, arcCenter);
            // The point is then matched against the edge's own points; its only use is as input to
            // the next step below.
            Point nearestPoint = OperatorUtilities.GetAccurateCircleEdge(nearestEdgePoint.ToHpsPoint(), edge);
            // The direction runs from the arc centre toward the centroid of the arc's edge points.
            var directionVector = arcCenter.DirectionTo(arcEdge.Centroid().ToPoint3D());
            Point nearestPointIn35Degree = OperatorUtilities.NearestPoint(edge, nearestPoint);

            // The model gets both the circle-based nearest point and the point refined against the
            // edge.
            return ArcCenterToEdgeModel.Create(interactiveCanvas.GraphicsModel, in arcCenter, in nearestEdgePoint, nearestPointIn35Degree.ToPoint3D(), in directionVector, circlePoints, in initialPoint, distanceType, lengthUnitsFactor);
        }

        public ArcCenterToEdgeOperator(Caliburn.Micro.IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            MeasurementDisplayNameResourceKey = "ArcCenterToEdge";
        }
    }
}
