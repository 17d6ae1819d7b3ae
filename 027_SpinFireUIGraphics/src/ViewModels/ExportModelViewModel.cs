/*
 * Backs the export options panel. It builds one OptionViewModel for each option of an ExportModel,
 * passing itself to each as the IOptionPanelViewModel. It tracks pending changes, validation state
 * and whether the settings differ from the defaults. ApplySettings pushes every option value to
 * its model, saves the settings and publishes a RefreshSettingsMessage. ResetToDefault resets the
 * model, reloads every option and publishes the same message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class ExportModelViewModel : ValidatingScreen<ExportModelViewModel>, IOptionPanelViewModel
    {
        private bool _hasPendingChanges = false;
        private readonly List<OptionViewModel> _exportOptions;

        protected readonly IEventAggregator _events;
        protected ExportModel _exportModel;

        /// <summary>
        /// Returns false as soon as any option has a non-blank Error; group-level errors from the
        /// base screen are checked only after every option passes.
        /// </summary>
        public bool NoValidationErrors
        {
            get
            {
                foreach (OptionViewModel optionViewModel in ExportOptions)
                {
                    if (!string.IsNullOrWhiteSpace(optionViewModel.Error))
                    {
                        return false;
                    }
                }

                return !HasErrorsByGroup();
            }
        }

        public bool HasPendingChanges
        {
            get { return _hasPendingChanges; }
            set
            {
                if (_hasPendingChanges != value)
                {
                    _hasPendingChanges = value;
                    NotifyOfPropertyChange(() => HasPendingChanges);
                    // IsCancel depends on HasPendingChanges, so it is raised together with it.
                    NotifyOfPropertyChange(() => IsCancel);
                }
            }
        }

        public List<OptionViewModel> ExportOptions
        {
            get { return _exportOptions; }
        }

        public bool SettingsDifferFromDefaults
        {
            get { return _exportModel.CheckSettingsDifferFromDefaults(GetSettingsByOptionName()); }
        }

        /// <summary>
        /// True when there are unapplied edits or when the current values are not the defaults.
        /// </summary>
        public bool IsCancel
        {
            get { return HasPendingChanges || SettingsDifferFromDefaults; }
        }

        /// <summary>
        /// Builds the name-to-value map passed to CheckSettingsDifferFromDefaults.
        /// EnumOptionViewModel options contribute the ToString of their selected key, double
        /// options a converted double, and the rest their raw Value. Two extra entries hold the
        /// unlocked and locked option names, or null when Settings is null. Dictionary.Add throws
        /// on a duplicate name, so option names must be unique and must not collide with those two
        /// keys.
        /// </summary>
        protected Dictionary<string, object> GetSettingsByOptionName()
        {
            Dictionary<string, object> settingsByOptionName = new Dictionary<string, object>();
            foreach (OptionViewModel optionViewModel in ExportOptions)
            {
                if (optionViewModel is EnumOptionViewModel)
                {
                    settingsByOptionName.Add(optionViewModel.OptionModel.OptionName,
                        ((KeyValuePair<object, string>) optionViewModel.Value).Key.ToString());
                }
                else if (optionViewModel.Type == typeof(double))
                {
                    settingsByOptionName.Add(optionViewModel.OptionModel.OptionName,
                        Convert.ToDouble(optionViewModel.Value));
                }
                else
                {
                    settingsByOptionName.Add(optionViewModel.OptionModel.OptionName, optionViewModel.Value);
                }
            }
            settingsByOptionName.Add("UnlockedOptionNames", _exportModel.Settings?.GetUnlockedOptionNamesValue());
            settingsByOptionName.Add("LockedOptionNames", _exportModel.Settings?.GetLockedOptionNamesValue());

            return settingsByOptionName;
        }

        /// <summary>
        /// An option with unapplied edits whose model is not stored has its value applied at once.
        /// Any option with edits marks the panel as having pending changes.
        /// </summary>
        public virtual void CheckForPendingChanges()
        {
            bool optionValueHasPendingChanges = false;
            foreach (OptionViewModel optionViewModel in ExportOptions)
            {
                if (optionViewModel.ValueHasPendingChanges)
                {
                    if (!optionViewModel.OptionModel.IsStored)
                    {
                        optionViewModel.ApplyValue();
                    }

                    optionValueHasPendingChanges = true;
                }
            }

            // Changes to the unlocked-option list also count. Distinct checks each settings object
            // once, even when several options share it.
            HasPendingChanges = optionValueHasPendingChanges ||
                                ExportOptions.Select(vm => vm.OptionModel.ImportExportModel.Settings).Distinct()
                                    .Any(a => a.IsUnlockedOptionNamesHasPendingChanges());
            // These are raised even when HasPendingChanges stayed the same, since the compared
            // values or errors may have changed.
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => IsCancel);
        }

        public virtual void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
        }

        public void ApplySettings()
        {
            foreach (OptionViewModel optionViewModel in ExportOptions)
            {
                // Every option is applied, not only those with pending changes.
                optionViewModel.ApplyValue();
            }

            _exportModel.Settings?.Save();

            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            NotifyOfPropertyChange(() => IsCancel);

            // The message is published only when the settings expose an ApplicationSettingsBase.
            if (_exportModel.Settings?.GetApplicationSettingsBase() != null)
            {
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, _exportModel.Settings.GetApplicationSettingsBase()));
            }
        }

        public void RefreshSettings()
        {
            // The unlocked-option state is refreshed once for each distinct settings object before
            // the option values are reread.
            ExportOptions.Select(a => a.OptionModel.ImportExportModel.Settings).Distinct()
                .Apply(a => a.RefreshIsUnlockedOptionValue());

            foreach (OptionViewModel optionViewModel in ExportOptions)
            {
                optionViewModel.RefreshValue();
            }
        }

        public virtual void ResetToDefault()
        {
            // The model reset comes first, so RefreshSettings reads the default values back into
            // every option.
            _exportModel.ResetSettings();
            RefreshSettings();
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => IsCancel);
            System.Configuration.ApplicationSettingsBase applicationSettingsBase =
                _exportModel.Settings?.GetApplicationSettingsBase();
            if (applicationSettingsBase != null)
            {
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, applicationSettingsBase));
            }
        }

        public ExportModelViewModel(IWindowManager windowManager, IEventAggregator events, ExportModel exportModel,
            bool onlyVisibleAvailable)
        {
            _events = events;
            _exportModel = exportModel;
            // The flag is written to the model's OptionsModel before any option view model is
            // created.
            _exportModel.OptionsModel.OnlyVisibleEnabled = onlyVisibleAvailable;

            _exportOptions = new List<OptionViewModel>();
            foreach (OptionModel optionModel in exportModel.GetOptions())
            {
                OptionViewModel optionViewModel =
                    OptionViewModel.CreateOptionViewModel(optionModel, _events, this, windowManager);
                // The save-path option moves to the top of the list and gets a separator; the
                // other options keep the model's order.
                if (optionModel.OptionName.Equals("SaveFilePath"))
                {
                    optionViewModel.HasSeparator = true;
                    ExportOptions.Insert(0, optionViewModel);
                }
                else
                {
                    ExportOptions.Add(optionViewModel);
                }
            }
        }
    }
}
