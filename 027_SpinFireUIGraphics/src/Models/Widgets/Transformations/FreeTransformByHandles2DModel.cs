/*
 * Gives a 2D shape a rectangular free-transform frame with eight resize grips on its corners and
 * edge midpoints, plus a rotate grip above its top edge. The frame keeps its own copy of the
 * shape's center, width, height and rotation. Each drag handler converts the world-space drag
 * delta into the frame's unrotated axes and edits that copy, then UpdateGeometry pushes the copy
 * to the shape and repositions the segments. If the shape rejects the new values, the copy is
 * reloaded from the shape instead. DrawGrips must run before UpdateGeometry or OnViewSizeChanged,
 * because both write to segments that DrawGrips creates.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Models.Widgets.Grips;
using System;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
    /// <summary>
    /// FreeTransformByHandles2DModel
    /// 
    /// SpinFire.UI.Graphics.Models.Widgets.Transformations.FreeTransformByHandles2DModel
    /// </summary>
    public class FreeTransformByHandles2DModel : TransformByHandles2DModel<ITransformable2DModel>
    {
        #region Constants

        /// <summary>
        /// Distance of the rotate grip above the top edge; OnViewSizeChanged multiplies it by the
        /// view's PixelHeight.
        /// </summary>
        private const float RotationGripOffsetInCameraPixels = 20.0f;

        #endregion

        #region Fields

        /// <summary>
        /// Working copy of the shape's geometry: center, full width and height, and rotation in
        /// degrees. ResetGeometryData loads it, the drag handlers edit it, and UpdateGeometry sends
        /// it to the shape.
        /// </summary>
        protected Point _position;
        protected float _width;
        protected float _height;
        protected float _rotation;

        /// <summary>
        /// Guards DrawGrips so the segments and grips are created once, even when AddTarget runs
        /// for several shapes in turn.
        /// </summary>
        protected bool _hasGripsBeenDrawn;
        /// <summary>
        /// The scale-grips segment is scaled to half the frame size, the rotate-grip segment sits
        /// at the top edge, and its subsegment adds the pixel-based offset. They are separate so
        /// each matrix can be set without overwriting the others.
        /// </summary>
        protected SegmentKey _scaleGripsSegmentKey;
        protected SegmentKey _rotateGripSegmentKey;
        protected SegmentKey _rotateGripSubSegmentKey;
        /// <summary>
        /// A rotation by -_rotation about Z and its inverse, rebuilt by UpdateGeometry.
        /// TransformDirection maps local offsets to world space and InverseTransformDirection maps
        /// world drag deltas to local space.
        /// </summary>
        protected MatrixKit _rotationMatrixKit;
        protected MatrixKit _inverseRotationMatrixKit;

        private Grip2DModel _leftBottomGrip;
        private Grip2DModel _leftMiddleGrip;
        private Grip2DModel _leftTopGrip;
        private Grip2DModel _middleTopGrip;
        private Grip2DModel _rightTopGrip;
        private Grip2DModel _rightMiddleGrip;
        private Grip2DModel _rightBottomGrip;
        private Grip2DModel _middleBottomGrip;
        private Grip2DModel _rotateGrip;

        #endregion

        #region Properties

        public Grip2DModel LeftBottomGrip
        {
            get { return _leftBottomGrip; }
            private set { _leftBottomGrip = value; }
        }

        public Grip2DModel LeftMiddleGrip
        {
            get { return _leftMiddleGrip; }
            private set { _leftMiddleGrip = value; }
        }

        public Grip2DModel LeftTopGrip
        {
            get { return _leftTopGrip; }
            private set { _leftTopGrip = value; }
        }

        public Grip2DModel MiddleTopGrip
        {
            get { return _middleTopGrip; }
            private set { _middleTopGrip = value; }
        }

        public Grip2DModel RightTopGrip
        {
            get { return _rightTopGrip; }
            private set { _rightTopGrip = value; }
        }

        public Grip2DModel RightMiddleGrip
        {
            get { return _rightMiddleGrip; }
            private set { _rightMiddleGrip = value; }
        }

        public Grip2DModel RightBottomGrip
        {
            get { return _rightBottomGrip; }
            private set { _rightBottomGrip = value; }
        }

        public Grip2DModel MiddleBottomGrip
        {
            get { return _middleBottomGrip; }
            private set { _middleBottomGrip = value; }
        }

        public Grip2DModel RotateGrip
        {
            get { return _rotateGrip; }
            private set { _rotateGrip = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Discards pending edits by copying the shape's current geometry; this runs when a
        /// transform is refused and when the shape changes by other means.
        /// </summary>
        protected override void ResetGeometryData()
        {
            _position = _target.Position;
            _width = _target.Width;
            _height = _target.Height;
            _rotation = _target.Rotation;
        }

        /// <summary>
        /// _isUpdatingGeometry stays true while the shape is transformed, so the base class ignores
        /// the Transformed event this call triggers. On success the root segment is rotated and
        /// then moved to _position. Because the grips sit at ±1, scaling by half the size puts them
        /// on the edges: with width 10 and height 4, the right-middle grip lands 5 units along the
        /// frame's x axis from the center and the top grips 2 units above it.
        /// </summary>
        protected override void UpdateGeometry(bool updateTargetTransform = true)
        {
            _isUpdatingGeometry = true;

            bool transformationResult = true;

            if (updateTargetTransform &&
                !_target.Transform(_position, _width, _height, _rotation))
            {
                // The shape refused the values, so its geometry is reloaded and the matrices and
                // segments are left as they were.
                transformationResult = false;
                ResetGeometryData();
            }

            if (transformationResult)
            {
                MatrixKit matrixKit = MatrixKit.GetDefault();
                // Kept apart from matrixKit, which also carries the translation, because direction
                // conversions must ignore position.
                _rotationMatrixKit = MatrixKit.GetDefault().Rotate(0.0f, 0.0f, -_rotation);
                _rotationMatrixKit.ShowInverse(out _inverseRotationMatrixKit);
                
                matrixKit.Rotate(0.0f, 0.0f, -_rotation);
                matrixKit.Translate(_position.x, _position.y, 0);

                SegmentKey.SetModellingMatrix(matrixKit);

                float gripHalfHeight = _height / 2.0f;

                _scaleGripsSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Scale(_width / 2.0f, gripHalfHeight, 0));
                // Puts the base of the rotate grip at the middle of the top edge;
                // OnViewSizeChanged adds the further offset.
                _rotateGripSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(0, gripHalfHeight, 0.0f));
            }

            _isUpdatingGeometry = false;
        }

        /// <summary>
        /// Moves one vertical border by delta along the local x axis while the opposite border
        /// stays put. The width changes by delta and the center by half of it: width 10 on the
        /// right border with delta 4 gives width 14 and shifts the center by 2, while the left
        /// border with delta 4 gives width 6 and the same shift. Width is clamped at zero. Needs
        /// _rotationMatrixKit to exist, which the drag handlers ensure by calling
        /// InverseTransformDirection first.
        /// </summary>
        protected virtual void ResizeX(float delta, bool isLeftBorder)
        {
            float newWidth = _width + (isLeftBorder ? -delta : delta);
            if (newWidth < 0)
            {
                _position += TransformDirection((isLeftBorder ? -_width : _width) / 2.0f + delta, 0.0f);
                _width = 0;
                return;
            }

            _position += TransformDirection(delta / 2.0f, 0.0f);
            _width = newWidth;
        }

        /// <summary>
        /// Works like ResizeX for the horizontal borders, with y pointing up: a positive delta
        /// grows the frame from the top border and shrinks it from the bottom one. Height is
        /// clamped at zero.
        /// </summary>
        protected virtual void ResizeY(float delta, bool isTopBorder)
        {
            float newHeight = _height + (isTopBorder ? delta : -delta);

            if (newHeight < 0)
            {
                _position += TransformDirection(0.0f, (isTopBorder ? _height : -_height) / 2.0f + delta);
                _height = 0;
                return;
            }

            _position += TransformDirection(0.0f, delta / 2.0f);
            _height = newHeight;
        }

        /// <summary>
        /// Turns a world-space drag delta into the frame's local axes. If UpdateGeometry has not
        /// built the matrices yet, they are built here, so TransformDirection can rely on them
        /// afterwards.
        /// </summary>
        private Vector InverseTransformDirection(float x, float y)
        {
            if (_rotationMatrixKit == null)
            {
                _rotationMatrixKit = MatrixKit.GetDefault().Rotate(0.0f, 0.0f, _rotation);
                _rotationMatrixKit.ShowInverse(out _inverseRotationMatrixKit);
            }

            return _inverseRotationMatrixKit.Transform(new Vector(x, y, 0.0f));
        }

        /// <summary>
        /// Maps a local offset back to world space; it has no null check and relies on
        /// _rotationMatrixKit already being set.
        /// </summary>
        private Vector TransformDirection(float x, float y)
        {
            return _rotationMatrixKit.Transform(new Vector(x, y, 0.0f));
        }

        /// <summary>
        /// Every resize handler follows one pattern: convert the delta to local axes, resize the
        /// axes that the grip controls (both for corners, one for edge midpoints), then call
        /// UpdateGeometry. The boolean names the moving border, so the opposite border stays
        /// anchored.
        /// </summary>
        private void LeftBottomGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeX(localDelta.x, true);
            ResizeY(localDelta.y, false);

            UpdateGeometry();
        }

        private void LeftMiddleGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeX(localDelta.x, true);

            UpdateGeometry();
        }

        private void LeftTopGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeX(localDelta.x, true);
            ResizeY(localDelta.y, true);

            UpdateGeometry();
        }

        private void MiddleTopGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeY(localDelta.y, true);

            UpdateGeometry();
        }

        private void RightTopGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeX(localDelta.x, false);
            ResizeY(localDelta.y, true);

            UpdateGeometry();
        }

        private void RightMiddleGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeX(localDelta.x, false);

            UpdateGeometry();
        }

        private void RightBottomGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeX(localDelta.x, false);
            ResizeY(localDelta.y, false);

            UpdateGeometry();
        }

        private void MiddleBottomGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            Vector localDelta = InverseTransformDirection(e.DeltaX, e.DeltaY);

            ResizeY(localDelta.y, false);

            UpdateGeometry();
        }

        private void RotateGrip_Dragging(object sender, Grip2DMovedEventArgs e)
        {
            // Adds the signed angle that the pointer sweeps around the frame center between the
            // grip's last point and that point moved by the drag delta, converted from radians to
            // degrees.
            _rotation += (float)(Math3DUtilities.SignedAngleFromThreePoints(RotateGrip.LastPoint + new Vector(e.DeltaX, e.DeltaY, 0), _position, RotateGrip.LastPoint, Vector.ZAxis()) * 180.0d / Math.PI);

            // C# % keeps the sign, so 370 becomes 10 and -370 becomes -10; values within ±360 are
            // left as they are.
            if (_rotation < -360 || _rotation > 360)
            {
                _rotation = _rotation % 360;
            }

            UpdateGeometry();
        }

        /// <summary>
        /// All eight scale grips live in one segment, at the corners and edge midpoints of the
        /// square from -1 to 1, so one scale matrix from UpdateGeometry places them all. The rotate
        /// grip sits in its own two nested segments, which keeps the frame's width and height
        /// scaling from stretching it.
        /// </summary>
        protected override void DrawGrips()
        {
            if (_hasGripsBeenDrawn)
            {
                return;
            }

            RGBAColor whiteColor = ColorUtilities.RGBA.White;
            RGBAColor yellowColor = ColorUtilities.RGBA.Yellow;
            RGBAColor redColor = ColorUtilities.RGBA.Red;

            _scaleGripsSegmentKey = SegmentKey.Subsegment();
            LeftBottomGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(-1.0f, -1.0f, 0.0f), whiteColor, LeftBottomGrip_Dragging, redColor);
            LeftMiddleGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(-1.0f, 0.0f, 0.0f), whiteColor, LeftMiddleGrip_Dragging, redColor);
            LeftTopGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(-1.0f, 1.0f, 0.0f), whiteColor, LeftTopGrip_Dragging, redColor);
            MiddleTopGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(0.0f, 1.0f, 0.0f), whiteColor, MiddleTopGrip_Dragging, redColor);
            RightTopGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(1.0f, 1.0f, 0.0f), whiteColor, RightTopGrip_Dragging, redColor);
            RightMiddleGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(1.0f, 0.0f, 0.0f), whiteColor, RightMiddleGrip_Dragging, redColor);
            RightBottomGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(1.0f, -1.0f, 0.0f), whiteColor, RightBottomGrip_Dragging, redColor);
            MiddleBottomGrip = new Grip2DModel(_scaleGripsSegmentKey, new Point(0.0f, -1.0f, 0.0f), whiteColor, MiddleBottomGrip_Dragging, redColor);

            _rotateGripSegmentKey = SegmentKey.Subsegment();
            _rotateGripSubSegmentKey = _rotateGripSegmentKey.Subsegment();
            _rotateGripSubSegmentKey.GetTransformMaskControl().SetCameraScale(true);

            RotateGrip = new Grip2DModel(_rotateGripSubSegmentKey, new Point(0.0f, 0.0f, 0.0f), yellowColor, RotateGrip_Dragging, redColor);

            _grips.Add(LeftBottomGrip);
            _grips.Add(LeftMiddleGrip);
            _grips.Add(LeftTopGrip);
            _grips.Add(MiddleTopGrip);
            _grips.Add(RightTopGrip);
            _grips.Add(RightMiddleGrip);
            _grips.Add(RightBottomGrip);
            _grips.Add(MiddleBottomGrip);
            _grips.Add(RotateGrip);

            _hasGripsBeenDrawn = true;
        }

        protected override void EnableTransformByHandles()
        {
            if (_target != null)
            {
                _interactiveCanvas.Interactive2DView.EnableTransformByHandles(_target);
            }
        }

        /// <summary>
        /// Rebuilds the rotate grip's offset from the view's PixelHeight, so it must run again
        /// whenever that changes. AddTarget calls it right after DrawGrips, which creates the
        /// segment it writes to.
        /// </summary>
        public override void OnViewSizeChanged()
        {
            _rotateGripSubSegmentKey.SetModellingMatrix(MatrixKit.GetDefault()
                .Translate(0, _interactiveCanvas.Interactive2DView.Graphics2DView.PixelHeight * RotationGripOffsetInCameraPixels, 0));
        }

        /// <summary>
        /// The active grip is given its start point and highlighted only when the base accepts the
        /// drag.
        /// </summary>
        public override bool StartDragging(Point startPoint, MarkerKey selectedMarker)
        {
            if (base.StartDragging(startPoint, selectedMarker))
            {
                _activeGrip.StartDragging(startPoint, _interactiveCanvas.Interactive2DView);
                _activeGrip.Highlight = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the highlight before the base class finishes the drag.
        /// </summary>
        public override void DoneDragging()
        {
            if (_activeGrip != null)
                _activeGrip.Highlight = false;

            base.DoneDragging();
        }

        #endregion

        #region Constructors, destructors, and finalizers

        /// <summary>
        /// Initializes a new instance of the FreeTransformByHandles2DModel class.
        /// </summary>
        public FreeTransformByHandles2DModel(Interactive2DCanvas interactive2DCanvas) :
            base(interactive2DCanvas)
        {
        }

        #endregion
    }
}
