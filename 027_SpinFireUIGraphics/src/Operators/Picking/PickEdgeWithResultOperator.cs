/*
 * Picks an edge on any interactive canvas and view pair and produces it as an array of Point3D
 * values instead of calling a target. The constructor stores the edge selection model for the base
 * result operator. GetSelectedItem turns that model into the result type.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class PickEdgeWithResultOperator<TInteractiveCanvas, TInteractiveView> : PickItemWithResultOperator<
        TInteractiveCanvas,
        TInteractiveView,
        Point3D[],
        SelectedEdgeModel<
            TInteractiveCanvas,
            TInteractiveView>>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        protected override Point3D[] GetSelectedItem(SelectedEdgeModel<
            TInteractiveCanvas,
            TInteractiveView> selectedItemModel)
        {
            // The model fills an HPS point array, and ToPoint3Ds converts it to the linear-algebra
            // point type that the result uses.
            selectedItemModel.GetEdgePoints(out Point[] linePoints);
            return linePoints.ToPoint3Ds();
        }

        public PickEdgeWithResultOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, "PickEdge")
        {
            _selectedItemModel = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
