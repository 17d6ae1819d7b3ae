/*
 * Measures an edge picked for wall thickness using the same flow as the edge-distance model. Only
 * the selection call differs: OperatorUtilities.SelectEdgeForWallThickness fills the inherited
 * edge location, point set and calculation type, and ProcessEdgeAndUpdateDistance then derives
 * Distance and Normal.
 */
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    internal class SelectedEdgeModelForWallThickness<T0, T1> : SelectedEdgeDistanceModel<T0, T1> 
        where T0 : InteractiveCanvas 
        where T1 : InteractiveView 
    {
        #region Properties
        public override string InformationMessageResourceKey
        {
            // Uses PickEdgeResourceKey instead of the base's "PickCircleOrArc" message.
            get { return PickEdgeResourceKey; }
        }

        #endregion
        #region Methods
        protected override bool SelectEdge(T0 interactiveCanvas, T1 interactiveView, Point screenPoint,
            out SelectionItem selectionItem, out Component component, out Key key, out Point[] edgePointList)
        {

            CalculationType? calculationType;

            // The call has the same out parameters as the base SelectEdge, so the inherited fields
            // and properties keep working unchanged.
            if (OperatorUtilities.SelectEdgeForWallThickness(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView, screenPoint,
                          out selectionItem, out component, out key, out foundEdgeLocation,
                          out foundCompressedPointSet, out edgePointList, out _selectionPoint,
                          out calculationType))
            {
                CalculationType = calculationType;
                ProcessEdgeAndUpdateDistance();
                return true;
            }

            // A miss clears Distance, Normal and CalculationType, just as the base class does.
            Distance = 0.0;
            Normal = Vector.Zero();
            CalculationType = null;
            return false;
		}

        #endregion

        public SelectedEdgeModelForWallThickness(T0 interactiveCanvas, SegmentKey highlightingSegmentKey) : base(interactiveCanvas, highlightingSegmentKey)
        {

        }

    }
}
