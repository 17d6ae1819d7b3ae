/*
 * Measures the length of a tube selection in a 3D canvas. A tube-length selection model collects
 * tube sections, and once at least one is selected, CreateMarkup builds the markup from the
 * sections that model generates. The operator owns options with an auto-complete switch. The
 * constructor subscribes to its change event, pushes the current value into the selection model
 * once and exposes the options; Dispose detaches the handler a single time.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// A measurement operator to compute the length of a tube and its curvilinear abscissa at a given point.
	/// </summary>
	public class TubeLengthOperator :
		MarkupOperator<Interactive3DCanvas, Interactive3DView>
	{
		#region Fields

		/// <summary>
		/// Tube-length options; its AutoCompleteEnabledChanged event is routed to the selection
		/// model.
		/// </summary>
		private readonly TubeLengthOperatorOptions m_pathLengthOperatorOptions;
		private readonly SelectedTubeLengthModel m_selectedTubeLengthModel;
		/// <summary>
		/// Guards Dispose so its body runs once.
		/// </summary>
		private bool disposedValue;

		#endregion Fields

		#region Methods

		private void TubeLengthOperatorOptions_TubeLengthAutoComplete(
			object sender, AutoCompleteEnabledEventArgs e)
		{
			// Turns the selection model's auto-complete on or off to match the options.
			m_selectedTubeLengthModel.EnableAutoComplete(e.IsEnabled);
		}

		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				m_selectedTubeLengthModel
			};
		}

		protected override void Dispose(bool disposing)
		{
			if (disposedValue)
				return;

			if (disposing)
			{
				// The handler is detached only on explicit disposal; disposedValue is set either
				// way before the base call.
				m_pathLengthOperatorOptions.AutoCompleteEnabledChanged -= TubeLengthOperatorOptions_TubeLengthAutoComplete;
			}

			disposedValue = true;

			base.Dispose(disposing);
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			// With zero sections there is nothing to measure, so null is returned. Otherwise the
			// selected sections are generated at this point and passed to the model.
			if (m_selectedTubeLengthModel.TubeSectionCount > 0)
				return TubeLengthModel.Create(InteractiveCanvas.Graphics3DModel,
					m_selectedTubeLengthModel.GenerateSelectedTubeSections(), initialPoint);

			return null;
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TubeLengthOperator"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactive3DCanvas">The interactive canvas.</param>
		public TubeLengthOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
			: base(events, interactive3DCanvas, HPS.Coordinate.Space.World)
		{
			this.MeasurementDisplayNameResourceKey = "TubeLength";

			// Unlike the other selection models here, this one also receives the event aggregator.
			m_selectedTubeLengthModel = new SelectedTubeLengthModel(events,
				interactive3DCanvas, HighlightingSegmentKey);

			m_pathLengthOperatorOptions = new TubeLengthOperatorOptions();
			m_pathLengthOperatorOptions.AutoCompleteEnabledChanged +=
				TubeLengthOperatorOptions_TubeLengthAutoComplete;
			// Seeds the selection model with the current auto-complete state, since subscribing
			// does not call the handler.
			TubeLengthOperatorOptions_TubeLengthAutoComplete(m_pathLengthOperatorOptions,
				new AutoCompleteEnabledEventArgs(m_pathLengthOperatorOptions.AutoCompleteEnabled));
			this.Options = m_pathLengthOperatorOptions;
		}
		#endregion Constructors
	}
}
