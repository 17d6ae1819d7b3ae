using System.Collections.Generic;
using System;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Widgets.Grips;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
    /// <summary>
    /// Owns the root widget segment and the grip list, and tracks which grip is hovered and which
    /// is being dragged.
    /// </summary>
    public abstract class TransformByHandlesModel<TInteractiveCanvas, TInteractiveView> :
        IDisposable where TInteractiveCanvas : InteractiveCanvas where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Fraction of the bounding box diagonal used as a margin; a diagonal of 5 gives 0.5.
        /// </summary>
        protected const float OffsetScaleFactor = 0.1f;

        /// <summary>
        /// Check to see if this instance has been disposed of.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// True iff all widgets associated with this transformation are visible.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// The grip under the cursor.
        /// </summary>
        private GripModel<TInteractiveView> _gripUnderCursor;

        protected TInteractiveCanvas _interactiveCanvas;

        /// <summary>
        /// Current modelling matrix transformation.
        /// </summary>
        protected MatrixKit _matrixKit;

        /// <summary>
        /// List of all the grips available for this transformation manipulation.
        /// </summary>
        protected List<GripModel<TInteractiveView>> _grips;

        /// <summary>
        /// The grip being repositioned while dragging.
        /// </summary>
        protected GripModel<TInteractiveView> _activeGrip;

        /// <summary>
        /// Segment containing all the widgets that are necessary for the transformation manipulation.
        /// </summary>
        public SegmentKey SegmentKey { get; private set; }

        /// <summary>
        /// True iff all widgets associated with this transformation are visible.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Before the segment exists only the flag is stored. CreateRootSegmentKey reads it
                // later.
                if (value == _visible)
                    return;

                _visible = value;
                if (SegmentKey != null)
                {
                    SegmentKey.GetVisibilityControl()
                        .SetEdges(_visible)
                        .SetLines(_visible)
                        .SetMarkers(_visible);
                }
            }
        }

        /// <summary>
        /// Are we dragging a grip?
        /// </summary>
        public bool IsDragging { get; private set; }

        /// <summary>
        /// Activate the transformation handles based on the mouse state
        /// </summary>
        /// <param name="interactiveView">view the mouse is moving over</param>
        /// <param name="mouseStateData">data related to the mouse move</param>
        /// <returns>true if the transformation handles are active</returns>
        public abstract bool OnMouseMove(TInteractiveView interactiveView, MouseStateData mouseStateData);

        protected abstract void EnableTransformByHandles();

        /// <summary>
        /// Derived widgets return true for targets that need synchronous redraws.
        /// </summary>
        public virtual bool IsSynchronousUpdateRequired => false;

        protected virtual void Dispose(bool disposing)
        {
            // Safe to call more than once; only the first call does any work.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Free any other managed objects.
                if (SegmentKey != null)
                {
                    // The segment is removed from the database before its handle is released. The
                    // finalizer path skips both and the matrix disposal, and only marks the
                    // instance disposed.
                    SegmentKey.Delete();

                    // Dispose of the segment we created.
                    SegmentKey.Dispose();
                    SegmentKey = null;
                }

                // Free any unmanaged objects here.
                _matrixKit.Dispose();
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Only markers are toggled; box lines and edges keep their visibility.
        /// </summary>
        protected virtual void HideGrips() => SegmentKey?.GetVisibilityControl().SetMarkers(false);

        protected virtual void ShowGrips() => SegmentKey?.GetVisibilityControl().SetMarkers(true);

        /// <summary>
        /// Everything starts hidden, and only edges and markers follow _visible here; lines appear
        /// once Visible is set true. Lines are never selectable, so picks land only on grip
        /// markers.
        /// </summary>
        protected void CreateRootSegmentKey()
        {
            SegmentKey = Database.CreateRootSegment();
            SegmentKey.GetVisibilityControl()
                .SetEverything(false)
                .SetEdges(_visible)
                .SetMarkers(_visible);
            SegmentKey.GetSelectabilityControl().SetLines(Selectability.Value.Off);
            SegmentKey.GetLineAttributeControl().SetWeight(0.5f);
            SegmentKey.SetModellingMatrix(this._matrixKit);
        }

        /// <summary>
        /// Update the grips based on whether or not the cursor is over any of them.
        /// </summary>
        /// <param name="selectedMarker">selected marker</param>
        /// <param name="interactiveView">view that the mouse is hovering over</param>
        /// <returns>true if the selected marker has been found</returns>
        public bool OnMouseOver(MarkerKey selectedMarker, TInteractiveView interactiveView)
        {
            // No segment means no grips were built, so hovering cannot change anything.
            if (SegmentKey == null)
                return false;

            var hoveredGrip = _grips.Find(grip => grip.MarkerKey == selectedMarker);

            // Return false if we have found the same grip.
            if (hoveredGrip == _gripUnderCursor)
                return false;

            if (hoveredGrip is null)
            {
                if (_gripUnderCursor != null)
                {
                    _gripUnderCursor.OnMouseLeave();
                    _gripUnderCursor = null;
                }
            }
            else
            {
                _gripUnderCursor?.OnMouseLeave(); // Deactivate the current grip
                hoveredGrip.OnMouseEnter(interactiveView);
                _gripUnderCursor = hoveredGrip;
                EnableTransformByHandles();
            }

            return true;
        }

        /// <summary>
        /// Begin dragging the grip for transform by handles.
        /// </summary>
        /// <param name="startPoint">Start point associated with the dragging</param>
        /// <param name="selectedMarker">selected marker containing grip to activate</param>
        /// <returns>true if dragging can begin for the grip</returns>
        public virtual bool StartDragging(Point startPoint, MarkerKey selectedMarker)
        {
            // The hover highlight is cleared before dragging. The active grip is found from the
            // marker, independent of the hover state.
            if (_gripUnderCursor != null)
            {
                _gripUnderCursor.OnMouseLeave();
                _gripUnderCursor = null;
            }

            _activeGrip = _grips.Find(grip => grip.MarkerKey == selectedMarker);

            // An unknown marker leaves IsDragging unchanged and returns false.
            if (_activeGrip != null)
            {
                IsDragging = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Begin dragging the drawing while in transform by handles mode.
        /// </summary>
        /// <param name="startPoint">start point associated with dragging the drawing</param>
        /// <param name="drawing">selected drawing item that has been picked</param>
        /// <returns>false so that the transform by handles mode doesn't change</returns>
        public virtual bool StartDragging(Point startPoint, SpinFire.Graphics.Models.Drawing.DrawingItemModel drawing)
        {
            return false;
        }

        public virtual void DoneDragging()
        {
            _activeGrip = null;
            IsDragging = false;
        }

        ~TransformByHandlesModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Widgets start hidden, with an identity matrix and no grips.
        /// </summary>
        protected TransformByHandlesModel(TInteractiveCanvas interactiveCanvas)
        {
            _interactiveCanvas = interactiveCanvas;
            _matrixKit = MatrixKit.GetDefault();
            _visible = false;
            _gripUnderCursor = null;
            _activeGrip = null;
            _grips = new List<GripModel<TInteractiveView>>();
        }
    }
}
