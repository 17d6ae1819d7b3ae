using System.Collections.Generic;

using Caliburn.Micro;

using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    /// <summary>
    /// Class that defines a view model for a <see cref="BaseEnumOptionModel"/>
    /// when the options is for Importer Performance Settings.
    /// </summary>
    public class ImporterPerformancePresetOptionViewModel : EnumOptionViewModel
    {
        /// <summary>
        /// Gets the <see cref="OptionType"/> for this option.
        /// </summary>
        public override OptionType OptionViewModelType
        {
            get { return OptionType.PerformanceMode; }
        }

        /// <summary>
        /// Sends a <see cref="PerformanceModeChangedMessage"/> notification
        /// when the selected performance settings changes.
        /// </summary>
        protected override void NotifyOfPerformanceChange()
        {
            // Raising the index change here keeps a bound selector in step when the selection
            // changes through the base class rather than through this setter.
            NotifyOfPropertyChange(() => SelectedIndex);

            // The null-conditional skips publishing when no aggregator was supplied; listeners
            // receive the current application settings object with the message.
            _events?.PublishOnUIThread(new PerformanceModeChangedMessage(this, Settings.Default));
        }

        /// <summary>
        /// Gets or sets the selected index of the view model..
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                var selectedEnumViewModel = SelectedEnumViewModel;
                // With nothing selected the getter reports 0, so a bound selector shows the first
                // preset rather than -1.
                if (selectedEnumViewModel == null)
                {
                    return 0;
                }

                return EnumViewModels.IndexOf(selectedEnumViewModel);
            }
            set
            {
                // Out-of-range indices, including -1 from a cleared selector, are ignored and
                // leave the current selection as it is.
                if (value >= 0 && value < EnumViewModels.Count)
                {
                    var selectedViewModel = EnumViewModels[value];
                    // Reselecting the same preset is a no-op, so no notification or telemetry is
                    // logged for it.
                    if (!object.Equals(SelectedEnumViewModel, selectedViewModel))
                    {
                        SelectedEnumViewModel = selectedViewModel;
                        NotifyOfPropertyChange(() => SelectedIndex);
                        TelemetryManager.LogModifiedSettingsTelemetry();
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImporterPerformancePresetOptionViewModel"/> class.
        /// </summary>
        /// <param name="optionModel">The option model for the view model.</param>
        /// <param name="events">The <see cref="IEventAggregator" />.</param>
        /// <param name="optionPanelViewModel">The parent option panel view model.</param>
        public ImporterPerformancePresetOptionViewModel(BaseEnumOptionModel optionModel,
                IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
            : base(optionModel, events, optionPanelViewModel)
        {
            // The base constructor fills the list with its own item view models; they are replaced
            // so every entry is a preset-specific view model, in the model's enumeration order.
            EnumViewModels.Clear();
            foreach (KeyValuePair<object, string> item in optionModel.EnumItemByObject)
            {
                EnumViewModels.Add(new PerformancePresetEnumViewModel(item));
            }
        }
    }
}
