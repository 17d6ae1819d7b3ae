/*
 * Measures the distance from a point picked on a surface to an edge picked in a 3D canvas.
 * GetSelectedItems exposes two selection models in pick order, the surface point first and then
 * the edge. CreateMarkup forwards them, with the distance type from the base distance operator, to
 * a public static factory. The factory finds the point on the edge's points closest to the surface
 * point, refines it through two operator utilities, and builds the markup from the surface point,
 * that closest point and the refined projection.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// A measurement operator to compute distance between a point and an edge.
	/// </summary>
	public class SurfacePointToEdgeOperator :
		DistanceOperator<Interactive3DCanvas, Interactive3DView>
	{
		#region Fields

		/// <summary>
		/// First pick: the surface point the distance is measured from.
		/// </summary>
		private readonly SelectedPointOnSurfaceModel m_selectedSurfacePointModel;
		/// <summary>
		/// Second pick: the edge. It is built with null as its last argument, unlike the surface
		/// model.
		/// </summary>
		private readonly SelectedEdgeModel<Interactive3DCanvas, Interactive3DView> m_selectedEdgeModel;

		#endregion Fields

		#region Methods
		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				m_selectedSurfacePointModel,
				m_selectedEdgeModel
			};
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			return CreateSurfacePointToEdgeModel(InteractiveCanvas.Graphics3DModel, initialPoint,
				m_selectedSurfacePointModel, m_selectedEdgeModel, DistanceType);
		}

		public static SurfacePointToEdgeModel CreateSurfacePointToEdgeModel(
			Graphics3DModel graphics3DModel, in Point3D initialPoint,
			SelectedPointOnSurfaceModel selectedSurfacePointModel, SelectedEdgeModel<Interactive3DCanvas, Interactive3DView> selectedEdgeModel,
			DistanceType distanceType)
		{
			if (selectedSurfacePointModel.SelectionPoint.HasValue)
			{
				// The edge is read as an array of HPS points, which serves both the closest-point
				// search and the refinements below.
				selectedEdgeModel.GetEdgePoints(out Point[] edgePoints);

				Point edgePoint, projectionOnEdge;
				// Starts at default and is filled by reference by FindClosestPointOnLine.
				Point3D closestPoint = default;
				var selectionPoint = selectedSurfacePointModel.SelectionPoint.Value.ToPoint3D();

				Core.CoreUtilities.FindClosestPointOnLine(ref selectionPoint,
					edgePoints.ToPoint3Ds(), ref closestPoint);

				// Converted back to an HPS point because the operator utilities below take and
				// return HPS points.
				edgePoint = closestPoint.ToHpsPoint();

				// The adjusted point, not closestPoint, feeds NearestPoint, and its result becomes
				// the model's projection. closestPoint itself reaches the model unchanged.
				edgePoint = OperatorUtilities.GetAccurateCircleEdge(edgePoint, edgePoints);

				projectionOnEdge = OperatorUtilities.NearestPoint(edgePoints, edgePoint);

				return SurfacePointToEdgeModel.Create(graphics3DModel, selectedSurfacePointModel.SelectionPoint.Value.ToPoint3D(), closestPoint, projectionOnEdge.ToPoint3D(), initialPoint, distanceType);
			}

			// Without a picked surface point, no markup is built.
			return null;
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SurfacePointToEdgeOperator"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactive3DCanvas">The interactive canvas.</param>
		public SurfacePointToEdgeOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
			: base(events, interactive3DCanvas)
		{
			this.MeasurementDisplayNameResourceKey = "SurfacePointToEdge";

			m_selectedSurfacePointModel = new SelectedPointOnSurfaceModel(
				interactive3DCanvas, this.HighlightingSegmentKey, false);

			m_selectedEdgeModel = new SelectedEdgeModel<Interactive3DCanvas, Interactive3DView>(
				interactive3DCanvas, this.HighlightingSegmentKey, false, false, false, null);
		}
		#endregion Constructors
	}
}
