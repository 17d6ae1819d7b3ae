using Caliburn.Micro;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Base of the 3D tool windows that pick parts or surfaces through selection boxes (auto
    /// notes, packing, exploded assembly, analyses), the 3D twin of
    /// <see cref="DrawingItemSelectionWindowViewModel"/>.
    /// </summary>
    public class AssemblyItemSelectionWindowViewModel : Screen
    {
        protected readonly IEventAggregator _events;
        protected readonly Interactive3DCanvas _interactive3DCanvas;
        private bool _createUserViewEnabled;

        /// <summary>
        /// Whether the selection also applies to parts that are hidden in the view.
        /// </summary>
        public virtual bool ApplyToHiddenParts { get; set; }

        /// <summary>
        /// Whether a user view can be made from the tool's current result.
        /// </summary>
        public bool CreateUserViewEnabled
        {
            get => _createUserViewEnabled;
            set
            {
                _createUserViewEnabled = value;
                NotifyOfPropertyChange(() => CreateUserViewEnabled);
            }
        }

        /// <summary>
        /// Called by the selection boxes whenever their selection or picking state changes.
        /// </summary>
        public virtual void SelectionBoxUpdated()
        {
        }

        public void Cancel()
        {
            TryClose();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _interactive3DCanvas.CancelMeasurements();
            _events.Subscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: true));
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _events.PublishOnUIThread(new CancelMeasurementsMessage());
            _events.Unsubscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: false));
        }

        public AssemblyItemSelectionWindowViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
        {
            _events = events;
            _interactive3DCanvas = interactive3DCanvas;
        }
    }
}
