/*
 * Keeps a copy of the 3D view's camera parameters and lets arrow commands shift the camera target
 * by a fixed step within the view's screen plane. GetCurrentView_Impl reads position, target, up
 * vector, field size and projection from the GraphicsView and derives a unit horizontal vector.
 * The constructor stores one such snapshot as the starting view, and ResetCurrentCameraSettings
 * refreshes the working copy. Each arrow method builds a move from the horizontal and up vectors;
 * Move adds it to the working target in default units and raises CameraMoved, and
 * AdjustCameraPosition pans the view to that target. ResetCamera and ResetZoomedToFitPageModel
 * restore values from the starting snapshot.
 */
using Caliburn.Micro;
using SpinFire.Graphics;
using System;
using System.Globalization;
using System.Windows.Media.Media3D;
using PropertyChangedBase = Caliburn.Micro.PropertyChangedBase;

namespace SpinFire.Viewer.ViewModels
{
    public class CameraSettingsViewModel : PropertyChangedBase
    {
        public delegate void OnCameraMovedDelegate(object sender, EventArguments.CameraMovedEventArgs e);

        /// <summary>
        /// Handlers receive the move vector as it was passed to Move, before its conversion to
        /// default units.
        /// </summary>
        public event OnCameraMovedDelegate CameraMoved;
        /// <summary>
        /// Raised by ResetCamera after the target is restored, with empty arguments.
        /// </summary>
        public event EventHandler CameraReset;

        /// <summary>
        /// Screen distance in pixels that the view converts to display units to get the default
        /// arrow step.
        /// </summary>
        private const float kPixelIncrement = 100f;

        private readonly GraphicsView _graphicsView;
        private readonly GraphicsModel graphicsModel;

        /// <summary>
        /// Returns the current culture, read again on every access.
        /// </summary>
        public static CultureInfo CultureInfo => CultureInfo.CurrentCulture;

        /// <summary>
        /// Derived from two properties, so each of their setters also raises a change notification
        /// for this one.
        /// </summary>
        public bool IsResetCameraEnabled => MovedCamera && IsCameraMovesEnabled;
        public bool MovedCamera
        {
            get => _movedCamera;
            set
            {
                // Setting the same value raises no notifications.
                if (value == _movedCamera)
                    return;
                _movedCamera = value;
                NotifyOfPropertyChange(() => MovedCamera);
                NotifyOfPropertyChange(() => IsResetCameraEnabled);
            }
        }

        public bool IsCameraMovesEnabled
        {
            get => _isCameraMovesEnabled;
            set
            {
                // No equality check here: every assignment notifies this property and both
                // properties that depend on it.
                _isCameraMovesEnabled = value;
                NotifyOfPropertyChange(() => IsCameraMovesEnabled);
                NotifyOfPropertyChange(() => MovedCamera);
                NotifyOfPropertyChange(() => IsResetCameraEnabled);
            }
        }

        public double CameraPositionArrowIncrement
        {
            get => _cameraPositionArrowIncrement;
            set
            {
                // A value within 1e-09 of the current step counts as unchanged and is dropped
                // without notification.
                if (LinearAlgebra.Utilities.EqualityUtilities.AreAlmostEqualAbsolute(_cameraPositionArrowIncrement, value, 1e-09))
                    return;
                _cameraPositionArrowIncrement = value;
                NotifyOfPropertyChange(() => CameraPositionArrowIncrement);
            }
        }

        private bool _movedCamera;
        private bool _isCameraMovesEnabled;

        /// <summary>
        /// Read from the model on each access; no change notification is raised for it.
        /// </summary>
        public string UnitsString => graphicsModel.LengthUnitAbbreviation;

        public Point3D Position
        {
            get => _cameraSettings.Position;
            set
            {
                // Point3D equality is exact, so any difference, however small, stores the value
                // and notifies.
                if (value == _cameraSettings.Position)
                    return;
                _cameraSettings.Position = value;
                NotifyOfPropertyChange(() => Position);
            }
        }

        public Point3D Target
        {
            get => _cameraSettings.Target;
            set
            {
                if (value == _cameraSettings.Target)
                    return;
                _cameraSettings.Target = value;
                NotifyOfPropertyChange(() => Target);
            }
        }

        public double FieldWidth
        {
            get => _cameraSettings.FieldWidth;
            set
            {
                // FieldWidth and FieldHeight use the same 1e-09 tolerance as the arrow increment
                // rather than exact equality.
                if (LinearAlgebra.Utilities.EqualityUtilities.AreAlmostEqualAbsolute(_cameraSettings.FieldWidth, value, 1e-09))
                    return;
                _cameraSettings.FieldWidth = value;
                NotifyOfPropertyChange(() => FieldWidth);
            }
        }

