using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Operators.Picking.Parameters;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// A parameterized version of <see cref="IPickOperatorTarget"/> that will be using tasks to track results
    /// </summary>
    /// <typeparam name="TItem">The return type of the operation</typeparam>
    /// <typeparam name="TSelectedItemModel">The type of the selected item model</typeparam>
    /// <remarks>
    /// All pre-existing pick implementations will not be required to take advantage of this class.
    /// </remarks>
    public abstract class PickItemWithResultOperator<TInteractiveCanvas, TInteractiveView, TItem, TSelectedItemModel> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
        where TSelectedItemModel : SelectedItemModel<TInteractiveCanvas, TInteractiveView>
    {
        #region Protected Members
        /// <summary>
        /// The model used for selection
        /// </summary>
        protected TSelectedItemModel _selectedItemModel;
        #endregion Protected Members

        #region Private Members
        /// <summary>
        /// Supplies the result of the pick call and parameters controlling the task
        /// </summary>
        private PickItemParameters<TItem> _PickItemParameters;
        #endregion Private Members

        #region Protected Methods
        /// <summary>
        /// Returns the selected item
        /// </summary>
        protected abstract TItem GetSelectedItem(TSelectedItemModel selectedItemModel);

        /// <summary>
        /// Returns the parameters being used by the pick call
        /// </summary>
        public PickItemParameters<TItem> PickItemParameters
        {
            get { return _PickItemParameters; }
            set { _PickItemParameters = value; }
        }
        #endregion Protected Methods

        #region Public Overridden Methods

        /// <summary>
        /// Is this a measurement or just a graphics operation.  The markup system
        /// will use this to determine if it is trackable or not.
        /// </summary>
        public override bool IsUsedForMeasurement
        {
            get { return false; }
        }

        /// <summary>
        /// The single model wrapped here is the one passed to GetSelectedItem on finish. Derived
        /// constructors must assign _selectedItemModel before the operator is used.
        /// </summary>
        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _selectedItemModel };
        }

        /// <summary>
        /// Clears the previous result and resets the event, so a waiter sees this pick's outcome
        /// rather than one left from an earlier activation. PickItemParameters must be assigned
        /// before activation, since it is dereferenced without a null check.
        /// </summary>
        protected override void Activate()
        {
            base.Activate();
            //Reset our run cancellation token
            PickItemParameters.Item = default(TItem);  
            PickItemParameters.PickItemManualResetEvent.Reset();
        }

        /// <summary>
        /// Setting the event on deactivation releases any waiter even when nothing was picked. In
        /// that case Item keeps the default set in Activate, which for a nullable TItem is null.
        /// </summary>
        protected override void Deactivate()
        {
            base.Deactivate();
            PickItemParameters.PickItemManualResetEvent.Set();
        }

        /// <summary>
        /// The item is stored before the event is set, so a waiter released by the event reads the
        /// finished result. Swapping these two lines would let it read a stale or default value.
        /// </summary>
        protected override bool OnFinish()
        {
            PickItemParameters.Item = GetSelectedItem(_selectedItemModel);
            PickItemParameters.PickItemManualResetEvent.Set();
            
            return true;
        }
        #endregion Public Overridden Methods

        #region Constructor
        /// <summary>
        /// Markups are placed in world space. The resource key is supplied by each derived
        /// operator, for example "PickVertex".
        /// </summary>
        protected PickItemWithResultOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas, string measurementDisplayNameResourceKey)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = measurementDisplayNameResourceKey;
        }

        #endregion Constructor
    }
}
