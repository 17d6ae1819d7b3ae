/*
 * Helpers for mouse-driven camera operators: one scales a factor by scroll-wheel movement, and
 * another pans and then zooms while keeping the world point under the cursor fixed.
 */
namespace SpinFire.UI.Graphics.Utilities
{
    using SpinFire.Graphics;
    using System.Windows.Forms;

    public static class OperatorUtilities
    {
        public static readonly int DoubleClickTime = SystemInformation.DoubleClickTime;
        
        public const float MouseWheelDelta = 120f;

        /// <summary>
        /// 0.05 seconds, which is 500,000 ticks of 100 ns each.
        /// </summary>
        public static readonly long MinimumTicksBetweenUpdates = System.TimeSpan.FromSeconds(0.05).Ticks;
        
        /// <summary>
        /// Each 120-unit wheel notch adds one scrollingFactor; for example, a delta of 240, a
        /// factor of 1.0 and a step of 0.1 give 1.0 + 240 * 0.1 / 120 = 1.2.
        /// </summary>
        public static double GetFactorBasedOnMouseWheel(float wheelDelta, double originalFactor, double scrollingFactor)
        {
            return originalFactor + wheelDelta * scrollingFactor / MouseWheelDelta;
        }

        public static void MoveCameraToCursor(HPS.WindowPoint windowPoint, HPS.Point startWorldPoint, ref HPS.Point previousStartWorldPoint, GraphicsView graphicsView)
        {
            var worldPointAtCursor = graphicsView.GetWorldPointFromWindowPoint(windowPoint);
            var panVector = startWorldPoint - worldPointAtCursor;

            HPS.CameraKit camera;
            graphicsView.SegmentKey.ShowCamera(out camera);
            camera.ShowPosition(out var cameraPositionPoint);
            var position2Cur = cameraPositionPoint - startWorldPoint;
            var position2Dest = cameraPositionPoint + panVector - startWorldPoint;
            
            graphicsView.PanBy(panVector, false);

            // Zooming runs only when the start point differs from the previous one beyond a
            // tolerance of 1. The factor is the distance from the start point to the pan-shifted
            // camera position, divided by the distance to the original camera position. The second
            // pan removes the cursor drift that the zoom causes.
            if (!SpinFire.Graphics.Utilities.Math3DUtilities.Equal(startWorldPoint, previousStartWorldPoint, 1d))
            {
                previousStartWorldPoint = startWorldPoint;

                var factor = (float)(position2Dest.Length() / position2Cur.Length());

                var worldPointBeforeZoom = graphicsView.GetWorldPointFromWindowPoint(windowPoint);
                graphicsView.ZoomScaleFactor(factor, true);
                var worldPointAfterZoom = graphicsView.GetWorldPointFromWindowPoint(windowPoint);

                var finalPanVector = worldPointBeforeZoom - worldPointAfterZoom;
                graphicsView.PanBy(finalPanVector, false);
            }
        }
    }
}
