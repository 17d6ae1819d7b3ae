using Caliburn.Micro;

using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Model representing the highlighted ContextMenuItem in an InteractiveView.
    /// </summary>
    /// <typeparam name="TInteractiveCanvas">The type of InteractiveCanvas in which the model will work.</typeparam>
    /// <typeparam name="TInteractiveView">The type of InteractiveView in which the model will work.</typeparam>
    public class SelectedContextMenuItemModel<TInteractiveCanvas, TInteractiveView> : SelectedItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly IEventAggregator _events;

        private readonly object _dataContexButton;

        /// <summary>
        /// Can change after construction; the value is read only when the message is published.
        /// </summary>
        private string _resourceName;

        /// <summary>
        /// The resource name sent along with the context menu message.
        /// </summary>
        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }

        /// <inheritdoc/>
        protected override void SetupCommonSettings()
        {
            // Let the EventAggregator (and indirectly the proper agent) know that the user has already highlighted and selected something.
            _events.PublishOnUIThread(
                new ContextMenuMessage(
                    ResourceName,
                    _dataContexButton
                )
            );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedContextMenuItemModel{TInteractiveCanvas, TInteractiveView}"/> class.
        /// </summary>
        /// <param name="events">The EventAggregator the ContextMenuMessage is published to.</param>
        /// <param name="interactiveCanvas">The InteractiveCanvas in which the model works.</param>
        /// <param name="dataContext">The data context sent along with the ContextMenuMessage.</param>
        public SelectedContextMenuItemModel(
            IEventAggregator events,
            TInteractiveCanvas interactiveCanvas,
            object dataContext
        ) : base(
            interactiveCanvas
        )
        {
            _events = events;
            // Passed with the message unchanged; null is not checked here.
            _dataContexButton = dataContext;
        }
    }
}