        public double FieldHeight
        {
            get => _cameraSettings.FieldHeight;
            set
            {
                if (LinearAlgebra.Utilities.EqualityUtilities.AreAlmostEqualAbsolute(_cameraSettings.FieldHeight, value, 1e-09))
                    return;
                _cameraSettings.FieldHeight = value;
                NotifyOfPropertyChange(() => FieldHeight);
            }
        }

        public Vector3D UpVector
        {
            get => _cameraSettings.UpVector;
            set
            {
                if (value == _cameraSettings.UpVector)
                    return;
                _cameraSettings.UpVector = value;
                NotifyOfPropertyChange(() => UpVector);
            }
        }

        public Vector3D HorizontalVector
        {
            get => _cameraSettings.HorizontalVector;
            set
            {
                if (value == _cameraSettings.HorizontalVector)
                    return;
                _cameraSettings.HorizontalVector = value;
                NotifyOfPropertyChange(() => HorizontalVector);
            }
        }

        public IO.Options.Visualization.CameraProjection Projection
        {
            get => _cameraSettings.Projection;
            set
            {
                if (value == _cameraSettings.Projection)
                    return;
                _cameraSettings.Projection = value;
                NotifyOfPropertyChange(() => Projection);
            }
        }

        /// <summary>
        /// Adds each component, converted from the active unit to the default unit, straight into
        /// the working target field. The Target setter is bypassed, so no Target change
        /// notification fires here. The event receives the unconverted vector.
        /// </summary>
        private void Move(Vector3D moveAmount)
        {
            _cameraSettings.Target.X += graphicsModel.ConvertLengthFromActiveToDefaultUnit(moveAmount.X);
            _cameraSettings.Target.Y += graphicsModel.ConvertLengthFromActiveToDefaultUnit(moveAmount.Y);
            _cameraSettings.Target.Z += graphicsModel.ConvertLengthFromActiveToDefaultUnit(moveAmount.Z);
            CameraMoved?.Invoke(this, new EventArguments.CameraMovedEventArgs(moveAmount));
        }

        private CameraSettingsStruct GetCurrentView_Impl()
        {
            Point3D cameraPosition;
            Point3D cameraTarget;
            Vector3D upVector;
            float fieldWidth;
            float fieldHeight;
            IO.Options.Visualization.CameraProjection cameraProjection;
            // Field width and height arrive as float and are widened to double in the struct.
            _graphicsView.GetCameraParameters(out cameraPosition, out cameraTarget, out upVector, out fieldWidth, out fieldHeight, out cameraProjection);
            var retVal = new CameraSettingsStruct
            {
                FieldHeight = fieldHeight,
                FieldWidth = fieldWidth,
                UpVector = upVector,
                Target = cameraTarget,
                Position = cameraPosition,
                Projection = cameraProjection
            };
            // The horizontal vector is the look direction crossed with up. For example, look
            // (0,0,-1) and up (0,1,0) give (1,0,0), and parallel look and up give a zero cross
            // product. Only this vector is normalized; UpVector keeps the length the view reports,
            // so vertical steps scale with it.
            var lookDirection = cameraTarget - cameraPosition;
            retVal.HorizontalVector = Vector3D.CrossProduct(lookDirection, upVector);
            retVal.HorizontalVector.Normalize();
            return retVal;
        }

        /// <summary>
        /// All eight arrow methods share one sign rule: left adds HorizontalVector and right
        /// subtracts it, while up subtracts UpVector and down adds it, each scaled by the step. For
        /// example, a step of 2 with horizontal (1,0,0) and up (0,1,0) gives a move of (2,-2,0)
        /// here.
        /// </summary>
        public void IncrementPositionUpLeft()
        {
            var xMove = Vector3D.Multiply(_cameraSettings.HorizontalVector, CameraPositionArrowIncrement);
            var yMove = Vector3D.Multiply(_cameraSettings.UpVector, -CameraPositionArrowIncrement);
            Move(xMove + yMove);
        }

        public void IncrementPositionUp()
        {
            var move = Vector3D.Multiply(_cameraSettings.UpVector, -CameraPositionArrowIncrement);
            Move(move);
        }

        public void IncrementPositionUpRight()
        {
            var move = Vector3D.Multiply(_cameraSettings.HorizontalVector, -CameraPositionArrowIncrement);
            var yMove = Vector3D.Multiply(_cameraSettings.UpVector, -CameraPositionArrowIncrement);
            Move(move + yMove);
        }

        public void IncrementPositionLeft()
        {
            var move = Vector3D.Multiply(_cameraSettings.HorizontalVector, CameraPositionArrowIncrement);
            Move(move);
        }

