/*
 * Picks a straight edge under a window point, in one of two modes. When neighbor-edge mode is on
 * and neighbor points are present, SelectEdge only accepts straight edges that intersect those
 * points, and it stores their end points in LastSelectedEndPoints. Otherwise it does a plain
 * straight-edge pick. SetItem always does the plain pick and keeps only the selection item and the
 * selection point.
 */
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Represent selected straight edge model.
    /// </summary>
    /// <typeparam name="TInteractiveCanvas"></typeparam>
    /// <typeparam name="TInteractiveView"></typeparam>
    public class SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView> : SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <inheritdoc />   
        public override string InformationMessageResourceKey => "PickStraightEdge";

        /// <inheritdoc />   
        protected override bool SelectEdge(TInteractiveCanvas interactiveCanvas, TInteractiveView interactiveView, Point windowPoint, out SelectionItem selectionItem,
            out Component component, out Key key, out Point[] points)
        {
            // Both conditions are needed, so if the flag is set but NeighborEdgesPoints is null,
            // the plain pick below is used instead.
            if (IsSelectAsNeighborEdge && NeighborEdgesPoints != null)
            {
                var points1 = NeighborEdgesPoints;

                if (SpinFire.Graphics.Utilities.OperatorUtilities.SelectIntersectingStraightEdge(interactiveCanvas.GraphicsModel, interactiveView.GraphicsView, windowPoint, points1,
                    out selectionItem, out component, out key, out _selectionPoint, out var endPoints, out points))
                {
                    // End points are recorded only on success, so a failed neighbor pick leaves
                    // the previous LastSelectedEndPoints in place.
                    LastSelectedEndPoints = endPoints;

                    return true;
                }

                return false;
            }

            // The selection point is written straight into the inherited field through the out
            // argument, whether or not the pick succeeds.
            return SpinFire.Graphics.Utilities.OperatorUtilities.SelectStraightEdge(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView,
                windowPoint, out selectionItem, out component, out key, out _selectionPoint, out points);
        }

        /// <inheritdoc />   
        public override void SetItem(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // The previous selection item is disposed first, because the out argument below
            // overwrites the field and would otherwise drop it without disposing it.
            DisposeSelectionItem();

            // The success flag is ignored, and component, key and points are discarded, so only
            // _selectionItem and _selectionPoint change.
            SpinFire.Graphics.Utilities.OperatorUtilities.SelectStraightEdge(InteractiveCanvas.GraphicsModel,
                interactiveView.GraphicsView, mouseStateData.WindowPoint, out _selectionItem, out var _, out var _,
                out _selectionPoint, out var _);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedStraightEdgeModel{TInteractiveCanvas,TInteractiveView}"/> class.
        /// </summary>
        /// <param name="interactiveCanvas"></param>
        /// <param name="highlightingSegmentKey"></param>
        /// <param name="isSelectAsNeighborEdge"></param>
        public SelectedStraightEdgeModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey, bool isSelectAsNeighborEdge = false)
            : base(interactiveCanvas, highlightingSegmentKey, isSelectAsNeighborEdge)
        {
        }
    }
}
