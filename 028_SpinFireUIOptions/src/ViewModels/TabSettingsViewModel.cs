/*
 * Base for an options page that builds option view models from option models, keeps them in a list
 * and a by-name map, and applies, refreshes and checks them for pending changes. Subclasses
 * register groups through AddOptionsGroup, and every other method here reads the list or map those
 * calls fill. Performance-mode presets are stored as value lists that line up by index with a list
 * of setting names. GetCurrentPerformanceMode matches current values against those lists, and
 * SetPerformanceModePresets writes one list back into the enum and bool options.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Options.ViewModels
{
    /// <summary>
    /// Tab settings page ViewModel
    /// </summary>
    public abstract class TabSettingsViewModel : PropertyChangedBase, IOptionPanelViewModel
    {
        #region fields

        /// <summary>
        /// Keeps options in registration order, which ApplySettings, RefreshSettings and
        /// CheckForPendingChanges walk in turn.
        /// </summary>
        private readonly List<OptionViewModel> _optionViewModels;
        /// <summary>
        /// Filled together with _optionViewModels, and used by the performance-mode code to find an
        /// option by name.
        /// </summary>
        private readonly Dictionary<string, OptionViewModel> _optionViewModelsByOptionName;
        private bool _hasPendingChanges;
        private bool _optionsAreValid = true;
        protected readonly IWindowManager _windowManager;
        protected readonly IEventAggregator _events;

        #endregion

        #region constructors

        protected TabSettingsViewModel(IWindowManager windowManager, IEventAggregator events)
        {
            _windowManager = windowManager;
            _events = events;
            // Subscribing here lets subclasses that implement IHandle receive published messages
            // without subscribing themselves.
            _events.Subscribe(this);
            _optionViewModels = new List<OptionViewModel>();
            _optionsAreValid = true;
            _optionViewModelsByOptionName = new Dictionary<string, OptionViewModel>();
        }

        #endregion

        #region performance mode

        public abstract bool SettingsDifferFromDefaults { get; }

        /// <summary>
        /// Each entry is the preset value for the setting at the same index in
        /// _performanceRelatedSettings, so both lists must keep the same order and length. Values
        /// are compared with the current values through ToString.
        /// </summary>
        private static readonly List<object> OptionsPerformanceModeLow = new()
        {
            1,
            32,
            true,
            512,
            false,
            false,
            false,
            20,
            false,
            false,
            5,
            false,
            5,
            false,
            false,
            false,
            "High",
            false,
            true,
            false,
            false
        };

        private static readonly List<object> OptionsPerformanceModeBalanced = new()
        {
            4,
            256,
            false,
            1024,
            true,
            false,
            false,
            20,
            true,
            true,
            5,
            true,
            5,
            true,
            false,
            true,
            "None",
            false,
            false,
            false,
            true
        };
         
        private static readonly List<object> OptionsPerformanceModeHigh = new()
        {
            8,
            1024,
            false,
            2048,
            true,
            true,
            false,
            30,
            true,
            true,
            10,
            true,
            10,
            true,
            true,
            true,
            "None",
            true,
            false,
            true,
            true
        };

        /// <summary>
        /// PerformanceMode.Default uses the balanced list, and Custom has no entry, so it never
        /// matches a preset and never applies one.
        /// </summary>
        private static readonly Dictionary<PerformanceModeOptionModel.PerformanceMode, List<object>> performanceModesOptions = new()
        {
            { PerformanceModeOptionModel.PerformanceMode.Default, OptionsPerformanceModeBalanced },
            { PerformanceModeOptionModel.PerformanceMode.Low, OptionsPerformanceModeLow },
            { PerformanceModeOptionModel.PerformanceMode.High, OptionsPerformanceModeHigh }
        };

        private static readonly List<string> _performanceRelatedSettings = new()
        {
            "BloomBlur",
            "SimpleShadowResolution",
            "SimpleShadowIgnoreTransparency",
            "ShadowMapResolution",
            "ShadowMapViewDependence",
            "ShadowMapJitter",
            "FrameRateEnabled",
            "FrameRate",
            "AntiAliasing",
            "CullingEnabled",
            "CullingLevel",
            "DepthPeelingEnabled",
            "DepthPeelingLayers",
            "DisplayGrid",
            "DisplayRulers",
            "DisplayScaleBar",
            "BRepCompression",
            "IncludeBRep",
            "TessellationCompression",
            "SavePreview3D",
            "ProfileEdgesAndFacesOnSectionCutEnabled"
        };

        protected static List<string> PerformanceRelatedSettings => _performanceRelatedSettings;

        /// <summary>
        /// Returns the first preset whose values all equal the current option values, or Custom
        /// when none does. Every name in PerformanceRelatedSettings must already be registered,
        /// because the map indexer throws on a missing key.
        /// </summary>
        protected PerformanceModeOptionModel.PerformanceMode GetCurrentPerformanceMode()
        {
            // Works on a copy so that removing non-matching modes never changes the shared static
            // dictionary.
            var currentPresets = performanceModesOptions.ToDictionary(entry => entry.Key, entry => entry.Value);

            // The index only moves forward once every remaining mode matches at it. When a mode
            // fails, it is dropped and the same index is checked again against the modes left. For
            // example, if index 0 matches Low but not Default, Default is removed and index 0 is
            // retried with Low and High.
            for (var i = 0; i < PerformanceRelatedSettings.Count && currentPresets.Count > 0;)
            {
                var setMatch = true;

                foreach (var currentModeWithPresetsValues in currentPresets)
                {
                    var optionViewModel = _optionViewModelsByOptionName[PerformanceRelatedSettings[i]];
                    setMatch = i < currentModeWithPresetsValues.Value.Count &&
                               optionViewModel.OptionModel.ObjectNewValue.ToString() ==
                               currentModeWithPresetsValues.Value[i].ToString();
                    // The break is needed because removing from a dictionary while enumerating it
                    // would make the next enumeration step throw.
                    if (!setMatch)
                    {
                        currentPresets.Remove(currentModeWithPresetsValues.Key);
                        break;
                    }
                }

                if(setMatch)
                {
                    i++;
                }
            }

            // Reaching this with modes left means each of them matched all settings, or at least
            // the entries their lists cover.
            return currentPresets.Count > 0 ? currentPresets.First().Key : PerformanceModeOptionModel.PerformanceMode.Custom;
        }

        /// <summary>
        /// Only enum and bool options are written. Any other option type falls through the switch
        /// unchanged. `values` must have at least as many entries as PerformanceRelatedSettings.
        /// </summary>
        private void SetOptionsPresetsWithoutResetReset(List<object> values)
        {
            for (var i = 0; i < PerformanceRelatedSettings.Count; ++i)
            {
                var optionViewModel = _optionViewModelsByOptionName[PerformanceRelatedSettings[i]];

                switch (optionViewModel)
                {
                    case EnumOptionViewModel enumOptionViewModel:
                        SetEnumOptionViewModelWithoutReset(enumOptionViewModel, values[i]);
                        break;
                    case BoolOptionViewModel boolOptionViewModel:
                        // The cast throws if a preset entry at a bool option's index is not a
                        // bool.
                        SetBoolOptionViewModelWithoutReset(boolOptionViewModel, (bool)values[i]);
                        break;
                }
            }
        }

        private static void SetEnumOptionViewModelWithoutReset(EnumOptionViewModel optionViewModel, object value)
        {
            // The flag is raised only while the value is assigned and is cleared right after.
            optionViewModel.IsResetOrPresetChange = true;
            // Matches by string form, so a preset such as "High" selects the enum entry whose key
            // prints as "High". When nothing matches, the current selection stays.
            var mode = optionViewModel.EnumViewModels.Find(e => e.Key.ToString() == value.ToString());
            if (mode != null)
            {
                optionViewModel.SelectedEnumViewModel = mode;
            }
            optionViewModel.IsResetOrPresetChange = false;
        }

        private static void SetBoolOptionViewModelWithoutReset(BoolOptionViewModel optionViewModel, bool value)
        {
            optionViewModel.IsResetOrPresetChange = true;
            optionViewModel.Value = value;
            optionViewModel.IsResetOrPresetChange = false;
        }

        protected void SetPerformanceMode(PerformanceModeOptionModel.PerformanceMode performanceMode)
        {
            // Enum.GetValues lists members ordered by underlying value. This assumes
            // EnumViewModels holds the modes in that same order.
            var index = Array.IndexOf(Enum.GetValues(typeof(PerformanceModeOptionModel.PerformanceMode)), performanceMode);
            var pm = (PerformanceModeOptionViewModel)_optionViewModelsByOptionName["PerformanceMode"];
            pm.SelectedEnumViewModel = pm.EnumViewModels[index];
        }

        public void SetPerformanceModePresets(PerformanceModeOptionModel.PerformanceMode performanceMode)
        {
            // Custom, or any mode without a preset list, leaves values null, so no option changes.
            performanceModesOptions.TryGetValue(performanceMode, out var values);
            if (values != null)
            {
                SetOptionsPresetsWithoutResetReset(values);
            }
        }

        #endregion

        public virtual void CheckForPendingChanges()
        {
            // Several options can share one settings object, so each distinct one is asked once
            // about its unlocked-option state.
            var settingsWrappers = _optionViewModels.Select(optionViewModel => optionViewModel.OptionModel.ImportExportModel.Settings).Distinct().ToList();
            var hasUnlockedOptionsPendingChanges = settingsWrappers.Any(settings => settings.IsUnlockedOptionNamesHasPendingChanges());
            // The result is true if any option reports a pending value change.
            var hasOptionsPendingChanges = _optionViewModels.Aggregate(false, 
                (hasPendingChanges, optionViewModel) => hasPendingChanges || optionViewModel.ValueHasPendingChanges);
            var hasPendingChanges = hasUnlockedOptionsPendingChanges || hasOptionsPendingChanges;
            HasPendingChanges = hasPendingChanges;
        }

        public virtual void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
        }

        /// <summary>
        /// Only the first view model of a group carries the group name. An empty group adds
        /// nothing. An option name that repeats one already registered, even in another group,
        /// makes Dictionary.Add throw.
        /// </summary>
        protected virtual List<OptionViewModel> AddOptionsGroup(string optionsGroupName, IEnumerable<OptionModel> optionModels)
        {
            var newOptionViewModels = optionModels.Select(CreateOptionViewModel).ToList();
            if (newOptionViewModels.Count > 0)
            {
                newOptionViewModels[0].SetGroupName(optionsGroupName);
            }

            _optionViewModels.AddRange(newOptionViewModels);
            foreach (var optionViewModel in newOptionViewModels)
            {
                _optionViewModelsByOptionName.Add(optionViewModel.OptionModel.OptionName, optionViewModel);
            }

            return newOptionViewModels;
        }

        private OptionViewModel CreateOptionViewModel(OptionModel optionModel)
        {
            return OptionViewModel.CreateOptionViewModel(optionModel, _events, this, _windowManager);
        }

        public virtual void ApplySettings()
        {
            foreach (var optionViewModel in _optionViewModels)
            {
                optionViewModel.ApplyValue();
            }
        }

        public void RefreshSettings()
        {
            // Unlocked state is refreshed on each distinct settings object before the option
            // values are reread.
            _optionViewModels.Select(optionViewModel => optionViewModel.OptionModel.ImportExportModel.Settings).Distinct().Apply(settings => settings.RefreshIsUnlockedOptionValue());
            foreach (var optionViewModel in _optionViewModels)
            {
                optionViewModel.RefreshValue();
            }
        }

        public List<OptionViewModel> OptionViewModels => _optionViewModels;

        /// <summary>
        /// Notifies only on an actual change, so repeated CheckForPendingChanges calls with the
        /// same result raise no event.
        /// </summary>
        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            set
            {
                if (_hasPendingChanges != value)
                {
                    _hasPendingChanges = value;
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }

        public bool AreOptionsValid
        {
            get => _optionsAreValid;
            set
            {
                if (_optionsAreValid != value)
                {
                    _optionsAreValid = value;
                    NotifyOfPropertyChange(() => AreOptionsValid);
                }
            }
        }
    }
}
