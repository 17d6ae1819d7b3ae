/*
 * Routes each mouse-wheel event either to a camera rotation or to a zoom, on a view of any kind.
 * In a perspective 3D view with Shift, Alt or Control held, the wheel orbits or rolls the camera.
 * What lies under the cursor decides whether the camera is also moved toward a picked point and
 * how markup operators are toggled. Otherwise the wheel zooms by a factor taken from the wheel
 * delta. Crossing a zoom threshold hides or restores the 2D grid and the 3D section cut. When
 * geometry is under the cursor, a pan after the zoom keeps the world point under the cursor in
 * place. Each handled event ends with a view update and a camera transaction, except the early
 * return at the zoom-in limit.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using System;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// Override of the mouse wheel operator with custom settings, also disables mouse wheel interaction with markups (for 3D)
    /// </summary>
    public class ExtendedMouseWheelOperator : MouseWheelOperator
    {
        #region private fields

        /// <summary>
        /// Sensitivity passed with a base of 1.0 to GetFactorBasedOnMouseWheel, so the resulting
        /// zoom factor is compared with 1 to tell zoom-in (below 1) from zoom-out.
        /// </summary>
        private const double _zoomFactor = 0.075;
        /// <summary>
        /// Sensitivity for orbiting, passed with a base of 0.0 so the result is used directly as an
        /// orbit amount.
        /// </summary>
        private const double _defaultSensitivity = 3.0;
        private const double _rollSensitivity = 3.5;
        /// <summary>
        /// Limits on the smaller camera field for 2D and 3D views; on a zoom-in with the field at
        /// or above the limit, the event is consumed without scaling the camera.
        /// </summary>
        private const double _hiddenLineZoomThreshold2D = 8.0e+9;
        private const double _hiddenLineZoomThreshold3D = 5.0e+08;
        /// <summary>
        /// On zoom-in with the smaller field at or above this value the 2D grid is hidden; on
        /// zoom-out below it the grid is shown again.
        /// </summary>
        private const double _gridZoomThreshold = 1.0E6;
        /// <summary>
        /// Compared against the view's accumulated zoom value to hide the section cut on zoom-in
        /// and restore it on zoom-out.
        /// </summary>
        private const double _sectionCutZoomThreshold = 1.0E4;
        private readonly InteractiveView _interactiveView;
        /// <summary>
        /// Passed by ref to MoveCameraToCursor, so its value carries over from one wheel event to
        /// the next.
        /// </summary>
        private Point _cameraPoint;
        #endregion

        /// <summary>
        /// The view may be 2D or 3D; the 3D-only steps below reach it through conditional casts.
        /// </summary>
        public ExtendedMouseWheelOperator(InteractiveView interactiveView)
        {
            _interactiveView = interactiveView;
        }

        /// <summary>
        /// Shift takes priority over Alt. Shift rolls, Alt orbits vertically, and any other case
        /// orbits horizontally. Control alone reaches OnMouseWheel's rotate branch and therefore
        /// ends in the horizontal orbit.
        /// </summary>
        private static void Orbit(float wheelDelta, bool altKey, bool shiftKey, Graphics3DView graphicsView)
        {
            if (shiftKey)
            {
                //Shift key --> Roll
                double tempX = OperatorUtilities.GetFactorBasedOnMouseWheel(wheelDelta, 0.0, _rollSensitivity);
                graphicsView.RollBy((float)tempX, false, false);
            }
            else if (altKey)
            {
                //Alt key --> Up/Down arrow orbit
                double tempY = OperatorUtilities.GetFactorBasedOnMouseWheel(wheelDelta, 0.0, _defaultSensitivity);
                // The vertical amount is negated before OrbitBy, so it turns the opposite way to
                // the raw wheel factor.
                graphicsView.OrbitBy(0, -(float)tempY, false, false);
            }
            else
            {
                //Left/Right arrow orbit
                double tempX = OperatorUtilities.GetFactorBasedOnMouseWheel(wheelDelta, 0.0, _defaultSensitivity);
                graphicsView.OrbitBy((float)tempX, 0, false, false);
            }
        }

        /// <summary>
        /// Returns false so the move is never consumed and other operators still receive it; the
        /// markup toggle only runs when no mouse button is down.
        /// </summary>
        public override bool OnMouseMove(MouseState in_state)
        {
            if (in_state.GetButtons().None())
            {
                (_interactiveView as Interactive3DView)?.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(false, true);
            }
            return false;
        }

        /// <summary>
        /// Returning true consumes the wheel event. Returning false, which happens only when the
        /// cursor is outside the view on the zoom path, leaves it to other operators.
        /// </summary>
        public override bool OnMouseWheel(MouseState mouseState)
        {
            // Null when the view is not an Interactive3DView, which turns every later 3D-model
            // call here into a no-op.
            var interactiveView = _interactiveView as Interactive3DView;
            // Null for a 2D graphics view, which sends every wheel event to the zoom path.
            var graphics3DView = _interactiveView.GraphicsView as Graphics3DView;
            var modifierKeys = mouseState.GetModifierKeys();

            //Check to see if we need to rotate about mouse cursor instead of zooming.
            if (graphics3DView != null && !graphics3DView.IsOrthographicView && (modifierKeys.Shift() || modifierKeys.Alt() || modifierKeys.Control()))
            {
                //Case 1: Camera movement by markup operator only rotates in the 3D view
                var windowPoint = mouseState.GetLocation();
                // Looks up the markup operator so a wheel event during a markup drag skips the
                // pick below and takes the no-selection branch.
                var markupOperator = interactiveView?.OperatorManager.GetOperatorOfType(typeof(SpinFire.UI.Graphics.Operators.Markups.GraphicsViewMarkupOperator)) as SpinFire.UI.Graphics.Operators.Markups.GraphicsViewMarkupOperator;
                // Case 2 is the else of the inner test: something was hit, but no markup was found
                // among the hits.
                if (markupOperator?.MarkupOperator.Dragging != true && _interactiveView.GraphicsView.GetSelectionResultsAtLocation(windowPoint, out SelectionResults results) > 0UL)
                {
                    // World point of the first non-markup hit, used as the point the camera moves
                    // toward.
                    Point? cursorPoint = null;
                    SpinFire.Graphics.Models.Markups.MarkupModel selectedMarkup = null;
                    var selectionResultsIterator = results.GetIterator();

                    // Walks the hits until the first one that resolves to a markup. Items without
                    // a selected key and path are skipped.
                    while (selectionResultsIterator.IsValid())
                    {
                        var selectionItem = selectionResultsIterator.GetItem();

                        if (selectionItem.ShowSelectedItem(out var key) &&
                            selectionItem.ShowPath(out KeyPath keyPath))
                        {
                            selectedMarkup = SpinFire.Graphics.Utilities.OperatorUtilities.GetMarkup(key, interactiveView?.Graphics3DView.Graphics3DModel, true);

                            if (selectedMarkup != null)
                            {
                                break;
                            }
                            else
                            {
                                selectionItem.ShowSelectionPosition(out WindowPoint windowPoint1);
                                // The ?? keeps the first hit's world point. windowPoint is
                                // overwritten by every non-markup hit, so after the loop it holds
                                // the last such hit's position.
                                cursorPoint = cursorPoint ?? _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(windowPoint1);
                                windowPoint = windowPoint1;
                                selectionResultsIterator.Next();
                                continue;
                            }
                        }
                        else
                        {
                            selectionResultsIterator.Next();
                            continue;
                        }
                    }

                    // A markup under the cursor gets a plain orbit, with markup operators turned
                    // off and no camera move toward the cursor.
                    if (selectedMarkup != null)
                    {
                        interactiveView?.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(false, false);
                        Orbit(mouseState.GetActiveEvent().WheelDelta, mouseState.GetModifierKeys().Alt(), mouseState.GetModifierKeys().Shift(), graphics3DView);
                    }
                    else
                    {
                        // Orbits first and then calls MoveCameraToCursor. If no hit yielded a key
                        // and path, it falls back to converting the original cursor location to a
                        // world point.
                        Orbit(mouseState.GetActiveEvent().WheelDelta, mouseState.GetModifierKeys().Alt(), mouseState.GetModifierKeys().Shift(), graphics3DView);
                        OperatorUtilities.MoveCameraToCursor(windowPoint, cursorPoint ?? _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(windowPoint), ref _cameraPoint, _interactiveView.GraphicsView);
                        interactiveView?.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(true, false);
                    }
                }
                //Case 3: Nothing is selected, in this case we can still rotate, but we do not want to toggle markup operators
                else
                {
                    // Nothing under the cursor, or a markup drag in progress: orbit only.
                    interactiveView?.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(false, false);
                    Orbit(mouseState.GetActiveEvent().WheelDelta, mouseState.GetModifierKeys().Alt(), mouseState.GetModifierKeys().Shift(), graphics3DView);
                }

                // The rotate path commits the camera here and returns, so none of the zoom logic
                // below runs.
                _interactiveView.GraphicsView.Update();
                _interactiveView.GraphicsView.GraphicsModel.AddCameraTransaction();
                return true;
            }
            else
            {
                // Not rotating, so markup operators are turned off before zooming.
                interactiveView?.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(false, false);
            }

            // Runs before the bounds check, so the grid is updated even when the zoom itself is
            // ignored.
            _interactiveView.GraphicsView.GridModel.ZoomUpdate();

            // HPS window coordinates run from -1 to 1 across the view, so an absolute value of 1
            // or more is outside it.
            if (Math.Abs(mouseState.GetLocation().x) >= 1 || Math.Abs(mouseState.GetLocation().y) >= 1)
            {
                // Mouse is located outside the graphics view, zoom is ignored.
                return false;
            }

            var currentMouseWheelValue = mouseState.GetActiveEvent().WheelDelta;
            // Below 1 for one wheel direction (zoom-in) and above 1 for the other.
            var factor = OperatorUtilities.GetFactorBasedOnMouseWheel(currentMouseWheelValue, 1.0, _zoomFactor);

            // Decided from the model's selected graphics view, not from the type of this
            // operator's own view.
            var is2DView = _interactiveView.GraphicsView.GraphicsModel.SelectedGraphicsView is Graphics2DView;
            var is3DView = !is2DView;
            var isGridEnabled = _interactiveView.GraphicsView.GridModel.Enabled;
            var change2DGridSceneGraph = is2DView && isGridEnabled;

            // The smaller of the camera's field width and height is the value compared against the
            // grid and zoom-limit thresholds.
            _interactiveView.GraphicsView.SegmentKey.ShowCamera(out CameraKit cameraKit);
            cameraKit.ShowField(out float horizontalField, out float verticalField);
            var min = Math.Min(horizontalField, verticalField);

            if (factor < 1)
            {
                // Zoom-In was triggered
                if (change2DGridSceneGraph)
                {
                    // 2D Grid-based Hidden Line Zoom-In
                    if (_interactiveView.GraphicsView is Graphics2DView graphicsView2D)
                    {
                        // The toggle records that the grid is currently shown by zoom. Clearing it
                        // when the grid is hidden means the hide happens once per crossing, until
                        // a zoom-out below the threshold sets it again.
                        if (graphicsView2D.GetGridZoomActiveToggle())
                        {
                            if (min >= _gridZoomThreshold)
                            {
                                _interactiveView.GraphicsView.GridModel.SetGridVisibility(false);
                                graphicsView2D.SetGridZoomActiveToggle(false);
                            }
                        }
                    }
                }
                if (is3DView)
                {
                    // 3D Hidden Line Zoom-In & Section Cut Zoom-In
                    var viewZoom3D = _interactiveView.GraphicsView as Graphics3DView;
                    // Called on both zoom-in and zoom-out with the negated wheel delta, so the
                    // view keeps a running zoom value across events.
                    viewZoom3D.UpdateCurrentZoom(-currentMouseWheelValue);
                    if (viewZoom3D.GetSectionCutZoomActiveToggle())
                    {
                        if (viewZoom3D.GetCurrentZoom() >= _sectionCutZoomThreshold)
                        {
                            // The section cut is only toggled when enabled, but the toggle flag is
                            // cleared either way so the crossing is recorded.
                            if (viewZoom3D.Graphics3DModel.SectionCutModel.IsEnabled)
                            {
                                viewZoom3D.Graphics3DModel.SectionCutModel.ToggleSectionCutInView(viewZoom3D, false, false);
                            }
                            viewZoom3D.SetSectionCutZoomActiveToggle(false);
                        }
                    }
                }
                // Checked after the grid and section-cut updates, so those still take effect on
                // the event that hits the limit. That event returns without Update or a camera
                // transaction.
                var boundingThreshold = is2DView ? _hiddenLineZoomThreshold2D : _hiddenLineZoomThreshold3D;
                if (min >= boundingThreshold)
                {
                    // User has zoomed in to maximum extend, no more zooming will take effect.
                    return true;
                }
            }
            else
            {
                // Zoom-Out was triggered
                if (change2DGridSceneGraph)
                {
                    // 2D Grid-based Hidden Line Zoom-Out
                    if (_interactiveView.GraphicsView is Graphics2DView graphicsView2D)
                    {
                        if (!graphicsView2D.GetGridZoomActiveToggle())
                        {
                            if (min < _gridZoomThreshold)
                            {
                                // Passes GridModel.Enabled, which is true here because
                                // change2DGridSceneGraph requires it.
                                _interactiveView.GraphicsView.GridModel.SetGridVisibility(_interactiveView.GraphicsView.GridModel.Enabled);
                                graphicsView2D.SetGridZoomActiveToggle(true);
                            }
                        }
                    }
                }
                if (is3DView)
                {
                    // 3D Hidden Line Zoom-Out & Section Cut Zoom-Out
                    var viewZoom3D = _interactiveView.GraphicsView as Graphics3DView;
                    viewZoom3D.UpdateCurrentZoom(-currentMouseWheelValue);
                    if (!viewZoom3D.GetSectionCutZoomActiveToggle())
                    {
                        if (viewZoom3D.GetCurrentZoom() < _sectionCutZoomThreshold)
                        {
                            if (viewZoom3D.Graphics3DModel.SectionCutModel.IsEnabled)
                            {
                                viewZoom3D.Graphics3DModel.SectionCutModel.ToggleSectionCutInView(viewZoom3D, true, false);
                            }
                            viewZoom3D.SetSectionCutZoomActiveToggle(true);
                        }
                    }
                }
            }

            // With geometry under the cursor, the world point under the cursor is sampled before
            // and after the zoom, and the view is panned by the difference. Example: if that point
            // moves from (2,0,0) to (3,0,0), panning by (-1,0,0) puts it back under the cursor.
            if (_interactiveView.GraphicsView.GetSelectionResultsAtLocation(mouseState.GetLocation(), out SelectionResults _) > 0UL)
            {
                var startingPosition = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(mouseState.GetLocation());
                _interactiveView.GraphicsView.ZoomScaleFactor((float)factor, false);

                var endingPosition = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(mouseState.GetLocation());
                var pan_vector = startingPosition - endingPosition;

                _interactiveView.GraphicsView.PanBy(pan_vector, false);
            }
            else
            {
                // No hit, so there is no anchor point and only the scale factor is applied.
                _interactiveView.GraphicsView.ZoomScaleFactor((float)factor, false);
            }

            // Passes null as the camera target after every zoom in a 3D view.
            interactiveView?.Graphics3DView.Graphics3DModel.UpdateCameraTarget(null);
            _interactiveView.GraphicsView.Update();
            _interactiveView.GraphicsView.GraphicsModel.AddCameraTransaction();
            return true;
        }
    }
}
