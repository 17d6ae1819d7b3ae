/*
 * Shared base for the 2D shape markup operators (polylines, curves, rectangles, ovals, callouts).
 * The protected constructor maps the shape type to one sequence-of-screen-points selection model,
 * and that model is the only item the operator steps through while the user places points.
 * Subclasses pass their shape type, may change the model's maximum point count afterwards, and
 * override CreateMarkup to build the markup from the picked points. The operator also owns the
 * model's disposal, blocks right-click resets while a handle is being dragged, and re-enables
 * handle transforms when a measurement is cancelled.
 */
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using Caliburn.Micro;
using HPS;
using System;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    public partial class Shape2DOperator : MarkupOperator<Interactive2DCanvas, Interactive2DView>
    {
        /// <summary>
        /// Guards Dispose so a second call returns at once and does not dispose the selection model
        /// twice.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Assigned once in the constructor from the shape type and then resized by subclasses
        /// through its Max property; it is disposed in Dispose.
        /// </summary>
        protected readonly SequenceOfScreenPointModel<Interactive2DCanvas, Interactive2DView> _sequenceOfScreenPointModel;

        #region Protected Enums

        /// <summary>
        /// List of supported shape types
        /// </summary>
        protected enum ShapeType
        {
            /// <summary>
            /// Polyline shape
            /// </summary>
            Polyline,

            /// <summary>
            /// Closed polyline shape
            /// </summary>
            ClosedPolyline,

            /// <summary>
            /// Curve shape
            /// </summary>
            Curve,

            /// <summary>
            /// Rectangle shape
            /// </summary>
            Rectangle,

            /// <summary>
            /// Rounded rectangle shape
            /// </summary>
            RoundedRectangle,

            /// <summary>
            /// Oval shape
            /// </summary>
            Oval,

            /// <summary>
            /// Text callout with left pointer
            /// </summary>
            RightCallout,

            /// <summary>
            /// Text callout with right pointer
            /// </summary>
            LeftCallout,

            /// <summary>
            /// Curvy call-out
            /// </summary>
            CloudCallout
        }

        #endregion Protected Enums

        #region Protected Properties
        /// <summary>
        /// A single-element array, so the whole pick sequence for a shape is handled by this one
        /// model.
        /// </summary>
        protected override SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] { _sequenceOfScreenPointModel };
        }
        /// <summary>
        /// The resource key for measurement type
        /// </summary>
        public override string DisplayNamePostfixResourceKey => null;

        /// <summary>
        /// Shape operators stays in markup operator even after complete drawing. No need start another measurement to update markup.
        /// </summary>
        protected override bool IsMarkupDraggingAfterCreating => false;

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Disposes the selection model only on the managed path, marks the object disposed, then
        /// always lets the base class clean up its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                _sequenceOfScreenPointModel.Dispose();
            }

            disposed = true;

            base.Dispose(disposing);
        }

        #region Markup operator

        /// <summary>
        /// Neither branch calls the base handler; a non-null SelectedItem returns true, and
        /// otherwise false is returned.
        /// </summary>
        protected override bool OnRightMouseDown(GraphicsViewMarkupOperator<Interactive2DCanvas, Interactive2DView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            if (SelectedItem != null)
            {
                //Don't allow right-click to reset this markup while dragging a handle
                return true;
            }
            return false;
        }

        protected override void CancelMeasurement()
        {
            // Read as ShapeModel before the measurements are cancelled; the result is null for any
            // markup that is not a ShapeModel, and then no handles are re-enabled.
            var shapeModel = MarkupModel as ShapeModel;

            InteractiveCanvas.CancelMeasurements();

            if (shapeModel != null)
            {
                // Re-enable transforming the shape
                InteractiveCanvas.Interactive2DView.EnableTransformByHandles(shapeModel);
            }
            // Refreshes the views so the cancelled preview and the restored handles are redrawn.
            UpdateGraphicsViews();
        }

        #endregion Markup operator

        #endregion Protected Methods

        #region Constructors

        protected Shape2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas, ShapeType shapeType)
            : base(events, interactive2DCanvas, Coordinate.Space.World)
        {
            switch (shapeType)
            {
                case ShapeType.Polyline:
                case ShapeType.ClosedPolyline:
                    // Polyline and ClosedPolyline share one model type; the third argument is true
                    // only for ClosedPolyline.
                    _sequenceOfScreenPointModel = new SelectedPolylineModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, HighlightingSegmentKey, shapeType == ShapeType.ClosedPolyline, true);
                    break;

                case ShapeType.Curve:
                    _sequenceOfScreenPointModel = new SelectedCurveLineModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;

                case ShapeType.Rectangle:
                    _sequenceOfScreenPointModel = new SelectedRectangle2DModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;

                case ShapeType.RoundedRectangle:
                    _sequenceOfScreenPointModel = new SelectedRoundedRectangle2DModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;

                case ShapeType.Oval:
                    _sequenceOfScreenPointModel = new SelectedOval2DModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;

                case ShapeType.RightCallout:
                    _sequenceOfScreenPointModel = new SelectedRightCallout2DModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;

                case ShapeType.LeftCallout:
                    _sequenceOfScreenPointModel = new SelectedLeftCallout2DModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;

                case ShapeType.CloudCallout:
                    _sequenceOfScreenPointModel = new SelectedCloudCallout2DModel(interactive2DCanvas, HighlightingSegmentKey);
                    break;
            }

            // Draws the preview with the thin markup line width, sized in world-space units.
            _sequenceOfScreenPointModel.SetPreviewLineWidth(MarkupModelConstants.ThinPointLineWidth, Line.SizeUnits.WorldSpace);

            // The replace works on the literal class name: "Shape2DOperator" becomes "Shape", and
            // every subclass gets that same key.
            MeasurementDisplayNameResourceKey = nameof(Shape2DOperator).Replace("2DOperator", string.Empty);
        }

        #endregion Constructors
    }
}
