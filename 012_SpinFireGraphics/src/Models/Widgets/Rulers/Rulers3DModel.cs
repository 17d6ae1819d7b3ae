/*
 * Drives horizontal and vertical rulers for a 3D view. UpdatePlane stores plane flags and an
 * optional relative coordinate system. GetCameraExtents maps the world corners into that system,
 * measures them from the active coordinate system's origin, picks two axes for the plane, shifts
 * them for a moved view rectangle and records each interval's sign. UpdateProperties passes those
 * ranges and signs to the rulers.
 */
using System;
using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Widgets.Rulers
{
    using HPS;

    public sealed class Rulers3DModel : RulersModel, IHandle<ActiveCoordinateSystemChangedMessage>
    {

        /// <summary>
        /// Plane flags from UpdatePlane: y with z, or x with y, pick their own axes in
        /// ViewDistance, and any other combination measures x and z.
        /// </summary>
        private bool xPlane;
        private bool yPlane;
        private bool zPlane;
        /// <summary>
        /// True when the last computed start is not above its end; passed to the rulers as their
        /// sign.
        /// </summary>
        private bool hasPositiveHorizontal;
        private bool hasPositiveVertical;
        private MatrixKit relativeCoordinateSystem;

        /// <summary>
        /// If first and second are further apart than start and end, they replace them in ascending
        /// order; otherwise nothing changes. For example, start 2, end 5, first 10 and second 1
        /// give start 1 and end 10, because 9 exceeds 3.
        /// </summary>
        private static void MakeStartSmallerThanEndAndKeepDistanceTheSame(ref float start, ref float end, float first, float second)
        {
            double difference = Math.Abs(end - start);

            if (Math.Abs(second - first) > difference)
            {
                start = Math.Min(first, second);
                end = Math.Max(first, second);
            }
        }

        /// <summary>
        /// Measures both corners from the active origin, which is moved by the matrix's translation
        /// elements 12 to 14 when a relative system is set. The plane's third component then widens
        /// either range when its span is larger.
        /// </summary>
        private void ViewDistance(out float startX, out float startY, out float endX, out float endY,
                                                Point topLeft, Point bottomRight)
        {
            var origin = GraphicsView.GraphicsModel.MarkupsModel.CoordinateSystemsModel.ActiveCoordinateSystem.Origin;

            if (relativeCoordinateSystem != null)
            {
                float[] elements;
                relativeCoordinateSystem.ShowElements(out elements);
                origin = new Point(origin.x - elements[12], origin.y - elements[13], origin.z - elements[14]);
            }

            var backward = new Point(bottomRight - origin);
            var forward = new Point(topLeft - origin);

            if (zPlane && yPlane)
            {
                startX = forward.y;
                endX = backward.y;
                
                startY = Math.Min(forward.z, backward.z);
                endY = Math.Max(forward.z, backward.z);

                MakeStartSmallerThanEndAndKeepDistanceTheSame(ref startX, ref endX, forward.x, backward.x);
                MakeStartSmallerThanEndAndKeepDistanceTheSame(ref startY, ref endY, forward.x, backward.x);
            }
            else if (xPlane && yPlane)
            {
                startX = forward.x;
                endX = backward.x;
                startY = backward.y;
                endY = forward.y;

                MakeStartSmallerThanEndAndKeepDistanceTheSame(ref startX, ref endX, forward.z, backward.z);
                MakeStartSmallerThanEndAndKeepDistanceTheSame(ref startY, ref endY, forward.z, backward.z);
            }
            else
            {
                startX = forward.x;
                endX = backward.x;
                startY = backward.z;
                endY = forward.z;
                MakeStartSmallerThanEndAndKeepDistanceTheSame(ref startX, ref endX, forward.y, backward.y);
                MakeStartSmallerThanEndAndKeepDistanceTheSame(ref startY, ref endY, forward.y, backward.y);
            }
        }

        /// <summary>
        /// Receives startX, startY, endX and endY. A view rectangle top other than 1 slides the
        /// vertical range by (1 - top) / (top - bottom) of its length; top 0.5 and bottom -1 give
        /// 0.5 / 1.5, a third.
        /// </summary>
        private void ApplyViewRectangle(ref float left, ref float top, ref float right, ref float bottom)
        {
            // Adjust the extents to accomodate a translated View Rectangle
            if (Math.Abs(GraphicsView.ViewRectangle.Top - 1) > RulerModel.Epsilon)
            {
                float initialViewHeight = GraphicsView.ViewRectangle.Top - GraphicsView.ViewRectangle.Bottom;
                float translationFactor = (1 - GraphicsView.ViewRectangle.Top) / initialViewHeight;
                float modelHeight = bottom - top;
                float horizontalShift = translationFactor * modelHeight;
                bottom = bottom - horizontalShift;
                top = top - horizontalShift;
            }

            // The same applies to a left edge other than -1, but the shift is added: left -0.5 and
            // right 1 move both horizontal values by a third of their span.
            if (Math.Abs(GraphicsView.ViewRectangle.Left - -1) > RulerModel.Epsilon)
            {
                float initialViewWidth = GraphicsView.ViewRectangle.Right - GraphicsView.ViewRectangle.Left;
                float translationFactor = (1 + GraphicsView.ViewRectangle.Left) / initialViewWidth;
                float modelWidth = right - left;
                float horizontalShift = translationFactor * modelWidth;
                left = left + horizontalShift;
                right = right + horizontalShift;
            }

        }

        /// <summary>
        /// Corners enter the relative system before they are measured, and the view-rectangle shift
        /// runs after the screenshot adjustment, so the sign flags reflect the final ranges.
        /// </summary>
        protected override void GetCameraExtents(out float startX, out float startY, out float endX, out float endY)
        {
            Point topLeft, bottomRight;
            GetWorldCorners(out topLeft, out bottomRight);

            if (relativeCoordinateSystem != null)
            {
                MatrixKit inv;
                relativeCoordinateSystem.ShowInverse(out inv);
                topLeft = inv.Transform(topLeft);
                bottomRight = inv.Transform(bottomRight);
            }

            // The corners are passed swapped, so forward is measured from the bottom-right corner
            // and backward from the top-left corner.
            ViewDistance(out startX, out startY, out endX, out endY, bottomRight, topLeft);

            if (GraphicsView.GraphicsModel.CreatingScreenshot)
            {
                UpdateRangesForScreenshot(ref startX, ref startY, ref endX, ref endY);
            }

            ApplyViewRectangle(ref startX, ref startY, ref endX, ref endY);

            hasPositiveHorizontal = startX <= endX;
            hasPositiveVertical = startY <= endY;
        }

        public void UpdatePlane(bool x, bool y, bool z, MatrixKit relativeCoordinateSystem)
        {
            xPlane = x;
            yPlane = y;
            zPlane = z;
            this.relativeCoordinateSystem = relativeCoordinateSystem;
        }

        public override void UpdateProperties()
        {
            if (!Enabled || GraphicsView?.KeyPath == null)
            {
                return;
            }

            Width = GraphicsView.Width;
            Height = GraphicsView.Height;

            float min, max, minY, maxY, majorDivision;
            SetupWindowSizesAndScale(out min, out minY, out max, out maxY, out majorDivision);

            // Both rulers take xPlane as their plane flag, together with the signs recorded during
            // extent computation.
            Horizontal.Update(min, max, majorDivision, hasPositiveHorizontal, xPlane);
            Vertical.Update(minY, maxY, majorDivision, hasPositiveVertical, xPlane);
            UpdateColors();

        }

        public override void Dispose()
        {
            GraphicsView.GraphicsModel.Events.Unsubscribe(this);
            base.Dispose();
        }

        /// <summary>
        /// A new active coordinate system moves the origin that ViewDistance uses, so only an
        /// enabled widget asks the view to redraw its rulers.
        /// </summary>
        public void Handle(ActiveCoordinateSystemChangedMessage message)
        {
            if (Enabled)
            {
                GraphicsView.UpdateRulers();
            }
        }

        public Rulers3DModel(Graphics3DView graphics3DView, int overlayPriority = 4)
            : base(graphics3DView)
        {
            // One SubwindowKit is reshaped between the two ruler constructions, because each ruler
            // applies it to its own segment when built: first x -1 to 1 by y 0.95 to 1, then x -1
            // to -0.95 by y -1 to 0.95.
            var rulerSize = new SubwindowKit();
            rulerSize.SetSubwindow(new Rectangle(-1.0f, 1.0f, 1 - 0.05f, 1), Subwindow.Type.Standard);
            Horizontal = new Ruler3DModel(graphics3DView, rulerSize, true);

            rulerSize.SetSubwindow(new Rectangle(-1.0f, -1 + 0.05f, -1, 1 - 0.05f), Subwindow.Type.Standard);
            Vertical = new Ruler3DModel(graphics3DView, rulerSize, false);

            SetupBlankCorner(graphics3DView, rulerSize);
            SetSubWindowPriorities(graphics3DView, overlayPriority);
            UpdateVisibility();

            // The defaults select the x and y plane with positive intervals.
            zPlane = false;

            hasPositiveHorizontal = true;
            hasPositiveVertical = true;
            xPlane = true;
            yPlane = true;
        }
    }
}
