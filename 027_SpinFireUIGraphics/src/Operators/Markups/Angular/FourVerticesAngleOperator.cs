/*
 * Builds an angle markup from four vertices picked one after another on a 2D interactive canvas.
 * Each pick has its own vertex selection model, and the four are given to the base operator in a
 * fixed order with a prompt key for each. While picking is in progress, OnMouseUp watches how the
 * base moves the current selection. After the second vertex it draws a guide line between the
 * first two, and after the fourth it removes that line. CreateMarkup then checks that all four
 * picks share one geometry scale before it creates the model.
 */
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using HPS;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    /// <summary>
    /// This class represents the FourVerticesAngle markup operator
    /// </summary>
    public class FourVerticesAngleOperator : MarkupOperator<Interactive2DCanvas, Interactive2DView>
    {
        // Members

        private readonly SelectedVertexModel<Interactive2DCanvas, Interactive2DView> _firstSelectedVertexModel;
        /// <summary>
        /// There is one selection model per pick, and all of them draw their highlights into
        /// HighlightingSegmentKey. Their first-to-fourth order matches both GetSelectedItems and
        /// the prompt table.
        /// </summary>
        private readonly SelectedVertexModel<Interactive2DCanvas, Interactive2DView> _secondSelectedVertexModel;
        private readonly SelectedVertexModel<Interactive2DCanvas, Interactive2DView> _thirdSelectedVertexModel;
        private readonly SelectedVertexModel<Interactive2DCanvas, Interactive2DView> _fourthSelectedVertexModel;
        
        /// <summary>
        /// This is set once Dispose has run, so later Dispose calls return early and base.Dispose
        /// runs only once.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// This is the guide line from the first to the second vertex. It is null whenever no line
        /// is shown, and DisposeLine relies on that.
        /// </summary>
        private LineModel _lineModel;

        // Initialization

        public FourVerticesAngleOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas) : base(events, interactive2DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "FourVerticesAngle";
            _firstSelectedVertexModel = new SelectedVertexModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, HighlightingSegmentKey);
            _secondSelectedVertexModel = new SelectedVertexModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, HighlightingSegmentKey);
            _thirdSelectedVertexModel = new SelectedVertexModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, HighlightingSegmentKey);
            _fourthSelectedVertexModel = new SelectedVertexModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, HighlightingSegmentKey);
        }

        protected override SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] GetSelectedItems()
        {
            // The order of this array is the pick order. OnMouseUp watches the second entry to
            // draw the guide line and the fourth entry to remove it.
            return new SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] { _firstSelectedVertexModel, _secondSelectedVertexModel, _thirdSelectedVertexModel, _fourthSelectedVertexModel };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // Geometry view data is looked up for each pick. The || chain stops at the first
            // lookup that fails, so the later lookups are skipped and null is returned without any
            // message.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_firstSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var firstGeometryViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_secondSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var secondGeometryViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_thirdSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var thirdGeometryViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_fourthSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var fourthGeometryViewData))
            {
                return null;
            }

            // All four picks must carry the same scale, each compared with the first. For example,
            // scales 1, 1, 2, 1 fail the second comparison, so the user sees the multi-selection
            // warning and no markup is made.
            if (!EqualityUtilities.AreEqual(firstGeometryViewData.Scale, secondGeometryViewData.Scale) ||
                !EqualityUtilities.AreEqual(firstGeometryViewData.Scale, thirdGeometryViewData.Scale) ||
                !EqualityUtilities.AreEqual(firstGeometryViewData.Scale, fourthGeometryViewData.Scale))
            {
                var messageBoxTitle = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(), messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            
            // The markup is built in the canvas's 2D graphics model. Each picked point is turned
            // into a Point3D for the model factory.
            var graphics2DModel = InteractiveCanvas.Graphics2DModel;
            var firstPosition2D = _firstSelectedVertexModel.Point.ToPoint3D();
            var secondPosition2D = _secondSelectedVertexModel.Point.ToPoint3D();
            var thirdPosition2D = _thirdSelectedVertexModel.Point.ToPoint3D();
            var fourthPosition2D = _fourthSelectedVertexModel.Point.ToPoint3D();

            // Any of the four scales could be passed here because they were checked to be equal;
            // the first one is used.
            return FourVerticesAngleModel.Create(graphics2DModel, in firstPosition2D, in secondPosition2D, in thirdPosition2D, in fourthPosition2D, in initialPoint, firstGeometryViewData.Scale);
        }

        protected override Dictionary<SelectedItemModel<Interactive2DCanvas, Interactive2DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<Interactive2DCanvas, Interactive2DView>, string>
            {
                { _firstSelectedVertexModel, "PickFourVerticesToDefineAngle" },
                { _secondSelectedVertexModel, "PickSecondVertex" },
                { _thirdSelectedVertexModel, "PickThirdVertex" },
                { _fourthSelectedVertexModel, "PickFourthVertex" }
            };
        }

        /// <summary>
        /// The guide line is freed only on an explicit Dispose (disposing is true). The instance is
        /// then marked as disposed, and the base releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                DisposeLine();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        public override bool OnMouseUp(GraphicsViewMarkupOperator<Interactive2DCanvas, Interactive2DView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            // This is captured before the base call because the base may advance SelectedItem to
            // the next pick. Comparing the old and new values tells which pick has just finished.
            var previousSelectedItem = SelectedItem;

            var isCompleted = base.OnMouseUp(graphicsViewMarkupOperator, mouseState);
            
            // Leaving the second vertex means the first two points are set. Any existing line is
            // removed first, so only one guide line is held at a time. The new line is then drawn
            // into the 2D view's segment.
            if (previousSelectedItem == _secondSelectedVertexModel && SelectedItem != _secondSelectedVertexModel)
            {
                DisposeLine();
                _lineModel = new LineModel(graphicsViewMarkupOperator.InteractiveView.Graphics2DView.SegmentKey, true);
                _lineModel.DrawLine(_firstSelectedVertexModel.Point, _secondSelectedVertexModel.Point);
            }

            // Leaving the fourth vertex ends the picking, so the guide line is no longer needed.
            if (previousSelectedItem == _fourthSelectedVertexModel && SelectedItem != _fourthSelectedVertexModel)
            {
                DisposeLine();
            }

            return isCompleted;
        }
        
        /// <summary>
        /// Base deactivation runs first, and then the guide line is removed so it does not stay on
        /// screen after the operator stops.
        /// </summary>
        protected override void Deactivate()
        {
            base.Deactivate();
            DisposeLine();
        }

        /// <summary>
        /// Disposes and clears the guide line, and returns at once when there is none. Dispose,
        /// Deactivate and OnMouseUp can therefore all call it without tracking whether a line was
        /// drawn.
        /// </summary>
        private void DisposeLine()
        {
            if (_lineModel == null)
            {
                return;
            }

            _lineModel.Dispose();
            _lineModel = null;
        }
    }
}