        public void IncrementPositionRight()
        {
            var move = Vector3D.Multiply(_cameraSettings.HorizontalVector, -CameraPositionArrowIncrement);
            Move(move);
        }

        public void IncrementPositionDownLeft()
        {
            var move = Vector3D.Multiply(_cameraSettings.HorizontalVector, CameraPositionArrowIncrement);
            var yMove = Vector3D.Multiply(_cameraSettings.UpVector, CameraPositionArrowIncrement);
            Move(move + yMove);
        }

        public void IncrementPositionDown()
        {
            var move = Vector3D.Multiply(_cameraSettings.UpVector, CameraPositionArrowIncrement);
            Move(move);
        }

        public void IncrementPositionDownRight()
        {
            var move = Vector3D.Multiply(_cameraSettings.HorizontalVector, -CameraPositionArrowIncrement);
            var yMove = Vector3D.Multiply(_cameraSettings.UpVector, CameraPositionArrowIncrement);
            Move(move + yMove);
        }

        /// <summary>
        /// Restores only the working target from the starting snapshot. Position, field size and
        /// vectors keep their current values, and the view itself is not updated here.
        /// </summary>
        public void ResetCamera()
        {
            _cameraSettings.Target.X = _startingCameraView.Target.X;
            _cameraSettings.Target.Y = _startingCameraView.Target.Y;
            _cameraSettings.Target.Z = _startingCameraView.Target.Z;
            CameraReset?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Pushes the starting snapshot's position, target, field size and projection to the view,
        /// narrowing the sizes to float; the up vector is not passed. Does nothing when there is no
        /// view.
        /// </summary>
        public void ResetZoomedToFitPageModel()
        {
            _graphicsView?.UpdateCameraParameters(_startingCameraView.Position, _startingCameraView.Target,
                (float)_startingCameraView.FieldWidth, (float)_startingCameraView.FieldHeight, _startingCameraView.Projection);
        }

        /// <summary>
        /// Replaces the whole working copy, including the derived horizontal vector, with a fresh
        /// read of the view. The constructor does not call it, so the working copy keeps struct
        /// defaults until this runs.
        /// </summary>
        public void ResetCurrentCameraSettings() => _cameraSettings = GetCurrentView_Impl();

        /// <summary>
        /// Pans the view by the difference between the working target and the view's current
        /// target. For example, a working target of (5,0,0) and a view target of (3,0,0) pan by
        /// (2,0,0). Setting MovedCamera afterwards enables reset while moves are enabled.
        /// </summary>
        public void AdjustCameraPosition()
        {
            Point3D current;
            _graphicsView.GetCameraTarget(out current);
            var m = Target - current;
            _graphicsView.PanBy((float)m.X, (float)m.Y, (float)m.Z, true);
            MovedCamera = true;
        }

        /// <summary>
        /// Uses the same rule as the constructor: 100 pixels in rounded display units, or 1 when
        /// there is no view.
        /// </summary>
        public void ResetArrowIncrement() => CameraPositionArrowIncrement = _graphicsView?.ConvertWidthInPixelsToRoundedDisplayUnits(kPixelIncrement) ?? 1;

        public CameraSettingsViewModel(GraphicsView graphicsView, GraphicsModel graphicsModel)
        {
            _graphicsView = graphicsView;
            this.graphicsModel = graphicsModel;
            // Falls back to a step of 1 when no view was given.
            CameraPositionArrowIncrement = _graphicsView?.ConvertWidthInPixelsToRoundedDisplayUnits(kPixelIncrement) ?? 1;
            MovedCamera = false;
            IsCameraMovesEnabled = true;
            // This snapshot is taken once. Without a view it holds default values, and later
            // resets copy those defaults.
            _startingCameraView = _graphicsView != null ? GetCurrentView_Impl() : default(CameraSettingsStruct);
        }

        /// <summary>
        /// Plain value type, so assigning it copies every field; changing _cameraSettings never
        /// alters _startingCameraView.
        /// </summary>
        private struct CameraSettingsStruct
        {
            public Point3D Position;
            public Point3D Target;
            public double FieldWidth;
            public double FieldHeight;
            public Vector3D UpVector;
            /// <summary>
            /// Derived in GetCurrentView_Impl rather than read from the view.
            /// </summary>
            public Vector3D HorizontalVector;
            public IO.Options.Visualization.CameraProjection Projection;
        }

        /// <summary>
        /// Working copy read and written by the properties and the arrow methods.
        /// </summary>
        private CameraSettingsStruct _cameraSettings;
        /// <summary>
        /// Fixed at construction and only read afterwards.
        /// </summary>
        private readonly CameraSettingsStruct _startingCameraView;
        private double _cameraPositionArrowIncrement;
    }
}
