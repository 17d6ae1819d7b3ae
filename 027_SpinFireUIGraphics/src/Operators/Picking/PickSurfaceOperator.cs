/*
 * Lets the user pick surfaces in the 3D model through the PickOperator3DBase flow. A single
 * SelectedSequenceOfSurfaceModel does the selecting and is the only item GetSelectedItems returns.
 * The highlighting switch and the list of surfaces selected earlier are stored on that model, not
 * here.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// Implements an operator for picking surfaces from the 3D model
    /// </summary>
    public class PickSurfaceOperator : PickOperator3DBase
    {
        #region Member Variables
        // The model used to select the polyline
        private readonly SelectedSequenceOfSurfaceModel _selectedSharedPartPolylineModel;
        #endregion Member Variables

        #region Public Properties
        /// <summary>
        /// Sets whether to highlight faces upon selection completion
        /// </summary>
        public bool EnableHighlightingOnSelect
        {
            // Reads and writes the flag on the selection model, so this operator holds no copy of
            // it.
            get { return _selectedSharedPartPolylineModel.EnableHighlightingOnSelect; }
            set { _selectedSharedPartPolylineModel.EnableHighlightingOnSelect = value; }
        }

        /// <summary>
        /// The list of surfaces that were previously selected
        /// </summary>
        public List<AssemblyItemModel> AssemblyItemModels
        {
            // Write-only: the list goes to the selection model and cannot be read back through
            // this operator.
            set { _selectedSharedPartPolylineModel.PreviouslySelectedAssemblyItemModels = value; }
        }
        #endregion Public Properties

        #region Public Methods

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedSharedPartPolylineModel };
        }
        #endregion Public Methods

        #region Constructor
        public PickSurfaceOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickSurface";

            // Uses the base HighlightingSegmentKey, which already exists because the base
            // constructor runs first.
            _selectedSharedPartPolylineModel = new SelectedSequenceOfSurfaceModel(events, interactive3DCanvas,
                HighlightingSegmentKey);
            // Subscribes this operator to the event aggregator so it receives messages published
            // there.
            events.Subscribe(this);
            // The measurement information panel is hidden while surfaces are picked.
            ShowMeasurementInformationPanel = false;

            // A double click does not finish surface picking.
            _finishOnDoubleClick = false;
        }
        #endregion Constructor
    }
}
