/*
 * Returns a picked vertex as a nullable Point3D through the PickItemWithResultOperator mechanism.
 * The base class resets Item and the reset event on Activate and sets the event on Deactivate or
 * OnFinish. This class only supplies the SelectedVertexModel and the conversion of its point.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// A parameterized variant that returns a Point3D
    /// </summary>
    public class PickVertexWithResultOperator<TInteractiveCanvas,TInteractiveView> : PickItemWithResultOperator<TInteractiveCanvas, TInteractiveView,Point3D?,SelectedVertexModel<TInteractiveCanvas,TInteractiveView>>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
       
    {
        #region Protected methods
        /// <summary>
        /// Return the selected point as a Point3D
        /// </summary>
        /// <param name="selectedItemModel">The instance holding a SelectedPoint</param>
        protected override Point3D? GetSelectedItem(SelectedVertexModel<TInteractiveCanvas, TInteractiveView> selectedItemModel)
        {
            // Nullable result: Activate resets Item to null, and a Deactivate without OnFinish
            // leaves it null.
            return selectedItemModel.Point.ToPoint3D();
        }
        #endregion Protected methods

        #region Constructor
        /// <summary>
        /// Shares the "PickVertex" display name resource key with the 3D PickVertexOperator.
        /// </summary>
        public PickVertexWithResultOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, "PickVertex")
        {
            // Fills the base field _selectedItemModel, which GetSelectedItems and OnFinish read,
            // so it must be set here.
            _selectedItemModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, true);
        }
        #endregion Constructor
    }
}
