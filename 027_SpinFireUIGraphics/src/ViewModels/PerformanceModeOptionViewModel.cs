/*
 * Enum option view model for the performance mode that, when the base class signals a performance
 * change, publishes a PerformanceModeChangedMessage carrying Viewer3DSettings.Default on the UI
 * thread so subscribers can react to the new mode.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class PerformanceModeOptionViewModel : EnumOptionViewModel
    {
        #region Properties

        public override OptionType OptionViewModelType
        {
            get { return OptionType.PerformanceMode; }
        }

        #endregion Properties

        #region Methods

        protected override void NotifyOfPerformanceChange()
        {
            // Publishing on the UI thread keeps subscribers' UI updates on the dispatcher.
            _events.PublishOnUIThread(new PerformanceModeChangedMessage(this, Viewer3DSettings.Default));
        }

        #endregion Methods

        #region Constructor

        public PerformanceModeOptionViewModel(
            BaseEnumOptionModel optionModel,
            IEventAggregator events,
            IOptionPanelViewModel optionPanelViewModel)
            : base(optionModel, events, optionPanelViewModel)
        { }

        #endregion
    }
}
