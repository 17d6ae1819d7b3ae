/*
 * Keeps one picked point for a markup in both window and world coordinates, together with the view
 * it was picked in. Mouse input from SetItem, Highlight and Select passes the mouse's window point
 * to SetPoint. SetPoint converts it through the view's graphics view and stores the window point,
 * the world point and the view together. Highlight shows the markup preview when one exists and
 * otherwise clears ScreenPoint. ResetGraphicItems clears only ScreenPoint, so WorldPoint and
 * InteractiveView keep their last values.
 */
using HPS;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class ScreenPointModel<TInteractiveCanvas, TInteractiveView> : SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
	{
		#region Properties
		/// <summary>
		/// Null until a point is set, and null again after ResetGraphicItems or after a Highlight
		/// call made while there is no preview.
		/// </summary>
		public Point? ScreenPoint { get; private set; }

		public Point? WorldPoint { get; private set; }
		public InteractiveView InteractiveView { get; private set; }

        public override string InformationMessageResourceKey
        {
            get { return "PickScreenPointsOrModelPoints"; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Wraps a plain Point as a WindowPoint so it goes through the same window-to-world
        /// conversion as mouse input.
        /// </summary>
        private void SetPoint(Point point, TInteractiveView interactiveView)
		{
			SetPoint(new WindowPoint(point.x, point.y, point.z), interactiveView);
		}

		public override void ResetGraphicItems()
		{
		    ScreenPoint = null;
		}
		public void SetPoint(WindowPoint windowPoint, TInteractiveView interactiveView)
		{
            ScreenPoint = windowPoint;
            // The world point is computed from the window point, so after this overload both
            // properties describe the same pick.
            WorldPoint = interactiveView.GraphicsView.ConvertWindowPointToCoordinateSpace(windowPoint, Coordinate.Space.World);
            InteractiveView = interactiveView;
        }
		public void SetPoint(WorldPoint worldPoint, TInteractiveView interactiveView)
		{
            // This is the reverse of the window-point overload: the view computes the window
            // position from the world point, and WorldPoint stores the same x, y, z as a Point.
            ScreenPoint = interactiveView.GraphicsView.GetWindowPointFromWorldPoint(worldPoint);
            WorldPoint = new Point(worldPoint.x, worldPoint.y, worldPoint.z);
			InteractiveView = interactiveView;
		}
        public ScreenPointModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey, bool isSnappingEnabled) : base(interactiveCanvas, highlightingSegmentKey)
		{
		    
		}
		public override void SetItem(TInteractiveView interactiveView, MouseStateData mouseStateData)
		{
			SetPoint(mouseStateData.WindowPoint, interactiveView);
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
		/// Hover handling: the point is updated before the preview is shown, so the preview tracks
		/// the cursor. With no preview, Highlight(false) does nothing, ScreenPoint is cleared and
		/// the result is false.
		/// </summary>
		public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
		{
            if (MarkupPreview != null)
            {
                SetPoint(mouseStateData.WindowPoint, interactiveView);
                MarkupPreview.ShowPreview(true);
                return true;
            }
            else
            {
                Highlight(false);
                ScreenPoint = null;
            }
		    return false;
		}
		/// <summary>
		/// Unlike hovering, this stores the point whether or not a preview exists and always
		/// reports success.
		/// </summary>
		public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
		{
			SetPoint(mouseStateData.WindowPoint, interactiveView);

			Highlight(true);
			return true;
		}
		#endregion
	}
}
