/*
 * Runs the 3D view's mouse orbit, pan and zoom on top of the HPS pan-orbit-zoom operator. A left
 * press over geometry picks a world point, and later left moves apply their own arcball rotation
 * to the camera, then move the camera toward the picked point. Shift-left and middle drags pan,
 * Control-left drags zoom, and other moves fall back to the base operator. Each move shifts a
 * two-step history of positions and timestamps. On release, that history gives a speed; if the
 * speed is high enough in rotate mode, a background task keeps orbiting until the next press, an
 * Escape key or CancelSpin. A change of Shift state mid-drag ends the current operation and starts
 * a new one.
 */
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System;
using System.Linq;
using System.Threading;
using Keys = System.Windows.Forms.Keys;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// Improves the performance of the pan-orbit-zoom operator by sharing the computed orbital arcball with the camera transition calculation
    /// </summary>
    public class ExtendedPanOrbitZoomOperator : PanOrbitZoomOperator
    {
        #region Private Fields

        /// <summary>
        /// Tolerance below which a window-space mouse move counts as no movement and goes to the
        /// base operator.
        /// </summary>
        private const double CAMERA_MIN_THRESHOLD = 0.00001;
        /// <summary>
        /// Compared with the release speed (window units per second after the 40.5 scale) to decide
        /// whether auto spin starts.
        /// </summary>
        private const float SPIN_TIMESTAMP_THRESHOLD = 25f;
        private const float ORBIT_ANGLE_LIMIT = 135f;
        private const float ORBIT_DAMPING = 0.3f;
        private readonly Canvases.Interactive3DCanvas _interactive3DCanvas;

        private readonly Views.Interactive3DView _interactive3DView;
        private readonly MouseButtons _orbitMouseButton;
        private readonly MarkupAreaSizeOperatorHandler _markupAreaSizeOperatorHandler;

        /// <summary>
        /// Position of the event before the latest one; with _eventStartPosition, this forms the
        /// history used for the release speed.
        /// </summary>
        private WindowPoint _previousMousePosition;
        private WindowPoint _eventStartPosition;
        /// <summary>
        /// World point picked at press and used as the orbit anchor. Null means left moves are
        /// handled by the base operator.
        /// </summary>
        private Point? _onCapPoint;
        /// <summary>
        /// Set and cleared together with _onCapPoint, so it has a value whenever _onCapPoint does.
        /// </summary>
        private WindowPoint? _onCapWindowPoint;
        /// <summary>
        /// Passed by ref to MoveCameraToCursor and kept across moves.
        /// </summary>
        private Point _cameraPoint;
        /// <summary>
        /// Previous arcball vector and window point. The cross product with the next arcball vector
        /// gives the rotation axis.
        /// </summary>
        private Vector _prev_sphere_mouse_point;
        private WindowPoint _prev_sphere_window_point;
        /// <summary>
        /// Timestamp one step older than _previousPreviousMouseTimestamp, which holds the most
        /// recent one.
        /// </summary>
        private double _previousMouseTimestamp;
        private double _previousPreviousMouseTimestamp;
        private bool _keyPress;
        private bool _shiftKeyStatus;
        /// <summary>
        /// Token source and task of the running auto spin; both are null or stale when no spin has
        /// started.
        /// </summary>
        private CancellationTokenSource tokenSource;
        private System.Threading.Tasks.Task task;

        /// <summary>
        /// True if auto 3D spin is active
        /// </summary>
        private bool _auto3DSpinEnabled;

        /// <summary>
        /// When true, the custom orbit is skipped and left drags go to the base operator.
        /// </summary>
        internal bool _interactive3DCanvasWithinDialog { get; set; }
        /// <summary>
        /// Ensures markup operators are toggled on only once per drag, on the first real arcball
        /// move.
        /// </summary>
        private bool _didSelectGeometry;

        #endregion Private Fields

        #region Constructors

        public ExtendedPanOrbitZoomOperator(Canvases.Interactive3DCanvas interactive3DCanvas, Views.Interactive3DView interactive3DView)
        {
            _orbitMouseButton = interactive3DView.SelectionTriggerMouseButtons;
            _interactive3DCanvas = interactive3DCanvas;
            _interactive3DView = interactive3DView;
            if (_interactive3DCanvas != null)
            {
                _markupAreaSizeOperatorHandler = new MarkupAreaSizeOperatorHandler(interactive3DCanvas.Graphics3DModel);
            }
            _interactive3DCanvasWithinDialog = false;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// The task loops without any delay, calling OrbitBy with the rate times the seconds since
        /// the previous iteration. Example: 50 per second over 0.02 s orbits by 1, so the speed
        /// does not depend on how fast the loop runs.
        /// </summary>
        private void StartSpinning(float dxPerSecond, float dyPerSecond)
        {
            tokenSource = new CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            task = new System.Threading.Tasks.Task(() =>
            {
                DateTime previous = DateTime.Now;
                while (!cancellationToken.IsCancellationRequested)
                {
                    DateTime cur = DateTime.Now;
                    float timePassed = (float)(cur - previous).TotalSeconds;
                    _interactive3DView.Graphics3DView.OrbitBy(dxPerSecond * timePassed, dyPerSecond * timePassed, true, true);
                    previous = cur;
                }
            }, cancellationToken);
            task.Start();
        }

        /// <summary>
        /// Clears the pick, so later left moves fall back to the base operator until a new press
        /// picks again.
        /// </summary>
        private void ResetPreviousInformation()
        {
            _onCapPoint = null;
            _onCapWindowPoint = null;
            _didSelectGeometry = false;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Safe to call with no spin running. A running task is waited on, so OrbitBy is not called
        /// from the spin after this returns. The pick state is always cleared.
        /// </summary>
        public void CancelSpin()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
                if (task.Status == System.Threading.Tasks.TaskStatus.Running)
                {
                    task.Wait();
                }
            }

            if (tokenSource != null)
            {
                tokenSource.Dispose();
                tokenSource = null;
            }

            ResetPreviousInformation();
        }

        #endregion Public Methods

        #region HPS.PanOrbitZoomOperator Overrides

        public override bool OnMouseDown(MouseState in_state)
        {
            // A new press stops any spin first, so the camera is not moved by the task while the
            // new drag starts.
            CancelSpin();
            base.OnMouseDown(in_state);
            _markupAreaSizeOperatorHandler?.HandleMouseDown(in_state.GetLocation());
            // Shifts the history one step: the old latest position and timestamp become the
            // previous ones, and the press becomes the latest.
            _previousMousePosition = _eventStartPosition;
            _previousMouseTimestamp = _previousPreviousMouseTimestamp;
            _eventStartPosition = in_state.GetLocation();
            _previousPreviousMouseTimestamp = ExtendedMouseStateUtilities.GetActualTimeStamp(in_state);
            _keyPress = false;
            _shiftKeyStatus = in_state.GetModifierKeys().Shift();
            // Auto spin on release is allowed only when the model enables it, the view is 3D and
            // the press uses the left button.
            _auto3DSpinEnabled = _interactive3DCanvas.Graphics3DModel.AutoSpin3DEnabled && _interactive3DView.Graphics3DView.Is3DView && in_state.GetButtons().Left();

            // No pick is made while a markup is being dragged or is selected for moving, which
            // leaves the left drag to the base operator.
            bool markupDragging = ((_interactive3DView.OperatorManager.GetOperatorOfType(typeof(SpinFire.UI.Graphics.Operators.Markups.GraphicsViewMarkupOperator)) as SpinFire.UI.Graphics.Operators.Markups.GraphicsViewMarkupOperator)?.MarkupOperator.Dragging == true);
            var markupSelected = (_interactive3DView.OperatorManager.GetOperatorOfType(typeof(SpinFire.UI.Graphics.Operators.Markups.MoveMarkupOperator)) as SpinFire.UI.Graphics.Operators.Markups.MoveMarkupOperator)?.SelectedMarkup != null;

            if (!markupDragging && !markupSelected && _interactive3DView.Graphics3DView.GetSelectionResultsAtLocation(_eventStartPosition, out SelectionResults selectionResults) > 0UL)
            {
                // Starts with the world point at the cursor, then replaces it with the selection
                // position of the first hit that has both a path and a selected item.
                _onCapPoint = _interactive3DView.Graphics3DView.GetWorldPointFromWindowPoint(_eventStartPosition);
                _onCapWindowPoint = _eventStartPosition;
                var iterator = selectionResults.GetIterator();

                while (iterator.IsValid())
                {
                    var item = iterator.GetItem();
                    if (item.ShowPath(out var keyPath) && item.ShowSelectedItem(out var key))
                    {
                        item.ShowSelectionPosition(out WindowPoint selectionPosition);
                        _onCapWindowPoint = selectionPosition;
                        _onCapPoint = _interactive3DView.Graphics3DView.GetWorldPointFromWindowPoint(selectionPosition);
                        break;
                    }
                    else
                    {
                        iterator.Next();
                        continue;
                    }
                }

                // Seeds the arcball at the press point, so the first move rotates relative to it.
                _prev_sphere_window_point = _eventStartPosition;
                OperatorUtility.ScreenToSphereMousePoint((Point)_prev_sphere_window_point, out _prev_sphere_mouse_point);
            }
            else
            {
                ResetPreviousInformation();
            }

            // Consumes left presses only when the orbit button is not the left one.
            return in_state.GetButtons().Left() && _orbitMouseButton != MouseButtons.ButtonLeft();
        }

        public override bool OnMouseUp(MouseState in_state)
        {
            base.OnMouseUp(in_state);
            _markupAreaSizeOperatorHandler?.HandleMouseUp();
            ResetPreviousInformation();
            // Always called on release, whether or not a spin follows.
            _interactive3DView.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(false, true);
            if (_auto3DSpinEnabled && !in_state.GetModifierKeys().Shift() && !in_state.GetModifierKeys().Control())
            {
                CancelSpin();
                var currentWindowPoint = in_state.GetLocation();
                // Timestamps are divided by 1000 to get seconds. Example: a 0.02 window-unit move
                // over 10 ms gives 40.5 × 0.02 / 0.01 = 81 per second, above the threshold of 25,
                // so spinning starts.
                var timeDifference = (float)(ExtendedMouseStateUtilities.GetActualTimeStamp(in_state) - _previousMouseTimestamp) / 1000.0f;
                var dxPerSecond = 40.5f * (currentWindowPoint.x - _previousMousePosition.x) / timeDifference;
                var dyPerSecond = 40.5f * (currentWindowPoint.y - _previousMousePosition.y) / timeDifference;
                // The speed is measured from the position before the last move to the release
                // point, over the matching time span.
                if (Math.Sqrt(dxPerSecond * dxPerSecond + dyPerSecond * dyPerSecond) > SPIN_TIMESTAMP_THRESHOLD && _interactive3DView.IsRotateMode())
                {
                    StartSpinning(dxPerSecond, dyPerSecond);
                    // Starting a spin returns before the camera transaction is recorded.
                    return true;
                }
            }
            _interactive3DCanvas.Graphics3DModel.AddCameraTransaction();
            return false;
        }

        public override bool OnMouseMove(MouseState in_state)
        {
            if (_markupAreaSizeOperatorHandler != null && !_markupAreaSizeOperatorHandler.HandleMouseMove(in_state.GetLocation()))
            {
                return true;
            }

            var buttons = in_state.GetButtons();
            var shiftKeyStatus = in_state.GetModifierKeys().Shift();
            // The button whose move result is reported to HPS: left when left is not the orbit
            // button, otherwise right.
            bool main_triggered = _orbitMouseButton != MouseButtons.ButtonLeft() ? buttons.Left() : buttons.Right();

            // The OnMouseUp here may start a spin, but the OnMouseDown right after it cancels
            // that. The following reset drops the new pick, so left moves go to the base operator
            // until the next press.
            if (shiftKeyStatus != _shiftKeyStatus)
            {
                // Shift key has changed, so end current operation and start another.
                OnMouseUp(in_state);
                OnMouseDown(in_state);
                ResetPreviousInformation();
                return true;
            }

            _shiftKeyStatus = shiftKeyStatus;

            if (in_state.GetModifierKeys().Control() && buttons.Left())
            {
                // Perform drag zoom.
                if (!_keyPress)
                {
                    // Ends the orbit once when Control-drag begins, which records a camera
                    // transaction and may briefly start and stop a spin.
                    OnMouseUp(in_state);
                    _keyPress = true;
                }
                // Uses _eventStartPosition as the previous point, which DragZoom updates through
                // ref.
                OperatorUtilities.DragZoom(in_state.GetLocation(), ref _eventStartPosition, _interactive3DView.Graphics3DView);
                return true;
            }

            if (_shiftKeyStatus)
            {
                //Pan
                if (buttons.Left())
                {
                    // Using the same camera for the pan operator in panOrbitZoom is unsatisfactory. HOOPS is better at dealing
                    // with non-parallel planes than we are. So, we're reverting to how it was done in SFPS/SPin 3 which avoids this
                    // problem by applying the pan directly as the mouse position is updated.
                    WindowPoint end = in_state.GetLocation();
                    // Pans by the world difference between the last and the current position, then
                    // makes the current position the new start, so each move pans incrementally.
                    Point _start_pt = _interactive3DView.Graphics3DView.GetWorldPointFromWindowPoint(_eventStartPosition);
                    Point _end_pt = _interactive3DView.Graphics3DView.GetWorldPointFromWindowPoint(end);
                    _interactive3DView.Graphics3DView.PanBy(_start_pt - _end_pt, true);

                    _previousMousePosition = _eventStartPosition;
                    _eventStartPosition = end;
                    // Panning clears the orbit anchor, so releasing Shift does not resume orbiting
                    // about the old point.
                    ResetPreviousInformation();
                    _interactive3DView.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(false, true);

                    return true;
                }
                else
                {
                    // Shift without the left button is left to other operators.
                    return false;
                }
            }
            else
            {
                var currentMouseTimestamp = ExtendedMouseStateUtilities.GetActualTimeStamp(in_state);

                if (_keyPress)
                {
                    // After Control is released, this re-runs the press handling, which cancels
                    // any spin and picks a new anchor at the current point.
                    OnMouseDown(in_state);
                    _keyPress = false;
                }

                // Using middle-mouse panning.
                else if (buttons.Middle())
                {
                    // Incremental, because _eventStartPosition is moved to the current location at
                    // the end of every move.
                    Point _start_pt = _interactive3DView.Graphics3DView.GetWorldPointFromWindowPoint(_eventStartPosition);
                    Point _end_pt = _interactive3DView.Graphics3DView.GetWorldPointFromWindowPoint(in_state.GetLocation());
                    _interactive3DView.Graphics3DView.PanBy(_start_pt - _end_pt, true);
                }

                if (!buttons.Middle() && _onCapPoint != null && !_interactive3DCanvasWithinDialog && buttons.Left())
                {
                    //Orbit performance fix
                    Point on_cap_point = _onCapPoint.Value;

                    WindowPoint current_window_point = in_state.GetLocation();

                    // Window-space movement since the last arcball point; its length drives the
                    // rotation angle.
                    var vector = (Point)current_window_point - (Point)_prev_sphere_window_point;

                    if (Math3DUtilities.Equal(vector.Length(), 0, CAMERA_MIN_THRESHOLD))
                    {
                        base.OnMouseMove(in_state);
                    }
                    else
                    {
                        OperatorUtility.ScreenToSphereMousePoint((Point)current_window_point, out Vector sphere_point);

                        // The first real move of a drag turns markup operators on, and
                        // _didSelectGeometry stops a repeat.
                        if (!_didSelectGeometry && !_prev_sphere_window_point.Equals(current_window_point))
                        {
                            _didSelectGeometry = true;
                            _interactive3DView.Graphics3DView.Graphics3DModel.ToggleMarkupOperators(true, false);
                        }

                        Vector cross = _prev_sphere_mouse_point.Cross(sphere_point);

                        // Degrees per window unit of movement. Example: a 0.1 move gives 9.
                        var ori_angle = (float)vector.Length() * 90.0f;

                        float x_angle, y_angle, z_angle;
                        float angle;

                        // Parallel arcball vectors give a zero axis, and no rotation is applied.
                        // The arcball and camera-to-cursor steps below still run.
                        if (cross.x != 0.0f || cross.y != 0.0f || cross.z != 0.0f)
                        {
                            // Swap cross vector if there's right hand mode.
                            if (GetAttachedView().GetSegmentKey().GetDrawingAttributeControl().ShowWorldHandedness(out HPS.Drawing.Handedness handedness) &&
                                handedness == HPS.Drawing.Handedness.Right)
                            {
                                // For a right-handed world the axis y and z are negated, so the
                                // rotation direction matches the mouse.
                                cross.y = -cross.y;
                                cross.z = -cross.z;
                            }

                            // Normalized so each plane angle depends only on the axis direction;
                            // the scale comes from ori_angle.
                            cross.Normalize(false, 1e-20f);

                            // YZ plane, x is perpendicular to this plane.
                            angle = OperatorUtility.CalculateAngleOrbitOnPlane(cross, OperatorUtility.ProjectedPlane.Plane_YZ);
                            // Each component's sign follows the sign of the matching axis
                            // component. The y and z components are negated relative to x.
                            x_angle = cross.x < 0 ? -angle * ori_angle : angle * ori_angle;

                            // XZ plane, y is perpendicular to this plane.
                            angle = OperatorUtility.CalculateAngleOrbitOnPlane(cross, OperatorUtility.ProjectedPlane.Plane_XZ);
                            y_angle = cross.y < 0 ? angle * ori_angle : -angle * ori_angle;

                            // XY plane, z is perpendicular to this plane.
                            angle = OperatorUtility.CalculateAngleOrbitOnPlane(cross, OperatorUtility.ProjectedPlane.Plane_XY);
                            z_angle = cross.z < 0 ? angle * ori_angle : -angle * ori_angle;

                            var attachedView = GetAttachedView();

                            attachedView.GetSegmentKey().ShowCamera(out CameraKit camera);
                            // The camera is read, changed and written back. Orbit takes y_angle
                            // first and x_angle second, and the z component becomes a roll.
                            camera.Orbit(y_angle, x_angle);
                            camera.Roll(z_angle);
                            attachedView.GetSegmentKey().SetCamera(camera);
                        }

                        // Stored so the next move's axis is measured from this point.
                        _prev_sphere_mouse_point = sphere_point;
                        _prev_sphere_window_point = current_window_point;

                        //calc the mid point
                        WindowPoint onCapWindowPoint = _onCapWindowPoint.Value;
                        // Moves the camera using the press-time anchor, in both window and world
                        // coordinates.
                        SpinFire.UI.Graphics.Utilities.OperatorUtilities.MoveCameraToCursor(onCapWindowPoint, on_cap_point, ref _cameraPoint, _interactive3DView.Graphics3DView);
                        // The anchor's window position is converted to working-world coordinates
                        // and stored as the model's camera target.
                        _interactive3DView.Graphics3DView.KeyPath.ConvertCoordinate(Coordinate.Space.Window, (Point)onCapWindowPoint,
                            Coordinate.Space.WorkingWorld, out Point cameraTarget);
                        _interactive3DView.Graphics3DView.Graphics3DModel.UpdateCameraTarget(cameraTarget);

                        _interactive3DView.Graphics3DView.Update();
                        // The camera was set directly, not through the base operator, so a
                        // CameraChangedEvent is injected here.
                        Database.GetEventDispatcher().InjectEvent(new CameraChangedEvent(GetAttachedView()));
                    }
                }
                else
                {
                    base.OnMouseMove(in_state);
                }

                // Shifts the history one step, so on release _previousMousePosition and
                // _previousMouseTimestamp belong to the move before the last one.
                _previousMouseTimestamp = _previousPreviousMouseTimestamp;
                _previousMousePosition = _eventStartPosition;
                _eventStartPosition = in_state.GetLocation();
                _previousPreviousMouseTimestamp = currentMouseTimestamp;
                return main_triggered;
            }
        }

        public override bool OnKeyDown(KeyboardState in_state)
        {
            // Escape stops auto spin and is consumed; all other keys go to the base operator.
            if (in_state.GetKeyState(KeyboardCode.Escape))
            {
                CancelSpin();
                return true;
            }
            return base.OnKeyDown(in_state);
        }

        public override bool OnKeyUp(KeyboardState in_state)
        {
            // LastOrDefault yields 0 when no key codes are present, which matches none of the
            // listed keys.
            Keys keyboardCode = (Keys)in_state.GetActiveEvent().KeyboardCodes.LastOrDefault();
            // Arrow keys and F6 record a camera transaction on release.
            if (keyboardCode.Equals(Keys.Down) || keyboardCode.Equals(Keys.Up) || keyboardCode.Equals(Keys.Left) || keyboardCode.Equals(Keys.Right) || keyboardCode.Equals(Keys.F6))
            {
                _interactive3DView.Graphics3DView.Graphics3DModel.AddCameraTransaction();
            }
            return base.OnKeyUp(in_state);
        }
    }

    #endregion HPS.PanOrbitZoomOperator Overrides
}
