/*
 * Creates a distance markup from a picked vertex to a picked edge. CreateMarkup fetches view data
 * for both selections and returns null if either lookup fails. It then refuses, with a warning,
 * when their geometry scales differ, because the model receives a single scale.
 * CreateVertexToEdgeModel is public and static, so it can be called without an operator instance;
 * it locates the edge point closest to the vertex and builds the model.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class VertexToEdgeOperator<TInteractiveCanvas, TInteractiveView> : DistanceOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _selectedVertexModel;
        private readonly SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> _selectedEdgeModel;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems() => new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _selectedVertexModel, _selectedEdgeModel };

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            if (!OperatorUtilities.GetSelectionGeometryViewData(_selectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData selectedVertexGeometryView) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_selectedEdgeModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData selectedEdgeGeometryView))
            {
                return null;
            }

            // Scales are compared with EqualityUtilities.AreEqual rather than ==; on mismatch the
            // user sees a failure message and no markup is made.
            if (!EqualityUtilities.AreEqual(selectedVertexGeometryView.Scale, selectedEdgeGeometryView.Scale))
            {
                string title = System.Windows.Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle")
                    .ToString();

                SpinFire.Controls.MessageBox.MessageBox.Show(
                    System.Windows.Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(), title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Exclamation, null, false);

                return null;
            }

            // The vertex's scale stands for both, since the check above made it equal to the
            // edge's.
            return CreateVertexToEdgeModel(InteractiveCanvas, in initialPoint, _selectedVertexModel, _selectedEdgeModel, DistanceType, selectedVertexGeometryView.Scale);
        }

        /// <summary>
        /// geometryScale defaults to 1 for callers that have no view data.
        /// </summary>
        public static VertexToEdgeModel CreateVertexToEdgeModel(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedVertexModel<TInteractiveCanvas, TInteractiveView> selectedVertexModel,
            SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> selectedEdgeModel, DistanceType distanceType, double geometryScale = 1)
        {
            // Edge points arrive as HPS Points; a Point3D copy feeds the nearest-point search
            // while the raw array is kept for the refinement steps.
            selectedEdgeModel.GetEdgePoints(out Point[] edgePoints);
            Point3D[] edgeRoundedPoints = edgePoints.ToPoint3Ds();
            // Nearest point to the vertex along the edge polyline; the second output is discarded.
            Point3D pointOnEdge = PointUtilities.GetNearestPointOnEdge(selectedVertexModel.Point.ToPoint3D(), edgeRoundedPoints, out Point3D _);
            Point withoutRoundedPoint = pointOnEdge.ToHpsPoint();
            // The found point is converted back and adjusted by GetAccurateCircleEdge against the
            // raw edge points. It serves only to choose nearestEdgePoint; the model still receives
            // the unadjusted pointOnEdge.
            withoutRoundedPoint = OperatorUtilities.GetAccurateCircleEdge(withoutRoundedPoint, edgePoints);
            // Snaps to the closest of the edge's own points.
            Point nearestEdgePoint = OperatorUtilities.NearestPoint(edgePoints, withoutRoundedPoint);

            return VertexToEdgeModel.Create(interactiveCanvas.GraphicsModel, selectedVertexModel.Point.ToPoint3D(), pointOnEdge,
                nearestEdgePoint.ToPoint3D(), initialPoint, distanceType, edgeRoundedPoints, geometryScale);
        }

        /// <summary>
        /// The vertex prompt key comes from the vertex selection model itself; the edge prompt key
        /// is fixed.
        /// </summary>
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel() => new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
        {
            { _selectedVertexModel, _selectedVertexModel.InformationMessageResourceKey },
            { _selectedEdgeModel, "PickEdgeToMeasureItsDistanceFromVertex" }
        };

        /// <summary>
        /// DistanceType read in CreateMarkup is inherited from the base operator.
        /// </summary>
        public VertexToEdgeOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            MeasurementDisplayNameResourceKey = "VertexToEdge";

            _selectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
            _selectedEdgeModel = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
