/*
 * Base for 2D transform-handle widgets that attach to one shape at a time. AddTarget creates the
 * grips, subscribes to the shape's Transformed event and syncs the widget's geometry from the
 * shape, and RemoveTarget unsubscribes and hides the widget. Transformed events caused by the
 * widget's own UpdateGeometry are skipped through _isUpdatingGeometry, while other events reload
 * the geometry. The generic layer adds a strongly typed target and rejects shapes of any other
 * type.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using System;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
    /// <summary>
    /// Keeps its own typed _target beside the base's private one; AddTarget and RemoveTarget set
    /// and clear the two together.
    /// </summary>
    public abstract class TransformByHandles2DModel<TTarget> : TransformByHandles2DModel where TTarget : class, IShapeModel
    {
        protected TTarget _target;

        public override void RemoveTarget()
        {
            _target = null;
            base.RemoveTarget();
        }

        /// <summary>
        /// Returns false without touching the current target when the shape is not a TTarget.
        /// Otherwise the typed field is set before base.AddTarget, whose calls to DrawGrips and
        /// ResetGeometryData in the subclass read it.
        /// </summary>
        public override bool AddTarget(IShapeModel target)
        {
            TTarget resultTarget = target as TTarget;

            if (resultTarget != null)
            {
                if (_target != null)
                {
                    RemoveTarget();
                }

                _target = resultTarget;
                return base.AddTarget(target);
            }

            return false;
        }

        protected override void EnableTransformByHandles()
        {
            if (_target != null)
            {
                _interactiveCanvas.Interactive2DView.EnableTransformByHandles(_target);
            }
        }

        protected TransformByHandles2DModel(Interactive2DCanvas interactive2DCanvas) : base(interactive2DCanvas)
        {
        }
    }

    public abstract class TransformByHandles2DModel : TransformByHandlesModel<Interactive2DCanvas, Interactive2DView>
    {
        private IShapeModel _target;
        private IncludeKey _includeKey;

        protected bool _isUpdatingGeometry;

        protected abstract void DrawGrips();

        protected abstract void ResetGeometryData();

        protected abstract void UpdateGeometry(bool updateTargetTransform = true);

        public virtual void RemoveTarget()
        {
            // Unsubscribing before the field is cleared stops the old shape's events from still
            // resyncing this widget.
            _target.Transformed -= _target_Transformed;
            _target = null;

            Visible = false;
        }

        /// <summary>
        /// Order matters here. DrawGrips creates the segments that OnViewSizeChanged and
        /// UpdateGeometry write to. The root matrix is reset to identity before
        /// UpdateGeometry(false) positions the frame from the freshly read geometry without sending
        /// it back to the shape. The method always returns true.
        /// </summary>
        public virtual bool AddTarget(IShapeModel target)
        {
            if (_target != null)
            {
                RemoveTarget();
            }

            _target = target;

            DrawGrips();

            OnViewSizeChanged();

            _target.Transformed += _target_Transformed;
            _target.UpdateTransform();

            ResetGeometryData();

            SegmentKey.SetModellingMatrix(MatrixKit.GetDefault());
            UpdateGeometry(false);

            Visible = true;

            return true;
        }

        /// <summary>
        /// Only outside changes to the shape resync the handles; changes made by UpdateGeometry
        /// itself are skipped.
        /// </summary>
        private void _target_Transformed(object sender, EventArgs e)
        {
            if (_isUpdatingGeometry)
            {
                return;
            }

            ResetGeometryData();
            UpdateGeometry(false);
        }

        protected override void EnableTransformByHandles()
        {
            if (_target != null)
            {
                _interactiveCanvas.Interactive2DView.EnableTransformByHandles(_target);
            }
        }

        /// <summary>
        /// Attaches the widget's root segment under the view's markups segment. ExcludeFromView
        /// deletes that include and nulls the key, so a second exclude does nothing.
        /// </summary>
        public void IncludeToView()
        {
            _includeKey = _interactiveCanvas.Graphics2DModel.Graphics2DView.MarkupsSegmentKey.IncludeSegment(SegmentKey);
        }

        public void ExcludeFromView()
        {
            if (_includeKey != null)
            {
                _includeKey.Delete();
                _includeKey.Dispose();
                _includeKey = null;
            }
        }

        public virtual void OnViewSizeChanged()
        {
        }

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
        /// Converts the mouse window point to world coordinates and hands it to the active grip;
        /// the grip's return value becomes this method's result.
        /// </summary>
        public override bool OnMouseMove(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            MatrixKit unused = null;

            Point point = interactive2DView.Graphics2DView.ConvertWindowPointToCoordinateSpace(new WindowPoint(mouseStateData.WindowPoint), Coordinate.Space.World);

            return _activeGrip.OnMouseMove(point, ref unused);
        }

        public override void DoneDragging()
        {
            if (_activeGrip != null)
            {
                _activeGrip.Highlight = false;
            }

            base.DoneDragging();
        }

        /// <summary>
        /// The root segment is created here because every later member writes into SegmentKey.
        /// </summary>
        protected TransformByHandles2DModel(Interactive2DCanvas interactive2DCanvas) : base(interactive2DCanvas)
        {
            CreateRootSegmentKey();
            SpinFire.Graphics.Utilities.DepthRangeUtilities.SetZDepth(SegmentKey, 1e-3f);
        }
    }
}
