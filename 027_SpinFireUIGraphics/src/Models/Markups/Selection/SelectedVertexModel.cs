/*
 * Picks a single vertex, arc center, or point on a mesh or line under the mouse, and shows a
 * highlight marker and a selected marker that are moved onto it by a translation matrix. Highlight
 * runs on mouse moves and stores the last window point it hit. Select then confirms the pick when
 * the mouse has not moved since, or when a new pick finds the same point. Setup pushes
 * selectability, point visibility and a cone style, and restore pops them in reverse order.
 */
using HPS;
using HPSPoint = HPS.Point;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedVertexModel<TInteractiveCanvas, TInteractiveView> : SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>
       where TInteractiveCanvas : InteractiveCanvas
       where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Hides the base member. The pick calls overwrite it through out parameters.
        /// </summary>
        public new HPS.Key SelectedKey;

        /// <summary>
        /// Falls back to the origin when nothing is picked; SelectedPoint exposes the null instead.
        /// </summary>
        public HPS.Point Point => _point ?? HPS.Point.Origin();
        public HPS.Point? SelectedPoint => _point;

        private readonly HighlightedVertexMarkerLineModel _highlightedVertexMarkerLineModel;
        private readonly SelectedVertexMarkerModel _selectedVertexMarker;
        private bool _setArcCenterPoint;
        private readonly bool _hideSelectedMarker;
        private bool _disposed;
        private HPS.Point? _point;
        private SpinFire.Graphics.Utilities.OperatorUtilities.PointSelectionData _pointSelectionData;
        private bool _originalVerticesVisible;
        private bool _isLegacyEditEnabled;
        /// <summary>
        /// The last window point where Highlight hit something, used to skip repeated work for an
        /// unmoved mouse.
        /// </summary>
        private HPSPoint _mouseStateOldPoint;

        #region public methods

        public SelectedVertexModel(TInteractiveCanvas interactiveCanvas,
            HPS.SegmentKey highlightingSegmentKey,
            bool setArcCenterPoint = true,
            bool hideSelectedMarker = false)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
            _selectedVertexMarker = new SelectedVertexMarkerModel(MarkersSegmentKey);
            _highlightedVertexMarkerLineModel = new HighlightedVertexMarkerLineModel(MarkersSegmentKey, highlightingSegmentKey);
            _setArcCenterPoint = setArcCenterPoint;
            _hideSelectedMarker = hideSelectedMarker;
        }

        /// <summary>
        /// The markers are disposed only on explicit disposal, and only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _selectedVertexMarker.Dispose();
                _highlightedVertexMarkerLineModel.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Vector from the second vertex to the first. An unpicked vertex counts as the origin.
        /// </summary>
        public static HPS.Vector operator -(SelectedVertexModel<TInteractiveCanvas, TInteractiveView> selectedVertex1, SelectedVertexModel<TInteractiveCanvas, TInteractiveView> selectedVertex2)
        {
            return selectedVertex1.Point - selectedVertex2.Point;
        }

        public override string InformationMessageResourceKey => "PickVertex";

        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // An unmoved mouse means the current highlight is the point wanted, so it is confirmed
            // without a new pick.
            if (_mouseStateOldPoint.Equal(mouseStateData.WindowPoint, 0.00001))
            {
                Highlight(false);
                Select(true);
                return true;
            }

            if (OperatorUtilities.SelectPoint(interactiveView.GraphicsView, InteractiveCanvas.GraphicsModel,
                mouseStateData.WindowPoint, out HPS.Point selectedPoint, out _pointSelectionData, out SelectedKey))
            {
                // After moving, the pick is confirmed only if it lands on the same point that is
                // highlighted.
                if (_point == selectedPoint)
                {
                    Highlight(false);
                    Select(true);
                    return true;
                }
            }

            return false;
        }

        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            HPSPoint currentPoint = mouseStateData.WindowPoint;
            // An unmoved mouse returns false without re-picking, even though the earlier highlight
            // stays shown.
            if (_mouseStateOldPoint.Equal(currentPoint, 0.00001)) 
            {
                return false; 
            }

            if (OperatorUtilities.SelectPoint(
                    interactiveView.GraphicsView, InteractiveCanvas.GraphicsModel,
                    currentPoint, out HPS.Point selectedPoint, out _pointSelectionData,
                    out HPS.Key selectedKey))
            {
                // Marker types are refreshed on every hit, while the points and position below
                // change only for a new key or point.
                _highlightedVertexMarkerLineModel.SetMarkersFromPointSelectionData(_pointSelectionData, _setArcCenterPoint);

                if (selectedKey != SelectedKey || selectedPoint != _point)
                {
                    Highlight(false);
                    _highlightedVertexMarkerLineModel.SetPointsFromPointSelectionData(_pointSelectionData, selectedPoint);
                    // The marker segment is translated to the point, so the markers are drawn
                    // relative to it.
                    MarkersSegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(selectedPoint.x, selectedPoint.y, selectedPoint.z));

                    _point = selectedPoint;
                    SelectedKey = selectedKey;
                    Highlight(true);
                }

                if (_isLegacyEditEnabled)
                {
                    MarkupPreview?.ShowPreview(true);
                }

                // Stored only on a hit, so a miss never blocks the next highlight at the same
                // window point.
                _mouseStateOldPoint = currentPoint;
                return true;
            }
            else
            {
                // A miss clears the point and key, so Point falls back to the origin.
                Highlight(false);
                _point = null;
                SelectedKey = null;
                if (_isLegacyEditEnabled)
                {
                    MarkupPreview?.HidePreview();
                }

                return false;
            }
        }

        public override void SetItem(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // Moves the markers without changing highlight or selection visibility. SelectedKey
            // and the selection data are still written by the pick, even when the point is
            // unchanged.
            if (OperatorUtilities.SelectPoint(interactiveView.GraphicsView, InteractiveCanvas.GraphicsModel,
                mouseStateData.WindowPoint, out HPS.Point selectedMarkerPoint, out _pointSelectionData, out SelectedKey)
                && selectedMarkerPoint != _point)
            {
                MarkersSegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(selectedMarkerPoint.x, selectedMarkerPoint.y, selectedMarkerPoint.z));
                _point = selectedMarkerPoint;
            }
        }

        public override void ResetGraphicItems()
        {
            _highlightedVertexMarkerLineModel.Reset();
            _selectedVertexMarker.IsVisible = false;
        }

        protected override void Highlight(bool enable)
        {
            if (!enable)
                _highlightedVertexMarkerLineModel.SetPoints(new[] { HPS.Point.Origin(), HPS.Point.Origin() });

            // The connecting line appears only for Mesh and Line picks; other point types show
            // only the marker.
            _highlightedVertexMarkerLineModel.SetLineVisible(enable && (_pointSelectionData.PointType == OperatorUtilities.PointType.Mesh || _pointSelectionData.PointType == OperatorUtilities.PointType.Line));
            _highlightedVertexMarkerLineModel.IsVisible = enable;
        }

        protected override void Select(bool value)
        {
            _selectedVertexMarker.IsVisible = value && !_hideSelectedMarker;
        }

        protected override void SetupCommonSettings()
        {
            base.SetupCommonSettings();


            // The cone style is pushed onto the model segment here and flushed in
            // RestoreCommonSettings before the base restore, which reverses this order.
            InteractiveCanvas.GraphicsModel.ModelSegmentKey.GetStyleControl().PushSegment(InteractiveCanvas.GraphicsModel.ConesSegmentKey);
            _isLegacyEditEnabled = Viewer3DSettings.Default.LegacyPointSelectionEnabled;
            // Cached here and read by both SetupGraphicsViewSettings and
            // RestoreGraphicsViewSettings, so the visibility push and pop stay paired.
            _originalVerticesVisible = Viewer3DSettings.Default.VerticesVisible;

        }

        protected override void RestoreCommonSettings()
        {
            InteractiveCanvas.GraphicsModel.ModelSegmentKey.GetStyleControl().Flush(InteractiveCanvas.GraphicsModel.ConesSegmentKey);

            base.RestoreCommonSettings();
        }

        public override void SetupGraphicsViewSettings(TInteractiveView interactiveView)
        {
            base.SetupGraphicsViewSettings(interactiveView);

            if (_originalVerticesVisible)
                PushSelectablePointVisibility(interactiveView, _isLegacyEditEnabled);

            // A sentinel at float.MaxValue, so the first Highlight never matches the old point.
            _mouseStateOldPoint = new HPSPoint() { x = float.MaxValue, y = float.MaxValue, z = float.MaxValue };

            _highlightedVertexMarkerLineModel.AddArcCentersToView();

            // Lines are forced selectable, and markers, vertices, faces and edges are made
            // selectable, while the pick is active. This is popped in RestoreGraphicsViewSettings.
            interactiveView.GraphicsView.PushSelectabilitySafe(
                GraphicsView.DisabledSelectability.SetLines(HPS.Selectability.Value.ForcedOn)
                        .SetMarkers(HPS.Selectability.Value.On)
                        .SetVertices(HPS.Selectability.Value.On)
                        .SetFaces(HPS.Selectability.Value.On)
                        .SetEdges(HPS.Selectability.Value.On));

            interactiveView.GraphicsView.Update();
        }

        public override void RestoreGraphicsViewSettings(TInteractiveView interactiveView)
        {
            if (_originalVerticesVisible)
            {
                interactiveView.GraphicsView.PopVisibility();
            }

            _highlightedVertexMarkerLineModel.RemoveArcCentersFromView();
            interactiveView.GraphicsView.PopSelectabilitySafe();
            interactiveView.GraphicsView.Update();

            base.RestoreGraphicsViewSettings(interactiveView);
        }

        public void ResetMarkersVisibility()
        {
            Highlight(false);
        }

        public void SetSelectFromCoordinateInput(HPS.Point inputPoint)
        {
            // Stores the point only; the markers are not moved and SelectedKey is left unchanged.
            _point = inputPoint;
        }

        #endregion
    }
}
