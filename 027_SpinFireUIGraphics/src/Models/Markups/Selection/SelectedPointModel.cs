/*
 * Tracks one picked point in world space for an interactive view, storing it in SelectedPoint.
 * Both hover (Highlight) and click (Select) convert the mouse window point into world coordinates
 * through the view's graphics view before showing the markup preview. When no preview exists,
 * hovering clears the stored point and returns false. Select records the point and reports success
 * whether or not a preview exists. ResetGraphicItems only drops the stored point and leaves the
 * preview untouched.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedPointModel<TInteractiveCanvas, TInteractiveView> : SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> where TInteractiveCanvas : InteractiveCanvas where TInteractiveView : InteractiveView
    {
        public Point? SelectedPoint { get; private set; }

        public override string InformationMessageResourceKey => "PickVertex";

        /// <summary>
        /// Copies x, y and z of the incoming point into a WindowPoint so the graphics view can map
        /// it to world space. The mapped result replaces SelectedPoint through SetPoint, so every
        /// hover or click overwrites the previous point.
        /// </summary>
        private void ConvertLocalWindowPointToWorldSpaceCoordinates(TInteractiveView interactiveView, Point ScreenPoint)
        {
            WindowPoint windowPoint = new WindowPoint(ScreenPoint.x, ScreenPoint.y, ScreenPoint.z);
            SetPoint(interactiveView.GraphicsView.ConvertWindowPointToCoordinateSpace(windowPoint, Coordinate.Space.World));
        }
        
        /// <summary>
        ///     Resets all graphic items.
        /// </summary>
        public override void ResetGraphicItems()
        {
            SelectedPoint = null;
        }

        public void SetPoint(Point point)
        {
            SelectedPoint = point;
        }

        protected override void Highlight(bool value)
        {
            if (MarkupPreview != null)
            {
                if (value)
                {
                    MarkupPreview.ShowPreview(true);
                }
                else
                {
                    MarkupPreview.HidePreview();
                }
            }
        }

        /// <summary>
        /// Returns true only when a preview exists. Without one, the stored point is set to null,
        /// so a hover position from an earlier move is not kept as the selection.
        /// </summary>
        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            if (MarkupPreview != null)
            {
                ConvertLocalWindowPointToWorldSpaceCoordinates(interactiveView, mouseStateData.WindowPoint);
                MarkupPreview.ShowPreview(true);
                return true;
            }
            else
            {
                Highlight(false);
                SelectedPoint = null;
                return false;
            }
        }

        /// <summary>
        /// Always returns true. When MarkupPreview is null, the Highlight(true) call below shows
        /// nothing but the point is still stored.
        /// </summary>
        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            ConvertLocalWindowPointToWorldSpaceCoordinates(interactiveView, mouseStateData.WindowPoint);
            Highlight(true);
            return true;
        }

        public SelectedPointModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey) 
            : base(interactiveCanvas, highlightingSegmentKey)
        {

        }
    }
}
