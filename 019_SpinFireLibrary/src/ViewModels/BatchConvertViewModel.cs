/*
 * Runs one batch conversion dialog over several ConvertViewModel items. It folds their flags into
 * dialog-level properties, copies an export option changed on one export view model to every
 * matching option on the others, and runs reset-to-default and conversion across all items. The
 * constructor does its work in order: it fills the collection and selects the first item, then
 * builds the all-settings view model from the flattened export view models. It then subscribes to
 * each item's PropertyChanged and each export view model's SettingChanged, and finally refreshes
 * every export option value. These subscriptions are made once, for the items passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models;
using SpinFire.IO;
using SpinFire.IO.Options;
using SpinFire.Library.Models;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.Library.ViewModels
{
    public class BatchConvertViewModel : Screen
    {
        private ConvertViewModel _selectedConvertViewModel;
        /// <summary>
        /// Re-entrancy guard. It is true while OnConversionExportViewModelSettingChanged copies a
        /// value to other options, so a SettingChanged raised by those assignments returns at once
        /// instead of starting another copy round.
        /// </summary>
        private bool _optionChanging;
        private AllConvertSettingsViewModel _allConvertSettingsViewModel;
        protected readonly IWindowManager _windowManager;
        protected readonly IEventAggregator _events;

        /// <summary>
        /// Every option of every export view model of every item. It is recomputed each time it is
        /// enumerated.
        /// </summary>
        private IEnumerable<OptionViewModel> AllExportOptions =>
            ConversionExportViewModels.SelectMany(visitor => visitor.ExportOptions);

        /// <summary>
        /// All export view models of all items, in collection order. It is re-read on each use.
        /// </summary>
        protected IEnumerable<ConversionExportViewModel> ConversionExportViewModels => ConvertViewModels.SelectMany(visitor => visitor.ExportViewModels);

        public AllConvertSettingsViewModel AllSettingsViewModel
        {
            get => _allConvertSettingsViewModel;
            set
            {
                _allConvertSettingsViewModel = value;
                NotifyOfPropertyChange(() => AllSettingsViewModel);
            }
        }

        public ObservableCollection<ConvertViewModel> ConvertViewModels { get; protected set; }

        /// <summary>
        /// The setter does nothing for the same value. Otherwise it clears IsSelected on the old
        /// item, refreshes the new item's settings and marks it selected. Null is accepted and just
        /// clears the selection.
        /// </summary>
        public ConvertViewModel SelectedConvertViewModel
        {
            get => _selectedConvertViewModel;
            set
            {
                if (_selectedConvertViewModel == value)
                    return;

                if (_selectedConvertViewModel != null)
                    _selectedConvertViewModel.IsSelected = false;

                _selectedConvertViewModel = value;
                _selectedConvertViewModel?.RefreshSettings();

                if (_selectedConvertViewModel != null)
                    _selectedConvertViewModel.IsSelected = true;

                NotifyOfPropertyChange(() => SelectedConvertViewModel);
            }
        }

        /// <summary>
        /// Distinct import display names joined with ", ", skipping items with no import model. For
        /// example, items named A, A and B give "A, B". An empty collection gives an empty string.
        /// </summary>
        public string ConvertModelsTitle =>
            string.Join(", ",
                ConvertViewModels.Where(visitor => visitor.ImportModel != null).Select(visitor => visitor.ImportModel.ImportDisplayName).Distinct());

        public bool SettingsImportDifferFromDefaults => ConvertViewModels.Any(visitor => visitor.SettingsImportDifferFromDefaults);

        public bool SettingsExportDifferFromDefaults
        {
            get
            {
                // The selected item is used only when the collection is empty. In that case the
                // selection can only have been set from outside, through SetConvertModel or this
                // property.
                if (ConvertViewModels.Count > 0)
                    return ConvertViewModels.Any(visitor => visitor.SettingsExportDifferFromDefaults);

                return SelectedConvertViewModel?.SettingsExportDifferFromDefaults ?? false;
            }
        }

        /// <summary>
        /// All() is true for an empty collection.
        /// </summary>
        public bool NoValidationErrors => ConvertViewModels.All(visitor => visitor.NoValidationErrors);

        public bool IsAnyChecked => ConvertViewModels.Any(visitor => visitor.IsAnyChecked);

        public bool IsCancel => SettingsImportDifferFromDefaults || SettingsExportDifferFromDefaults;

        /// <summary>
        /// Turns item property names into notifications for the matching aggregate properties.
        /// IsCancel is raised with both differ flags because it is derived from them. Other
        /// property names are ignored.
        /// </summary>
        protected void OnConvertViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ConvertViewModel.SettingsImportDifferFromDefaults))
            {
                NotifyOfPropertyChange(() => SettingsImportDifferFromDefaults);
                NotifyOfPropertyChange(() => IsCancel);
            }
            else if (e.PropertyName == nameof(ConvertViewModel.SettingsExportDifferFromDefaults))
            {
                NotifyOfPropertyChange(() => SettingsExportDifferFromDefaults);
                NotifyOfPropertyChange(() => IsCancel);
            }
            else if (e.PropertyName == nameof(ConvertViewModel.IsAnyChecked))
            {
                NotifyOfPropertyChange(() => IsAnyChecked);
            }
            else if (e.PropertyName == nameof(ConvertViewModel.NoValidationErrors))
            {
                NotifyOfPropertyChange(() => NoValidationErrors);
            }
        }

        protected void OnConversionExportViewModelSettingChanged(object sender, OptionValueChangedEventArgs e)
        {
            // Output paths are never copied, so each export keeps its own save path. Changes made
            // during a copy round are also ignored.
            if (_optionChanging || e.OptionModel is SaveFilePathOptionModel)
                return;

            try
            {
                _optionChanging = true;

                // Options match on GroupName plus OptionName, and the option model that changed is
                // excluded. For example, changing option X of group G on one export sets option X
                // of group G on every other export to the same new value.
                foreach (var option in AllExportOptions.Where(visitor => visitor.OptionModel != null &&
                                                                         visitor.OptionModel != e.OptionModel &&
                                                                         visitor.OptionModel.GroupName == e.OptionModel.GroupName &&
                                                                         visitor.OptionModel.OptionName == e.OptionModel.OptionName))
                {
                    option.Value = e.NewValue;
                }
            }
            finally
            {
                // Resetting in finally keeps copying possible after an assignment throws.
                _optionChanging = false;
            }
        }

        /// <summary>
        /// Asks every export option of every item to reload its value. The constructor calls it
        /// after the subscriptions are in place.
        /// </summary>
        protected void RefreshSettings()
        {
            foreach (var allExportOption in AllExportOptions)
                allExportOption.RefreshValue();
        }

        public void SetConvertModel(ConvertViewModel selectedConvertModel)
        {
            SelectedConvertViewModel = selectedConvertModel;
        }

        /// <summary>
        /// Only items whose import settings differ from defaults are reset. The dialog gets one
        /// comparison list per distinct settings object, and the reset happens only when ShowDialog
        /// returns true; false or null leaves everything unchanged.
        /// </summary>
        public void ResetImportToDefault()
        {
            var convertViewModels = ConvertViewModels.Where(visitor => visitor.SettingsImportDifferFromDefaults).ToArray();
            var data = new Dictionary<ApplicationSettingsBase, List<SettingsExtensions.CompareSettingsPropertyInfo>>();

            foreach (var convertViewModel in convertViewModels)
            {
                var settings = convertViewModel.ImportModel.Settings.GetApplicationSettingsBase();
                // When several items share one settings object, only the first of them fills its
                // comparison list.
                if (settings != null &&
                    !data.ContainsKey(settings))
                {
                    data.Add(settings, convertViewModel.ImportModel.GetSettingsCompareWithDefaultsList(ConvertViewModel.GetImportOptionSettings(convertViewModel.ImportOptions)));
                }
            }

            var viewModel = new CompareSettingsDialogViewModel(_events, data, false, CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

            if (_windowManager.ShowDialog(viewModel) == true)
            {
                foreach (var convertViewModel in convertViewModels)
                {
                    convertViewModel.ResetImportSettings();
                }

                NotifyOfPropertyChange(() => SettingsImportDifferFromDefaults);
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => IsCancel);
            }
        }

        public void ResetExportToDefault()
        {
            var conversionExportViewModels = ConversionExportViewModels.ToList();
            // If no item has export view models, the selected item's list is used instead.
            if (conversionExportViewModels.Count == 0)
            {
                if (SelectedConvertViewModel?.ExportViewModels != null)
                    conversionExportViewModels = SelectedConvertViewModel.ExportViewModels;
            }

            // Records which exports were checked before the reset so their checked state can be
            // restored afterwards. IsChecked only reads true when the format is valid, so only
            // valid-format exports are recorded.
            var checkedConversionExportViewModels = new HashSet<ConversionExportViewModel>(conversionExportViewModels.Where(visitor => visitor.IsChecked));
            var convertViewModels = ConvertViewModels.Where(visitor => visitor.SettingsExportDifferFromDefaults).ToArray();
            // Same fallback as above: the selected item is used when no collection item differs
            // from defaults.
            if (convertViewModels.Length == 0)
            {
                if (SelectedConvertViewModel?.SettingsExportDifferFromDefaults == true)
                    convertViewModels = new[] { SelectedConvertViewModel };
            }

            var data = new Dictionary<ApplicationSettingsBase, List<SettingsExtensions.CompareSettingsPropertyInfo>>();

            foreach (var conversionExportViewModel in conversionExportViewModels)
            {
                var settings = conversionExportViewModel.ExportModel.Settings.GetApplicationSettingsBase();
                if (settings != null)
                {
                    // For a shared settings object, the first export view model supplies all of
                    // its options, including the save path. Later ones append only their options
                    // that are not save paths, and add nothing if only a save path is left.
                    if (data.TryGetValue(settings, out var list))
                    {
                        var options = conversionExportViewModel.ExportOptions
                                                               .Where(visitor => !(visitor.OptionModel is SaveFilePathOptionModel))
                                                               .ToList();

                        if (options.Count > 0)
                        {
                            list.AddRange(conversionExportViewModel.ExportModel
                                                                   .GetSettingsCompareWithDefaultsList(ConvertViewModel.GetImportOptionSettings(options)));
                        }
                    }
                    else
                    {
                        data.Add(settings, conversionExportViewModel.ExportModel.GetSettingsCompareWithDefaultsList(ConvertViewModel.GetImportOptionSettings(conversionExportViewModel.ExportOptions)));
                    }
                }
            }

            var viewModel = new CompareSettingsDialogViewModel(_events, data, false, CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

            if (_windowManager.ShowDialog(viewModel) == true)
            {
                foreach (var convertViewModel in convertViewModels)
                    convertViewModel.ResetExportSettings();

                // Puts back the checked state recorded before the reset. The IsChecked setter
                // skips values already held, so exports whose state did not change raise no
                // events.
                foreach (var conversionExportViewModel in conversionExportViewModels)
                    conversionExportViewModel.IsChecked = checkedConversionExportViewModels.Contains(conversionExportViewModel);

                NotifyOfPropertyChange(() => SettingsExportDifferFromDefaults);
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => IsCancel);
            }
        }

        /// <summary>
        /// convertSelection and convertResult are passed by ref, so every item's call sees and can
        /// update the same two values. Because &amp;= does not short-circuit, every item is
        /// converted even after an earlier one fails. The dialog closes with true only if all of
        /// them succeed.
        /// </summary>
        public void ConvertFile()
        {
            var convertFilesSuccess = true;
            var convertSelection = false;
            var convertResult = System.Windows.MessageBoxResult.None;
            foreach (var convertViewModel in ConvertViewModels)
            {
                convertFilesSuccess &= convertViewModel.ConvertFile(false, ref convertSelection, ref convertResult);
            }

            if (convertFilesSuccess)
                TryClose(true);
        }

        /// <summary>
        /// Closes the dialog with a false result.
        /// </summary>
        public void Cancel()
        {
            TryClose(false);
        }

        public BatchConvertViewModel(IWindowManager windowManager, IEventAggregator events, ConvertViewModel[] convertViewModels)
        {
            _windowManager = windowManager;
            _events = events;
            ConvertViewModels = new ObservableCollection<ConvertViewModel>(convertViewModels);
            // An empty array leaves the selection null. The selection is set before
            // AllSettingsViewModel is built.
            SelectedConvertViewModel = ConvertViewModels.FirstOrDefault();
            // ToArray fixes the set of export view models as they are at construction.
            AllSettingsViewModel = new AllConvertSettingsViewModel(this, _windowManager, _events, ConversionExportViewModels.ToArray());

            foreach (var convertViewModel in ConvertViewModels)
            {
                convertViewModel.PropertyChanged += OnConvertViewModelPropertyChanged;
                foreach (var conversionExportViewModel in convertViewModel.ExportViewModels)
                {
                    conversionExportViewModel.SettingChanged += OnConversionExportViewModelSettingChanged;
                }
            }

            RefreshSettings();
        }
    }
}
