/*
 * Lets the user drag a markup with the left mouse button and records the net move as a single
 * transaction. On press, it picks the markup under the cursor and remembers the picked depth and
 * the markup's translation. It also converts the picked point into the markup's coordinate space
 * and, in a 2D document, turns shape transform handles on or off. Each move projects the cursor at
 * that stored depth into markup space and translates the markup by the change from the previous
 * point. On release, it stores the markup's bottom-right corner as its last position, then Finish
 * pushes a transaction only if the translation changed and clears the selected markup.
 */
using System;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Operator used to move markups.
    /// </summary>
    public class MoveMarkupOperator : Operator
    {
        #region Private Fields

        /// <summary>
        /// Previous point.
        /// </summary>
        private Point m_previousPoint;

        /// <summary>
        /// Start window point.
        /// </summary>
        private WindowPoint m_windowPoint;

        /// <summary>
        /// Is operation activated.
        /// </summary>
        private bool m_activated;

        /// <summary>
        /// The selected markup.
        /// </summary>
        private MarkupModel m_markup;

        /// <summary>
        /// Window depth of the selected markup.
        /// </summary>
        private float m_depth;

        /// <summary>
        /// Translation of the selected markup before move.
        /// </summary>
        private Vector m_translationBeforeMove;

        #endregion Private Fields

        #region Protected Properties

        /// <summary>
        /// Interactive canvas.
        /// </summary>
        protected InteractiveCanvas InteractiveCanvas { get; }

        /// <summary>
        /// Interactive view.
        /// </summary>
        protected InteractiveView InteractiveView { get; }

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// Currently selected markup.
        /// </summary>
        public MarkupModel SelectedMarkup => m_markup;

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Finishes the move markup operator.
        /// </summary>
        protected void Finish()
        {
            // Undoes the highlight and overlay set on press; m_markup is dereferenced without a
            // check, so Finish needs a selected markup.
            m_markup.UnhighlightForDragging();
            m_markup.SetOverlay(false);
            var translationAfterMove = m_markup.MarkupData.Translation;
            // Net displacement over the whole drag: a translation of (5,2,0) before and (8,6,0)
            // after gives (3,4,0) with length 5, so one transaction is pushed; a click without
            // movement gives length zero and pushes nothing.
            var translation = translationAfterMove.ToHpsVector() - m_translationBeforeMove;
            if (translation.Length() > 0)
            {
                InteractiveCanvas.GraphicsModel.Push(new MarkupMovedTransaction(m_markup, translation));
            }
            InteractiveCanvas.GraphicsModel.UpdateCanvas();
            // With the markup cleared, later moves return false until the next press selects a
            // markup.
            m_markup = null;
        }

        #endregion Protected Methods

        #region Public Methods

        /// <inheritdoc/>
        public override bool OnMouseDown(MouseState inState)
        {
            base.OnMouseDown(inState);
            if (inState.GetButtons().Left())
            {
                // The press location is kept so OnMouseMove can skip events that report this same
                // window position.
                m_windowPoint = inState.GetLocation();
                // selectedPoint is the picked point in window terms; its z is reused as the drag
                // depth.
                m_markup = OperatorUtilities.SelectMarkup(InteractiveCanvas.GraphicsModel, InteractiveView.GraphicsView, (Point)m_windowPoint, out var selectedPoint, false);
                if (m_markup != null && selectedPoint != null)
                {
                    if (InteractiveCanvas.GraphicsModel.Type == DocumentType.Document2D)
                    {
                        var interactive2DView = (Interactive2DView)InteractiveView;
                        // While a shape or stamp operator is active, the handle state is left as
                        // it is.
                        if (!interactive2DView.IsShapeOrStampOperatorActive)
                        {
                            if (m_markup is ShapeModel selectedShape)
                            {
                                interactive2DView.EnableTransformByHandles(selectedShape);
                                InteractiveView.GraphicsView.Update();
                            }
                            else
                            {
                                // the markup is not a shape, so cancel any potentially active transform by handles
                                interactive2DView.CancelTransformByHandles();
                            }
                        }
                    }

                    m_markup.HighlightForDragging();
                    m_markup.SetOverlay(true);
                    // Every move is projected at this depth, so the cursor is read at the depth of
                    // the original pick rather than at whatever lies under it later.
                    m_depth = selectedPoint.z;
                    var translationBeforeMove = m_markup.MarkupData.Translation;
                    m_translationBeforeMove = translationBeforeMove.ToHpsVector();
                    // m_previousPoint is in markup space, like the points computed in OnMouseMove,
                    // so their differences are translations in that space.
                    InteractiveView.GraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, selectedPoint, m_markup.MarkupSpace, out m_previousPoint);
                }
            }
            // Reset on every press; it becomes true only once a move actually translates the
            // markup.
            m_activated = false;
            return false;
        }

        /// <inheritdoc/>
        public override bool OnMouseMove(MouseState inState)
        {
            base.OnMouseMove(inState);
            if (m_markup != null)
            {
                var windowPoint = inState.GetLocation();
                // The comparison is with the press point, not the last move, so returning to the
                // exact press position later still counts as a move.
                if (m_windowPoint == windowPoint)
                {
                    return true;
                }
                // Replacing z with the stored depth keeps the projected point on the pick depth
                // whatever z the mouse state carries.
                windowPoint.z = m_depth;
                var point = InteractiveView.GraphicsView.ConvertWindowPointToCoordinateSpace(windowPoint, m_markup.MarkupSpace);
                // Incremental step: a previous point of (10,10,0) and a new point of (12,9,0)
                // translate the markup by (2,-1,0).
                var v = point - m_previousPoint;
                m_markup.Translate(v.x, v.y, v.z);
                m_previousPoint = point;
                InteractiveCanvas.GraphicsModel.UpdateCanvas();
                m_activated = true;
                return true;
            }
            // With no markup selected, the move is not claimed.
            return false;
        }

        /// <inheritdoc/>
        public override bool OnMouseUp(MouseState inState)
        {
            base.OnMouseUp(inState);
            // In 2D canvas only - check if the scene is being dragged/panned. If not, dispose any active shape handles if the selected markup is different than the target of the shape handles
            if (inState.GetActiveEvent().CurrentButton.Left())
            {
                if (InteractiveCanvas.GraphicsModel.Type == DocumentType.Document2D)
                {
                    var interactive2DView = (Interactive2DView)InteractiveView;
                    if (!interactive2DView.IsShapeOrStampOperatorActive && interactive2DView.CommonTransformByHandles2DModel.Target != null)
                    {
                        // Handles are dropped when the release has no markup or a markup other
                        // than the handles' target, but not during a handle drag or a scene pan.
                        if (m_markup == null || m_markup != interactive2DView.CommonTransformByHandles2DModel.Target)
                        {
                            if (!interactive2DView.CommonTransformByHandles2DModel.ActiveTransformByHandles2DModel.IsDragging && !interactive2DView.IsSceneDragging)
                            {
                                interactive2DView.CancelTransformByHandles();
                                // Only redraws here when no markup is selected, because otherwise
                                // Finish updates the canvas.
                                if (m_markup == null)
                                {
                                    interactive2DView.Graphics2DView.Update();
                                }
                            }
                        }
                    }
                }
            }
            if (m_markup != null)
            {
                Point bottomRight;
                // The last position is stored only when a bottom-right corner is found, converted
                // from screen space into markup space.
                if (m_markup.GetBottomRightCorner(InteractiveView.GraphicsView, out bottomRight))
                {
                    Point point_;
                    InteractiveView.GraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Screen, bottomRight, m_markup.MarkupSpace, out point_);
                    m_markup.MarkupData.LastPositionPoint = new Point3D(point_.x, point_.y, point_.z);
                }
                // Finish runs on every release that had a markup, dragged or not, so the highlight
                // and overlay are always cleared.
                Finish();
                // A plain click on a markup returns false; only a release after a real drag
                // returns true and resets the flag.
                if (m_activated)
                {
                    m_activated = false;
                    return true;
                }
            }
            return false;
        }

        #endregion Public Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveMarkupOperator"/> class.
        /// </summary>
        /// <param name="interactiveCanvas">Interactive canvas.</param>
        /// <param name="interactiveView">Interactive view.</param>
        public MoveMarkupOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
            : base(MouseButtons.ButtonLeft())
        {
            InteractiveCanvas = interactiveCanvas;
            InteractiveView = interactiveView;

            // Starts with no markup, so moves do nothing and releases run only the 2D handle logic
            // until a press selects one.
            m_activated = false;
            m_markup = null;
        }

        #endregion Constructors
    }
}
