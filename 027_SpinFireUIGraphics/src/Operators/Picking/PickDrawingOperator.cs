/*
 * Sets up 2D picking of drawing items through a sequence selection model. That model receives the
 * event aggregator, the 2D canvas and the highlighting segment. The operator passes its previously
 * selected items and selection mode straight through to the model and returns the model as its
 * single selected item.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups;
using System.Collections.Generic;
using UI = SpinFire.UI;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class PickDrawingOperator : PickOperator2DBase
    {
        private readonly SelectedSequenceOfDrawingModel _selectedItemModel; // Required for sequencing

        /// <summary>
        /// Write-only: the list is stored on the model as its previously selected drawing items,
        /// not on the operator.
        /// </summary>
        public List<DrawingItemModel> DrawingItemModels { set => _selectedItemModel.PreviouslySelectedDrawingItemModels = value; }
        public SelectionModeOptionModel.SelectionMode SelectionMode { get => _selectedItemModel.SelectionMode; set => _selectedItemModel.SelectionMode = value; }

        protected override SelectedItemModel<Interactive2DCanvas, UI.Graphics.Views.Interactive2DView>[] GetSelectedItems()
        {
            return new[] { _selectedItemModel };
        }

        public PickDrawingOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickDrawing";
            _selectedItemModel = new SelectedSequenceOfDrawingModel(events, interactive2DCanvas, HighlightingSegmentKey);
            events.Subscribe(this);
            ShowMeasurementInformationPanel = false;
        }
    }
}
