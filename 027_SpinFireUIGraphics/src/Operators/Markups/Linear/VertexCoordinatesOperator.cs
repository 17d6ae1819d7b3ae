/*
 * Builds a coordinates markup for a vertex picked on an interactive canvas and shows a coordinate
 * popup as a preview. The constructor creates one vertex selection model and sets this operator as
 * its MarkupPreview, so the model can call back through IMarkupPreview to show or hide the popup.
 * CreateMarkup needs geometry view data for the selected key and passes that data's scale,
 * together with the vertex point, to the model factory.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// A measurement operator to locate the coordinates of a vertex.
	/// </summary>
	public class VertexCoordinatesOperator<TInteractiveCanvas, TInteractiveView> :
		MarkupOperator<TInteractiveCanvas, TInteractiveView>,
		IMarkupPreview
			where TInteractiveCanvas : InteractiveCanvas
			where TInteractiveView : InteractiveView
	{
		#region Fields

		/// <summary>
		/// Only selection model; it also holds this operator as its preview target.
		/// </summary>
		private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> m_selectedVertexModel;

		#endregion Fields

		#region Methods

		protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
		{
			return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
			{
				m_selectedVertexModel
			};
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			// If view data for the vertex's key cannot be found, no markup is made.
			var success = OperatorUtilities.GetSelectionGeometryViewData(
				m_selectedVertexModel.SelectedKey,
				InteractiveCanvas.GraphicsModel.Type, out var data);

			if (!success)
				return null;

			// The vertex point is converted from its HPS form, and the looked-up scale is passed
			// as geometryScale.
			return VertexCoordinatesModel.Create(InteractiveCanvas.GraphicsModel,
				m_selectedVertexModel.Point.ToPoint3D(), initialPoint,
				geometryScale: data.Scale);
		}

		protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
		{
			return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
			{
				{ m_selectedVertexModel, "PickVertexToLocateItsCoordinates" }
			};
		}

		/// <summary>
		/// Shows the selected vertex's current point in a coordinate popup on the graphics model,
		/// with null as the second argument.
		/// </summary>
		protected void ShowPreview(bool update)
		{
			InteractiveCanvas.GraphicsModel.ShowCoordinatePopup(m_selectedVertexModel.Point, null);
		}

		/// <summary>
		/// Hides the popup through the graphics model's measurement-popup call.
		/// </summary>
		protected void HidePreview()
		{
			InteractiveCanvas.GraphicsModel.HideMeasurementPopup();
		}

		/// <summary>
		/// The explicit interface members forward to the protected methods, so callers holding an
		/// IMarkupPreview reach the same popup logic.
		/// </summary>
		void IMarkupPreview.ShowPreview(bool update)
		{
			ShowPreview(update);
		}

		void IMarkupPreview.HidePreview()
		{
			HidePreview();
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="VertexCoordinatesOperator{TInteractiveCanvas, TInteractiveView}"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactiveCanvas">The interactive canvas.</param>
		public VertexCoordinatesOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
			: base(events, interactiveCanvas, HPS.Coordinate.Space.World)
		{
			this.MeasurementDisplayNameResourceKey = "VertexCoordinates";

			// The object initializer wires this operator in as the model's preview handler at
			// construction.
			m_selectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(
				interactiveCanvas, this.HighlightingSegmentKey, false) { MarkupPreview = this };
		}
		#endregion Constructors
	}
}
