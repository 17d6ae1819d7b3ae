/*
 * Groups a list of option view models under a localized info text and an enabled flag for the
 * application settings view. The instance subscribes itself to the event aggregator when
 * constructed. Each UpdateLanguageMessage then raises a change for InfoText so bindings read it
 * again.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Options.ViewModels
{
    public class ApplicationSettingsGroupItemViewModel : PropertyChangedBase, IHandle<UpdateLanguageMessage>
    {
        #region Properties

        public List<OptionViewModel> OptionsViewModels { get; }

        /// <summary>
        /// Looked up by resource name in the application's resources on every read, so the text
        /// follows whichever resources are loaded at that moment.
        /// </summary>
        public string InfoText => System.Windows.Application.Current.TryFindResource(_infoTextResourceName).ToString();

        public bool IsEnabled { get; }

        #endregion

        #region Methods

        public void Handle(UpdateLanguageMessage message) => NotifyOfPropertyChange(() => InfoText);

        #endregion

        #region Constructors

        public ApplicationSettingsGroupItemViewModel(IEventAggregator events,
                                                     List<OptionViewModel> optionsViewModels,
                                                     string infoTextResourceName,
                                                     bool isEnabled = true)
        {
            events.Subscribe(this);
            IsEnabled = isEnabled;
            OptionsViewModels = optionsViewModels;
            _infoTextResourceName = infoTextResourceName;
        }

        #endregion

        #region Fields

        private readonly string _infoTextResourceName;

        #endregion
    }
}
