/*
 * Options dialog screen that wraps a 2D or 3D properties container, chosen by the options model
 * type, and tracks whether any option has unapplied edits. CheckForPendingChanges recomputes
 * HasPendingChanges and refreshes the validation and defaults flags. ApplySettings pushes each
 * option's value, saves the settings object, broadcasts a RefreshSettingsMessage and then lets the
 * container apply its own changes. The screen listens to the event aggregator only while active
 * and disposes its option view models when deactivated.
 */
using System.Linq;

using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.Viewer.ViewModels
{
    public class SettingsViewModel : ValidatingScreen<SettingsViewModel>, IOptionPanelViewModel
    {
        #region Public Properties

        /// <summary>
        /// True only when no option has a non-blank Error and no group reports errors.
        /// </summary>
        public bool NoValidationErrors => PropertiesContainer.Options.All(o => string.IsNullOrWhiteSpace(o.Error)) && !HasErrorsByGroup();

        /// <summary>
        /// Pending edits count as differing from the defaults without further checks. Otherwise,
        /// any option whose model reports a difference from its defaults makes this true.
        /// </summary>
        public bool SettingsDifferFromDefaults => HasPendingChanges ? true : PropertiesContainer.Options.Any(o => o.OptionModel.NotStoredOptionValueDifferFromDefaults);

        #endregion

        #region Viewer Properties

        public PropertiesContainerViewModel PropertiesContainer { get; }

        #endregion
        
        #region Fields

        private readonly IEventAggregator _events;
        private readonly OptionsModel _optionsModel;

        private bool _hasPendingChanges;

        #endregion

        #region Controller Properties

        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            set
            {
                if (_hasPendingChanges != value)
                {
                    _hasPendingChanges = value;
                    NotifyOfPropertyChange(() => HasPendingChanges);
                    // IsCancel mirrors this flag, so the setter notifies both properties to keep
                    // bindings on either one current.
                    NotifyOfPropertyChange(() => IsCancel);
                }
            }
        }

        public bool IsCancel => HasPendingChanges;

        #endregion

        public void CheckForPendingChanges()
        {
            HasPendingChanges = PropertiesContainer.Options.Any(o => o.ValueHasPendingChanges);

            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        public virtual void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
        }

        public void ApplySettings()
        {
            // Each option is applied before the save, so the saved settings include the new
            // values.
            foreach (var optionViewModel in PropertiesContainer.Options)
            {
                optionViewModel.ApplyValue();
            }

            _optionsModel.Settings?.Save();

            // These notifications do not recompute the flag; its stored value changes only through
            // CheckForPendingChanges.
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);

            // The message is sent only when there is a settings object to pass along.
            if (_optionsModel.Settings != null)
            {
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, _optionsModel.Settings.GetApplicationSettingsBase()));
            }

            PropertiesContainer.ApplySettings();
        }

        public void Ok()
        {
            ApplySettings();
            this.TryClose(true);
        }

        public void RefreshSettings()
        {
            foreach (var optionViewModel in PropertiesContainer.Options)
            {
                optionViewModel.RefreshValue();
            }
        }

        public void ResetToDefault()
        {
            // The model is reset first, then each option reloads its value from the model, and the
            // reloaded values are applied and saved.
            _optionsModel.ResetSettings();

            RefreshSettings();
            ApplySettings();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            _events.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            _events.Unsubscribe(this);

            // Every option view model is disposed on each deactivation, whether or not the screen
            // is closing.
            foreach (var optionViewModel in PropertiesContainer.Options)
            {
                optionViewModel.Dispose();
            }

            base.OnDeactivate(close);
        }

        public void Cancel()
        {
            this.TryClose(false);
        }

        public SettingsViewModel(IEventAggregator events, OptionsModel optionsModel, InteractiveCanvas interactiveCanvas, IWindowManager windowManager = null)
        {
            _events = events;

            // The options model must be 2D or 3D, because CheckForPendingChanges below reads
            // PropertiesContainer. The canvas is cast with as, so a canvas of the other kind
            // arrives as null.
            if (optionsModel is Viewer2DOptionsModel options2D)
            {
                PropertiesContainer = new Properties2DContainerViewModel(events, windowManager, options2D, interactiveCanvas as Interactive2DCanvas, this);
            }
            else if (optionsModel is Viewer3DOptionsModel options3D)
            {
                PropertiesContainer = new Properties3DContainerViewModel(events, windowManager, options3D, interactiveCanvas as Interactive3DCanvas, this);
            }

            _optionsModel = optionsModel;

            this.SetDisplayName("Options");
            // Computes the starting flags once the container exists.
            CheckForPendingChanges();
        }
    }
}
