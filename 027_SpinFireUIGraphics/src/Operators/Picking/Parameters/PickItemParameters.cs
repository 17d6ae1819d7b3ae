using System.Threading;

namespace SpinFire.UI.Graphics.Operators.Picking.Parameters
{
    /// <summary>
    /// Container for result and controlling parameters for the task
    /// </summary>
    /// <typeparam name="TItem">The result type</typeparam>
    public class PickItemParameters<TItem>
    { 
        #region Private Members

        /// <summary>
        /// The result of the pick operation
        /// </summary>
        private TItem _item;

        /// <summary>
        /// The event that is used to cancel the pick operation and return
        /// Similar to a CancellationToken but is controlled from within the operator
        /// </summary>
        private ManualResetEvent _pickItemManualResetEvent;
        #endregion Private Members

        #region Public Methods


        /// <summary>
        /// The result returned by the pick operation
        /// </summary>
        public TItem Item
        {
            get { return _item; }
            set { _item = value; }
        }

        /// <summary>
        /// The event that is used to cancel the pick operation and return
        /// Similar to a CancellationToken but is controlled from within the operator
        /// </summary>
        public ManualResetEvent PickItemManualResetEvent
        {
            get { return _pickItemManualResetEvent; }
            // The event must be assigned before the operator activates, because Activate and
            // Deactivate use it directly. The operator only ever resets or sets it, and the
            // waiting side owns it.
            set { _pickItemManualResetEvent = value; }
        }
        #endregion Public Methods
    }
}
