/*
 * Picks a surface in the 3D canvas and produces it as a SurfaceItemModel result. The constructor
 * creates the surface selection model and stores it for the base result operator, using "PickPart"
 * as the display key.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class PickSurfaceWithResultOperator : PickItemWithResultOperator<
        Interactive3DCanvas,
        Interactive3DView,
        SurfaceItemModel,
        SelectedSurfaceModel>
    {
        protected override SurfaceItemModel GetSelectedItem(SelectedSurfaceModel selectedItemModel)
        {
            // The as cast gives null when the picked assembly item is not a surface item.
            return selectedItemModel.AssemblyItemModel as SurfaceItemModel;
        }

        public PickSurfaceWithResultOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas, "PickPart")
        {
            _selectedItemModel = new SelectedSurfaceModel(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
