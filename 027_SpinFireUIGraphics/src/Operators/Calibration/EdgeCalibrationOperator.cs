/*
 * Lets the user pick one straight edge and passes its two end points to CalibrateDrawingModel. The
 * edge model is given this operator as its MarkupPreview, so it reaches ShowPreview and
 * HidePreview through IMarkupPreview. ShowPreview displays either a straight distance or a
 * measured edge length. Activate and Deactivate set CalibrateDrawingModel.IsOperatorActive, so
 * CalibrateDrawingModel must be assigned before activation.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Transactions;

namespace SpinFire.UI.Graphics.Operators.Calibration
{
    public class EdgeCalibrationOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>, IMarkupPreview
        where TInteractiveCanvas : Canvases.InteractiveCanvas
        where TInteractiveView: Views.InteractiveView
    {
        public CalibrateDrawingModel CalibrateDrawingModel { get; set; }

        private readonly SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> _selectedEdgeModel;
        /// <summary>
        /// Cached by ShowPreview, so a call with update false shows the popup again without
        /// recomputing.
        /// </summary>
        private double _lastMeasurementValue;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _selectedEdgeModel };
        }

        public override bool OnMouseUp(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            // Captured before base.OnMouseUp, which may move SelectedItem on; the comparison then
            // tests the pick this release finished.
            var selectedItemModel = SelectedItem;
            var handled = base.OnMouseUp(graphicsViewMarkupOperator, mouseState);
            if (selectedItemModel == _selectedEdgeModel)
            {
                Point[] points;
                _selectedEdgeModel.GetEdgePoints(out points);
                // Only the first and last points reach the calibration model, as the two ends of
                // the span.
                if (points != null)
                    CalibrateDrawingModel.UpdatePoints(points[0].ToPoint3D(),
                        points[points.Length - 1].ToPoint3D());
            }

            return handled;
        }

        protected void ShowPreview(bool update)
        {
            Point[] points;
            // The bool returned here, together with the collinearity test, picks which measurement
            // is shown.
            var isPiece = _selectedEdgeModel.GetEdgePoints(out points);

            var linearCoord = points.Select(p => p.ToPoint3D()).ToList();
            // Points within 1e-7 of a single line count as straight.
            var isSimple = MathUtilities.AreAllCoordsOnLine(linearCoord, 0.0000001);
            if (isPiece || isSimple)
            {
                // When update is false, the last cached value is shown.
                if (update)
                    _lastMeasurementValue = MathUtilities.CalculateRadialDistance(linearCoord);

                InteractiveCanvas.GraphicsModel.ShowDistancePopup(_lastMeasurementValue, DistanceType.Direct);
            }
            else
            {
                // For a curved edge, the length is computed from the selected component along the
                // points, and the final out value is discarded.
                if (update)
                    _lastMeasurementValue = Math3DUtilities.CalculateEdgeLengthFromComponent(
                        _selectedEdgeModel.SelectedComponent, points, false, out _);

                InteractiveCanvas.GraphicsModel.ShowLengthPopup(_lastMeasurementValue);
            }
        }

        protected void HidePreview()
        {
            InteractiveCanvas.GraphicsModel.HideMeasurementPopup();
        }

        void IMarkupPreview.ShowPreview(bool recalculate) => this.ShowPreview(recalculate);

        void IMarkupPreview.HidePreview() => this.HidePreview();

        public override bool IsUsedForMeasurement => false;

        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _selectedEdgeModel, "PickEdgeToMeasureItsLength"}
            };
        }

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

        public EdgeCalibrationOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas, Coordinate.Space.Window)
        {
            this.MeasurementDisplayNameResourceKey = "EdgeLength";

            // The edge model calls back into this operator through MarkupPreview.
            _selectedEdgeModel = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false)
            {
                MarkupPreview = this
            };
        }
    }
}
