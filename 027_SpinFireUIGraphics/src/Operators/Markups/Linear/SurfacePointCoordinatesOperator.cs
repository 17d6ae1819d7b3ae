/*
 * Produces a coordinates markup for one point picked on a surface in a 3D canvas. The constructor
 * creates the single surface-point selection model. GetSelectedItems exposes that model to the
 * base operator, and the message map pairs it with its prompt resource key. CreateMarkup delegates
 * to a public static factory, so the same markup can also be built from any graphics model and
 * selection model outside an operator instance. The factory yields null while the selection holds
 * no point.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.Graphics;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// A measurement operator to locate the coordinates of a point on a surface.
	/// </summary>
	public class SurfacePointCoordinatesOperator :
		MarkupOperator<Interactive3DCanvas, Interactive3DView>
	{
		#region Fields

		/// <summary>
		/// Only selection model here; its nullable SelectionPoint decides whether a markup can be
		/// made.
		/// </summary>
		private readonly SelectedPointOnSurfaceModel m_selectedSurfacePointModel;

		#endregion Fields

		#region Methods
		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				m_selectedSurfacePointModel
			};
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			return CreateSurfacePointCoordinatesModel(InteractiveCanvas.Graphics3DModel, initialPoint, m_selectedSurfacePointModel);
		}

		/// <summary>
		/// Maps each selection model to the resource key of its instruction message; this operator
		/// has a single entry.
		/// </summary>
		protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
		{
			return new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
			{
				{ m_selectedSurfacePointModel, "PickSurfacePointToLocateItsCoordinates" }
			};
		}

		public static SurfacePointCoordinatesModel CreateSurfacePointCoordinatesModel(
			Graphics3DModel graphics3DModel, in Point3D initialPoint,
			SelectedPointOnSurfaceModel selectedSurfacePointModel)
		{
			// With no selection point there is nothing to locate, so null is returned. Otherwise
			// the HPS point is converted to Point3D and paired with the initial point.
			if (selectedSurfacePointModel.SelectionPoint.HasValue)
				return SurfacePointCoordinatesModel.Create(graphics3DModel,
					selectedSurfacePointModel.SelectionPoint.Value.ToPoint3D(), initialPoint);

			return null;
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SurfacePointCoordinatesOperator"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactive3DCanvas">The interactive canvas.</param>
		public SurfacePointCoordinatesOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
			: base(events, interactive3DCanvas, HPS.Coordinate.Space.World)
		{
			this.MeasurementDisplayNameResourceKey = "SurfacePointCoordinates";

			m_selectedSurfacePointModel = new SelectedPointOnSurfaceModel(
				interactive3DCanvas, this.HighlightingSegmentKey, true);
		}
		#endregion Constructors
	}
}
