using Caliburn.Micro;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// PickOperator base class
    /// </summary>
    /// <typeparam name="TPickOperatorTarget">The interface to be used as the Target for the derived class</typeparam>
    public abstract class PickOperator<TPickOperatorTarget> : PickOperator3DBase where TPickOperatorTarget: class
    {
        #region Member Variables
        private TPickOperatorTarget _target;
        #endregion Member Variables

        #region Public Properties
        /// <summary>
        /// Access to the 'Target' interface for the derived 'PickOperator'
        /// </summary>
        public TPickOperatorTarget Target
        {
            get { return _target; }
            set { _target = value; }
        }
        #endregion Public Properties

        #region MarkupOperator overrides
        /// <summary>
        /// Is this a measurement or just a graphics operation.  The markup system
        /// will use this to determine if it is trackable or not.
        /// </summary>
        public override bool IsUsedForMeasurement
        {
            // This reports a measurement only when the target is itself a 3D markup operator. A
            // plain consumer target makes the pick untracked.
            get
            {
                return _target is MarkupOperator<Interactive3DCanvas, Interactive3DView>;
            }
        }
        #endregion MarkupOperator overrides

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="events">The event aggregator</param>
        /// <param name="interactive3DCanvas">The Interactive3DCanvas object</param>
        protected PickOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {            
        }
        #endregion Constructors
    }

    /// <summary>
    /// This class keeps the handler hookup separate from the typed Target, so operators without a
    /// target interface, such as the part and surface pickers, can share it.
    /// </summary>
    public abstract class PickOperator3DBase : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        #region Member Variables
        private IPickOperatorEventHandler _operatorEventHandler;
        #endregion Member Variables

        #region Public Properties
        /// <summary>
        /// Access to the current IPickOperatorEventHandler module that message this PickOperator
        /// </summary>
        public IPickOperatorEventHandler OperatorEventHandler
        {
            get { return _operatorEventHandler; }
            set { _operatorEventHandler = value; }
        }
        #endregion Public Properties

        #region MarkupOperator overrides
        /// <summary>
        /// The handler is told after the base activation has completed.
        /// </summary>
        protected override void Activate()
        {
            base.Activate();
            if (OperatorEventHandler != null)
            {
                OperatorEventHandler.OnActivate(this);
            }
        }

        /// <summary>
        /// The handler is detached after notifying it. A later activation therefore reports nothing
        /// unless a handler is assigned again.
        /// </summary>
        protected override void Deactivate()
        {
            base.Deactivate();
            if (OperatorEventHandler != null)
            {
                OperatorEventHandler.OnDeactivate(this);
                OperatorEventHandler = null;
            }
        }
        #endregion MarkupOperator overrides

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="events">The event aggregator</param>
        /// <param name="interactive3DCanvas">The Interactive3DCanvas object</param>
        protected PickOperator3DBase(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
        }
        #endregion Constructors
    }
}
