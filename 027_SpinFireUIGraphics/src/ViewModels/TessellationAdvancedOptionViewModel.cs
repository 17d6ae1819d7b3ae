/*
 * Keeps a tessellation level selector in step with eight advanced tessellation options shown
 * beneath it. The constructor indexes the base class's AdvancedOptions by option name.
 * UpdateAdvancedOptions pushes values outward: the selected preset's values, or the saved custom
 * values for Custom, go into those options. UpdateTessellationLevel and SaveOptions go the other
 * way: they find which preset matches the current option values and select it, falling back to
 * Custom. All values are matched by position, so index i in _advancedOptionNames, in every preset
 * list and in the custom settings list must refer to the same setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class TessellationAdvancedOptionViewModel : AdvancedEnumOptionViewModel
    {
        /// <summary>
        /// The position of each name is the index used to read its value from a preset list, so
        /// this order must match the order of values in AdvancedTessellationSettingsByLevel and in
        /// the custom list built in UpdateAdvancedOptions.
        /// </summary>
        private static readonly List<string> _advancedOptionNames = new List<string>
        {
            "TessellationChordLimitType",
            "TessellationChordHeightRatio",
            "TessellationChordHeightLimit",
            "TessellationAngleTolerance",
            "AccurateTessellation",
            "TessellationUseCurvature",
            "TessellationMaximumStitchLength",
            "TessellationGridAligned"
        };
        /// <summary>
        /// Filled once in the constructor; lookups with a name that AdvancedOptions did not supply
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, OptionViewModel> _advancedOptionLookUp;

        protected override void NotifyOfPerformanceChange()
        {
            // Sends the message on the UI thread, carrying this view model and the default
            // settings object.
            _events.PublishOnUIThread(new PerformanceModeChangedMessage(this, Settings.Default));
        }

        public override OptionType OptionViewModelType
        {
            get { return OptionType.TessellationAdvanced; }
        }

        /// <summary>
        /// Narrows a copy of the preset table down to the levels whose values equal the current
        /// option values at every index, and returns the first survivor or Custom. For example,
        /// with levels A and B left at i = 0, if the current chord limit type matches A but not B,
        /// B is removed and index 0 is checked again against A alone; A matches, so i becomes 1.
        /// </summary>
        private TessellationLevel UpdateCurrentOptionSelection()
        {
            // Copying lets levels be removed without touching the shared preset table.
            var allEssentialSettingsByLevel = new Dictionary<TessellationLevel, List<object>>(TessellationPresetsSettingsValues.AdvancedTessellationSettingsByLevel);

            // There is no increment in the header: i advances only after a full pass in which
            // every remaining level matched. The loop ends when all eight names are checked or
            // when no level is left.
            for (int i = 0; i < _advancedOptionNames.Count && allEssentialSettingsByLevel.Count > 0;)
            {
                //Compare values between the TessellationLevel from this viewmodel and the data for the specific levels
                bool areEqual = true;
                foreach (var item in allEssentialSettingsByLevel)
                {
                    var value = _advancedOptionLookUp[_advancedOptionNames[i]];
                    //check if items have the same options and values
                    areEqual = i < item.Value.Count && value.OptionModel.ObjectNewValue.ToString() == item.Value[i].ToString();
                    if (!areEqual)
                    {
                        //remove options that don't have the same values with the current viewmodel data from the dictionary.
                        allEssentialSettingsByLevel.Remove(item.Key);
                        // Leaving the foreach right after Remove is required, because continuing
                        // to enumerate a dictionary after changing it throws
                        // InvalidOperationException.
                        break;
                    }
                }

                // If the last level was removed in this pass, areEqual is false and the emptied
                // dictionary ends the loop.
                if (areEqual)
                {
                    i += 1;
                }
            }

            //Levels that don't have the same values are not taken into consideration.
            return allEssentialSettingsByLevel.Count > 0 ? allEssentialSettingsByLevel.First().Key : TessellationLevel.Custom;
        }

        /// <summary>
        /// Writes optionValues[i] into the option named by _advancedOptionNames[i], choosing the
        /// update path by the option's view model type; options of any other type are left
        /// unchanged. The list must hold a value for each of the eight names.
        /// </summary>
        private void SetOptionValue(List<object> optionValues)
        {
            for (int i = 0; i < _advancedOptionNames.Count; i++)
            {
                //Get OptionViewModel
                var option = _advancedOptionLookUp[_advancedOptionNames[i]];

                //Update viewmodels contained in the AdvancedOptions
                EnumOptionViewModel enumOptionViewModel = option as EnumOptionViewModel;
                if (enumOptionViewModel != null)
                {
                    UpdateOptionValue(enumOptionViewModel, optionValues[i]);
                    continue;
                }

                BoolOptionViewModel boolOptionViewModel = option as BoolOptionViewModel;
                if (boolOptionViewModel != null)
                {
                    // Convert.ToBoolean accepts either a bool or the strings "True" and "False".
                    UpdateBoolOptionValue(boolOptionViewModel, Convert.ToBoolean(optionValues[i]));
                    continue;
                }

                DoubleOptionViewModel doubleOptionViewModel = option as DoubleOptionViewModel;
                if (doubleOptionViewModel != null)
                {
                    UpdateDoubleOptionValue(doubleOptionViewModel, Convert.ToDouble(optionValues[i]));
                }
            }
        }

        private static void UpdateBoolOptionValue(BoolOptionViewModel option, bool value)
        {
            // The flag is raised only for the duration of the assignment.
            option.IsResetOrPresetChange = true;
            option.Value = value;
            option.IsResetOrPresetChange = false;
        }

        private static void UpdateDoubleOptionValue(DoubleOptionViewModel option, double value)
        {
            option.IsResetOrPresetChange = true;
            option.Value = value;
            option.IsResetOrPresetChange = false;
        }

        private void UpdateOptionValue(EnumOptionViewModel option, object value)
        {
            // An enum entry is chosen by comparing the string form of its key with the string form
            // of value. If no entry matches, the selection stays as it was.
            var optionViewModel = option.EnumViewModels.Find(viewModel => { return viewModel.Key.ToString() == value.ToString(); });
            if (optionViewModel != null)
            {
                IsResetOrPresetChange = true;
                option.SelectedEnumViewModel = optionViewModel;
                IsResetOrPresetChange = false;
            }
        }

        /// <summary>
        /// Selects the preset level that matches the current advanced values, or Custom when none
        /// matches.
        /// </summary>
        public void UpdateTessellationLevel()
        {
            TessellationLevel key = UpdateCurrentOptionSelection();

            UpdateOptionValue(this, key);
        }

        public void UpdateAdvancedOptions()
        {
            // The selected key is cast, so the enum entries of this option must be keyed by
            // TessellationLevel values.
            var selectedOption = (TessellationLevel)SelectedEnumViewModel.Key;
            List<object> allSettingsForSelection;
            if (selectedOption == TessellationLevel.Custom)
            {
                // For The custom dialog, get the values from Settings instead of using the Default file
                allSettingsForSelection = new List<object>
                    {
                        Settings.Default.CustomTessellationChordLimitType,
                        Settings.Default.CustomTessellationChordHeightRatio,
                        Settings.Default.CustomTessellationChordHeightLimit,
                        Settings.Default.CustomTessellationAngleTolerance,
                        Settings.Default.CustomAccurateTessellation,
                        Settings.Default.CustomTessellationUseCurvature,
                        Settings.Default.CustomTessellationMaximumStitchLength,
                        Settings.Default.CustomTessellationGridAligned
                    };
            }
            else
            {
                //get values by selection from file.
                TessellationPresetsSettingsValues.AdvancedTessellationSettingsByLevel.TryGetValue(selectedOption, out allSettingsForSelection);
            }

            SetOptionValue(allSettingsForSelection);

            //Update the AdvancedOptions with the new settings.
            AdvancedOptions = new List<OptionViewModel>(_advancedOptionLookUp.Values);
        }

        /// <summary>
        /// If the current values match no preset, they are stored as the custom settings and
        /// persisted with Save. Otherwise the matched preset's values are written back into the
        /// options. In both cases the selector is then set to the level that was found.
        /// </summary>
        public void SaveOptions()
        {
            TessellationLevel selectionOption = UpdateCurrentOptionSelection();

            if (selectionOption == TessellationLevel.Custom)
            {
                // The chord limit type is stored as a string, while the other seven values are
                // converted to double or bool.
                Settings.Default.CustomTessellationChordLimitType = GetValueByName("TessellationChordLimitType").ToString();
                Settings.Default.CustomTessellationChordHeightRatio = Convert.ToDouble(GetValueByName("TessellationChordHeightRatio"));
                Settings.Default.CustomTessellationChordHeightLimit = Convert.ToDouble(GetValueByName("TessellationChordHeightLimit"));
                Settings.Default.CustomTessellationAngleTolerance = Convert.ToDouble(GetValueByName("TessellationAngleTolerance"));
                Settings.Default.CustomAccurateTessellation = Convert.ToBoolean(GetValueByName("AccurateTessellation"));
                Settings.Default.CustomTessellationUseCurvature = Convert.ToBoolean(GetValueByName("TessellationUseCurvature"));
                Settings.Default.CustomTessellationMaximumStitchLength = Convert.ToDouble(GetValueByName("TessellationMaximumStitchLength"));
                Settings.Default.CustomTessellationGridAligned = Convert.ToBoolean(GetValueByName("TessellationGridAligned"));
                Settings.Default.Save();
            }
            else
            {
                List<object> allSettingsForSelection;
                TessellationPresetsSettingsValues.AdvancedTessellationSettingsByLevel.TryGetValue(selectionOption, out allSettingsForSelection);

                //then set the values from the presets based on the selection
                SetOptionValue(allSettingsForSelection);

                //Update the AdvancedOptions with the new settings.
                AdvancedOptions = new List<OptionViewModel>(_advancedOptionLookUp.Values);
            }

            //notify change for the main tessellation panel
            UpdateOptionValue(this, selectionOption);
        }

        /// <summary>
        /// The header of every advanced option is hidden. When two options share a name, only the
        /// first one is put in the lookup.
        /// </summary>
        public TessellationAdvancedOptionViewModel(BaseEnumOptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager = null) :
                                                    base(optionModel, events, optionPanelViewModel, windowManager)
        {
            _advancedOptionLookUp = new Dictionary<string, OptionViewModel>();
            foreach (var option in AdvancedOptions)
            {
                option.HideGroupHeader = true;
                if (!_advancedOptionLookUp.ContainsKey(option.OptionModel.OptionName))
                {
                    _advancedOptionLookUp.Add(option.OptionModel.OptionName, option);
                }
            }
        }
    }
}
