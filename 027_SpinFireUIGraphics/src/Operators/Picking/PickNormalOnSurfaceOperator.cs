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
    /// Implements an operator for picking the normal on a surface of the 3D model
    /// </summary>
    public class PickNormalOnSurfaceOperator:PickOperator<IPickNormalOnSurfaceTarget>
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
            // The target is notified only when a normal was actually resolved. Finishing with no
            // target or no normal still returns true, so the operator completes without reporting
            // anything.
            if (Target != null && _selectedNormalOnSurfaceModel.Normal != null)
            {
                Target.OnPickNormalOnSurface(_selectedNormalOnSurfaceModel.Normal.Value);
                // OperatorEventHandler is called without a null check here, so it must be set
                // whenever Target is set.
                OperatorEventHandler.OnPick();
            }

            return true;
        }
        #endregion Public Methods

        #region Constructor
        public PickNormalOnSurfaceOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickNormalOnSurface";

            // The model draws into this operator's highlighting segment. The final false is passed
            // through as the model's third argument.
            _selectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey,
                false);
        }
        #endregion Constructor
    }
}
