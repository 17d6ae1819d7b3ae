/*
 * Measures the minimum distance between two picked edges on any canvas and view type. Both edge
 * selection models are built alike and listed first and second. On creation, view data is fetched
 * for each edge's key, and if the two geometry scales differ the user is warned and no markup is
 * made. Otherwise the static builder converts each edge's points, finds a contact point on each
 * through circle utilities, and passes each contact point with that edge's HPS points to
 * GetAccurateCircleEdge. It then hands the results, both point lists and the shared scale, to the
 * markup model.
 */
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using System.Collections.Generic;
using System.Windows;
using SpinFire.LinearAlgebra.Utilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using OperatorUtilities = SpinFire.Graphics.Utilities.OperatorUtilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class MinimumDistanceBetweenEdgesOperator<TInteractiveCanvas, TInteractiveView> : DistanceOperator<TInteractiveCanvas, TInteractiveView>
	where TInteractiveCanvas : InteractiveCanvas
	where TInteractiveView : InteractiveView
	{
		private readonly SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> _firstSelectedEdge;
		private readonly SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> _secondSelectedEdge;

		protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
		{
			return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
			{
				_firstSelectedEdge, _secondSelectedEdge
			};
		}

		protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
		{
            // Both lookups must succeed. The || short-circuits, so the second edge's data is not
            // fetched when the first lookup fails.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_firstSelectedEdge.SelectedKey,
                    InteractiveCanvas.GraphicsModel.Type,
                    out OperatorUtilities.SelectedGeometryViewData firstGeometry) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_secondSelectedEdge.SelectedKey,
                    InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData secondGeometry))
            {
                return null;
            }

            // Only the first edge's scale is passed on, so the two must match. For example, scales
            // 1 and 1 pass, while 1 and 2.54 stop here with a warning.
            if (!EqualityUtilities.AreEqual(firstGeometry.Scale, secondGeometry.Scale))
            {
                // The title and the message text are looked up as application resources by key.
                string title = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(),
                    title, MessageBoxButton.OK, MessageBoxImage.Exclamation, null, false);
                return null;
            }

            return CreateMinimumDistanceBetweenEdgesModel(InteractiveCanvas, in initialPoint, _firstSelectedEdge,
                _secondSelectedEdge, DistanceType, firstGeometry.Scale);
		}

		/// <summary>
		/// Public and static, so the markup can be built without a running operator; geometryScale
		/// is 1 when not supplied.
		/// </summary>
		public static MinimumDistanceBetweenEdgesModel CreateMinimumDistanceBetweenEdgesModel(TInteractiveCanvas interactiveCanvas,
			in Point3D initialPoint, SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> firstSelectedEdge,
			SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> secondSelectedEdge, DistanceType distanceType, double geometryScale = 1)
		{
			firstSelectedEdge.GetEdgePoints(out Point[] firstHpsPoints);
			secondSelectedEdge.GetEdgePoints(out Point[] secondHpsPoints);

			var firstPoints = firstHpsPoints.ToPoint3Ds();
			var secondPoints = secondHpsPoints.ToPoint3Ds();
			// Contact points are found on the converted lists. Each is then passed with its edge's
			// original HPS points to GetAccurateCircleEdge, whose results become the markup
			// endpoints.
			CircleUtilities.GetContactPointsOfCircles(firstPoints, secondPoints, out var firstPoint, out var secondPoint);

			var contactFirstPoint = OperatorUtilities.GetAccurateCircleEdge(firstPoint.ToHpsPoint(), firstHpsPoints);
			var contactSecondPoint = OperatorUtilities.GetAccurateCircleEdge(secondPoint.ToHpsPoint(), secondHpsPoints);

            var graphicsModel = interactiveCanvas.GraphicsModel;
            var convertedFirstPoint = contactFirstPoint.ToPoint3D();
            var convertedSecondPoint = contactSecondPoint.ToPoint3D();

            // The model receives both endpoints and the full point lists of each edge.
            return MinimumDistanceBetweenEdgesModel.Create(graphicsModel, convertedFirstPoint, convertedSecondPoint,
                firstPoints, secondPoints, initialPoint, distanceType, geometryScale);
		}

		/// <summary>
		/// The first edge uses its model's own prompt key; the second uses a fixed key asking for
		/// another edge.
		/// </summary>
		protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
		{
			return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
			{
					{
						_firstSelectedEdge, _firstSelectedEdge.InformationMessageResourceKey
					},
					{
						_secondSelectedEdge, "PickAnotherEdgeToMeasureItsDistanceFromTheFirstEdge"
					}
			};
		}

		public MinimumDistanceBetweenEdgesOperator(Caliburn.Micro.IEventAggregator? events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
		{
			MeasurementDisplayNameResourceKey = "MinimumDistanceBetweenEdges";

			// Both edge models are built with identical arguments. Only their position in
			// GetSelectedItems and their prompt keys tell them apart.
			_firstSelectedEdge = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false, false, false, null);
			_secondSelectedEdge = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false, false, false, null);
		}
    }
}
