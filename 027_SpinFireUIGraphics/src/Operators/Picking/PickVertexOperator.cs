using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// Implements an operator for picking a vertex from the 3D model
    /// </summary>
    /// <remarks>
    /// Unlike the other picking operators, this picker only has one purpose
    /// and belongs to the MLCM measurement. This picking operator is only required
    /// to test the acceptance of a selected point and not display any highlighted graphics at
    /// the selected point. This will be performed by the main MLCM measurement.
    /// </remarks>
    /// <seealso cref="GraphicsViewMarkupOperator"/>
    /// <seealso cref="MeasurementBase"/>
    public class PickVertexOperator : PickOperator<IPickVertexTarget>
    {
        #region Member Variables
        // The model used to select the point
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _selectedVertexModel;
        #endregion Member Variables       

        #region Public methods

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedVertexModel};
        }

        /// <summary>
        /// Finish the current operation
        /// </summary>
        /// <returns>True if the operation is done and false if not</returns>
        protected override bool OnFinish()
        {
            // Point is passed as it stands, with no check that a vertex was resolved, so the
            // target must handle an unset point.
            if (Target != null)
            {
                Target.OnPickVertex(_selectedVertexModel.Point);
                // OnPick is called without a null check, so a handler must be attached whenever
                // Target is set.
                OperatorEventHandler.OnPick();
            }

            return true;
        }

        #endregion Public methods

        #region Constructor
        public PickVertexOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickVertex";

            // Snapping is on, so picks snap to nearby vertices rather than taking arbitrary
            // surface points.
            _selectedVertexModel = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
        }
        #endregion Constructor
    }
}
