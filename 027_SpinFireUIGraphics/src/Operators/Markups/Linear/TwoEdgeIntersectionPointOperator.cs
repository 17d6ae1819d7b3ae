/*
 * Finds where two straight edges picked on an interactive canvas meet and builds a coordinates
 * markup for that point. The two straight-edge selection models are picked in order. After a
 * successful second pick, OnMouseUp copies the first edge's points into the second model's
 * NeighborEdgesPoints. CreateMarkup requires geometry view data for both edges with equal scales,
 * warning the user otherwise, and then reads three end points from the second model. A public
 * static variant builds the same kind of model without the lookup or the scale check.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// A measurement operator to compute the intersection point between two edges.
	/// </summary>
	public class TwoEdgeIntersectionPointOperator<TInteractiveCanvas, TInteractiveView> :
		MarkupOperator<TInteractiveCanvas, TInteractiveView>
		where TInteractiveCanvas : InteractiveCanvas
			where TInteractiveView: InteractiveView
	{
		#region Fields

		/// <summary>
		/// First edge pick. Its points reach the markup only by being copied into the second model
		/// in OnMouseUp.
		/// </summary>
		private readonly SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView> m_firstSelectedEdgeModel;
		/// <summary>
		/// Second edge pick. It is constructed with true where the first uses false, and
		/// CreateMarkup reads its end points.
		/// </summary>
		private readonly SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView> m_secondSelectedEdgeModel;

		#endregion Fields

		#region Methods
		protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
		{
			return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
			{
				m_firstSelectedEdgeModel,
				m_secondSelectedEdgeModel
			};
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			// The || short-circuits, so the second lookup runs only if the first succeeds. A
			// failure of either lookup yields no markup.
			if (!OperatorUtilities.GetSelectionGeometryViewData(
					m_firstSelectedEdgeModel.SelectedKey,
					InteractiveCanvas.GraphicsModel.Type, out var dataFirst) ||
				!OperatorUtilities.GetSelectionGeometryViewData(
					m_secondSelectedEdgeModel.SelectedKey,
					InteractiveCanvas.GraphicsModel.Type, out var dataSecond))
				return null;

			// Preliminary validation
			if (!EqualityUtilities.AreEqual(dataFirst.Scale, dataSecond.Scale))
			{
				// Edges from geometry with different scales are not combined: the user sees a
				// warning built from application resource strings, and no markup is made.
				string title = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
				SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(),
					title, MessageBoxButton.OK, MessageBoxImage.Warning);
				return null;
			}

			// Indices 0 and 2 of the second model's LastSelectedEndPoints become the two end
			// points, and index 1 becomes the click point.
			Point3D p0 = m_secondSelectedEdgeModel.LastSelectedEndPoints[0].ToPoint3D();
			Point3D p1 = m_secondSelectedEdgeModel.LastSelectedEndPoints[2].ToPoint3D();
			Point3D pointClick = m_secondSelectedEdgeModel.LastSelectedEndPoints[1].ToPoint3D();

			// The first edge's scale is used; the check above ensures it equals the second's by
			// EqualityUtilities.AreEqual.
			return TwoEdgeIntersectionPointModel.Create(InteractiveCanvas.GraphicsModel,
				p0, p1, pointClick, initialPoint,
				geometryScale: dataFirst.Scale, showEdgeLineSegments: true);
		}

		/// <summary>
		/// Static variant that reads only the second edge's end points, with the same 0, 2 and 1
		/// index roles. It skips the view-data lookup and scale check and passes the fixed values
		/// false and 1.0.
		/// </summary>
		public static TwoEdgeIntersectionPointModel CreateTwoEdgeIntersectionPointModel(GraphicsModel graphicsModel, in Point3D initialPoint,
			SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> firstSelectedEdge, SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> secondSelectedEdge)
		{
			Point3D p0 = secondSelectedEdge.LastSelectedEndPoints[0].ToPoint3D();
			Point3D p1 = secondSelectedEdge.LastSelectedEndPoints[2].ToPoint3D();
			Point3D pointClick = secondSelectedEdge.LastSelectedEndPoints[1].ToPoint3D();

			return TwoEdgeIntersectionPointModel.Create(graphicsModel, p0, p1, pointClick, initialPoint, false, 1.0);
		}

		public override bool OnMouseUp(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator,
			MouseState mouseState)
		{
			// The base processes the click first, and its result is returned unchanged.
			bool result = base.OnMouseUp(graphicsViewMarkupOperator, mouseState);

			// Get the neighbor edge points of the first selected edge since the TwoEdgeIntersectionModel
			// read both selected edges' end points.
			if (SelectedItem == m_secondSelectedEdgeModel & result)
			{
				// The first edge's points are read at the moment the second pick succeeds and
				// stored on the second model.
				m_firstSelectedEdgeModel.GetEdgePoints(out HPS.Point[] edgePoints);
				m_secondSelectedEdgeModel.NeighborEdgesPoints = edgePoints;
			}

			return result;
		}

		/// <summary>
		/// One prompt per pick: the first asks for two edges and the second for a coplanar second
		/// edge.
		/// </summary>
		protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
		{
			return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
			{
				{ m_firstSelectedEdgeModel, "PickTwoEdgesToGetIntersectionPoint" },
				{ m_secondSelectedEdgeModel, "PickSecondCoplanarEdge" },
			};
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoEdgeIntersectionPointOperator{TInteractiveCanvas, TInteractiveView}"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactiveCanvas">The interactive canvas.</param>
		public TwoEdgeIntersectionPointOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
			: base(events, interactiveCanvas, HPS.Coordinate.Space.World)
		{
			this.MeasurementDisplayNameResourceKey = "TwoEdgeIntersectionPointCoordinates";

			m_firstSelectedEdgeModel = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(
				interactiveCanvas, this.HighlightingSegmentKey, false);

			m_secondSelectedEdgeModel = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(
				interactiveCanvas, this.HighlightingSegmentKey, true);
		}
		#endregion Constructors
	}
}
