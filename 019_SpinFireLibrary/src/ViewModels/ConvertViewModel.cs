/*
 * Backs a single-file conversion dialog. It builds an option view model for each import option of
 * the given ImportModel and a ConversionExportViewModel for each ExportModel. It then tracks
 * whether those settings have pending edits, differ from defaults or fail validation. Export view
 * models report check and setting changes through handlers wired in the constructor, which refresh
 * the export panel title and the derived flags the view binds to. ConvertFile asks about
 * overwriting existing targets, applies all settings and publishes RefreshSettingsMessage on the
 * event aggregator, to which the screen is subscribed only while active. The reset actions show a
 * CompareSettingsDialogViewModel and reset only when it returns true.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.Library.Attributes;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels
{
    public class ConvertViewModel : ValidatingScreen<ConvertViewModel>, IOptionPanelViewModel
    {
        private readonly IWindowManager _windowManager;
        private readonly IEventAggregator _events;
        /// <summary>
        /// Set once in the constructor from the runtime type of the ImportModel, so this
        /// initializer value is always replaced.
        /// </summary>
        private readonly bool _isImportingViaPellenix = false;
        private readonly string _filePath;
        private readonly string _fileName;
        private bool _hasPendingChanges;
        private bool _isSelected;

        #region Properties
        public string FilePath => this._filePath;
        public ImportModel ImportModel => this._importModel;
        public List<ConversionExportViewModel> ExportViewModels => this._exportViewModels;
        public List<OptionViewModel> ImportOptions => this._importOptions;
        /// <summary>
        /// False both when the constructor got a null ImportModel, so the list was never built, and
        /// when the model offered no options.
        /// </summary>
        public bool HasImportOptions => this.ImportOptions != null && this.ImportOptions.Count > 0;
        /// <summary>
        /// Treats a null ImportOptions, which happens when the constructor got a null
        /// ImportModel, as having no import errors.
        /// </summary>
        public bool NoValidationErrors => (this.ImportOptions == null || this.ImportOptions.All(i => string.IsNullOrWhiteSpace(i.Error))) &&
                                          this.ExportViewModels.All(e => e.NoValidationErrors) &&
                                         !this.HasErrorsByGroup();

        private string _exportPanelTitle;
        public string ExportPanelTitle
        {
            get { return this._exportPanelTitle; }
            private set { this._exportPanelTitle = value; }
        }
        /// <summary>
        /// Empty without a display name; otherwise, for example, display name X and file part.dat
        /// give "X - part.dat".
        /// </summary>
        public string ImportPanelTitle => this.ImportModel?.ImportDisplayName != null
            ? this.ImportModel.ImportDisplayName + " - " + this._fileName
            : string.Empty;

        public bool HasPendingChanges
        {
            get { return this._hasPendingChanges; }
            set
            {
                // The equality guard raises PropertyChanged only on a real change, so assigning
                // the same value again stays silent.
                if (this._hasPendingChanges != value)
                {
                    this._hasPendingChanges = value;
                    this.NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    this.NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        private Nullable<bool> _has3DDocuments;
        private Nullable<bool> _has2DDocuments;

        /// <summary>
        /// Pellenix imports hide the importer column, so their import settings never count as
        /// differing from defaults.
        /// </summary>
        public bool SettingsImportDifferFromDefaults => this.ImportOptions != null
                                                        && !this._isImportingViaPellenix
                                                        && this.ImportModel.CheckSettingsDifferFromDefaults(GetImportOptionSettings(this.ImportOptions), null);

        /// <summary>
        /// True as soon as any one export view model reports a difference, and false for an empty
        /// export list.
        /// </summary>
        public bool SettingsExportDifferFromDefaults
        {
            get
            {
                foreach (var exportViewModel in this.ExportViewModels)
                {
                    if (exportViewModel.SettingsDifferFromDefaults)
                        return true;
                }
                return false;
            }
        }

        public bool IsAnyChecked => this.ExportViewModels.Any(x => x.IsChecked);

        /// <summary>
        /// True when either side differs from defaults; the setting handler and the apply,
        /// pending-check and reset methods re-raise it together with the two flags it reads.
        /// </summary>
        public bool IsCancel => this.SettingsImportDifferFromDefaults || this.SettingsExportDifferFromDefaults;
        public Nullable<bool> Has3DDocuments
        {
            get
            {
                return this._has3DDocuments;
            }
            set
            {
                this._has3DDocuments = value;
            }
        }
        public Nullable<bool> Has2DDocuments
        {
            get
            {
                return this._has2DDocuments;
            }
            set
            {
                this._has2DDocuments = value;
            }
        }
        #endregion

        public event EventHandler<OptionValueChangedEventArgs> SettingChanged;
        #region Methods

        /// <summary>
        /// Flattens option view models into the name-to-value map that the import and export models
        /// compare against defaults. Enum options store the string of their key, double and bool
        /// options are converted to those types, and anything else is passed through as is. A null
        /// list gives an empty map. Dictionary.Add throws on a repeated key, so option names must
        /// be unique and the fixed lock keys can be written for only one distinct model.
        /// </summary>
        internal static Dictionary<string, object> GetImportOptionSettings(List<OptionViewModel> optionViewModels)
        {
            var importOptions = new Dictionary<string, object>();
            if (optionViewModels != null)
            {
                foreach (var optionViewModel in optionViewModels)
                {
                    if (optionViewModel is EnumOptionViewModel)
                        importOptions.Add(optionViewModel.OptionModel.OptionName, ((KeyValuePair<object, string>)optionViewModel.Value).Key.ToString());
                    else if (optionViewModel.Type == typeof(double))
                        importOptions.Add(optionViewModel.OptionModel.OptionName, Convert.ToDouble(optionViewModel.Value));
                    else if (optionViewModel.Type == typeof(bool))
                        importOptions.Add(optionViewModel.OptionModel.OptionName, bool.Parse(optionViewModel.Value.ToString()));
                    else
                        importOptions.Add(optionViewModel.OptionModel.OptionName, optionViewModel.Value);
                }

                // Distinct collapses options that share the same ImportExportModel instance, so
                // options all taken from one model add the two lock keys once.
                foreach (var importExportModel in optionViewModels.Select(option => option.OptionModel.ImportExportModel).Distinct())
                {
                    // With a null Settings the null-conditional stores null under both keys
                    // instead of skipping them.
                    importOptions.Add("UnlockedOptionNames", importExportModel.Settings?.GetUnlockedOptionNamesValue());
                    importOptions.Add("LockedOptionNames", importExportModel.Settings?.GetLockedOptionNamesValue());
                }
            }

            return importOptions;
        }
        /// <summary>
        /// Runs when an export is checked or unchecked, because the title lists the checked exports
        /// and IsAnyChecked may flip.
        /// </summary>
        void ExportViewModel_IsCheckedChanged(object sender, EventArgs eventArgs)
        {
            UpdateExportPanelTitle();
            this.NotifyOfPropertyChange(() => this.IsAnyChecked);
        }

        /// <summary>
        /// An export setting edit can change the defaults comparison, validity and IsCancel, so all
        /// three are re-raised.
        /// </summary>
        void exportViewModel_SettingChanged(object sender, OptionValueChangedEventArgs eventArgs)
        {
            this.NotifyOfPropertyChange(() => SettingsExportDifferFromDefaults);
            this.NotifyOfPropertyChange(() => NoValidationErrors);
            this.NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// The aggregator delivers messages to this screen only between activation and
        /// deactivation. The constructor leaves ExportPanelTitle null, so the title is first
        /// computed here.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            this._events.Subscribe(this);

            UpdateExportPanelTitle();
        }

        protected override void OnDeactivate(bool close)
        {
            this._events.Unsubscribe(this);

            base.OnDeactivate(close);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // When _isImportingViaPellenix is set, the ImporterColumn is collapsed to zero width;
            // a view without that named column is left as it is.
            if (this._isImportingViaPellenix)
            {
                var importerColumn = ((FrameworkElement)view).FindName("ImporterColumn") as ColumnDefinition;
                if (importerColumn != null)
                    importerColumn.Width = new GridLength(0);
            }

            if (view is Window window)
            {
                if (window.FindName("ExportButtonsPanel") is FrameworkElement panel)
                    window.MinWidth = (panel.ActualWidth + 10) * (this._isImportingViaPellenix ? 1 : 2);
            }
        }

        internal void UpdateExportPanelTitle()
        {
            string exportPanelTitle = String.Empty;
            // Joins the display names of checked exports in list order: checked A and B give "A,
            // B", and none checked gives an empty title.
            foreach (var exportViewModel in this.ExportViewModels.Where(e => e.IsChecked))
            {
                exportPanelTitle = String.IsNullOrEmpty(exportPanelTitle)
                    ? exportViewModel.ExportModelDisplayName
                    : string.Format("{0}, {1}", exportPanelTitle, exportViewModel.ExportModelDisplayName);
            }
            this.ExportPanelTitle = exportPanelTitle;
            // The private setter raises nothing, so the change is announced here.
            this.NotifyOfPropertyChange(() => this.ExportPanelTitle);
        }

        /// <summary>
        /// Scans every export option and import option for values edited but not yet applied.
        /// Options whose model is not stored are applied at once, while stored ones are left
        /// pending; either kind sets HasPendingChanges. The derived flags are re-raised afterwards.
        /// </summary>
        public void CheckForPendingChanges()
        {
            var hasPendingChanges = false;

            foreach (var exportViewModel in this.ExportViewModels)
            {
                foreach (var setting in exportViewModel.ExportOptions)
                {
                    if (setting.ValueHasPendingChanges)
                    {
                        if (!setting.OptionModel.IsStored)
                            setting.ApplyValue();
                        hasPendingChanges = true;
                    }
                }
            }

            foreach (var setting in this.ImportOptions)
            {
                if (setting.ValueHasPendingChanges)
                {
                    if (!setting.OptionModel.IsStored)
                        setting.ApplyValue();
                    hasPendingChanges = true;
                }
            }

            this.NotifyOfPropertyChange(() => this.SettingsExportDifferFromDefaults);
            this.NotifyOfPropertyChange(() => this.SettingsImportDifferFromDefaults);
            this.HasPendingChanges = hasPendingChanges;
            this.NotifyOfPropertyChange(() => NoValidationErrors);
            this.NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Option view models get this screen in the constructor and can report edits here; this
        /// passes them on as SettingChanged with the option's model and both values.
        /// </summary>
        public void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
            this.SettingChanged?.Invoke(this, new OptionValueChangedEventArgs(optionViewModel.OptionModel, newValue, oldValue));
        }

        /// <summary>
        /// Applies export settings first, then the import options (none when the ImportModel was
        /// null). It then re-raises the defaults flags and publishes one RefreshSettingsMessage for
        /// each settings object that exposes an ApplicationSettingsBase, import first.
        /// </summary>
        public void ApplySettings()
        {
            foreach (var exportViewModel in this.ExportViewModels)
                exportViewModel.ApplySettings();
            foreach (var importOption in this._importOptions ?? Enumerable.Empty<OptionViewModel>())
                importOption.ApplyValue();

            this.NotifyOfPropertyChange(() => this.SettingsExportDifferFromDefaults);
            this.NotifyOfPropertyChange(() => this.SettingsImportDifferFromDefaults);
            this.NotifyOfPropertyChange(() => IsCancel);

            if (this.ImportModel?.Settings?.GetApplicationSettingsBase() != null)
                this._events.PublishOnUIThread(new RefreshSettingsMessage(this, this.ImportModel.Settings.GetApplicationSettingsBase()));

            foreach (var exportViewModel in this.ExportViewModels)
            {
                if (exportViewModel.ExportModel.Settings.GetApplicationSettingsBase() != null)
                    this._events.PublishOnUIThread(new RefreshSettingsMessage(this, exportViewModel.ExportModel.Settings.GetApplicationSettingsBase()));
            }
        }

        public void ConvertFile()
        {
            this.ConvertFile(true);
        }

        /// <summary>
        /// Starts a fresh prompt state: doThisForAll is false, so the first existing target always
        /// shows the overwrite dialog.
        /// </summary>
        public bool ConvertFile(bool closeWindow)
        {
	        bool doThisForAll = false;
	        MessageBoxResult result = MessageBoxResult.None;
			return this.ConvertFile(closeWindow, ref doThisForAll, ref result);
        }

		/// <summary>
		/// doThisForAll and result are passed by ref so a batch caller can carry the user's "do
		/// this for all" answer from one file to the next.
		/// </summary>
		public bool ConvertFile(bool closeWindow, ref bool doThisForAll, ref MessageBoxResult result)
	    {
		    var canceledExportViewModels = new List<ConversionExportViewModel>();
		    var convertExportViewModels = new List<ConversionExportViewModel>();
		    // Only checked exports take part, and each goes to the convert list or the declined
		    // list depending on whether its target exists and on the overwrite answer.
		    foreach (var exportViewModel in this.ExportViewModels.Where(e => e.IsChecked))
		    {
				//check if file already exists
			    if (ZlpIOHelper.FileExists(exportViewModel.SaveFilePath))
			    {
					//ask user for overwrite
			        if (!doThisForAll)
			        {
				        // With doThisForAll set the dialog is skipped and the previous answer in
				        // result, possibly given for an earlier file, is reused.
				        result = SpinFire.Controls.MessageBox.MessageBox.Show(string.Format(Application.Current.TryFindResource("FileExistsMessage").ToString(),
					        exportViewModel.SaveFilePath, Environment.NewLine), Application.Current.TryFindResource("FileExistsDialog").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, out doThisForAll, null);
			        }

			        // Any result other than No counts as permission to overwrite.
			        if (result == MessageBoxResult.No)
			        {
				        exportViewModel.OverwriteExistingFile = false;
						canceledExportViewModels.Add(exportViewModel);
					}
			        else
			        {
				        exportViewModel.OverwriteExistingFile = true;
						convertExportViewModels.Add(exportViewModel);
			        }
		        }
			    else
			    {
				    convertExportViewModels.Add(exportViewModel);
			    }
			}

		    // When every checked export was declined, or none was checked, nothing is applied or
		    // closed, the declined exports stay checked and false is returned. Otherwise the
		    // declined ones are unchecked. For example, if A exists and is declined while B is
		    // new, A is unchecked, B converts and true is returned.
		    if (convertExportViewModels.Count > 0)
		    {
			    foreach (var remove in canceledExportViewModels)
			    {
					// remove already existing export models from conversion
				    remove.IsChecked = false;
			    }

			    this.ApplySettings();
			    // TryClose(true) ends the dialog with a true result; with closeWindow false the
			    // window stays open after applying.
			    if (closeWindow)
				    this.TryClose(true);
				return true;
		    }

		    return false;
	    }

        /// <summary>
        /// Resets the model's stored import settings, reloads the option values from them,
        /// re-raises the flags and publishes a refresh for the import settings object.
        /// </summary>
        public void ResetImportSettings()
        {
	        this.ImportModel.ResetSettings(null);

            this.RefreshImportSettings();

            this.NotifyOfPropertyChange(() => this.SettingsImportDifferFromDefaults);
            this.NotifyOfPropertyChange(() => this.NoValidationErrors);
            this.NotifyOfPropertyChange(() => IsCancel);

            if(this.ImportModel.Settings != null) 
                this._events.PublishOnUIThread(new RefreshSettingsMessage(this, this.ImportModel.Settings.GetApplicationSettingsBase()));
        }

        public void ResetExportSettings()
        {
            // Each export view model resets itself before its options reload from the reset
            // settings.
            foreach (var exportViewModel in this.ExportViewModels)
                exportViewModel.ResetToDefault();

            this.RefreshExportSettings();

            this.NotifyOfPropertyChange(() => this.ExportPanelTitle);
            this.NotifyOfPropertyChange(() => this.SettingsExportDifferFromDefaults);
            this.NotifyOfPropertyChange(() => this.NoValidationErrors);
            this.NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Reloads the import and export options from their stored settings.
        /// </summary>
        public void RefreshSettings()
        {
            if (this.HasImportOptions)
                this.RefreshImportSettings();
            this.RefreshExportSettings();
        }

        public void RefreshImportSettings()
        {
            foreach (var importOption in this.ImportOptions)
                importOption.RefreshValue();
        }

        public void RefreshExportSettings()
        {
            foreach (var exportViewModel in this.ExportViewModels)
                exportViewModel.RefreshSettings();
        }

        /// <summary>
        /// For each export whose settings expose an ApplicationSettingsBase, this gathers how its
        /// current option values compare with the defaults and shows the list in a reset dialog.
        /// Exports without such a settings object are missing from the list but are still reset if
        /// the user confirms. Dictionary.Add requires a distinct settings object per export.
        /// </summary>
        public void ResetExportToDefault()
        {
            // check that exportsettings are different from defaults
            var applicationSettings = new Dictionary<ApplicationSettingsBase, List<SettingsExtensions.CompareSettingsPropertyInfo>>();

            foreach (var exportViewModel in this.ExportViewModels)
            {
                var applicationSettingsBase = exportViewModel.ExportModel.Settings.GetApplicationSettingsBase();
                if (applicationSettingsBase != null)
                    applicationSettings.Add(applicationSettingsBase, exportViewModel.ExportModel.GetSettingsCompareWithDefaultsList(GetImportOptionSettings(exportViewModel.ExportOptions), null, false));
            }


            var dialog = new CompareSettingsDialogViewModel(this._events, applicationSettings, false, CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

            var dialogResult = this._windowManager.ShowDialog(dialog);
            // ShowDialog returns bool?, and only an explicit true resets; false and null leave the
            // settings untouched.
            if (dialogResult == true)
            {
                this.ResetExportSettings();
            }
        }

        /// <summary>
        /// Same confirm-then-reset flow for the import side, using the model's Prefix and
        /// SettingsDisplayName and comparing the current import option values with the defaults.
        /// </summary>
        public void ResetImportToDefault()
        {
	        var dialog = new CompareSettingsDialogViewModel(this._events, this.ImportModel.Prefix, this.ImportModel.SettingsDisplayName,
		        this.ImportModel.GetSettingsCompareWithDefaultsList(GetImportOptionSettings(this.ImportOptions),
			        null, false), CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

	        var dialogResult = this._windowManager.ShowDialog(dialog, null, null);
	        if (dialogResult == true)
	        {
		        this.ResetImportSettings();
	        }
        }

        public void Cancel()
        {
            // TryClose(false) ends the dialog with a false result and applies nothing.
            this.TryClose(false);
        }
        #endregion

        #region CTOR and Variables
        /// <summary>
        /// Built once in the constructor; _importOptions stays null when no ImportModel was given.
        /// </summary>
        private readonly ImportModel _importModel;
        private readonly List<ConversionExportViewModel> _exportViewModels;
        private readonly List<OptionViewModel> _importOptions;

        public ConvertViewModel(
            IWindowManager windowManager,
            IEventAggregator events,
            string filePath, 
            ImportModel importModel,
            List<ExportModel> exportModels)
        {
            this._windowManager = windowManager;
            this._events = events;

            // The Pellenix flag is fixed here and drives the layout in OnViewLoaded and the
            // defaults check.
            this._isImportingViaPellenix = importModel is PellenixImportModel;
            this._filePath = filePath;
            this._fileName = ZlpPathHelper.GetFileNameFromFilePath(this.FilePath);

            this._importModel = importModel;
            if(importModel != null)
                this._importOptions = this.ImportModel.GetOptions().Select(option => OptionViewModel.CreateOptionViewModel(option, this._events, this, this._windowManager)).ToList();

            this._exportViewModels = new List<ConversionExportViewModel>();
            foreach (var exportModel in exportModels)
            {
                var exportViewModel = new ConversionExportViewModel(this._windowManager, events, exportModel);

                // Exports enabled for conversion start expanded.
                exportViewModel.IsExpanded = exportModel.IsConversionEnabled;
                // These handlers keep the title, IsAnyChecked and the derived flags current for as
                // long as the export view model lives.
                exportViewModel.IsCheckedChanged += ExportViewModel_IsCheckedChanged;
                exportViewModel.SettingChanged += this.exportViewModel_SettingChanged;

                this.ExportViewModels.Add(exportViewModel);
            }
        }
        #endregion
    }
}
