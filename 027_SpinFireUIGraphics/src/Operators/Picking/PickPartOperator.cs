/*
 * Lets the user pick parts in the 3D model through the PickOperator3DBase activate and deactivate
 * flow. A single SelectedSequenceOfPartModel does the selecting, and GetSelectedItems returns it
 * as the operator's only selection item. The list of parts selected earlier and the selection mode
 * both pass straight through to that model, so this class keeps no selection state of its own.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// Implements an operator for picking parts from the 3D model
    /// </summary>
    public class PickPartOperator : PickOperator3DBase
    {
        #region Member Variables
        // The models used to select the polylines
        private readonly SelectedSequenceOfPartModel _selectedPolylinesModel;
        #endregion Member Variables

        #region Public Properties
        /// <summary>
        /// The list of parts that were previously selected
        /// </summary>
        public List<AssemblyItemModel> AssemblyItemModels
        {
            // Write-only: the list is handed to the selection model and cannot be read back
            // through this operator.
            set { _selectedPolylinesModel.PreviouslySelectedAssemblyItemModels = value; }
        }

        /// <summary>
        /// Reads and writes the mode on the selection model, so a change applies to the next pick
        /// at once.
        /// </summary>
        public SelectionModeOptionModel.SelectionMode SelectionMode
        {
            get { return _selectedPolylinesModel.SelectionMode; }
            set { _selectedPolylinesModel.SelectionMode = value; }
        }
        #endregion Public Properties

        #region Public Methods

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedPolylinesModel };
        }   
        #endregion Public Methods

        #region Constructor
        public PickPartOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickPart";

            // Uses the base class HighlightingSegmentKey, which already exists because the base
            // constructor runs before this body.
            _selectedPolylinesModel = new SelectedSequenceOfPartModel(events, interactive3DCanvas, HighlightingSegmentKey);
            // Subscribes this operator to the event aggregator so it receives messages published
            // there.
            events.Subscribe(this);
            ShowMeasurementInformationPanel = false;

            // A double click does not finish part picking.
            _finishOnDoubleClick = false;
        }
        #endregion Constructor
    }
}
