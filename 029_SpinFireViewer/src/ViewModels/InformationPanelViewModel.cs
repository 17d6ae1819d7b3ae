using System.Windows;
using Caliburn.Micro;
using SpinFire.License;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// One panel of an information panel container (the measurement panels, the shortcut toolbar,
    /// the graphics-only toolbar). The container shows its window while one of its panels is
    /// visible and closes every panel when it is closed.
    /// </summary>
    public abstract class InformationPanelViewModel : PropertyChangedBase
    {
        protected readonly IEventAggregator _events;

        protected readonly InformationPanelContainerViewModel _informationPanelContainer;

        private Visibility _visibility = Visibility.Collapsed;

        /// <summary>
        /// Read from the license manager on every get.
        /// </summary>
        public static bool IsLicensed => LicenseManager.IsApplicationLicensed;

        public IEventAggregator Events => _events;

        public virtual Visibility Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    NotifyOfPropertyChange(() => Visibility);
                }
            }
        }

        /// <summary>
        /// Called for each panel when the user closes the container.
        /// </summary>
        public abstract void OnPanelContainerClose();

        protected InformationPanelViewModel(IEventAggregator events, InformationPanelContainerViewModel informationPanelContainer)
        {
            _events = events;
            _informationPanelContainer = informationPanelContainer;
            // Panels listen to the aggregator from the start (toggle, licence and close messages).
            _events.Subscribe(this);
        }
    }
}
