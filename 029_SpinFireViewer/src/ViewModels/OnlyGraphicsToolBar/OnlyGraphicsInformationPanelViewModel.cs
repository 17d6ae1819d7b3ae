/*
 * Keeps the state of the panel shown during only-graphics mode in step with messages from the
 * event aggregator. A toggle message shows or collapses the panel. A disable message sets
 * DisableToolBarGraphicsButtons for binding. A license-status message raises StaticPropertyChanged
 * so bindings re-read the static IsLicensed. The ToggleOnlyGraphics action does no work itself and
 * forwards to the ToolBarPanelViewModel given to the constructor, where the mode is switched.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Caliburn.Micro;

using SpinFire.License;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Common;
using SpinFire.Common.Utilities;
using SpinFire.Common.Messages;

namespace SpinFire.Viewer.ViewModels.OnlyGraphicsToolBar
{
    public class OnlyGraphicsInformationPanelViewModel : InformationPanelViewModel,
        IHandle<ToggleOnlyGraphicsToolBarMessage>,
        IHandle<LicenseStatusChangedMessage>,
        IHandle<Viewer.Messages.DisableToolBarGraphicsButtonsMessage>
    {
        #region STATIC

        /// <summary>
        /// WPF looks for a static event with this name to refresh bindings to static properties
        /// such as IsLicensed.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;
        /// <summary>
        /// Read from LicenseManager on every access with no cached copy, so bindings see a new
        /// value only after StaticPropertyChanged is raised.
        /// </summary>
        public static bool IsLicensed => SpinFire.License.LicenseManager.IsApplicationLicensed;

        /// <summary>
        /// The sender is null because the changed property is static.
        /// </summary>
        private static void NotifyStaticPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
         => StaticPropertyChanged?.Invoke(null, property.ToPropertyChangedEventArgs());

        #endregion

        #region Private Members

        private readonly ToolBarPanelViewModel _toolBarPanelViewModel;

        private bool _disableToolBarGraphicsButtons;

        #endregion

        public bool DisableToolBarGraphicsButtons
        {
            get { return _disableToolBarGraphicsButtons; }
            set
            {
                // Skipping equal values means a repeated disable message raises no change
                // notification.
                if (_disableToolBarGraphicsButtons != value)
                {
                    _disableToolBarGraphicsButtons = value;
                    NotifyOfPropertyChange(() => DisableToolBarGraphicsButtons);
                }
            }
        }

        /// <summary>
        /// Closing the container only collapses the panel, so a later toggle message can make it
        /// visible again.
        /// </summary>
        public override void OnPanelContainerClose()
        {
            Visibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// Only raises the notification; the new license state is read when the binding queries
        /// IsLicensed.
        /// </summary>
        public void Handle(LicenseStatusChangedMessage message)
            => NotifyStaticPropertyChanged(() => IsLicensed);

        #region IHandle

        public void Handle(ToggleOnlyGraphicsToolBarMessage message)
        {
            // false maps to Collapsed rather than Hidden, so the hidden panel takes no layout
            // space.
            Visibility = message.IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Handle(Viewer.Messages.DisableToolBarGraphicsButtonsMessage message)
        {
            DisableToolBarGraphicsButtons = message.Disable;
        }

        #endregion

        #region ACTIONS

        public void ToggleOnlyGraphics()
        {
            // The only-graphics state lives in the toolbar panel view model; this panel keeps none
            // of its own.
            _toolBarPanelViewModel.ToggleOnlyGraphics();
        }

        #endregion

        #region Constructor

        public OnlyGraphicsInformationPanelViewModel(IEventAggregator events, ToolBarPanelViewModel toolBarPanelViewModel, OnlyGraphicsToolBarInformationPanelContainerViewModel onlyGraphicsToolBarInformationPanelContainerViewModel)
            : base(events, onlyGraphicsToolBarInformationPanelContainerViewModel)
        {
            // The container argument goes only to the base class; the toolbar panel is kept for
            // ToggleOnlyGraphics.
            _toolBarPanelViewModel = toolBarPanelViewModel;
        }

        #endregion
    }
}
