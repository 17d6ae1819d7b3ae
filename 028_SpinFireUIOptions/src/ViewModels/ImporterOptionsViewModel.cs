/*
 * Drives an importer options panel. It builds a container of option view models for the current
 * import model and tracks whether any option differs from stored settings. It also writes option
 * values back when the user applies them. Switching ImportModel while changes are pending asks the
 * user to apply, discard or cancel, and then rebuilds the container through UpdateViewModel. For
 * an aggregate import model, each applied option and its advanced sub-options are copied into
 * every underlying importer that has an option of the same name, and the touched settings are then
 * saved. The instance subscribes to the event aggregator only while active, so language updates
 * refresh the shared tab names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using static SpinFire.Common.Utilities.SettingsExtensions;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.ViewModels;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.UI.Options.ViewModels
{
	public class ImporterOptionsViewModel : ImporterBaseViewModel, IOptionPanelViewModel, IHandle<UpdateLanguageMessage>
	{
		private readonly IEventAggregator eventAggregator;
		private readonly IWindowManager windowManager;
		public const string AdvancedTessellationOptionsResourceName = "AdvancedTessellationOptions";
		public const string AdvancedPMIOptionsResourceName = "AdvancedPMIOptions";
		public const string AdvancedOptionsResourceName = "AdvancedOptions";

		private bool _hasPendingChanges;
		private bool _isCancel;
		private bool _showInImporters;
		private bool _isAggregateSetting;

		#region Public Properties

		/// <summary>
		/// True only when every option reports a null or whitespace Error and the base group check
		/// finds no errors. Because it is computed, callers raise its change notification
		/// explicitly after anything that can alter it.
		/// </summary>
		public bool NoValidationErrors => ImporterOptions.All(a => string.IsNullOrWhiteSpace(a.Error)) && !HasErrorsByGroup();

		/// <summary>
		/// Only a real change stores the value, copies it into IsCancel and raises a notification.
		/// Setting false therefore also clears IsCancel, which the ImportModel setter reads when
		/// deciding whether to refresh.
		/// </summary>
		public bool HasPendingChanges
		{
			get { return _hasPendingChanges; }
			set
			{
				if (_hasPendingChanges != value)
				{
					_hasPendingChanges = value;
					IsCancel = value;
					NotifyOfPropertyChange(() => HasPendingChanges);
				}
			}
		}

		public bool IsCancel
		{
			get { return _isCancel; }
			set
			{
				_isCancel = value;
				NotifyOfPropertyChange(() => IsCancel);
			}
		}

		public bool ShowInImporters
		{
			get { return _showInImporters; }
			set
			{
				_showInImporters = value;
			}
		}

		public bool IsAggregateSetting
		{
			get { return _isAggregateSetting; }
			private set
			{
				_isAggregateSetting = value;
			}
		}

		/// <summary>
		/// Read through the container on each access, so it follows the container that
		/// UpdateImportOptionsModel rebuilds. It is null until the first container exists.
		/// </summary>
		public List<OptionViewModel> ImporterOptions => PropertiesContainer?.Options;

		/// <summary>
		/// Static and shared by all instances. It starts out holding resource keys, and
		/// UpdateTabList replaces them with the looked-up resource strings.
		/// </summary>
		internal static readonly List<string> ImporterResourceNames = new List<string>()
		{
			"General",
			"Filter",
			"Assemblies",
			"Drawings",
			"Performance",
		};

		/// <summary>
		/// Position in this list is the display rank returned by GetOptionOrderIndex.
		/// </summary>
		internal static readonly List<string> OptionNameOrderForDisplay = new List<string>
		{
			"DocumentTypes",
			"BRepMode",
			"TessellationLevel",
			"Solids",
			"Surfaces",
			"Wireframes",
			"PMI",
			"Attributes",
			"HiddenObjects",
			"ConstructionAndReferences",
			"CheckForMissingParts",
			"RecursiveDirectorySearch",
			"SearchDirectories",
			"Annotations",
			"ShadedViews",
			"HiddenEntities",
			"ConstructionEntities",
			"LineThickness",
			"BlackAndWhite",
			"LoadSurfacesOnDemand",
			"StaticModelEnabled",
			"PreventThumbnailCreation"
		};

		private static readonly List<string> ImporterOptionsViewModelModelTabOrder = new List<string>()
		{
			"General",
			"Filter",
			"Assemblies",
			"Drawings",
			"Performance"
		};

		/// <summary>
		/// Gets the option order index for the specific importer option.
		/// </summary>
		public static int GetOptionOrderIndex(string optionName)
		{
			// The list has 22 names, so "BRepMode" yields 1 and an unlisted name yields 23. All
			// unlisted options share that rank and sort after every listed one.
			var index = OptionNameOrderForDisplay.IndexOf(optionName);
			if (index < 0)
			{
				return OptionNameOrderForDisplay.Count + 1;
			}
			return index;
		}

		private ImportModel _importModel;
		public ImportModel ImportModel
		{
			get { return _importModel; }
			set
			{
				if (_importModel != value)
				{
					if (HasPendingChanges)
					{
						// Yes applies the pending values before switching. No refreshes the
						// options from settings when IsCancel is set, then switches. Cancel also
						// refreshes, then keeps the old model.
						var result = MessageBox.Show(Application.Current.TryFindResource("ImporterChangeConfirmation").ToString(), DisplayName,
							MessageBoxButton.YesNoCancel, MessageBoxImage.Question, null);

						if (result == MessageBoxResult.Yes)
						{
							ApplySettings();
						}
						else
						{
							if (IsCancel)
							{
								RefreshSettings();
							}

							if (result == MessageBoxResult.Cancel)
							{
								// The old value is re-announced later through the UI dispatcher
								// rather than inside this setter, so a bound selector reads the
								// unchanged model back.
								Execute.BeginOnUIThread(() =>
								{
									NotifyOfPropertyChange(() => ImportModel);
								});

								return;
							}
						}
					}

					// Stored before UpdateViewModel because the rebuilt container is created from
					// ImportModel.
					_importModel = value;

					UpdateViewModel();
				}
			}
		}

		/// <summary>
		/// List of import models that are displayed in this options dialog.
		/// </summary>
		public List<ImportModel> ImportModels => _importModels;
		/// <summary>
		/// The constructor fills this with only the single model it receives.
		/// </summary>
		private readonly List<ImportModel> _importModels;

		private PropertiesContainerViewModel _propertiesContainerViewModel;

		/// <summary>
		/// Container for display properties on importer options view, manages OptionViewModels. 
		/// </summary>
		public PropertiesContainerViewModel PropertiesContainer
		{
			get { return _propertiesContainerViewModel;}
			private set { _propertiesContainerViewModel = value; }
		}

		#endregion

		/// <summary>
		/// _importModel is assigned directly, so the setter's confirmation prompt is skipped.
		/// IsAggregateSetting is fixed here and is not recomputed when ImportModel changes later.
		/// </summary>
		public ImporterOptionsViewModel(IWindowManager windowManager, IEventAggregator eventAggregator, ImportModel importModel)
			: base(windowManager, importModel)
		{
			this.windowManager = windowManager;
			this.eventAggregator = eventAggregator;
			_importModels = new List<ImportModel> { importModel };
			_importModel = importModel;
			IsAggregateSetting = importModel is AggregateImportModel;
			UpdateViewModel();
		}

		public void CheckForPendingChanges()
		{
			// Each distinct Settings object behind the options is checked once for unlocked-option
			// changes. The result is then ORed with every option's ValueHasPendingChanges; the
			// Aggregate seed of false means an empty list gives false.
			var settingsHasPendingChanges = ImporterOptions.Select(a => a.OptionModel.ImportExportModel.Settings).Distinct().Any(a => a.IsUnlockedOptionNamesHasPendingChanges());
			var hasPendingChanges = settingsHasPendingChanges || ImporterOptions.Aggregate(false, (a, b) => a || b.ValueHasPendingChanges);
			
			HasPendingChanges = hasPendingChanges;
			NotifyOfPropertyChange(() => NoValidationErrors);
		}

		public virtual void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
		{
		}

		/// <summary>
		/// Only options implementing IAdvancedOptionViewModel open a dialog, and others are
		/// ignored. Tessellation and PMI options update their advanced lists before the dialog is
		/// built.
		/// </summary>
		public void SetAdvancedOptions(OptionViewModel optionViewModel)
		{
			var advancedOptionViewModel = optionViewModel as IAdvancedOptionViewModel;
			if (advancedOptionViewModel != null)
			{
				string dialogResourceName;
				switch (optionViewModel.OptionViewModelType)
				{
					case OptionViewModel.OptionType.TessellationAdvanced:
						dialogResourceName = AdvancedTessellationOptionsResourceName;
						((TessellationAdvancedOptionViewModel)optionViewModel).UpdateAdvancedOptions();
						break;
					case OptionViewModel.OptionType.PMIAdvanced:
						dialogResourceName = AdvancedPMIOptionsResourceName;
						((PMIAdvancedOptionViewModel)optionViewModel).UpdateAdvancedOptions();
						break;
					default:
						dialogResourceName = AdvancedOptionsResourceName;
						break;
				}

				var dialog = new AdvancedImporterOptionsDialogViewModel(eventAggregator, windowManager, ImportModel, this, advancedOptionViewModel.AdvancedOptions)
				{
					DisplayName = Application.Current.TryFindResource(dialogResourceName).ToString()
				};
				advancedOptionViewModel.AdvancedOptionPanelViewModel = dialog;

				var result = this.windowManager.ShowDialog(dialog);
				// A false or null dialog result reverts the values edited in the dialog. A true
				// result saves only for tessellation options; other advanced types keep their
				// edited values as they are.
				if (result != true)
				{
					dialog.RevertOptionValues();
				}
				else
				{
					var tessOption = optionViewModel as TessellationAdvancedOptionViewModel;
					tessOption?.SaveOptions();
				}
			}
			
		}

		public static void SaveImportOptionSettings(ImportModel importModel, List<OptionViewModel> importerOptions, bool saveSettings = true)
		{

			// With no import model, nothing is applied or saved.
			if (importModel == null)
			{
				return;
			}

			if (importModel is AggregateImportModel aggregateImportModel)
			{
				//We need to apply this settings to all importers.
				var importSettingWrappers = new HashSet<ImportExportModel>();
				foreach (var optionViewModel in importerOptions)
				{
					if (optionViewModel?.OptionModel != null)
					{
						//For aggregate setting
						if (optionViewModel.OptionModel is AggregateBoolOptionModel aggregateBoolOptionModel)
						{
							// A null aggregate value skips the option entirely: it is not applied
							// and nothing is copied to the underlying importers.
							if (aggregateBoolOptionModel.AggregateValue == null)
							{
								continue;
							}
						}

						optionViewModel.ApplyValue();

						var optionModel = optionViewModel.OptionModel;

						//Now copy over selected setting.
						if (aggregateImportModel.AllSettingsByOptionName.TryGetValue(optionModel.OptionName, out var aggregateOptionModel))
						{
							foreach (var importModelSetting in aggregateOptionModel.ImportExportModels)
							{
								if (importModelSetting is ImportExportModel exportModel)
								{
									// Advanced sub-options travel with their parent, and each is
									// matched in the target by its own option name.
									var optionModelList = new List<OptionModel> {optionModel};
									if (optionModel is IAdvancedOptionModel advancedOptionModel)
									{
										optionModelList.AddRange(advancedOptionModel.AdvancedOptionModels);
									}

									foreach (var optionModelSetting in optionModelList)
									{
										var sourceModel = exportModel.OptionsModel.GetOption(optionModelSetting.OptionName);
										// Only importers that define the option receive its value
										// and lock state. The HashSet records each such model
										// once, however many options touched it.
										if (sourceModel != null)
										{
											sourceModel.Value = optionModelSetting.Value;
											sourceModel.IsLocked = optionModelSetting.IsLocked;

											importSettingWrappers.Add(exportModel);
										}
									}
								}
							}
						}
					}
				}
				
				// With saveSettings false the values are still copied into the underlying models;
				// only the calls to Settings.Save are skipped.
				if (saveSettings)
				{
					foreach (var importModelSetting in importSettingWrappers)
					{
						//Save the individual importmodel settings.
						importModelSetting.Settings.Save();
					}
				}
			}
			else
			{
				// The non-aggregate path only applies values, and persisting them is left to the
				// caller's Settings.Save.
				foreach (var optionViewModel in importerOptions)
				{
					optionViewModel.ApplyValue();
				}
			}

		}

		public void ApplySettings()
		{
			ApplySettings(true);
		}

		/// <summary>
		/// Applies all the settings to the selected import item in the top toolbar and defaults window.
		/// </summary>
		public void ApplySettings(bool saveSettings)
		{
			SaveImportOptionSettings(ImportModel, ImporterOptions, saveSettings);

			// The no-save path stops here, so there is no pending-change recheck, no
			// notifications, no messages and no telemetry.
			if (!saveSettings)
			{
				return;
			}

			Settings?.Save();
			// Pending changes are recomputed after saving, so the flags compare against the newly
			// stored state.
			CheckForPendingChanges();
			NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

			// The refresh messages are sent only when Settings exists, but telemetry is logged
			// either way.
			if (Settings != null)
			{
				//This refresh the settings for this importer to display without closing the window.
				eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, Settings));
				eventAggregator.PublishOnUIThread(new UpdateTopItemsUIMessage());
			}

			//Send telemetry information when changes in settings are applied.
			TelemetryManager.LogModifiedSettingsTelemetry();
		}


		/// <summary>
		/// Refresh settings in all option UI controls to latest settings data.
		/// </summary>
		public void RefreshSettings()
		{
			//Refresh all wrappers
			ImporterOptions.Select(a => a.OptionModel.ImportExportModel.Settings).Distinct().Apply(a => a.RefreshIsUnlockedOptionValue());

			// Option values are re-read after each distinct Settings object has refreshed its
			// unlocked state.
			foreach (var optionViewModel in ImporterOptions)
			{
				optionViewModel.RefreshValue();
			}
		
			NotifyOfPropertyChange(() => PropertiesContainer);
		}

		/// <summary>
		/// Resets settings to application defaults.
		/// </summary>
		public void ResetToDefault()
		{
			// For an aggregate model, the reset dialog lists a comparison for each displayed
			// import model, keyed by display name. The reset runs only when the dialog returns
			// true.
			if (ImportModel is AggregateImportModel aggregateImportModel)
			{
				//Get RealSettings.
				var compareImportModelSettings = new Dictionary<string, List<CompareSettingsPropertyInfo>>();

				foreach (var importModel in ImportUtilities.GetDisplayedImportModels())
				{
					compareImportModelSettings.Add(importModel.SettingsDisplayName, importModel.GetSettingsCompareWithDefaultsList());
				}

				var settingsDialog = new CompareSettingsDialogViewModel(eventAggregator, aggregateImportModel.Prefix, compareImportModelSettings, CompareSettingsDialogViewModel.CompareSettingsMode.Reset);
				var result = WindowManager.ShowDialog(settingsDialog);
				if (result == true)
				{
					aggregateImportModel.ResetSettings();
					RefreshSettings();
					NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
					NotifyOfPropertyChange(() => NoValidationErrors);

					if (Settings != null)
					{
						//This refresh the settings for this importer to display without closing the window.
						eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, Settings));
						eventAggregator.PublishOnUIThread(new UpdateTopItemsUIMessage());
					}

					TelemetryManager.LogModifiedSettingsTelemetry();
				}
			}
			else
			{
				// For a single importer, the dialog shows one comparison list for that model
				// alone.
				var settingsDialog = new CompareSettingsDialogViewModel(eventAggregator, ImportModel.Prefix, ImportModel.SettingsDisplayName, ImportModel.GetSettingsCompareWithDefaultsList(), CompareSettingsDialogViewModel.CompareSettingsMode.Reset);
				var result = WindowManager.ShowDialog(settingsDialog);
				if (result == true)
				{
					ImportModel.ResetSettings();
					RefreshSettings();
					NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
					NotifyOfPropertyChange(() => NoValidationErrors);

					if (Settings != null)
					{
						//This refresh the settings for this importer to display without closing the window.
						eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, Settings));
						eventAggregator.PublishOnUIThread(new UpdateTopItemsUIMessage());
					}

					TelemetryManager.LogModifiedSettingsTelemetry();
				}
			}
		}

		/// <summary>
		/// Ok button clicked. Apply settings and close window.
		/// </summary>
		public void Ok()
		{
			// Same effect as SaveToDefault: apply, save, publish the refresh messages, then close.
			ApplySettings();
			TryClose();
		}

		/// <summary>
		/// Apply and save option settings and close window.
		/// </summary>
		public void SaveToDefault()
		{
			ApplySettings();
			TryClose();
		}

		/// <summary>
		/// Apply option settings without saving them and close window.
		/// </summary>
		public void Save()
		{
			// Applies the values to the models without saving or notifying, then closes.
			ApplySettings(false);
			TryClose();
		}

		/// <summary>
		/// Close options window without saving settings.
		/// </summary>
		public void CloseWindow()
		{
			// Closes with a dialog result of true without applying anything.
			TryClose(true);
		}


		public void Handle(UpdateLanguageMessage message)
		{
			UpdateTabList();
		}
		/// <summary>
		/// Clears and refills the static list shared by all instances, resolving each tab key
		/// through the application resources.
		/// </summary>
		private static void UpdateTabList()
		{
			ImporterResourceNames.Clear();

			foreach (var resourceName in ImporterOptionsViewModelModelTabOrder)
			{
				ImporterResourceNames.Add(Application.Current.TryFindResource(resourceName).ToString());
			}
		}

		/// <summary>
		/// The old option view models are disposed before the container that owns them is replaced.
		/// </summary>
		private void UpdateImportOptionsModel()
		{
			if (ImporterOptions != null)
			{
				foreach (var optionViewModel in ImporterOptions)
				{
					optionViewModel.Dispose();
				}
			}

			//Trigger an update to the UI
			PropertiesContainer = new PropertiesImporterContainerViewModel(eventAggregator, windowManager, ImportModel, this, null);
		}


		/// <summary>
		/// Update the view model when the import model changes.
		/// </summary>
		private void UpdateViewModel()
		{
			// Order matters here. The container is rebuilt first, then the derived properties are
			// announced, and HasPendingChanges is reset last, which also clears IsCancel if it was
			// set.
			NotifyOfPropertyChange(() => Description);
			UpdateImportOptionsModel();

			NotifyOfPropertyChange(()=>PropertiesContainer);
			NotifyOfPropertyChange(() => NoValidationErrors);

			NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

			HasPendingChanges = false;
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			// Subscribing only while active means UpdateLanguageMessage is handled only while the
			// panel is active.
			eventAggregator.Subscribe(this);
		}

		protected override void OnDeactivate(bool close)
		{
			// Unsubscribing before base deactivation stops language messages from reaching an
			// inactive panel.
			eventAggregator.Unsubscribe(this);

			base.OnDeactivate(close);
		}
	}
}
