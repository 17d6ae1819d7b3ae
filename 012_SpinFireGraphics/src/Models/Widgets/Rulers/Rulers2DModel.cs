/*
 * Builds a horizontal and a vertical ruler for a 2D view and keeps them current: UpdateProperties
 * records the view size, lets the base class derive ranges and division spacing, then updates both
 * rulers and their colours.
 */
using HPS;
using SpinFire.Common.Utilities;

namespace SpinFire.Graphics.Models.Widgets.Rulers
{
    public sealed class Rulers2DModel : RulersModel
    {
        /// <summary>
        /// The horizontal extent runs from the bottom-right x to the top-left x, and the vertical
        /// extent from the top-left y to the bottom-right y; while a screenshot is being made the
        /// base class reworks all four.
        /// </summary>
        protected override void GetCameraExtents(out float startX, out float startY, out float endX, out float endY)
        {
            Point topLeft, bottomRight;
            GetWorldCorners(out topLeft, out bottomRight);

            // return right, bottom: left, top
            startX = bottomRight.x;
            startY = topLeft.y;

            endX = topLeft.x;
            endY = bottomRight.y;

            if (GraphicsView.GraphicsModel.CreatingScreenshot)
            {
                UpdateRangesForScreenshot(ref startX, ref startY, ref endX, ref endY);
            }
        }

        public override void UpdateProperties()
        {
            if (!Enabled || GraphicsView.KeyPath == null)
            {
                return;
            }

            Width = GraphicsView.Width;
            Height = GraphicsView.Height;

            float min, max, minY, maxY, majorDivision;
            SetupWindowSizesAndScale(out min, out minY, out max, out maxY, out majorDivision);

            // In 2D both rulers always get true for the sign and plane flags.
            Horizontal.Update(min, max, majorDivision, true, true);
            Vertical.Update(minY, maxY, majorDivision, true, true);
            UpdateColors();
        }

        public Rulers2DModel(Graphics2DView graphics2DView, int overlayPriority = 4)
            : base(graphics2DView)
        {
            var rulerSize = new SubwindowKit();
            rulerSize.SetSubwindow(new Rectangle(-1.0f, 1.0f, 1 - 0.05f, 1), Subwindow.Type.Standard);
            Horizontal = new Ruler2DModel(graphics2DView, rulerSize, true);

            // The same kit is reshaped for the vertical strip after the horizontal ruler has
            // applied it to its own segment.
            rulerSize.SetSubwindow(new Rectangle(-1.0f, -1 + 0.05f, -1, 1 - 0.05f), Subwindow.Type.Standard);
            Vertical = new Ruler2DModel(graphics2DView, rulerSize, false);

            SetupBlankCorner(graphics2DView, rulerSize);
            SetSubWindowPriorities(graphics2DView, overlayPriority);
            UpdateVisibility();

        }

    }
}
