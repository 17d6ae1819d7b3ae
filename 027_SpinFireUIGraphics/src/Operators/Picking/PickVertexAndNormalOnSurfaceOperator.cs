using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// Implements an operator for picking vertex and normal on a surface of the 3D model
    /// </summary>
    public class PickVertexAndNormalOnSurfaceOperator : PickOperator<IPickVertexAndNormalOnSurfaceTarget>
    {
        #region Member Variables
        /// <summary>
        /// The model used to represent the surface normal selection
        /// </summary>
        private readonly SelectedNormalOnSurfaceModel _selectedNormalOnSurfaceModel;
        #endregion Member Variables

        #region Public Methods

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedNormalOnSurfaceModel };
        }

        /// <summary>
        /// Finish the current operation
        /// </summary>
        /// <returns>True if the operation is done and false if not</returns>
        protected override bool OnFinish()
        {
            // Both the point and the normal must be present. A pick that gives only one of them is
            // dropped without notice.
            if (Target != null && _selectedNormalOnSurfaceModel.SelectionPoint != null &&
                _selectedNormalOnSurfaceModel.Normal != null)
            {
                Target.OnPickVertexAndNormalOnSurface(
                    _selectedNormalOnSurfaceModel.SelectionPoint.Value,
                    _selectedNormalOnSurfaceModel.Normal.Value);
                OperatorEventHandler.OnPick();
            }

            return true;
        }
        #endregion Public Methods

        #region Constructor
        public PickVertexAndNormalOnSurfaceOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            // This shares its resource key with the normal-only picker.
            MeasurementDisplayNameResourceKey = "PickNormalOnSurface";

            _selectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, false);
        }
        #endregion Constructor
    }
}
