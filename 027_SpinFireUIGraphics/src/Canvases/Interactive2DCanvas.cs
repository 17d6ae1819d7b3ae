/*
 * Gives a 2D drawing canvas one entry point for picking, zooming, notes, measurements,
 * calibration, 2D shapes and stamps, and hands each request on to an Interactive2DView. The view
 * is not made in the constructor: InitializeInteractive2DView must run once after construction,
 * before any other member that touches Interactive2DView, or those calls find the property null.
 * Before starting a tool, most methods call CancelMeasurements. That call ends any pending
 * print-region zoom and any running measurement on the view, so only one tool is active at a time.
 * On disposal, the view is disposed first, and then the base class disposes the graphics model and
 * the cached markup operators.
 */
using SpinFire.Common.ViewModels;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Canvases
{
    /// <summary>
    /// Encapsulates and operate an interactive 2D canvas.
    /// </summary>
    public partial class Interactive2DCanvas : InteractiveCanvas
    {
        /// <summary>
        /// The graphics2DModel
        /// </summary>
        private readonly Graphics2DModel graphics2DModel;

        /// <summary>
        /// Gets the information about camera, window and model.
        /// </summary>
        public Interactive2DView Interactive2DView { get; private set; }

        /// <summary>
        /// Gets the interactive canvas model graphics .
        /// </summary>
        public Graphics2DModel Graphics2DModel
        {
            get
            {
                // Returns the same object the constructor gave to the base class as GraphicsModel.
                // The field keeps its 2D type so that Graphics2DView can be reached without a
                // cast.
                return graphics2DModel;
            }
        }

        /// <summary>
        /// Gets the browser2D drawings view model interface.
        /// </summary>
        public IBrowser2DDrawingViewModel? Browser2DDrawingsViewModel { get; set; }

        /// <summary>
        /// Dispose all interactive canvas dependencies. 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns here. The base class sets Disposed only at the end of its
            // own Dispose, so the view and the base resources are released once.
            if (Disposed)
                return;

            // Only an explicit Dispose reaches this branch. From the base finalizer (disposing
            // false), the managed view is left untouched and only the base bookkeeping runs.
            if (disposing)
            {
                // The view is released while the graphics model it was built from, through
                // Graphics2DView, still exists. The base call below disposes that model
                // afterwards.
                Interactive2DView.Dispose();
            }

            // The base class disposes GraphicsModel and every cached markup operator, clears the
            // cache and sets Disposed to true.
            base.Dispose(disposing);
        }

        public void PickDrawing(IPickOperator2DEventHandler pickOperatorEventHandler, List<DrawingItemModel> drawingItemModels)
        {
            // Clears focus, any print-region zoom and any running measurement, so the pick
            // operator starts with no other tool active on the view.
            CancelFocusAndMeasurements();
            Interactive2DView.PickDrawing(pickOperatorEventHandler, drawingItemModels);
        }

        public void CancelFocus()
        {
            Interactive2DView.CancelFocus();
        }

        public override void CancelFocusAndMeasurements()
        {
            // Focus is cleared before measurements; both end up on the same Interactive2DView.
            CancelFocus();
            CancelMeasurements();
        }

        public override void CancelMeasurements()
        {
            // A pending print-region zoom is ended together with measurements. Because of this,
            // every tool starter below that calls CancelMeasurements also drops an unfinished
            // print-region zoom.
            Interactive2DView.CancelZoomPrintRegion();
            Interactive2DView.CancelMeasurements();
        }

        public override void CancelZoomPrintRegion()
        {
            Interactive2DView.CancelZoomPrintRegion();
        }

        /// <summary>
        /// Overrides the abstract base member and only forwards it; unlike the tool starters, it
        /// cancels nothing else.
        /// </summary>
        public override void CancelZoomWindow()
        {
            Interactive2DView.CancelZoomWindow();
        }

        public void FocusOnView()
        {
            Interactive2DView.FocusOnView();
        }

        public void ZoomWindow()
        {
            // Unlike ZoomPrintRegion, this starts a zoom window without calling CancelMeasurements
            // first, so a running measurement is not cancelled here.
            Interactive2DView.ZoomWindow();
        }

        public override void ZoomPrintRegion()
        {
            // CancelMeasurements also cancels any earlier print-region zoom, so a new one always
            // starts from a clean state.
            CancelMeasurements();
            Interactive2DView.ZoomPrintRegion();
        }

        public void VertexNote()
        {
            // Notes follow the same two steps as every tool below: cancel the current zoom-print
            // and measurement work, then start the requested operation on the view.
            CancelMeasurements();
            Interactive2DView.VertexNote();
        }

        public void EdgeNote()
        {
            CancelMeasurements();
            Interactive2DView.EdgeNote();
        }

        public void DrawingNote()
        {
            CancelMeasurements();
            Interactive2DView.DrawingNote();
        }

        public void Note2D()
        {
            CancelMeasurements();
            Interactive2DView.Note2D();
        }

        public void VertexCoordinates()
        {
            CancelMeasurements();
            // The coordinate, distance, area, arc and angle tools below differ only in which
            // Interactive2DView operation they start after the cancel.
            Interactive2DView.VertexCoordinates();
        }

        public void ArcCenterCoordinates()
        {
            CancelMeasurements();
            Interactive2DView.ArcCenterCoordinates();
        }

        public void TwoEdgeIntersectionPointCoordinates()
        {
            CancelMeasurements();
            Interactive2DView.TwoEdgeIntersectionPointCoordinates();
        }

        public void EdgeLength()
        {
            CancelMeasurements();
            Interactive2DView.EdgeLength();
        }

        public void VertexToVertex()
        {
            CancelMeasurements();
            Interactive2DView.VertexToVertex();
        }

        public void TwoPointCalibration(CalibrateDrawingModel calibrateDrawingModel)
        {
            CancelMeasurements();
            // The calibration model is handed to the view unchanged. This method does not check it
            // or change it.
            Interactive2DView.TwoPointCalibration(calibrateDrawingModel);
        }

        public void EdgeCalibration(CalibrateDrawingModel calibrateDrawingModel)
        {
            CancelMeasurements();
            // Same as TwoPointCalibration, except that the view takes the calibration from an edge
            // instead of two points.
            Interactive2DView.EdgeCalibration(calibrateDrawingModel);
        }

        public void VertexToEdge()
        {
            CancelMeasurements();
            Interactive2DView.VertexToEdge();
        }

        public void ArcCenterToEdge()
        {
            CancelMeasurements();
            Interactive2DView.ArcCenterToEdge();
        }

        public void ArcCenterToArcCenter()
        {
            CancelMeasurements();
            Interactive2DView.ArcCenterToArcCenter();
        }

        public void SumOfConnectedEdges()
        {
            CancelMeasurements();
            Interactive2DView.SumOfConnectedEdges();
        }

        public void MinimumDistanceBetweenEdges()
        {
            CancelMeasurements();
            Interactive2DView.MinimumDistanceBetweenEdges();
        }

        public void BoundaryCenterByEdges()
        {
            CancelMeasurements();
            Interactive2DView.BoundaryCenterByEdges();
        }

        public void BoundaryAreaByEdges()
        {
            CancelMeasurements();
            Interactive2DView.BoundaryAreaByEdges();
        }

        public void BoundaryAreaByVertices()
        {
            CancelMeasurements();
            Interactive2DView.BoundaryAreaByVertices();
        }

        public void ArcDiameter()
        {
            CancelMeasurements();
            Interactive2DView.ArcDiameter();
        }

        public void ArcRadius()
        {
            CancelMeasurements();
            Interactive2DView.ArcRadius();
        }

        public void CircleByThreeVertices()
        {
            CancelMeasurements();
            Interactive2DView.CircleByThreeVertices();
        }

        public void ThreeVerticesAngle()
        {
            CancelMeasurements();
            Interactive2DView.ThreeVerticesAngle();
        }

        public void FourVerticesAngle()
        {
            CancelMeasurements();
            Interactive2DView.FourVerticesAngle();
        }

        public void TwoEdgeAngle()
        {
            CancelMeasurements();
            Interactive2DView.TwoEdgeAngle();
        }

        public void SmartEdgeDimension()
        {
            CancelMeasurements();
            Interactive2DView.SmartEdgeDimension();
        }

        public void Rectangle2D()
        {
            CancelMeasurements();
            // The 2D shape and callout methods below repeat the cancel-then-start pattern with no
            // parameters.
            Interactive2DView.Rectangle2D();
        }

        public void RoundedRectangle2D()
        {
            CancelMeasurements();
            Interactive2DView.RoundedRectangle2D();
        }

        public void Oval2D()
        {
            CancelMeasurements();
            Interactive2DView.Oval2D();
        }

        public void RightCallout2D()
        {
            CancelMeasurements();
            Interactive2DView.RightCallout2D();
        }

        public void LeftCallout2D()
        {
            CancelMeasurements();
            Interactive2DView.LeftCallout2D();
        }

        public void CloudCallout2D()
        {
            CancelMeasurements();
            Interactive2DView.CloudCallout2D();
        }

        public void TwoPointsLine2D()
        {
            CancelMeasurements();
            Interactive2DView.TwoPointsLine2D();
        }

        public void Polyline2D()
        {
            CancelMeasurements();
            Interactive2DView.Polyline2D();
        }

        public void CurveLine2D()
        {
            CancelMeasurements();
            Interactive2DView.CurveLine2D();
        }

        public void ClosedPolyLine2D()
        {
            CancelMeasurements();
            // The canvas method name and the view method name are spelled differently; the call
            // goes to the view's ClosedPolyline2D.
            Interactive2DView.ClosedPolyline2D();
        }

        public void DrawStamp(StampViewModel stampViewModel)
        {
            CancelMeasurements();
            // The stamp view model goes straight to the view after measurements are cancelled.
            Interactive2DView.DrawStamp(stampViewModel);
        }

        public void InitializeInteractive2DView()
        {
            // Builds the view from the event aggregator (taken from the graphics model's Events in
            // the base constructor), this canvas and the model's Graphics2DView. Every forwarding
            // method above depends on this having run.
            Interactive2DView = new Interactive2DView(Events, this, Graphics2DModel.Graphics2DView);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interactive2DCanvas"/> class.
        /// </summary>
        /// <param name="graphics2DModel">The graphics2DModel.</param>
        public Interactive2DCanvas(Graphics2DModel graphics2DModel) : base(graphics2DModel)
        {
            // This holds the same instance that the base constructor stores as graphicsModel, so
            // GraphicsModel and Graphics2DModel return one object.
            this.graphics2DModel = graphics2DModel;
        }
    }
}
