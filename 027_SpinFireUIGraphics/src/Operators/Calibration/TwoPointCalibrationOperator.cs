/*
 * Takes two picked vertices and passes them to CalibrateDrawingModel as the calibration span. The
 * first point is picked, then the second, and only the release that completes the second pick
 * updates the model. Activate and Deactivate set CalibrateDrawingModel.IsOperatorActive, so the
 * model must be assigned before activation.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Calibration
{
    public class TwoPointCalibrationOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : Canvases.InteractiveCanvas
        where TInteractiveView : Views.InteractiveView
    {
        public CalibrateDrawingModel CalibrateDrawingModel { get; set; }

        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _firstPoint;
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _secondPoint;

        public override bool OnMouseUp(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            // Read before base.OnMouseUp, which may advance SelectedItem, so the check below tests
            // the pick this release finished.
            var selectedItemModel = SelectedItem;
            var handled = base.OnMouseUp(graphicsViewMarkupOperator, mouseState);
            // Point.Origin acts as the not-picked value, so a second vertex exactly at the origin
            // does not update the model.
            if (selectedItemModel == _secondPoint && _secondPoint.Point != Point.Origin())
                CalibrateDrawingModel.UpdatePoints(_firstPoint.Point.ToPoint3D(), _secondPoint.Point.ToPoint3D());

            return handled;
        }

        /// <summary>
        /// Array order is the pick order: first vertex, then second.
        /// </summary>
        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems() => new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _firstPoint, _secondPoint };

        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                {_firstPoint, "PickTwoVerticesToMeasureDistanceBetweenThem"},
                {_secondPoint, "PickSecondVertex"}
            };
        }

        public override bool IsUsedForMeasurement => false;

        protected override void Activate()
        {
            base.Activate();
            this.CalibrateDrawingModel.IsOperatorActive = true;
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            this.CalibrateDrawingModel.IsOperatorActive = false;
        }

        public TwoPointCalibrationOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas, Coordinate.Space.Window)
        {
            this.MeasurementDisplayNameResourceKey = "Pick2Vertices";

            this._firstPoint = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, true);
            this._secondPoint = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, true);
        }
    }
}
