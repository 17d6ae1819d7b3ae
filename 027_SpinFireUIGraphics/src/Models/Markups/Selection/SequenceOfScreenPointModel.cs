/*
 * Collects a sequence of picked points, keeping each as a screen point and its matching world
 * point. Each pick is handled by a ScreenPointModel made in CreateNextItem. Select and Highlight
 * both go through SetScreenPoint. When snapping is on and Control is not held, SetScreenPoint
 * snaps to geometry found by OperatorUtilities.SelectPoint and moves a marker segment there;
 * otherwise it uses the raw window position. Select appends both points only when both exist, and
 * SelectNextItem says whether Max allows another pick. SetupGraphicsViewSettings pushes style,
 * visibility and selectability state that RestoreGraphicsViewSettings pops in reverse order, and
 * Reset clears both lists.
 */
using System;
using System.Collections.Generic;
using HPS;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SequenceOfScreenPointModel<TInteractiveCanvas, TInteractiveView> : SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Select adds to this list and to SelectedWorldPoints together, and Reset clears both
        /// together, so index i in each list refers to the same pick.
        /// </summary>
        public List<Point> SelectedScreenPoints { get; }

        public List<Point> SelectedWorldPoints { get; }

        // Max = 0 is no limit
        public uint Max { get; set; } = 0;

        /// <summary>
        /// This is null when the current item is not a ScreenPointModel; items made by
        /// CreateNextItem always are.
        /// </summary>
        public ScreenPointModel<TInteractiveCanvas, TInteractiveView> ScreenPointModel => SelectedSingleItemModel as ScreenPointModel<TInteractiveCanvas, TInteractiveView>;

        public override string InformationMessageResourceKey
        {
            get
            {
                // A limit of exactly two points uses its own message key; any other limit,
                // including no limit, uses the current point model's key.
                if (Max == 2)
                {
                    return "Pick2ScreenPoints";
                }
                else
                {
                    return ScreenPointModel.InformationMessageResourceKey;
                }
            }
        }

        /// <summary>
        /// Fixed at construction. When it is false, the snapping subsegment and the marker model
        /// are never created and their fields stay null, which is why each use below is guarded by
        /// this flag.
        /// </summary>
        private readonly bool isSnappingEnabled;

        private bool isDisposed;

        /// <summary>
        /// Stores the setting as read at setup, so RestoreGraphicsViewSettings pops only what was
        /// pushed, even if the setting changes in between.
        /// </summary>
        private bool verticesVisibleAtSetup;

        /// <summary>
        /// This is the snapping subsegment created by this class, which is separate from the key
        /// passed to the base class.
        /// </summary>
        private SegmentKey highlightingSegmentKey;

        private HighlightedVertexMarkerLineModel highlightedVertexMarkerLineModel;

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return at once, so nothing is released twice.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (highlightedVertexMarkerLineModel != null)
                {
                    highlightedVertexMarkerLineModel.Dispose();
                    highlightedVertexMarkerLineModel = null;
                }

                if (highlightingSegmentKey != null)
                {
                    // Delete removes the subsegment created in the constructor, and Dispose then
                    // releases the handle to it.
                    highlightingSegmentKey.Delete();
                    highlightingSegmentKey.Dispose();
                    highlightingSegmentKey = null;
                }
            }

            isDisposed = true;

            // The base class is disposed last, after this class has released its own resources.
            base.Dispose(disposing);
        }

        protected override SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> CreateNextItem()
        {
            // Each point gets a new subsegment of HighlightingSegmentKey and the same snapping
            // flag.
            return new ScreenPointModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey.Subsegment(), isSnappingEnabled);
        }

        public override bool SelectNextItem()
        {
            // The base class result is ignored. The method returns true while there is no limit or
            // fewer than Max points are held. For example, with Max=2 it returns true after one
            // point and false after two.
            base.SelectNextItem();

            return Max == 0 || SelectedScreenPoints.Count < Max;
        }

        public override void SetupGraphicsViewSettings(TInteractiveView interactiveView)
        {
            base.SetupGraphicsViewSettings(interactiveView);

            // Read here and passed to PushSelectablePointVisibility, but only when vertices are
            // visible.
            var legacyPointSelectionEnabled = Viewer3DSettings.Default.LegacyPointSelectionEnabled;

            verticesVisibleAtSetup = Viewer3DSettings.Default.VerticesVisible;

            if (verticesVisibleAtSetup)
            {
                // Pushes the highlighted-vertices segment as a style onto the model segment.
                // RestoreGraphicsViewSettings flushes it again.
                var highlightedVerticesSegmentStyleControl = InteractiveCanvas.GraphicsModel.ModelSegmentKey.GetStyleControl();

                highlightedVerticesSegmentStyleControl.PushSegment(InteractiveCanvas.GraphicsModel.HighlightedVerticesKey);

                PushSelectablePointVisibility(interactiveView, legacyPointSelectionEnabled);
            }

            if (isSnappingEnabled)
            {
                highlightedVertexMarkerLineModel.AddArcCentersToView();
            }

            // Starts from disabled selectability and turns on lines (forced), markers, faces and
            // edges, so a pick can land on any of them.
            interactiveView.GraphicsView.PushSelectabilitySafe(GraphicsView.DisabledSelectability
                .SetLines(Selectability.Value.ForcedOn)
                .SetMarkers(Selectability.Value.On)
                .SetFaces(Selectability.Value.On)
                .SetEdges(Selectability.Value.On));

            interactiveView.GraphicsView.Update();
        }

        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // Passing false means the highlight marker line is hidden during a real pick.
            SetScreenPoint(interactiveView, mouseStateData, false);

            // Both values are needed; if either is missing, nothing is recorded and the pick
            // fails.
            if (ScreenPointModel.ScreenPoint.HasValue
                && ScreenPointModel.WorldPoint.HasValue)
            {
                SelectedScreenPoints.Add(ScreenPointModel.ScreenPoint.Value);

                SelectedWorldPoints.Add(ScreenPointModel.WorldPoint.Value);

                return true;
            }

            return false;
        }

        public override void RestoreGraphicsViewSettings(TInteractiveView interactiveView)
        {
            // Undoes SetupGraphicsViewSettings in reverse order: visibility, arc centres, then
            // selectability. The VerticesVisible value read at setup is reused, so the pushes and
            // pops stay in step.
            if (verticesVisibleAtSetup)
            {
                interactiveView.GraphicsView.PopVisibility();
                InteractiveCanvas.GraphicsModel.ModelSegmentKey.GetStyleControl().Flush(InteractiveCanvas.GraphicsModel.HighlightedVerticesKey);
            }

            if (isSnappingEnabled)
            {
                highlightedVertexMarkerLineModel.RemoveArcCentersFromView();
            }

            interactiveView.GraphicsView.PopSelectabilitySafe();

            interactiveView.GraphicsView.Update();

            // The base class is restored last, mirroring setup, where the base ran first.
            base.RestoreGraphicsViewSettings(interactiveView);
        }

        private void SetScreenPoint(TInteractiveView interactiveView, MouseStateData mouseStateData, bool isHighlight)
        {
            var isSnapped = false;

            if (isSnappingEnabled)
            {
                // Holding Control skips snapping, and the point then falls through to the window
                // position below.
                if (!mouseStateData.ModifierKeys.Control() &&
                    OperatorUtilities.SelectPoint(interactiveView.GraphicsView, InteractiveCanvas.GraphicsModel, mouseStateData.WindowPoint, out var point, out var pointSelectionData, out var pointKey))
                {
                    ScreenPointModel.SetPoint(new WorldPoint(point), interactiveView);

                    isSnapped = true;

                    // Falls back to the window position if SetPoint left the world point empty.
                    var worldPoint = ScreenPointModel.WorldPoint ?? mouseStateData.WindowPoint;

                    // Moves the marker segment to the point with a translation matrix, instead of
                    // rebuilding its geometry.
                    this.highlightingSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(worldPoint.x, worldPoint.y, worldPoint.z));

                    highlightedVertexMarkerLineModel.SetMarkersFromPointSelectionData(pointSelectionData, true);

                    highlightedVertexMarkerLineModel.SetPointsFromPointSelectionData(pointSelectionData, point);

                    // The line shows only while hovering, and only when the snap hit an edge or a
                    // polyline.
                    highlightedVertexMarkerLineModel.SetLineVisible(isHighlight && (pointSelectionData.PointType == OperatorUtilities.PointType.Edge || pointSelectionData.PointType == OperatorUtilities.PointType.Polyline));

                    highlightedVertexMarkerLineModel.IsVisible = isHighlight;
                }
                else
                {
                    // With no snap, the old markers are cleared and hidden so they do not stay at
                    // a stale position.
                    highlightedVertexMarkerLineModel.RemoveMarkerData();
                    highlightedVertexMarkerLineModel.SetLineVisible(false);
                    highlightedVertexMarkerLineModel.IsVisible = false;
                }
            }

            // Runs only when no snap was made, so the stored point comes from the window
            // position.
            if (!isSnapped)
            {
                ScreenPointModel.SetPoint(new WindowPoint(mouseStateData.WindowPoint), interactiveView);
            }
        }

        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            SetScreenPoint(interactiveView, mouseStateData, true);

            // The markup preview, if there is one, is shown again on every hover.
            MarkupPreview?.ShowPreview(true);

            return true;
        }

        /// <summary>
        /// Empty by default; subclasses can override it to style their preview line.
        /// </summary>
        public virtual void SetPreviewLineWidth(float lineWidth, HPS.Line.SizeUnits sizeUnits = HPS.Line.SizeUnits.Pixels)
        {

        }

        public override void Reset()
        {
            // Both lists are cleared together so their pairing stays intact.
            SelectedScreenPoints.Clear();
            SelectedWorldPoints.Clear();

            if (isSnappingEnabled)
            {
                // The marker model exists only when snapping is enabled.
                highlightedVertexMarkerLineModel.Reset();
            }

            MarkupPreview?.HidePreview();

            base.Reset();
        }

        public SequenceOfScreenPointModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey, bool isSnappingEnabled = false)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
            this.isSnappingEnabled = isSnappingEnabled;

            SelectedScreenPoints = new List<Point>();

            SelectedWorldPoints = new List<Point>();

            if (isSnappingEnabled)
            {
                // Creates a new subsegment under the caller's key for the snapping markers. It is
                // made unselectable so picks cannot hit the markers themselves, and it starts
                // fully hidden.
                var snappingKey = highlightingSegmentKey.Subsegment();

                snappingKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);

                snappingKey.GetVisibilityControl().SetEverything(false);

                this.highlightingSegmentKey = snappingKey;

                // The marker model receives both the snapping subsegment and the caller's key.
                highlightedVertexMarkerLineModel = new HighlightedVertexMarkerLineModel(snappingKey, highlightingSegmentKey);
            }
        }
    }
}
