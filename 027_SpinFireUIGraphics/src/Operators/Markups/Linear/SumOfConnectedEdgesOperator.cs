/*
 * Builds a sum-of-connected-edges measurement markup from a chain of edges the user picks on an
 * interactive canvas of either kind. The constructor creates one sequence-of-edges selection
 * model, and GetSelectedItems hands it to the base operator as the only item to pick. CreateMarkup
 * reads each picked edge's points, inversion flag and component into three parallel arrays. It
 * uses the first end point of the chain as the handle and passes everything, with the first edge's
 * geometry scale, to the model factory.
 */
using Caliburn.Micro;
using HPS;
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
	/// A measurement operator to compute sum of edges.
	/// </summary>
	/// <typeparam name="TInteractiveCanvas">The type of the interactive canvas.</typeparam>
	/// <typeparam name="TInteractiveView">The type of the interactive view.</typeparam>
	public class SumOfConnectedEdgesOperator<TInteractiveCanvas, TInteractiveView> :
		MarkupOperator<TInteractiveCanvas, TInteractiveView>
			where TInteractiveCanvas : InteractiveCanvas
			where TInteractiveView : InteractiveView
	{
		#region Fields

		/// <summary>
		/// Sole selection model for this operator. CreateMarkup reads both its SelectedEdgeModels
		/// list and its EdgeEndPoints.
		/// </summary>
		private readonly SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView> m_selectedSequenceOfEdgesModel;

		#endregion Fields

		#region Methods
		protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
		{
			return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
			{
				m_selectedSequenceOfEdgesModel
			};
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			// Geometry view data is looked up only for the first picked edge, so its scale stands
			// for the whole chain. If the lookup fails, no markup is made.
			var success = OperatorUtilities.GetSelectionGeometryViewData(
				m_selectedSequenceOfEdgesModel.SelectedEdgeModels[0].SelectedKey,
				InteractiveCanvas.GraphicsModel.Type, out var data);

			if (!success)
				return null;

			int edgeCount = m_selectedSequenceOfEdgesModel.SelectedEdgeModels.Count;
			// The three arrays are filled in step: index i of each describes the i-th edge in
			// SelectedEdgeModels. For example, three picked edges give three point arrays, three
			// flags and three components.
			var edgePointsOriented = new Point3D[edgeCount][];
			var isSelectedEdgeInverted = new bool[edgeCount];
			var selectedComponents = new HPS.Component[edgeCount];

			for (int i = 0; i < edgeCount; ++i)
			{
				// GetEdgePoints hands back the edge's HPS points through the out parameter and
				// returns the inversion flag. The points are then converted to Point3D for the
				// model.
				isSelectedEdgeInverted[i] =
					m_selectedSequenceOfEdgesModel.SelectedEdgeModels[i].GetEdgePoints(out var edgePoints);

				edgePointsOriented[i] = edgePoints.ToPoint3Ds();

				selectedComponents[i] = m_selectedSequenceOfEdgesModel.SelectedEdgeModels[i].SelectedComponent;
			}

			// The first entry of EdgeEndPoints becomes the markup's handle point.
			var handle = m_selectedSequenceOfEdgesModel.EdgeEndPoints[0].ToPoint3D();

			return SumOfConnectedEdgesModel.Create(InteractiveCanvas.GraphicsModel,
				edgePointsOriented, isSelectedEdgeInverted, selectedComponents, handle, initialPoint, data.Scale);
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SumOfConnectedEdgesOperator{TInteractiveCanvas, TInteractiveView}"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactiveCanvas">The interactive canvas.</param>
		public SumOfConnectedEdgesOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
			: base(events, interactiveCanvas, HPS.Coordinate.Space.World)
		{
			this.MeasurementDisplayNameResourceKey = "SumOfConnectedEdges";

			m_selectedSequenceOfEdgesModel = new SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView>(
				interactiveCanvas, this.HighlightingSegmentKey, true, false, false, false);
		}
		#endregion Constructors
	}
}
