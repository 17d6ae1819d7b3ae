/*
 * Edits a 2D line markup by dragging one grip per point of the line. Grip points are stored
 * relative to the line's position, and the root segment's translation places them on screen. A
 * grip move without snapping goes through GripMoved, which adds the drag delta to the stored point
 * and writes it back to the target. While dragging without the Control key, OnMouseMove tests
 * whether the grip's would-be position highlights a vertex; on a hit it snaps the point there and
 * skips the base handling. StartDragging switches off selection of the line and the active grip
 * and activates vertex detection, and DoneDragging undoes these steps.
 */
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Widgets.Grips;
using SpinFire.UI.Graphics.Views;
using System;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
    /// <summary>
    /// 2D editing of a Line2DModel.
    /// </summary>
    public class TransformLine2DModel : TransformByHandles2DModel<Line2DModel>
    {
        /// <summary>
        /// Check to see if this instance has been disposed of.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// A child segment key that has the transform mask.
        /// </summary>
        private SegmentKey _transformSegmentKey;

        /// <summary>
        /// The world position of the target's origin; grip points are relative to it.
        /// </summary>
        private Point _currentPosition;

        /// <summary>
        /// Detects vertices to snap to. It lives in _transformSegmentKey, so it is disposed before
        /// the base class deletes SegmentKey.
        /// </summary>
        private SelectedVertexModel<Interactive2DCanvas, Interactive2DView> _selectedMarkerModel;

        /// <summary>
        /// Check if this instance has selected a new point.
        /// </summary>
        private bool _isHighlighted;

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _selectedMarkerModel.Dispose();
                _selectedMarkerModel = null;
            }

            // Indicate that the instance has been disposed.
            _isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Ruler markups need their updates applied synchronously.
        /// </summary>
        public override bool IsSynchronousUpdateRequired =>
            _target != null && _target.Type == MarkupModel.MarkupType.Ruler2D;
            
        protected override void DrawGrips()
        {
            // Adjust the number of grips depending on the number of points for the target.
            if (_grips.Count < _target.Points.Length)
            {
                // Add additional grips as needed.
                var additionalGrips = _target.Points.Length - _grips.Count;
                // New grips start at a placeholder point until UpdateGeometry sets their real
                // position. For example, 2 grips and 4 points adds 2 grips.
                for (int i = 0; i < additionalGrips; i++)
                {
                    var grip = new Grip2DModel(SegmentKey, new Point(-1f, -1f, 0), ColorUtilities.RGBA.White, GripMoved, ColorUtilities.RGBA.Red);
                    _grips.Add(grip);
                }
            }
            else if (_grips.Count > _target.Points.Length)
            {
                // Remove out of date grips.
                for (int i = _grips.Count - 1; i >= _target.Points.Length; i--)
                {
                    // Removal runs from the end so the remaining indices stay valid; 5 grips and 3
                    // points disposes grips 4 and 3.
                    _grips[i].Dispose();
                    _grips.RemoveAt(i);
                }
            }
        }

        protected override void UpdateGeometry(bool updateTargetTransform = true)
        {
            _isUpdatingGeometry = true;

            // Set the segment's transform along the target's position.
            var matrix = MatrixKit.GetDefault();
            // Only a translation is set, so grips can hold the target's point coordinates
            // unchanged.
            matrix.Translate(_currentPosition.x, _currentPosition.y, 0);
            SegmentKey.SetModellingMatrix(matrix);

            // Update the grip positions to align with the target.
            for (int i = 0; i < _grips.Count; ++i)
            {
                // Grip i shows point i, which assumes DrawGrips has already matched the grip count
                // to the point count.
                _grips[i].SetPoint(_target.Points[i]);
            }

            _isUpdatingGeometry = false;
        }
        /// <summary>
        /// The grips are placed relative to the line's position: its insert point moved by its
        /// translation (the markup is drawn there).
        /// </summary>
        protected override void ResetGeometryData()
        {
            var insertPoint = _target.InsertPoint;
            // For an insert point of (10,5,0) and a translation of (2,1,0), the position becomes
            // (12,6,0).
            _currentPosition = new Point((float)insertPoint.X, (float)insertPoint.Y, (float)insertPoint.Z) + _target.Translation;
        }

        private void GripMoved(object sender, Grip2DMovedEventArgs e)
        {
            if (_target.LockPosition)
            {
                return;
            }

            var grip = (Grip2DModel)sender;

            // A grip's index in _grips is the index of the point it edits.
            var ind = _grips.IndexOf(grip);

            var p = _target.Points[ind] + new Vector(e.DeltaX, e.DeltaY, 0);
            
            grip.SetPoint(p);
            _target.ReplacePoint((ulong)ind, p);
        }

        private void ResetHighlightAndMeasurementPopup()
        {
            if (_isHighlighted)
            {
                _isHighlighted = false;
                _selectedMarkerModel.ResetMarkersVisibility();
                _interactiveCanvas.Graphics2DModel.HideMeasurementPopup();
            }
        }

        public override bool OnMouseMove(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            // Holding Control skips vertex snapping and clears any highlight.
            if (IsDragging && !mouseStateData.ModifierKeys.Control())
            {
                // The delta is the cursor's world position minus the grip's last drag point.
                Vector delta = interactive2DView.Graphics2DView.ConvertWindowPointToCoordinateSpace(new WindowPoint(mouseStateData.WindowPoint), Coordinate.Space.World) - _activeGrip.LastPoint;

                var gripPoint = _activeGrip.GetPoint();
                // Converts the grip to world space and applies the delta. It then maps the result
                // back to a window point to test that spot for a vertex.
                var positionalPoint = new Point(gripPoint.x + _currentPosition.x,
                                                gripPoint.y + _currentPosition.y,
                                                0);
                var newPoint = positionalPoint + delta;
                var windowPoint = interactive2DView.Graphics2DView.GetWindowPointFromWorldPoint(new WorldPoint(newPoint));
                var testMouseState = new MouseStateData(windowPoint, mouseStateData.ModifierKeys);

                if (_selectedMarkerModel.Highlight(interactive2DView, testMouseState))
                {
                    var index = _grips.IndexOf(_activeGrip);

                    // Converts the snapped world point back into target-relative coordinates. A
                    // vertex at (15,8) with a position of (12,6) gives (3,2).
                    var newGripPoint = new Point(_selectedMarkerModel.Point.x - _currentPosition.x,
                                                 _selectedMarkerModel.Point.y - _currentPosition.y,
                                                 0);
                    _activeGrip.SetPoint(newGripPoint);
                    _target.ReplacePoint((ulong)index, newGripPoint);

                    // Keeps the cursor-to-grip offset across the snap. With a positional point of
                    // (14,7), a LastPoint of (14.5,7) and a snap to (15,8), LastPoint becomes
                    // (15.5,8).
                    _activeGrip.LastPoint = _selectedMarkerModel.Point - (positionalPoint - _activeGrip.LastPoint);

                    _isHighlighted = true;

                    return true;
                }
            }
            else
            {
                ResetHighlightAndMeasurementPopup();
            }

            // Without a snap, the base class handles the drag.
            return base.OnMouseMove(interactive2DView, mouseStateData);
        }

        public override bool StartDragging(Point startPoint, MarkerKey selectedMarker)
        {
            var result = base.StartDragging(startPoint, selectedMarker);

            if (result)
            {
                // Disallow selection of this target when dragging the grip.
                _target.SetLinesSelectability(false);

                // Disallow selection of the grips as well when dragging the grip.
                _activeGrip.SegmentKey.GetSelectabilityControl().SetMarkers(false);

                // Vertex detection is tied to the canvas's view and is active only while a grip is
                // dragged.
                _selectedMarkerModel.OnViewAttached(_interactiveCanvas.Interactive2DView);
                _selectedMarkerModel.Activate();
            }

            return result;
        }

        public override void DoneDragging()
        {
            ResetHighlightAndMeasurementPopup();
            _selectedMarkerModel.Deactivate();
            _selectedMarkerModel.OnViewDetached(_interactiveCanvas.Interactive2DView);

            // Must run before the base call, which clears _activeGrip.
            _activeGrip.SegmentKey.GetSelectabilityControl().UnsetMarkers();
            _target.SetLinesSelectability(true);

            base.DoneDragging();
        }

        public TransformLine2DModel(Interactive2DCanvas interactive2DCanvas) :
            base(interactive2DCanvas)
        {
            _transformSegmentKey = SegmentKey.Subsegment();
            // Masks the inherited modelling matrix, so the vertex markers in this child are not
            // shifted by the translation on SegmentKey.
            _transformSegmentKey.GetTransformMaskControl().SetModellingMatrixEverything(true);
            _selectedMarkerModel = new SelectedVertexModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, _transformSegmentKey, hideSelectedMarker: true);
        }
    }
}
