/*
 * Holds one saved camera view for editing. Its name, camera direction, look vector, up vector and
 * projection are each wrapped in a saving property, and all five share one
 * SavingPropertiesViewModel, so edits stay pending until SaveChanges writes them to the model or
 * DiscardChanges drops them. When the look or up vector is edited, a handler re-notifies its
 * components, makes the other vector perpendicular again, refreshes the normalized preview values,
 * and re-checks whether the pair matches one of six orthogonal directions. On a match, the view's
 * name goes into the parent's slot for that direction. A rotation cube drives the vectors:
 * LoadedCube must supply the Viewport3D before CubeMouseDown records a start point and
 * CubeDragMove turns pointer motion into rotations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Media.Media3D.Converters;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Options.Visualization;
using SpinFire.IO.Utilities;
using static SpinFire.IO.Utilities.StandardViewsUtilities;

namespace SpinFire.Common.ViewModels.StandardViews
{
    public class StandardViewItemViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Absolute tolerance for IsEqual: any difference at or below this counts as equal, which
        /// covers values near zero where a relative test fails.
        /// </summary>
        private const double inaccuracy = 1e-09f;
        /// <summary>
        /// Relative tolerance: two values match when their difference is at most this fraction of
        /// the larger magnitude, e.g. 1000 and 1000.005 differ by 0.005, which is within 0.00001 *
        /// 1000.005 ≈ 0.01.
        /// </summary>
        private const double relativeInaccuracy = 0.00001d;
        /// <summary>
        /// Degrees of rotation per unit of normalized viewport movement in CubeDragMove, so a drag
        /// across the full width (2 units, from -1 to 1) turns 270 degrees.
        /// </summary>
        private const double degrees = 135.0f;
        /// <summary>
        /// Distance from the origin at which the preview camera sits, behind the origin along the
        /// look direction.
        /// </summary>
        private const double lengthDistance = 4.5f;
        /// <summary>
        /// Pointer radius, in normalized viewport units, below which a drag adds no roll about the
        /// look axis.
        /// </summary>
        private const double rotationThreshold = 0.1d;
        /// <summary>
        /// Pointer radius beyond which CubeDragMove switches off the horizontal and vertical
        /// rotations.
        /// </summary>
        private const double maxRadius = 1d;

        /// <summary>
        /// Read on every access, so it follows any change to the current culture.
        /// </summary>
        public static System.Globalization.CultureInfo CultureInfo => System.Globalization.CultureInfo.CurrentCulture;
        /// <summary>
        /// Changed only through Select and Deselect, which raise the change notification.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
        }
        public bool IsReadOnly
        {
            get => this.StandardViewItemModel.IsReadOnly;
        }
        public bool IsUsedByLayout
        {
            get => this.StandardViewItemModel.IsUsedByLayout;
        }
        /// <summary>
        /// Assigned only in the constructor; SaveChanges writes the edited values back into this
        /// model.
        /// </summary>
        public StandardViewItemModel StandardViewItemModel { get; private set; }
        /// <summary>
        /// Its change handler is empty and UpdateCameraDirection does not assign it; SaveChanges
        /// copies whatever value it holds into the model.
        /// </summary>
        public SavingPropertyViewModel<CameraDirection> CameraDirection { get; private set; }
        /// <summary>
        /// The setter ignores null and the current instance and raises no notification; only the
        /// constructor assigns it.
        /// </summary>
        public SavingPropertyViewModel<string> Name
        {
            get => _name;
            private set
            {
                if (value != null && value != _name)
                {
                    _name = value;
                }
            }
        }
        public StandardViewsViewModel StandardViewsViewModel { get; private set; }
        public SavingPropertyViewModel<Vector3D> LookDirection { get; private set; }
        public SavingComboBoxPropertyViewModel<CameraProjection> CameraProjection { get; private set; }
        public SavingPropertyViewModel<Vector3D> UpDirection { get; private set; }
        /// <summary>
        /// Normalized copy of LookDirection for the 3D preview, refreshed by
        /// UpdateLookDirectionDisplay.
        /// </summary>
        public Vector3D LookDirectionDisplay
        {
            get => _lookDirectionDisplay;
            private set
            {
                if (!_lookDirectionDisplay.Equals(value))
                {
                    _lookDirectionDisplay = value;
                    NotifyOfPropertyChange(() => this.LookDirectionDisplay);
                }
            }
        }
        /// <summary>
        /// Vector3D is a struct, so the setter copies the whole vector, changes one coordinate and
        /// assigns it back. Only the assignment changes LookDirection. A value within IsEqual
        /// tolerance of the current one leaves the vector untouched and raises no notification.
        /// </summary>
        public double LookDirectionX
        {
            get => LookDirection.Value.X;
            set
            {
                if (IsEqual(LookDirection.Value.X, value))
                {
                    return;
                }

                Vector3D lookDirections = LookDirection.Value;

                lookDirections.X = value;

                LookDirection.Value = lookDirections;

                NotifyOfPropertyChange(() => this.LookDirectionX);
            }
        }
        /// <summary>
        /// Same copy, modify and assign pattern as LookDirectionX, for Y.
        /// </summary>
        public double LookDirectionY
        {
            get => LookDirection.Value.Y;
            set
            {
                if (IsEqual(LookDirection.Value.Y, value))
                {
                    return;
                }

                Vector3D lookDirections = LookDirection.Value;
                lookDirections.Y = value;
                LookDirection.Value = lookDirections;
                NotifyOfPropertyChange(() => this.LookDirectionY);
            }
        }
        /// <summary>
        /// Same pattern as LookDirectionX, for Z.
        /// </summary>
        public double LookDirectionZ
        {
            get => LookDirection.Value.Z;
            set
            {
                if (IsEqual(LookDirection.Value.Z, value))
                {
                    return;
                }

                Vector3D lookDirections = LookDirection.Value;

                lookDirections.Z = value;

                LookDirection.Value = lookDirections;

                NotifyOfPropertyChange(() => this.LookDirectionZ);
            }
        }
        /// <summary>
        /// Preview camera position: the origin minus the normalized look vector times
        /// lengthDistance, so the camera sits 4.5 units from the origin and faces it.
        /// </summary>
        public Point3D PositionDisplay
        {
            get => _positionDisplay;
            private set
            {
                if (!_positionDisplay.Equals(value))
                {
                    _positionDisplay = value;
                    NotifyOfPropertyChange(() => this.PositionDisplay);
                }
            }
        }
        /// <summary>
        /// Normalized copy of UpDirection for the preview, refreshed by UpdateUpDirectionDisplay.
        /// </summary>
        public Vector3D UpDirectionDisplay
        {
            get => _upDirectionDisplay;
            private set
            {
                if (!_upDirectionDisplay.Equals(value))
                {
                    _upDirectionDisplay = value;
                    NotifyOfPropertyChange(() => this.UpDirectionDisplay);
                }
            }
        }
        /// <summary>
        /// Same copy, modify and assign pattern as LookDirectionX, applied to UpDirection; the
        /// local lookDirections holds the up vector here.
        /// </summary>
        public double UpDirectionX
        {
            get => UpDirection.Value.X;
            set
            {
                if (IsEqual(UpDirection.Value.X, value))
                {
                    return;
                }

                Vector3D lookDirections = UpDirection.Value;

                lookDirections.X = value;

                UpDirection.Value = lookDirections;

                NotifyOfPropertyChange(() => this.UpDirectionX);
            }
        }
        public double UpDirectionY
        {
            get => UpDirection.Value.Y;
            set
            {
                if (IsEqual(UpDirection.Value.Y, value))
                {
                    return;
                }

                Vector3D lookDirections = UpDirection.Value;
                lookDirections.Y = value;
                UpDirection.Value = lookDirections;
                NotifyOfPropertyChange(() => this.UpDirectionY);
            }
        }
        public double UpDirectionZ
        {
            get => UpDirection.Value.Z;
            set
            {
                if (IsEqual(UpDirection.Value.Z, value))
                {
                    return;
                }

                Vector3D lookDirections = UpDirection.Value;

                lookDirections.Z = value;

                UpDirection.Value = lookDirections;

                NotifyOfPropertyChange(() => this.UpDirectionZ);
            }
        }
        /// <summary>
        /// True while any of the five shared saving properties differs from its saved value.
        /// </summary>
        public bool HasPendingChanges
        {
            get => this._savingPropertiesViewModel.IsAnyPropertyChanged;
        }
        public bool HasValidationError
        {
            get => this._savingPropertiesViewModel.IsAnyPropertyInvalid;
        }
        /// <summary>
        /// These six names are read from the parent, which all items share; UpdateCameraDirection
        /// and ResetName write them and then raise the matching notification.
        /// </summary>
        public string FrontName
        {
            get => this.StandardViewsViewModel.FrontName;
        }
        public string BackName
        {
            get => this.StandardViewsViewModel.BackName;
        }
        public string TopName
        {
            get => this.StandardViewsViewModel.TopName;
        }
        public string BottomName
        {
            get => this.StandardViewsViewModel.BottomName;
        }
        public string RightName
        {
            get => this.StandardViewsViewModel.RightName;
        }
        public string LeftName
        {
            get => this.StandardViewsViewModel.LeftName;
        }
        /// <summary>
        /// Shared tracker for all five saving properties; it backs HasPendingChanges and
        /// HasValidationError and saves or discards them together.
        /// </summary>
        private SavingPropertiesViewModel _savingPropertiesViewModel;
        private SavingPropertyViewModel<string> _name;
        /// <summary>
        /// Converters between the WPF Media3D vector and the SpinFire.LinearAlgebra vector, used
        /// when loading from and saving to the camera model.
        /// </summary>
        private static SpinFire.LinearAlgebra.Primitives.Vector3D VectorToSpinVector(Vector3D vector) => new SpinFire.LinearAlgebra.Primitives.Vector3D(vector.X, vector.Y, vector.Z);
        private static Vector3D SpinVectorToVector(SpinFire.LinearAlgebra.Primitives.Vector3D vector) => new Vector3D(vector.X, vector.Y, vector.Z);
        private Point3D _positionDisplay;
        private Vector3D _lookDirectionDisplay;
        private Vector3D _upDirectionDisplay;
        private bool _isSelected;
        /// <summary>
        /// The cube's viewport, set by LoadedCube; FromViewport uses its actual size to normalize
        /// pointer positions.
        /// </summary>
        private System.Windows.Controls.Viewport3D? _implicitlyCreated;
        /// <summary>
        /// Examples: a=1e-10 and b=0 differ by 1e-10, within epsilon, so they are equal. a=1 and
        /// b=1.00002 differ by 2e-5, above both epsilon and 1e-5 * 1.00002, so they are not equal.
        /// </summary>
        private static bool IsEqual(double a, double b, double epsilon = inaccuracy, double maxRelDiff = relativeInaccuracy)
        {
            // Check if the numbers are really close -- needed when comparing numbers near zero
            double diff = Math.Abs(a - b);
            if (diff <= epsilon)
            {
                return true;
            }

            // Otherwise fall back to Knuth's algorithm
            return diff <= maxRelDiff * Math.Max(Math.Abs(a), Math.Abs(b));
        }
        /// <summary>
        /// All three components must pass the scalar test.
        /// </summary>
        private static bool IsEqual(Vector3D a, Vector3D b)
        {
            return IsEqual(a.X, b.X) && IsEqual(a.Y, b.Y) && IsEqual(a.Z, b.Z);
        }
        /// <summary>
        /// The struct parameter is a copy, so the caller's vector is not changed; the normalized
        /// copy is returned.
        /// </summary>
        private static Vector3D Normalize(Vector3D vector)
        {
            vector.Normalize();
            return vector;
        }
        /// <summary>
        /// A zero-length new look vector is replaced by the old value when the old one had length.
        /// The handler then notifies the components, reclassifies the direction, refreshes the
        /// preview and makes the up vector perpendicular to the new look vector.
        /// </summary>
        private void _lookDirection_SavingPropertyChangedEvent(object sender, SavingPropertyChangedEventArgs<Vector3D> eventArgs)
        {
            // double.Epsilon is the smallest positive double, so this catches only an exactly zero
            // vector or one whose length underflows to zero.
            if (this.LookDirection.Value.Length < double.Epsilon)
            {
                if (eventArgs.OldValue.Length > double.Epsilon)
                {
                    this.LookDirection.Value = eventArgs.OldValue;
                }
            }

            this.NotifyOfPropertyChange(() => this.LookDirectionX);
            this.NotifyOfPropertyChange(() => this.LookDirectionY);
            this.NotifyOfPropertyChange(() => this.LookDirectionZ);

            this.UpdateCameraDirection();
            this.UpdateLookDirectionDisplay();
            // Runs after UpdateLookDirectionDisplay because the position is computed from the
            // refreshed display vector.
            this.UpdatePositionDisplay();
            UpdateUpDirection();
        }

        private void _cameraDirection_SavingPropertyChangedEvent(object sender, SavingPropertyChangedEventArgs<CameraDirection> eventArgs)
        {
        }

        /// <summary>
        /// Mirrors the look handler, except that it finishes by making the look vector
        /// perpendicular to the new up vector.
        /// </summary>
        private void _upDirection_SavingPropertyChangedEvent(object sender, SavingPropertyChangedEventArgs<Vector3D> eventArgs)
        {
            if (this.UpDirection.Value.Length < double.Epsilon)
            {
                if (eventArgs.OldValue.Length > double.Epsilon)
                {
                    this.UpDirection.Value = eventArgs.OldValue;
                }
            }

            this.NotifyOfPropertyChange(() => this.UpDirectionX);
            this.NotifyOfPropertyChange(() => this.UpDirectionY);
            this.NotifyOfPropertyChange(() => this.UpDirectionZ);

            this.UpdateCameraDirection();
            this.UpdateUpDirectionDisplay();
            this.UpdateLookAndPositionDirections();
        }

        private void _cameraProjection_SavingPropertyChangedEvent(object sender, SavingPropertyChangedEventArgs<CameraProjection> eventArgs)
        {
        }

        private void _savingPropertiesViewModel_PropertiesValidationChanged(object sender, EventArgs eventArgs)
        {
            StandardViewsViewModel.OnStandardViewModelValidationChanged(this);
        }

        /// <summary>
        /// Forwards pending-state changes to the parent and re-raises HasPendingChanges for
        /// bindings.
        /// </summary>
        private void _savingPropertiesViewModel_PropertiesStateChanged(object sender, EventArgs eventArgs)
        {
            StandardViewsViewModel.OnStandardViewModelChanged(this);
            NotifyOfPropertyChange(() => this.HasPendingChanges);
        }


        private void UpdatePositionDisplay()
        {
            Point3D target = new Point3D(0, 0, 0);

            PositionDisplay = target - LookDirectionDisplay * lengthDistance;
        }

        private void UpdateLookDirectionDisplay()
        {
            LookDirectionDisplay = Normalize(LookDirection.Value);
        }

        private void UpdateUpDirectionDisplay()
        {
            UpDirectionDisplay = Normalize(UpDirection.Value);
        }

        /// <summary>
        /// Projects look onto the plane perpendicular to up as (up × look) × up. Example: up
        /// (0,0,1) and look (1,0,1) give up × look = (0,1,0), then (0,1,0) × (0,0,1) = (1,0,0),
        /// which is already unit length.
        /// </summary>
        private void UpdateLookAndPositionDirections()
        {
            // Returns early during a cube drag, which sets both vectors itself, or while
            // LookDirection reports that its value is updating.
            if (_updatingDirection || LookDirection.IsValueUpdating)
            {
                return;
            }
            Vector3D normalizedLookDirection = Vector3D.CrossProduct(Vector3D.CrossProduct(UpDirection.Value, LookDirection.Value), UpDirection.Value);

            normalizedLookDirection.Normalize();

            // Assigning only on a real difference keeps an unchanged vector from raising the look
            // handler again.
            if (!IsEqual(normalizedLookDirection, LookDirection.Value))
            {
                LookDirection.Value = normalizedLookDirection;
            }
        }

        /// <summary>
        /// Makes up perpendicular to look: left = up × look, then up' = look × left. Example: look
        /// (1,0,0) and up (0.2,0,1) give left (0,1,0) and up' (0,0,1).
        /// </summary>
        private void UpdateUpDirection()
        {
            if (_updatingDirection || UpDirection.IsValueUpdating)
            {
                return;
            }

            var left = Vector3D.CrossProduct(UpDirection.Value, LookDirection.Value);

            var up = Vector3D.CrossProduct(LookDirection.Value, left);

            up.Normalize();

            if (!IsEqual(up, UpDirection.Value))
            {
                UpDirection.Value = up;
            }
        }

        /// <summary>
        /// Maps pixels to -1..1 with Y pointing up. Example: width 200 and X 150 give 150*2/200-1 =
        /// 0.5; height 100 and Y 25 give 1-50/100 = 0.5.
        /// </summary>
        private Point FromViewport(Point point)
        {
            point.X = point.X * 2 / _implicitlyCreated.ActualWidth - 1;
            point.Y = 1 - point.Y * 2 / _implicitlyCreated.ActualHeight;
            return point;
        }

        /// <summary>
        /// Clears the parent's name slot for the direction this item claimed last, then marks the
        /// item Custom, so that a changed direction releases its old slot.
        /// </summary>
        private void ResetName()
        {
            switch (_lastCameraDirection)
            {
                case StandardViewsUtilities.CameraDirection.Front:
                    this.StandardViewsViewModel.FrontName = null;
                    NotifyOfPropertyChange(() => this.FrontName);
                    break;

                case StandardViewsUtilities.CameraDirection.Back:
                    this.StandardViewsViewModel.BackName = null;
                    NotifyOfPropertyChange(() => this.BackName);
                    break;

                case StandardViewsUtilities.CameraDirection.Top:
                    this.StandardViewsViewModel.TopName = null;
                    NotifyOfPropertyChange(() => this.TopName);
                    break;

                case StandardViewsUtilities.CameraDirection.Bottom:
                    this.StandardViewsViewModel.BottomName = null;
                    NotifyOfPropertyChange(() => this.BottomName);
                    break;

                case StandardViewsUtilities.CameraDirection.Left:
                    this.StandardViewsViewModel.LeftName = null;
                    NotifyOfPropertyChange(() => this.LeftName);
                    break;

                case StandardViewsUtilities.CameraDirection.Right:
                    this.StandardViewsViewModel.RightName = null;
                    NotifyOfPropertyChange(() => this.RightName);
                    break;
            }

            _lastCameraDirection = StandardViewsUtilities.CameraDirection.Custom;
        }

        private void UpdateCameraDirection()
        {
            // UpDirection is created after LookDirection in the constructor, so this guards calls
            // made while either property is still null.
            if( UpDirection == null || LookDirection == null)
            {
                return;
            }

            // Any result other than the six named directions matches no case below, leaves every
            // slot empty for this item and is stored as the last direction.
            CameraDirection orthogonalCameraDirection = GetMatchingOrthogonalCameraDirection(new LinearAlgebra.Primitives.Vector3D(UpDirectionX, UpDirectionY, UpDirectionZ), new LinearAlgebra.Primitives.Vector3D(LookDirectionX, LookDirectionY, LookDirectionZ));

            // Releases the previous slot before any new one is claimed.
            ResetName();

            switch (orthogonalCameraDirection)
            {
                case StandardViewsUtilities.CameraDirection.Front:

                    this.StandardViewsViewModel.FrontName = this.Name.Value;
                    NotifyOfPropertyChange(() => this.FrontName);

                    break;

                case StandardViewsUtilities.CameraDirection.Back:

                    this.StandardViewsViewModel.BackName = this.Name.Value;
                    NotifyOfPropertyChange(() => this.BackName);

                    break;

                case StandardViewsUtilities.CameraDirection.Top:

                    this.StandardViewsViewModel.TopName = this.Name.Value;
                    NotifyOfPropertyChange(() => this.TopName);

                    break;

                case StandardViewsUtilities.CameraDirection.Bottom:

                    this.StandardViewsViewModel.BottomName = this.Name.Value;
                    NotifyOfPropertyChange(() => this.BottomName);
                    break;

                case StandardViewsUtilities.CameraDirection.Left:

                    this.StandardViewsViewModel.LeftName = this.Name.Value;
                    NotifyOfPropertyChange(() => this.LeftName);

                    break;

                case StandardViewsUtilities.CameraDirection.Right:

                    this.StandardViewsViewModel.RightName = this.Name.Value;
                    NotifyOfPropertyChange(() => this.RightName);

                    break;
            }

            _lastCameraDirection = orthogonalCameraDirection;
        }

        /// <summary>
        /// Custom views show their stored name. A standard view whose stored name equals its enum
        /// text (e.g. "Front") shows the resource "StandardViewsFront". A standard view that was
        /// renamed shows the stored name.
        /// </summary>
        public static string GetDisplayName(StandardViewItemModel standardViewItemModel)
        {

            if (standardViewItemModel.CameraDirection == StandardViewsUtilities.CameraDirection.Custom)
            {
                return standardViewItemModel.Name;
            }

            string predefinedName = standardViewItemModel.CameraDirection.ToString();

            if (standardViewItemModel.Name != predefinedName)
            {
                return standardViewItemModel.Name;
            }

            return System.Windows.Application.Current.TryFindResource("StandardViews" + predefinedName).ToString();
        }
        /// <summary>
        /// Releases the capture taken in CubeMouseDown.
        /// </summary>
        public static void CubeMouseUp(object sender)
        {
            (sender as Grid)?.ReleaseMouseCapture();
        }
        /// <summary>
        /// An edited name, or one that differs from the computed display name, is stored as typed.
        /// Otherwise a standard view stores its enum text, so GetDisplayName keeps showing the
        /// resource string; an unchanged custom name is left as it is.
        /// </summary>
        private void SetName()
        {
            if (Name.IsSavedPropertyChanged || GetDisplayName(this.StandardViewItemModel) != Name.Value)
            {
                this.StandardViewItemModel.Name = Name.Value;
                return;
            }

            if (StandardViewItemModel.CameraDirection != StandardViewsUtilities.CameraDirection.Custom)
            {
                StandardViewItemModel.Name = StandardViewItemModel.CameraDirection.ToString();
            }
        }
        /// <summary>
        /// Example with the last point (0,0) and the current point (0.2,0.1): x=0.2, y=0.1,
        /// overallX and r ≈ 0.224, and rot ≈ 0.137. That gives -27° about up and -13.5° about left.
        /// The cross term is 0, so dir=-1 and the roll is about +4.1°.
        /// </summary>
        public void CubeDragMove(MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Keeps UpdateUpDirection and UpdateLookAndPositionDirections from adjusting either
            // vector while the two are assigned one after the other.
            _updatingDirection = true;

            var initPr = FromViewport(e.GetPosition(_implicitlyCreated));

            double x = initPr.X - _lastPr.X;
            double y = initPr.Y - _lastPr.Y;
            var overallX = Math.Sqrt(x * x + y * y);
            var r = Math.Sqrt(initPr.X * initPr.X + initPr.Y * initPr.Y);

            // The roll factor rises linearly from 0 at radius 0.1 to 1 at radius 1.0.
            double rot = r > rotationThreshold ? (r - rotationThreshold) / 0.9 : 0d;
            // Outside the unit circle (the viewport corners), m=0 drops yaw and pitch and leaves
            // only the roll.
            var m = r > maxRadius ? 0 : 1;

            Vector3D left = Vector3D.CrossProduct(UpDirection.Value, LookDirection.Value);
            left.Normalize();

            Matrix3D matrix3D = Matrix3D.Identity;

            matrix3D.Rotate(new Quaternion(UpDirection.Value, -1 * x * m * degrees));
            matrix3D.Rotate(new Quaternion(left, -1 * y * m * degrees));

            // Sign of the 2D cross product of the last and current positions: counterclockwise
            // motion around the viewport centre gives dir=1.
            var dir = initPr.X * _lastPr.Y - initPr.Y * _lastPr.X > 0 ? 1 : -1;

            matrix3D.Rotate(new Quaternion(LookDirection.Value, -1 * overallX * dir * rot * degrees));

            // Both vectors pass through the same matrix and are renormalized so they stay unit
            // length.
            Vector3D lookDirection = matrix3D.Transform(LookDirection.Value);
            lookDirection.Normalize();
            LookDirection.Value = lookDirection;

            Vector3D upDirection = matrix3D.Transform(UpDirection.Value);
            upDirection.Normalize();
            UpDirection.Value = upDirection;

            // The next move is measured from this point.
            _lastPr = initPr;
            _updatingDirection = false;
        }

        private Point _lastPr;
        private CameraDirection _lastCameraDirection;
        private bool _updatingDirection = false;



        /// <summary>
        /// Acts only for a left press on a Grid. It records the start point in normalized
        /// coordinates and captures the mouse, so moves outside the grid still arrive until
        /// CubeMouseUp.
        /// </summary>
        public void CubeMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Grid grid || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            _lastPr = FromViewport(e.GetPosition(_implicitlyCreated));

            grid.CaptureMouse();
        }

        /// <summary>
        /// A null name is left unchanged.
        /// </summary>
        public void TrimName()
        {
            if (this.Name.Value != null)
            {
                this.Name.Value = this.Name.Value.Trim();
            }
        }

        public void Deselect()
        {
            this._isSelected = false;
            NotifyOfPropertyChange(() => this.IsSelected);
        }

        public void LoadedCube(object obj)
        {
            this._implicitlyCreated = obj as Viewport3D;
        }
        /// <summary>
        /// Normalization and SetName run before the shared SaveChanges; SetName reads Name's
        /// pending flag. The model's camera fields are copied afterwards.
        /// </summary>
        public void SaveChanges()
        {
            LookDirection.Value = Normalize(LookDirection.Value);
            UpDirection.Value = Normalize(UpDirection.Value);
            SetName();
            _savingPropertiesViewModel.SaveChanges();
            this.StandardViewItemModel.CameraDirection = CameraDirection.Value;
            this.StandardViewItemModel.CameraModel.LookDirection = VectorToSpinVector(this.LookDirection.Value);
            this.StandardViewItemModel.CameraModel.UpDirection = VectorToSpinVector(this.UpDirection.Value);
            this.StandardViewItemModel.CameraModel.Projection = this.CameraProjection.Value;
        }

        /// <summary>
        /// Reverts every pending edit of the five properties together.
        /// </summary>
        public void DiscardChanges()
        {
            _savingPropertiesViewModel.DiscardChanges();
            NotifyOfPropertyChange(() => this.HasPendingChanges);
        }

        /// <summary>
        /// Deselects every item in the given collection, this one included if present, then selects
        /// this one, so only one item ends up selected.
        /// </summary>
        public void Select(IEnumerable<StandardViewItemViewModel> standardViewModels)
        {
            standardViewModels.Apply(x => x.Deselect());

            this._isSelected = true;
            NotifyOfPropertyChange(() => this.IsSelected);
        }

        /// <summary>
        /// An empty name gets the missing-name error. Otherwise the trimmed name is compared with
        /// the other items' trimmed names. A custom view also may not take a name that
        /// Enum.TryParse accepts as a CameraDirection, such as "Top" or a numeric string, because
        /// such names mark standard views in GetDisplayName and SetName.
        /// </summary>
        private void _name_SavingPropertyValidatingEvent(object sender, SavingPropertyValidatingEventArgs<string> eventArgs)
        {
            if (string.IsNullOrEmpty(eventArgs.Value))
            {
                eventArgs.Error = System.Windows.Application.Current.TryFindResource(
                    "MissingStandardViewNameValidation").ToString();

                return;
            }

            var newName = eventArgs.Value.Trim();

            if (this.StandardViewsViewModel.StandardViews.Any(model =>
                    model != this
                    && !string.IsNullOrEmpty(model.Name.Value)
                    && model.Name.Value.Trim() == newName)
                || this.CameraDirection.Value == StandardViewsUtilities.CameraDirection.Custom && Enum.TryParse<CameraDirection>(newName, out _))
            {
                eventArgs.Error = System.Windows.Application.Current.TryFindResource(
                    "DuplicateStandardViewNameValidation").ToString();
            }

            // Runs even when an error was set, so the parent's slots show the name currently being
            // entered.
            this.UpdateCameraDirection();
        }

        /// <summary>
        /// Each saving property gets its handler right after it is created, and all share one
        /// tracker. The final calls align the loaded state: up is made perpendicular to the loaded
        /// look vector, then the preview values are filled, with the position last because it reads
        /// the look display.
        /// </summary>
        public StandardViewItemViewModel(StandardViewItemModel standardViewItemModel, StandardViewsViewModel standardViewsViewModel)
        {
            StandardViewItemModel = standardViewItemModel;
            this.StandardViewsViewModel = standardViewsViewModel;

            // Starting as Custom means the first ResetName clears no slot.
            _lastCameraDirection = StandardViewsUtilities.CameraDirection.Custom;

            _savingPropertiesViewModel = new SavingPropertiesViewModel();
            _savingPropertiesViewModel.PropertiesStateChanged += _savingPropertiesViewModel_PropertiesStateChanged;
            _savingPropertiesViewModel.PropertiesValidationChanged += _savingPropertiesViewModel_PropertiesValidationChanged;

            Name = new SavingPropertyViewModel<string>(_savingPropertiesViewModel, GetDisplayName(standardViewItemModel));
            Name.SavingPropertyValidatingEvent += _name_SavingPropertyValidatingEvent;

            LookDirection = new SavingPropertyViewModel<Vector3D>(_savingPropertiesViewModel, SpinVectorToVector(standardViewItemModel.CameraModel.LookDirection));
            LookDirection.SavingPropertyChangedEvent += _lookDirection_SavingPropertyChangedEvent;

            CameraDirection = new SavingPropertyViewModel<CameraDirection>(_savingPropertiesViewModel, standardViewItemModel.CameraDirection);
            CameraDirection.SavingPropertyChangedEvent += _cameraDirection_SavingPropertyChangedEvent;

            UpDirection = new SavingPropertyViewModel<Vector3D>(_savingPropertiesViewModel, SpinVectorToVector(standardViewItemModel.CameraModel.UpDirection));
            UpDirection.SavingPropertyChangedEvent += _upDirection_SavingPropertyChangedEvent;

            CameraProjection = new SavingComboBoxPropertyViewModel<CameraProjection>(_savingPropertiesViewModel, standardViewItemModel.CameraModel.Projection, "Mode");
            CameraProjection.SavingPropertyChangedEvent += _cameraProjection_SavingPropertyChangedEvent;


            UpdateUpDirection();
            UpdateUpDirectionDisplay();
            UpdateLookDirectionDisplay();
            UpdatePositionDisplay();
        }
    }
}
