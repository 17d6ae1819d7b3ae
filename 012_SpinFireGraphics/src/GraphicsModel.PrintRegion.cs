using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.Graphics
{
    public partial class GraphicsModel
    {
        /// <summary>
        /// Asks for the print dialog of the region between two window points (corners given in -1..1),
        /// sent on as pixel corners of the selected view.
        /// </summary>
        public void PrintRegionDialog(HPS.Point corner1, HPS.Point corner2)
        {
            double width = SelectedGraphicsView?.Width ?? 0, height = SelectedGraphicsView?.Height ?? 0;
            int X(float x) => (int)((x + 1) / 2 * width);
            int Y(float y) => (int)((1 - y) / 2 * height);
            Events?.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.PrintRegionDialog,
                X(System.Math.Min(corner1.x, corner2.x)), Y(System.Math.Max(corner1.y, corner2.y)),
                X(System.Math.Max(corner1.x, corner2.x)), Y(System.Math.Min(corner1.y, corner2.y))));
        }
    }
}
