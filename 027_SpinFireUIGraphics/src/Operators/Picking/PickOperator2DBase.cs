/*
 * Base for 2D picking operators, built on the markup operator for the 2D canvas and working in
 * world coordinate space. It holds an optional event handler that is told when the operator
 * activates and when it deactivates. Deactivation also drops the handler.
 */
using HPS;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public abstract class PickOperator2DBase : Markups.MarkupOperator<Interactive2DCanvas, Interactive2DView>
    {
        private IPickOperator2DEventHandler _eventHandler;

        public IPickOperator2DEventHandler OperatorEventHandler
        {
            get => _eventHandler;
            set => _eventHandler = value;
        }

        protected override void Activate()
        {
            base.Activate();
            OperatorEventHandler?.OnActivate(this);
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            if (OperatorEventHandler is not null)
            {
                OperatorEventHandler.OnDeactivate(this);
                // Because the handler is cleared here, a later activation notifies nobody unless a
                // new handler is assigned first.
                OperatorEventHandler = null;
            }
        }

        protected PickOperator2DBase(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, Coordinate.Space.World)
        { 
        }
    }
}
