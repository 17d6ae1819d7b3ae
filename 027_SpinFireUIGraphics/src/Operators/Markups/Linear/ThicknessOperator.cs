/*
 * Measures material thickness at a spot picked on a surface in a 3D canvas. A thickness selection
 * model supplies an origin and an intersection point, and CreateMarkup builds the markup from them
 * with the current distance type. The operator owns an options object, assigned to Options, whose
 * change event is forwarded to the selection model's IncludeEnclosedAssemblyItems. The constructor
 * subscribes and then applies the current value once, and Dispose unsubscribes a single time.
 * Cancelling resets the scene's bounding-box tree before the base cancellation runs.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using static SpinFire.Graphics.Utilities.OperatorUtilities;
using SpinFire.UI.Graphics.EventArguments;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// A measurement operator to compute the material thickness at a given point.
	/// </summary>
	public class ThicknessOperator :
		DistanceOperator<Interactive3DCanvas, Interactive3DView>
	{
		#region Fields

		/// <summary>
		/// Options created in the constructor and also assigned to Options, so changes made through
		/// Options reach the handler below.
		/// </summary>
		private readonly ThicknessOperatorOptions m_thicknessOperatorOptions;
		/// <summary>
		/// Only selection model; it supplies both points of the thickness markup.
		/// </summary>
		private readonly SelectedThicknessOnSurfaceModel m_selectedSurfaceModel;
		/// <summary>
		/// Guards Dispose so the unsubscription and the base disposal run once.
		/// </summary>
		private bool disposedValue;
		#endregion Fields

		#region Methods

		/// <summary>
		/// Updates whether enclosed assembly items are included in the surface selection.
		/// </summary>
		private void ThicknessOperatorOptions_IncludeEnclosedAssemblyItemsChanged(
			object sender, IncludeEnclosedAssemblyItemsEventArgs e)
		{
			// Copies the flag straight through; the constructor also calls this once to seed the
			// initial value.
			m_selectedSurfaceModel.IncludeEnclosedAssemblyItems = e.IsEnabled;
		}

		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				m_selectedSurfaceModel
			};
		}

		protected override void Dispose(bool disposing)
		{
			if (disposedValue)
				return;

			if (disposing)
			{
				// The handler is detached from the options object only on explicit disposal.
				m_thicknessOperatorOptions.IncludeEnclosedAssemblyItemsChanged -= ThicknessOperatorOptions_IncludeEnclosedAssemblyItemsChanged;
			}

			// Marked before the base call, so any later call returns at the guard.
			disposedValue = true;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Cancels the measurement and resets the scene's bounding box tree.
		/// </summary>
		protected override void CancelMeasurement()
		{
			// The scene must be an AssemblyBranchItemModel, or this cast throws
			// InvalidCastException.
			var scene = (AssemblyBranchItemModel)InteractiveCanvas.Graphics3DModel.Scene;

			scene.ResetAxisAlignedBoundingBoxTree();

			base.CancelMeasurement();
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			// Both nullable points are required. If either is missing, no markup is made;
			// otherwise origin and intersection become the model's two points.
			if (m_selectedSurfaceModel.Origin.HasValue)
			{
				if (m_selectedSurfaceModel.IntersectionPoint.HasValue)
				{
					Point intersectionPoint = m_selectedSurfaceModel.IntersectionPoint.Value;
					Point origin = m_selectedSurfaceModel.Origin.Value;

					return ThicknessModel.Create(InteractiveCanvas.Graphics3DModel, origin.ToPoint3D(),
						intersectionPoint.ToPoint3D(), initialPoint, DistanceType);
				}
			}

			return null;
		}

		protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
		{
			return new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
			{
				{ m_selectedSurfaceModel, "PickSurfaceToComputeItsThicknessAtThatPoint" }
			};
		}

		protected override MarkupOperatorOptions InitializeOptionsInstance()
		{
			return new ThicknessOperatorOptions();
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ThicknessOperator"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactive3DCanvas">The interactive canvas.</param>
		public ThicknessOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
			: base(events, interactive3DCanvas)
		{
			this.MeasurementDisplayNameResourceKey = "Thickness";

			m_selectedSurfaceModel = new SelectedThicknessOnSurfaceModel(
				interactive3DCanvas, HighlightingSegmentKey);

			m_thicknessOperatorOptions = new ThicknessOperatorOptions();
			m_thicknessOperatorOptions.IncludeEnclosedAssemblyItemsChanged +=
				ThicknessOperatorOptions_IncludeEnclosedAssemblyItemsChanged;
			// Applies the options' current value now, because subscribing alone does not push it
			// to the selection model.
			ThicknessOperatorOptions_IncludeEnclosedAssemblyItemsChanged(m_thicknessOperatorOptions,
				new IncludeEnclosedAssemblyItemsEventArgs(m_thicknessOperatorOptions.IncludeEnclosedAssemblyItems));
			this.Options = m_thicknessOperatorOptions;
		}

		#endregion Constructors
	}
}
