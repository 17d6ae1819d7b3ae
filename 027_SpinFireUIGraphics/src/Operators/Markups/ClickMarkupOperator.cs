using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Implements the operator that handles clicks on markups
    /// </summary>
    public class ClickMarkupOperator : Operator
    {
        #region Member Variables
        private readonly IEventAggregator _events;
        private readonly InteractiveCanvas _interactiveCanvas;
        private readonly InteractiveView _interactiveView;
        #endregion Member Variables

        #region Properties
        protected InteractiveCanvas InteractiveCanvas
        {
            get { return _interactiveCanvas; }
        }

        protected InteractiveView InteractiveView
        {
            get { return _interactiveView; }
        }
        #endregion Properties

        #region Operator overrides
        /// <summary>
        /// Handle left mouse button up
        /// </summary>
        /// <param name="mouseState">Mouse state that includes details of the event that was triggered</param>
        /// <returns>True if the operator is complete and done with its purpose (causes it to unhook), else false</returns>
        public override bool OnMouseUp(MouseState mouseState)
        {
            // Only a left button release over a markup that has a hyperlink opens the link.
            base.OnMouseUp(mouseState);

            // On a left click, find the markup under the cursor
            if (mouseState.GetActiveEvent().CurrentButton.Left())
            {
                WindowPoint location = mouseState.GetLocation();
                MarkupModel markup = OperatorUtilities.SelectMarkup(InteractiveCanvas.GraphicsModel,
                                           InteractiveView.GraphicsView, location, false);
                if (markup != null && markup.HasHyperlink)
                {
                    MarkupUtilities.OpenHyperlink(markup.Hyperlink, _events);       // Open Hyperlink if exists
                    // Returning true ends and unhooks this operator after the link is opened. Any
                    // other click leaves it in place.
                    return true;
                }
            }

            return false;
        }
        #endregion Operator overrides

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="events">The event aggregator object</param>
        /// <param name="interactiveCanvas">The interactive canvas</param>
        /// <param name="interactiveView">The interactive view</param>
        public ClickMarkupOperator(IEventAggregator events, InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
            : base(MouseButtons.ButtonLeft())
        {
            _events = events;
            _interactiveCanvas = interactiveCanvas;
            _interactiveView = interactiveView;
        }
        #endregion Constructor
    }
}
