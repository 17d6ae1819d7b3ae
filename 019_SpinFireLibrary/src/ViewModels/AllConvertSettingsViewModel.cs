/*
 * Builds a batch-convert settings panel with one folder option for each export format, where a
 * format is the runtime type of a conversion export's model. When applied, each pending folder is
 * written into every save-file-path option of that format's exports, and each file keeps its own
 * name. Visibility changes on a folder option and edits in its fields come back here through
 * CheckForPendingChanges, which updates the pending, error and reset state. While apply or reset
 * is running, a flag turns off these per-option callbacks, and a single notification is raised
 * when the work is done.
 */
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.EventArguments;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZetaLongPaths;
using Application = System.Windows.Application;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Library.ViewModels
{
    public class AllConvertSettingsViewModel : ValidatingScreen<AllConvertSettingsViewModel>, IOptionPanelViewModel
    {
        /// <summary>
        /// Each key is an export model's runtime type, and its value holds every export view model
        /// of that type in input order. ApplyAllSettings and SettingsExportDifferFromApplied both
        /// use it to find all exports that a folder option controls.
        /// </summary>
        private readonly Dictionary<Type, ConversionExportViewModel[]> _exportOptionViewModels;
        private bool _hasPendingChanges;
        /// <summary>
        /// This flag is true only inside the try blocks of ApplyAllSettings and ResetAllSettings.
        /// While it is set, the SettingChanged handler and CheckForPendingChanges return early, so
        /// the many writes made during those loops do not raise a notification each.
        /// </summary>
        private bool _isApplyingOrResettingSettings;
        private readonly string _importPanelTitle;
        /// <summary>
        /// There is one folder option per dictionary group, built in the same order as the
        /// dictionary's values.
        /// </summary>
        private readonly BatchConvertFolderPathOptionViewModel[] _exportOptions;
        private readonly BatchConvertViewModel _batchConvertViewModel;

        public static bool IsSelected => false;

        public bool AreAllSettingsEnabled => ExportOptions.Length > 0;

        public string ImportPanelTitle => _importPanelTitle;

        public BatchConvertFolderPathOptionViewModel[] ExportOptions => _exportOptions;

        public BatchConvertViewModel BatchConvertViewModel => _batchConvertViewModel;

        /// <summary>
        /// This is true only when no folder option reports an error and the base class's
        /// HasErrorsByGroup finds none either.
        /// </summary>
        public bool NoValidationErrors => ExportOptions.All(a => !a.HasError) && !HasErrorsByGroup();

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

        /// <summary>
        /// This uses the same two conditions that ResetAllSettings uses to choose which options to
        /// refresh.
        /// </summary>
        public bool CanBeReset => HasPendingChanges || !NoValidationErrors;

        public bool SettingsExportDifferFromApplied
        {
            get
            {
                // Only folder options with a pending value are checked. The property returns true
                // at the first save path that is blank or whose folder is not the pending folder.
                // For example, with a pending folder out and an option value in/a.step, the
                // combined path is out/a.step, which differs, so the result is true.
                foreach (BatchConvertFolderPathOptionViewModel options in ExportOptions.Where(a => a.ValueHasPendingChanges))
                {
                    string folderPath = (string)options.Value;
                    Type exportType = options.ConversionExportViewModel.ExportModel.GetType();

                    foreach (ConversionExportViewModel exportViewModel in _exportOptionViewModels[exportType])
                    {
                        foreach (SaveFilePathOptionViewModel option in exportViewModel.ExportOptions.Where(a => a is SaveFilePathOptionViewModel).Cast<SaveFilePathOptionViewModel>())
                        {
                            string optionValue = option.Value as string;

                            if (string.IsNullOrWhiteSpace(optionValue))
                            {
                                return true;
                            }

                            string fileName = ZlpPathHelper.GetFileNameFromFilePath(optionValue);

                            // The comparison is ordinal string equality, so paths that differ only
                            // in case or separator style count as different.
                            if ((option.Value as string) != ZlpPathHelper.Combine(folderPath, fileName))
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public AllConvertSettingsViewModel(BatchConvertViewModel batchConvertViewModel, IWindowManager windowManager, IEventAggregator events, ConversionExportViewModel[] conversionExportViewModels)
        {
            _batchConvertViewModel = batchConvertViewModel;
            _importPanelTitle = Application.Current.TryFindResource("AllSettings").ToString();

            // Grouping by the runtime type of the export model yields one key per export format.
            // The first view model of each group is used to build the folder option, whose
            // visibility follows the whole group.
            _exportOptionViewModels = conversionExportViewModels.GroupBy(a => a.ExportModel.GetType()).ToDictionary(a => a.Key, a => a.ToArray());
            // Each folder option is bound to the first group member's export model through the
            // SaveDirectory property. It also receives the whole group, so its visibility can
            // follow every export of that format, and it receives this panel as its owner.
            _exportOptions = _exportOptionViewModels.Values.Select(a => new BatchConvertFolderPathOptionViewModel(new FolderPathOptionModel(a[0].ExportModel, "SaveDirectory", false), a, events, windowManager, this)).ToArray();

            foreach (ConversionExportViewModel model in conversionExportViewModels)
            {
                model.IsCheckedChanged += Model_CheckedChanged;
                model.SettingChanged += ExportOptionViewModel_SettingChanged;
            }

            // Unlocking is turned off, and an empty string is applied as each folder option's
            // starting value before any user input.
            foreach (BatchConvertFolderPathOptionViewModel model in ExportOptions)
            {
                model.OptionModel.CanBeUnlocked = false;
                model.OptionModel.NewValue = string.Empty;
                model.ApplyValue();
            }
        }

        private void Model_CheckedChanged(object sender, EventArgs eventArgs)
        {
            ConversionExportViewModel model = (ConversionExportViewModel)sender;

            Type exportType = model.ExportModel.GetType();
            // Dictionary keys are unique types, so at most one folder option matches. The
            // null-conditional call covers a type that has no option.
            BatchConvertFolderPathOptionViewModel viewModel = ExportOptions.FirstOrDefault(a => a.ConversionExportViewModel.ExportModel.GetType() == exportType);

            viewModel?.SetIsVisible();
        }

        private void ExportOptionViewModel_SettingChanged(object sender, OptionValueChangedEventArgs eventArgs)
        {
            // Only changes to save-file-path options affect the differ state, and these are
            // ignored while apply or reset is writing them.
            if (_isApplyingOrResettingSettings || !(eventArgs.OptionModel is SaveFilePathOptionModel))
            {
                return;
            }

            NotifyOfPropertyChange(() => SettingsExportDifferFromApplied);
        }

        public void CheckForPendingChanges()
        {
            if (_isApplyingOrResettingSettings)
            {
                return;
            }

            // The setter raises a notification only when the value actually changes. The three
            // derived properties below are refreshed every time.
            HasPendingChanges = ExportOptions.Any(a => a.ValueHasPendingChanges);

            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => CanBeReset);
            NotifyOfPropertyChange(() => SettingsExportDifferFromApplied);
        }

        public void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
            
        }

        public void ApplyAllSettings()
        {
            try
            {
                _isApplyingOrResettingSettings = true;

                foreach (BatchConvertFolderPathOptionViewModel optionViewModel in ExportOptions.Where(a => a.ValueHasPendingChanges))
                {
                    string folderPath = (string)optionViewModel.Value;
                    Type exportType = optionViewModel.ConversionExportViewModel.ExportModel.GetType();

                    foreach (ConversionExportViewModel exportViewModel in _exportOptionViewModels[exportType])
                    {
                        foreach (SaveFilePathOptionViewModel option in exportViewModel.ExportOptions.Where(a => a is SaveFilePathOptionViewModel).Cast<SaveFilePathOptionViewModel>())
                        {
                            string optionValue = option.Value as string;

                            // If an option is empty, the export view model's SaveFilePath supplies
                            // the file name. If that is blank as well, the option is left
                            // unchanged.
                            if (string.IsNullOrWhiteSpace(optionValue))
                            {
                                optionValue = exportViewModel.SaveFilePath;
                            }

                            if (!string.IsNullOrWhiteSpace(optionValue))
                            {
                                string fileName = ZlpPathHelper.GetFileNameFromFilePath(optionValue);
                                // For example, a folder out and a value in/part.stp give
                                // out/part.stp.
                                option.Value = ZlpPathHelper.Combine(folderPath, fileName);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The flag is cleared in the finally block so that a throwing setter cannot leave
                // notifications suppressed. One notification then covers all the writes.
                _isApplyingOrResettingSettings = false;
                NotifyOfPropertyChange(() => SettingsExportDifferFromApplied);
            }
        }

        public void ResetAllSettings()
        {
            //Ask user for confirmation if all settings should be reset
            if (MessageBox.Show(Application.Current.TryFindResource("ConfirmReset").ToString(), Application.Current.TryFindResource("Reset").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                // Any answer other than Yes leaves every option untouched.
                return;
            }

            try
            {
                _isApplyingOrResettingSettings = true;

                // RefreshValue is called only on folder options that have a pending value or an
                // error.
                foreach (BatchConvertFolderPathOptionViewModel optionViewModel in ExportOptions.Where(a => a.ValueHasPendingChanges || a.HasError))
                {
                    optionViewModel.RefreshValue();
                }
            }
            finally
            {
                // The flag must be cleared before CheckForPendingChanges, because that method
                // returns early while the flag is set.
                _isApplyingOrResettingSettings = false;
                CheckForPendingChanges();
            }
        }
    }
}
