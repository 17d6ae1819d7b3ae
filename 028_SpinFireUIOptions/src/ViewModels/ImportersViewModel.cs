/*
 * Backs the importer options panel. It keeps one view model per importer and merges same-named
 * options from those importers into three shared groups (general, performance and filter), which
 * are shown as top items. It also drives a performance-preset slider that rewrites a fixed set of
 * options on every stored importer. Preset changes flow from the slider handlers into
 * RunApplyPresetAsync, wait while the user is still dragging or pressing keys, and are applied
 * under a semaphore that also serializes single-option commits from OptionValueChanged. Disk saves
 * and resets run under a named mutex with a timeout, and the _isInternalUpdate and
 * _isUpdatingPresetIndex flags mark programmatic changes so they are not treated as user edits.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Core;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.Messages;
using SpinFire.UI.Options.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using SpinFireProImportModel = SpinFire.Graphics.Models.Import.SpinFireProImportModel;

namespace SpinFire.UI.Options.ViewModels
{
	public partial class ImportersViewModel : PropertyChangedBase, IOptionPanelViewModel, IHandle<RefreshSettingsMessage>, IHandle, IHandle<PerformanceModeChangedMessage>, IHandle<ExtensionAssociationMessage>, IHandle<LicenseStatusChangedMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateTopItemsUIMessage>, IDisposable
	{
		/// <summary>
		/// Name of the mutex opened in the constructor through CreateOrOpenMutex; preset saves and
		/// ResetToDefaults both acquire it before writing settings.
		/// </summary>
		private const string _settingsMutexName = "SpinFireSettingsSaveMutex";

		/// <summary>
		/// Option names gathered from every importer into the general top-item group;
		/// SetupOptionViewGroups also orders that group's views by position in this set's
		/// enumeration.
		/// </summary>
		private static readonly HashSet<string> _generalPanelOptionNames = new HashSet<string>
		{
			"DocumentTypes",
			"BRepMode",
			"TessellationLevel"
		};

		/// <summary>
		/// Option names gathered into the performance top-item group, used for membership and
		/// ordering in the same way as the general set.
		/// </summary>
		private static readonly HashSet<string> _performancePanelOptionNames = new HashSet<string>
		{
			"LoadSurfacesOnDemand",
			"StaticModelEnabled",
			"PreventThumbnailCreation"
		};

		/// <summary>
		/// Option names gathered into the filter top-item group; the three sets share no names, so
		/// each option lands in at most one group.
		/// </summary>
		private static readonly HashSet<string> _filterPanelOptionNames = new HashSet<string>
		{
			"Solids",
			"Surfaces",
			"Wireframes",
			"PMI",
			"Attributes",
			"HiddenObjects",
			"ConstructionAndReferences"
		};

		/// <summary>
		/// How long a save or reset waits for _saveMutex; if the wait fails, that operation is
		/// skipped rather than run unguarded.
		/// </summary>
		private static readonly int _mutexTimeoutMs = 9000;

		/// <summary>
		/// When true, ApplyPresetToImportersAsync still updates options and views in memory but
		/// starts no background save.
		/// </summary>
		public bool SuppressSave { get; set; }

		public BindableCollection<ImporterViewModel> Items { get; private set; }

		public List<OptionViewModel> GeneralTopItemViews { get; private set; }
		public List<OptionViewModel> PerformanceTopItemViews { get; private set; }
		public List<OptionViewModel> FilterTopItemViews { get; private set; }

		/// <summary>
		/// True as soon as any single importer reports settings that differ from its defaults;
		/// NotifyOfPropertyChanges raises the change for this property.
		/// </summary>
		public bool SettingsDifferFromDefaults
		{
			get { return Items.Any(item => item.SettingsDifferFromDefaults); }
		}

		/// <summary>
		/// Three-state "associate all" check box computed over licensed importers only. For
		/// example, with 3 licensed importers of which 2 associate, the result is null; with 0
		/// associating it is false; with all 3 it is true. With no licensed importers,
		/// associateCount stays 0, so the result is false.
		/// </summary>
		public bool? AssociateAll
		{
			get
			{
				int licensedCount = 0;
				int associateCount = 0;

				foreach (ImporterViewModel item in Items)
				{
					if (item.IsLicensed)
					{
						licensedCount++;

						if (item.Associate)
						{
							associateCount++;
						}
					}
				}

				if (associateCount == 0)
				{
					return false;
				}
				else if ((licensedCount > 0) && (associateCount < licensedCount))
				{
					return null;
				}
				else
				{
					return true;
				}
			}

			set
			{
				// Setting null, which is the indeterminate state, changes nothing. The aggregator
				// subscription is dropped while each item's Associate is assigned, so messages
				// published during the loop are not handled here, and it is restored afterwards.
				if (value.HasValue)
				{
					_Events.Unsubscribe(this);

					foreach (ImporterViewModel item in Items)
					{
						item.Associate = value.Value;
					}

					_Events.Subscribe(this);
				}
			}
		}

		/// <summary>
		/// Each access builds a new filtered list, leaving out importers whose Settings is null;
		/// loops that use it several times re-evaluate it each time.
		/// </summary>
		public List<ImporterViewModel> StoredImporterViewModels
		{
			get { return Items.ToList().FindAll(importer => importer.Settings != null); }
		}

		private bool _isUserInteracting = false;
		/// <summary>
		/// Set by the slider input handlers. The setter does nothing when the value is unchanged,
		/// and on each change to false it calls OnUserReleased to apply any preset index deferred
		/// during the interaction.
		/// </summary>
		public bool IsUserInteracting
		{
			get { return _isUserInteracting; }
			private set
			{
				if (_isUserInteracting == value)
				{
					return;
				}

				_isUserInteracting = value;

				NotifyOfPropertyChange(() => IsUserInteracting);

				if (!value)
				{
					OnUserReleased();
				}
			}
		}

		private readonly IWindowManager _windowManager;
		private readonly IEventAggregator _Events;

		/// <summary>
		/// Guards _pendingIndex between ApplyExternalUpdate and OnUserReleased.
		/// </summary>
		private readonly object _changeLock = new object();
		/// <summary>
		/// Single-slot gate shared by ApplyPresetAsync and CommitChangeAsync, so a preset apply and
		/// an option commit never run at the same time.
		/// </summary>
		private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
		private readonly Mutex _saveMutex;

		/// <summary>
		/// ~0 is -1 and marks "no pending preset index"; OnUserReleased tests it with &lt; 0 and
		/// resets it to ~0 after taking a value.
		/// </summary>
		private int _pendingIndex = ~0;
		/// <summary>
		/// While true, OptionValueChanged ignores changes, and OnPerformancePresetSliderChanged
		/// ignores slider moves, so refreshes made by code don't come back as user edits.
		/// </summary>
		private bool _isInternalUpdate = false;
		/// <summary>
		/// Model and option values captured by SetPerformanceOnLoadFile, so that RestoreOptions can
		/// write the previous values back.
		/// </summary>
		private ImportModel _restoreModel;
		private List<object> _restoreOptions;
		/// <summary>
		/// Merged models behind the three top-item groups, rebuilt by SetupOptionViewGroups;
		/// OptionValueChanged searches them to find which group owns an edited option.
		/// </summary>
		private AggregateImportModel _generalImporterSettings = null;
		private AggregateImportModel _performanceImporterSettings = null;
		private AggregateImportModel _filterImporterSettings = null;

		/// <summary>
		/// Token source of the latest preset apply; slider input handlers cancel it so that a stale
		/// apply stops once the user starts a new interaction.
		/// </summary>
		private CancellationTokenSource _applyPresetCts;
		/// <summary>
		/// Set around programmatic SelectedIndex writes so that the resulting slider event is
		/// ignored.
		/// </summary>
		private bool _isUpdatingPresetIndex = false;
		/// <summary>
		/// Set between thumb drag start and completion, so that mouse-up and lost-capture events
		/// during a drag don't end the interaction early.
		/// </summary>
		private bool _isDraggingSlider = false;

		private bool _disposed = false;

		private readonly ImporterPerformancePresetOptionViewModel _performancePresetOptionViewModel;
		public ImporterPerformancePresetOptionViewModel PerformancePreset => _performancePresetOptionViewModel;

		/// <summary>
		/// Returns whether the option's value changed. With overrideNotifyOnChange, the comparison
		/// is against Value, and Value, NewValue and ConvertedValue are all overwritten. Otherwise
		/// only NewValue is compared and written. Enum options go to UpdateEnumOptionModel.
		/// </summary>
		private static bool UpdateOptionModel(OptionModel option, object value, bool overrideNotifyOnChange = false)
		{
			if (option is BaseEnumOptionModel enumOption)
			{
				return UpdateEnumOptionModel(enumOption, value, overrideNotifyOnChange);
			}

			bool settingsChanged;

			if (overrideNotifyOnChange)
			{
				settingsChanged = !Object.Equals(option.Value, value);
				option.Value = value;
				option.NewValue = value;
				option.ConvertedValue = value;
			}
			else
			{
				settingsChanged = !option.NewValue.Equals(value);
				option.NewValue = value;
			}

			return settingsChanged;
		}

		private static bool UpdateEnumOptionModel(BaseEnumOptionModel option, object value, bool notifyOnChange)
		{
			// Finds the enum entry whose key has the same ToString text as value, so a boxed enum
			// and its name string both match.
			var kvp = option.EnumItemByObject.FirstOrDefault(pair => pair.Key.ToString().Equals(value.ToString()));

			// An empty FirstOrDefault result equals the default pair; no entry matches, so nothing
			// is written and "unchanged" is reported.
			if (kvp.Equals(default(KeyValuePair<object, string>)))
			{
				return false; // No valid kvp entry exists
			}

			bool settingsChanged;

			// In the override mode only ConvertedValue receives the matched pair; otherwise only
			// NewValue does.
			if (notifyOnChange)
			{
				settingsChanged = !option.ConvertedValue.Equals(kvp);
				option.ConvertedValue = kvp;
			}
			else
			{
				settingsChanged = !option.NewValue.Equals(kvp);
				option.NewValue = kvp;
			}

			return settingsChanged;
		}

		/// <summary>
		/// Rewrites a list of options toward a preset and reports whether any option changed.
		/// values must be parallel to ImportModel.PerformanceModeOptionNames: an option named
		/// PerformanceModeOptionNames[i] gets values[i]. Every other option is written back to its
		/// InitialValue.
		/// </summary>
		internal static bool UpdateOptionModels(List<object> values, ref List<OptionModel> optionModels, bool overrideNotifyOnChange = false)
		{
			bool settingsChanged = false;

			foreach (OptionModel optionModel in optionModels)
			{
				if (ImportModel.PerformanceModeOptionNames.Contains(optionModel.OptionName))
				{
					// Find the index in the PerformancePresets_Keys
					for (int index = 0; index < ImportModel.PerformanceModeOptionNames.Count; ++index)
					{
						string valueKey = ImportModel.PerformanceModeOptionNames[index];
						// values is indexed before the names are compared, so values needs at
						// least as many entries as PerformanceModeOptionNames has up to the
						// matching name.
						object value = values[index];

						// Found the index match to the ValueKey
						if (optionModel.OptionName.Equals(valueKey))
						{
							// |= keeps the flag set once any option has changed, while every later
							// option is still updated.
							settingsChanged |= UpdateOptionModel(optionModel, value, overrideNotifyOnChange);
							break;
						}
					}
				}
				else
				{
					// Not an option to update
					settingsChanged |= UpdateOptionModel(optionModel, optionModel.InitialValue, overrideNotifyOnChange);
				}
			}

			return settingsChanged;
		}

		protected virtual void Dispose(bool disposing)
		{
			// A repeated Dispose call returns here, so the aggregator, token source, semaphore and
			// mutex are released only once.
			if (_disposed) return;

			if (disposing)
			{
				_Events?.Unsubscribe(this);
				_applyPresetCts?.Cancel();
				_applyPresetCts?.Dispose();
				_semaphore?.Dispose();
				_saveMutex?.Dispose();
			}

			_disposed = true;
		}

		/// <summary>
		/// Applies a preset to a single import model, for example before a file is loaded, after
		/// taking a snapshot of its current performance-option values for RestoreOptions. Settings
		/// are saved, and a RefreshSettingsMessage is published, only when a value actually changed
		/// and saveSettings is true.
		/// </summary>
		public void SetPerformanceOnLoadFile(ImportModel importModel, ImporterPerformancePresetOptionModel.PerformanceMode mode, bool saveSettings = true)
		{
			bool settingsChanged = false;

			List<object> values;
			ImportModel.PerformanceModeImportSettingValues.TryGetValue(mode, out values);

			List<OptionModel> optionModels = importModel.GetOptions();

			// Save current setting values to state
			_restoreOptions = new List<object>(new string[ImportModel.PerformanceModeOptionNames.Count]);
			_restoreModel = importModel;

			for (int index = 0; index < ImportModel.PerformanceModeOptionNames.Count; ++index)
			{
				string optionName = ImportModel.PerformanceModeOptionNames[index];

				object value = optionModels.Find(model => model.OptionName == optionName)?.Value;

				if (value != null)
				{
					_restoreOptions[index] = value;
				}
			}

			// The override mode writes Value as well as NewValue, so the preset takes effect
			// immediately instead of waiting as a pending edit.
			if (UpdateOptionModels(values, ref optionModels, overrideNotifyOnChange: true) && saveSettings)
			{
				settingsChanged = true;
				importModel.Settings.Save();
			}

			if (settingsChanged)
			{
				_Events.PublishOnUIThread(new RefreshSettingsMessage(this, null));
			}
		}

		/// <summary>
		/// Opens the advanced dialog for an advanced option view model; other option types are
		/// ignored. The dialog title comes from a resource key chosen by option type. Cancelling
		/// reverts the dialog's values; confirming commits through OptionValueChanged like an
		/// ordinary edit.
		/// </summary>
		public void SetAdvancedOptions(OptionViewModel optionViewModel)
		{
			if (optionViewModel is IAdvancedOptionViewModel advancedOptionViewModel)
			{
				string displayNameId;

				switch (optionViewModel.OptionViewModelType)
				{
					case OptionViewModel.OptionType.TessellationAdvanced:
						{
							displayNameId = "AdvancedTessellationOptions";

							(optionViewModel as TessellationAdvancedOptionViewModel)?.UpdateAdvancedOptions();

							break;
						}

					case OptionViewModel.OptionType.PMIAdvanced:
						{
							displayNameId = "AdvancedPMIOptions";

							break;
						}

					default:
						{
							displayNameId = "AdvancedOptions";

							break;
						}
				}

				// The dialog gets an empty aggregate model; the values it edits come from
				// advancedOptionViewModel.AdvancedOptions.
				AggregateImportModel importModel = new AggregateImportModel(new Dictionary<string, AggregateOptionModel>(), new List<ISettingsWrapper>().ToArray());

				AdvancedImporterOptionsDialogViewModel advanced = new AdvancedImporterOptionsDialogViewModel(_Events, _windowManager, importModel, this, advancedOptionViewModel.AdvancedOptions)
				{
					DisplayName = Application.Current.TryFindResource(displayNameId).ToString()
				};

				advancedOptionViewModel.AdvancedOptionPanelViewModel = advanced;

				// A closed or cancelled dialog returns false or null, and GetValueOrDefault treats
				// both as a cancel.
				bool? showDialog = _windowManager.ShowDialog(advanced);

				if (!showDialog.GetValueOrDefault())
				{
					advanced.RevertOptionValues();
				}
				else
				{
					if (optionViewModel is TessellationAdvancedOptionViewModel tessellationAdvancedOptionViewModel)
					{
						// Tessellation options are saved before the commit, so that
						// CommitChangeAsync sees the saved advanced values.
						tessellationAdvancedOptionViewModel.SaveOptions();
					}
					OptionValueChanged(optionViewModel, optionViewModel.Value, null);
				}
			}
		}

		/// <summary>
		/// Opens the options dialog for a model that need not be in Items, using a new
		/// ImporterViewModel created for that call.
		/// </summary>
		public ImportModel ShowImporterModelSettings(ImportModel importModel)
		{
			var importerViewModel = new ImporterViewModel(_windowManager, _Events, importModel);

			return importerViewModel.ShowImporterModelOptions();
		}

		public ImportModel ShowImporterModelSettings(string importModelName)
		{
			// Matches on DisplayName; if no item matches, the result is null and no dialog opens.
			return Items.FirstOrDefault(importer => importer.ImporterModel.DisplayName == importModelName)?.ShowImporterModelOptions();
		}

		/// <summary>
		/// Writes back the values captured by the last SetPerformanceOnLoadFile. Nothing happens
		/// until that method has run, and the snapshot is kept, so a second call writes the same
		/// values again.
		/// </summary>
		public void RestoreOptions()
		{
			if ((_restoreModel != null) && (_restoreOptions != null))
			{
				bool settingsChanged = false;

				List<OptionModel> optionModels = _restoreModel.GetOptions();

				if (UpdateOptionModels(_restoreOptions, ref optionModels, overrideNotifyOnChange: true))
				{
					settingsChanged = true;
					_restoreModel.Settings.Save();
				}

				if (settingsChanged)
				{
					_Events.PublishOnUIThread(new RefreshSettingsMessage(this, null));
				}
			}
		}

		/// <summary>
		/// Rebuilds the three top-item groups from every stored importer. Options are sorted into
		/// groups by name, and options with the same name from different importers are merged
		/// through AddOptionValue. The settings of each importer that contributed at least one
		/// option are shared by all three aggregate models, so a group edit saves to those
		/// importers.
		/// </summary>
		private void SetupOptionViewGroups()
		{
			_generalImporterSettings = null;
			_performanceImporterSettings = null;
			_filterImporterSettings = null;

			List<OptionModel> generalPanelOptionModels = new List<OptionModel>();
			List<OptionModel> performancePanelOptionModels = new List<OptionModel>();
			List<OptionModel> filterPanelOptionModels = new List<OptionModel>();
			List<ISettingsWrapper> settings = new List<ISettingsWrapper>();

			// Loop all importers
			// Collect all Model OptionModels
			foreach (ImporterViewModel item in StoredImporterViewModels)
			{
				bool applySetting = false;

				foreach (OptionModel optionModel in item.GetOptions())
				{
					if (_generalPanelOptionNames.Contains(optionModel.OptionName))
					{
						applySetting = true;
						generalPanelOptionModels.Add(optionModel);
					}

					if (_performancePanelOptionNames.Contains(optionModel.OptionName))
					{
						applySetting = true;
						performancePanelOptionModels.Add(optionModel);
					}

					if (_filterPanelOptionNames.Contains(optionModel.OptionName))
					{
						applySetting = true;
						filterPanelOptionModels.Add(optionModel);
					}
				}

				if (applySetting)
				{
					settings.Add(item.ImporterModel.Settings);
				}
			}

			Dictionary<string, AggregateOptionModel> generalOptionModels = new Dictionary<string, AggregateOptionModel>();
			// Apply runs AddOptionValue for its side effect of merging same-named options into the
			// dictionary; its return value is unused here.
			generalPanelOptionModels.Apply(optionModel => AddOptionValue(optionModel, generalOptionModels));
			_generalImporterSettings = new AggregateImportModel(generalOptionModels, settings.ToArray());

			Dictionary<string, AggregateOptionModel> performanceOptionModels = new Dictionary<string, AggregateOptionModel>();
			performancePanelOptionModels.Apply(optionModel => AddOptionValue(optionModel, performanceOptionModels));
			_performanceImporterSettings = new AggregateImportModel(performanceOptionModels, settings.ToArray());

			Dictionary<string, AggregateOptionModel> filterOptionModels = new Dictionary<string, AggregateOptionModel>();
			filterPanelOptionModels.Apply(optionModel => AddOptionValue(optionModel, filterOptionModels));
			_filterImporterSettings = new AggregateImportModel(filterOptionModels, settings.ToArray());

			List<string> optionOrder;

			GeneralTopItemViews = PropertiesContainerViewModel.CreateAggregateOptionViewModels(_Events, _windowManager, _generalImporterSettings, this);
			optionOrder = _generalPanelOptionNames.ToList();
			// Views are sorted by their option name's position in the group's name set, so the
			// panel order follows the set's enumeration rather than importer order.
			GeneralTopItemViews = GeneralTopItemViews.OrderBy(option => optionOrder.IndexOf(option.OptionModel.OptionName)).ToList();

			PerformanceTopItemViews = PropertiesContainerViewModel.CreateAggregateOptionViewModels(_Events, _windowManager, _performanceImporterSettings, this);
			optionOrder = _performancePanelOptionNames.ToList();
			PerformanceTopItemViews = PerformanceTopItemViews.OrderBy(option => optionOrder.IndexOf(option.OptionModel.OptionName)).ToList();

			FilterTopItemViews = PropertiesContainerViewModel.CreateAggregateOptionViewModels(_Events, _windowManager, _filterImporterSettings, this);
			optionOrder = _filterPanelOptionNames.ToList();
			FilterTopItemViews = FilterTopItemViews.OrderBy(option => optionOrder.IndexOf(option.OptionModel.OptionName)).ToList();

			// The three lists are replaced rather than changed in place, so bindings need explicit
			// change notifications.
			NotifyOfPropertyChange(() => GeneralTopItemViews);
			NotifyOfPropertyChange(() => PerformanceTopItemViews);
			NotifyOfPropertyChange(() => FilterTopItemViews);
		}

		/// <summary>
		/// Selects the entry whose key text matches value; if none matches, the current selection
		/// is kept.
		/// </summary>
		private static void UpdateEnumViewModel(EnumOptionViewModel option, object value)
		{
			EnumViewModel vm = option.EnumViewModels.Find(evm => evm.Key.ToString() == value.ToString());

			if (vm != null)
			{
				option.SelectedEnumViewModel = vm;
			}
		}

		/// <summary>
		/// Works out the preset that all importers currently share. Importers that report no mode
		/// are skipped, any importer in Custom mode gives Custom, and two different modes give
		/// Custom. For example, A, null, A gives A, and A, B gives Custom. With no importers, or
		/// none reporting a mode, the initial Custom is returned.
		/// </summary>
		private ImporterPerformancePresetOptionModel.PerformanceMode GetPerformancePresetMode()
		{
			ImporterPerformancePresetOptionModel.PerformanceMode currentMode = ImporterPerformancePresetOptionModel.PerformanceMode.Custom;
			IEnumerable<ImporterViewModel> items = StoredImporterViewModels;

			foreach (ImporterViewModel item in items ?? Enumerable.Empty<ImporterViewModel>())
			{
				var itemMode = item.ImporterModel.GetPerformanceMode();

				if (itemMode == null)
					continue;

				if (itemMode == ImporterPerformancePresetOptionModel.PerformanceMode.Custom)
					return ImporterPerformancePresetOptionModel.PerformanceMode.Custom;

				// currentMode is Custom only before the first reporting importer, so this check
				// compares each later importer with the first importer's mode.
				if (currentMode != ImporterPerformancePresetOptionModel.PerformanceMode.Custom &&
					currentMode != itemMode.Value)
					return ImporterPerformancePresetOptionModel.PerformanceMode.Custom;

				currentMode = itemMode.Value;
			}

			return currentMode;
		}

		/// <summary>
		/// Runs off the UI thread by way of ResetToDefault. Nothing happens unless the settings
		/// mutex is acquired within the timeout. The user picks, in a compare dialog, which
		/// differing settings to reset for each importer; only those importers are reset, and their
		/// configurations are saved together.
		/// </summary>
		private void ResetToDefaults()
		{
			if (_saveMutex?.WaitOne(_mutexTimeoutMs) ?? false)
			{
				_Events.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("ResettingAllImportersSettings")}...", true));
				_Events.PublishOnUIThread(new ProcessingMessageMessage($"{Application.Current.TryFindResource("InitializingCompareSettingsDialog")}..."));

				try
				{
					// Progress is split into n + 1 steps: one for building the compare lists, then
					// one for each importer reset. With 3 importers the step is 25, giving 25
					// after the compare lists and 50, 75 and 100 if all three are reset.
					double progressStep = 100.0 / (StoredImporterViewModels.Count + 1);
					double currentProgress = 0.0;

					Dictionary<string, List<SettingsExtensions.CompareSettingsPropertyInfo>> importerModelSettingsGroups = new Dictionary<string, List<SettingsExtensions.CompareSettingsPropertyInfo>>();

					foreach (ImporterViewModel item in StoredImporterViewModels)
					{
						// Entries are keyed by SettingsDisplayName; a repeated name makes Add
						// throw, which the catch below turns into a warning box.
						importerModelSettingsGroups.Add(item.SettingsDisplayName, item.GetSettingsCompareWithDefaultsList());
					}

					// Update progress
					currentProgress += progressStep;
					_Events.PublishOnUIThread(new ProcessingValueMessage(currentProgress));

					CompareSettingsDialogViewModel compareSettingsDialogViewModel =
						new CompareSettingsDialogViewModel(_Events, "Import", importerModelSettingsGroups, CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

					bool? showDialog = null;

					// Execute.OnUIThread blocks until the dialog closes, so showDialog holds the
					// result when the next line reads it.
					Execute.OnUIThread(() =>
					{
						showDialog = _windowManager.ShowDialog(compareSettingsDialogViewModel);
					});

					if (showDialog.GetValueOrDefault())
					{
						Dictionary<string, List<CompareSettingsPropertyItemViewModel>> restoreSettingsGroup = new Dictionary<string, List<CompareSettingsPropertyItemViewModel>>();

						foreach (CompareSettingsSectionItemViewModel item in compareSettingsDialogViewModel.CompareSettingsSections)
						{
							// Sections with no checked items are left out, so their importers are
							// skipped in the reset loop below.
							if (item.CompareSettingsPropertyItems.Any(option => option.IsChecked))
							{
								List<CompareSettingsPropertyItemViewModel> restoreSettingsList = item.CompareSettingsPropertyItems.Where(option => option.IsChecked).ToList();
								restoreSettingsGroup.Add(item.Name, restoreSettingsList);
							}
						}

						// Reset initial settings
						HashSet<Configuration> resetSettingsConfigurations = new HashSet<Configuration>();
						foreach (ImporterViewModel importer in StoredImporterViewModels)
						{
							string settingsDisplayName = importer.SettingsDisplayName;

							// Importers are matched to dialog sections by SettingsDisplayName;
							// importers without a name or without checked items are not touched
							// and add no progress.
							if (settingsDisplayName != null && restoreSettingsGroup.TryGetValue(settingsDisplayName, out List<CompareSettingsPropertyItemViewModel> restoreSettingsList))
							{
								// Update progress
								_Events.PublishOnUIThread(new ProcessingMessageMessage($"{string.Format($"{Application.Current.TryFindResource("Resetting")}...", importer.Settings.TryGetSettingsSectionDisplayName())}"));

								// Open configurations
								Dictionary<IApplicationSettingsProvider, Dictionary<Configuration, string>> settingsConfigurations = importer.OpenConfigurations();

								foreach (var providerConfigs in settingsConfigurations.Values)
								{
									foreach (var kvp in providerConfigs)
									{
										Configuration localConfiguration = kvp.Key;

										if (!resetSettingsConfigurations.Contains(localConfiguration))
										{
											resetSettingsConfigurations.Add(localConfiguration);
										}
									}
								}

								// Reset
								importer.ResetApplicationImportSettings(settingsConfigurations, false);

								// Refresh view values
								foreach (OptionModel optionModel in importer.GetOptions())
								{
									if (optionModel.OptionViewModel is OptionViewModel optionViewModel)
									{
										optionViewModel.RefreshValue();
									}
								}

								// Reset
								importer.ImporterModel.Settings.ResetIsUnlockedOptionValue();
								importer.RefreshSettings();

								// Update progress
								currentProgress += progressStep;
								_Events.PublishOnUIThread(new ProcessingValueMessage(currentProgress));
							}
						}

						// Save all configurations
						CommonSettingsProvider.SaveConfigurations(resetSettingsConfigurations.ToArray());

						StoredImporterViewModels.Apply(importer => importer.ReloadSettings());

						// Defaults correspond to the Standard preset. The selector is moved there
						// directly rather than recomputed from the importers, on the UI thread and
						// under the internal-update guard, so the slider doesn't take it as a user move.
						Execute.OnUIThread(() =>
						{
							bool wasInternalUpdate = _isInternalUpdate;
							_isInternalUpdate = true;
							UpdateEnumViewModel(PerformancePreset, ImporterPerformancePresetOptionModel.PerformanceMode.Balanced);
							_isInternalUpdate = wasInternalUpdate;
						});

						NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

						_Events.PublishOnUIThread(new RefreshSettingsMessage(this, null));

						GeneralTopItemViews.Apply(item => item.RefreshValue());
						PerformanceTopItemViews.Apply(item => item.RefreshValue());
						FilterTopItemViews.Apply(item => item.RefreshValue());

						CheckForPendingChanges();

						// Telemetry for modified settings is logged only after a confirmed reset,
						// not when the dialog is cancelled.
						TelemetryManager.LogModifiedSettingsTelemetry();
					}
				}
				catch (Exception ex)
				{
					TelemetryManager.TrackException(ex);
					string message = Application.Current.TryFindResource("ResetSettingsException").ToString() + Environment.NewLine + ex.Message;
					Execute.OnUIThread(() => { MessageBox.Show(message, $"{Application.Current.TryFindResource("ResettingAllImportersSettings")}...", MessageBoxButton.OK, MessageBoxImage.Warning, ex.ToString(), false); });
				}
				finally
				{
					// ReleaseMutex runs on the thread that called WaitOne, as a Mutex requires,
					// because the whole body runs synchronously on that thread.
					_saveMutex.ReleaseMutex();
				}

				// The progress UI is cleared whether the reset completed, was cancelled or failed,
				// but only when the mutex had been acquired.
				_Events.PublishOnUIThread(new ProcessingMessageMessage(String.Empty));
				_Events.PublishOnUIThread(new ProcessingFinishedMessage(null));
			}
		}

		/// <summary>
		/// Merges one importer's option into the shared collection by name and reports whether it
		/// disagrees with options already merged. The first option with a name creates the
		/// aggregate. For later bools the aggregate tallies sources, and a change counts only if
		/// the aggregate flips between two definite values. For other types a differing NewValue
		/// counts, and the aggregate takes the newcomer's value, or null for a bool model.
		/// </summary>
		private static bool AddOptionValue(OptionModel optionModel, Dictionary<string, AggregateOptionModel> aggregateModelCollection)
		{
			bool settingsChanged = false;

			// Marks the source option as part of an aggregate, and its view is refreshed before
			// merging.
			optionModel.IsAggregateSetting = true;

			if (optionModel.OptionViewModel is OptionViewModel option)
			{
				option.RefreshValue();
			}

			if (!aggregateModelCollection.ContainsKey(optionModel.OptionName))
			{
				aggregateModelCollection.Add(optionModel.OptionName, new AggregateOptionModel(optionModel, new List<IImportExportModel>() { optionModel.ImportExportModel }));
			}
			else
			{
				IImportExportModel importExportModel = optionModel.ImportExportModel;
				AggregateOptionModel aggregateOptionModel = aggregateModelCollection[optionModel.OptionName];

				if (optionModel is BoolOptionModel boolOptionModel && aggregateOptionModel.OptionModel is AggregateBoolOptionModel aggregateBoolOptionModel)
				{
					bool? oldvalue = aggregateBoolOptionModel.AggregateValue;
					aggregateBoolOptionModel.AddSourceOption(boolOptionModel);
					// A change to or from null (a mixed state) is not counted; only a flip such as
					// true to false is.
					settingsChanged = oldvalue.HasValue && aggregateBoolOptionModel.AggregateValue.HasValue && oldvalue.Value != aggregateBoolOptionModel.AggregateValue.Value;
				}
				else
				{
					settingsChanged = !Object.Equals(aggregateOptionModel.OptionModel.NewValue, optionModel.NewValue);

					if (settingsChanged)
					{
						// For example, if importer 1 has level 2 and importer 2 has level 3, the
						// aggregate's NewValue becomes 3 and true is returned.
						aggregateOptionModel.OptionModel.NewValue = aggregateOptionModel.OptionModel is BoolOptionModel ? null : optionModel.NewValue;
					}
				}

				// Update if the previous option dismissed since it was null
				if (aggregateOptionModel.OptionModel.ParentOption == null && optionModel.ParentOption != null)
				{
					aggregateOptionModel = new AggregateOptionModel(optionModel, new List<IImportExportModel>(aggregateOptionModel.ImportExportModels));
					aggregateModelCollection[optionModel.OptionName] = aggregateOptionModel;
				}

				// Added after any rebuild, so the current importer's model joins the aggregate
				// that now stays in the dictionary.
				aggregateOptionModel.ImportExportModels.Add(importExportModel);
			}

			return settingsChanged;
		}

		/// <summary>
		/// Entry point for user preset changes from the slider or the menu. Leaving Custom with
		/// non-default settings asks for confirmation first, and answering No moves the selector
		/// back. While the user is interacting, the change is handed to ApplyExternalUpdate;
		/// otherwise it is applied right away through ApplyPresetAsync.
		/// </summary>
		private async Task RunApplyPresetAsync(int oldIndex, int newIndex)
		{
			TelemetryManager.LockTelemetry = true;

			if (oldIndex == (int)ImporterPerformancePresetOptionModel.PerformanceMode.Custom && SettingsDifferFromDefaults &&
				MessageBox.Show(Application.Current.TryFindResource("CustomPerformanceModeChangeConfirmation").ToString(), Application.Current.TryFindResource("PerformanceMode").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, null, false) == MessageBoxResult.No)
			{
				bool wasInternalUpdate = _isInternalUpdate;
				_isInternalUpdate = true;
				PerformancePreset.SelectedIndex = oldIndex;
				_isInternalUpdate = wasInternalUpdate;
				return;
			}

			// The last preset entry can't be chosen while interacting: the selector snaps to the
			// entry before it, or to 0 if there is at most one entry.
			if (IsUserInteracting && newIndex >= PerformancePreset.EnumViewModels.Count - 1)
			{
				bool wasInternalUpdate = _isInternalUpdate;
				_isInternalUpdate = true;
				PerformancePreset.SelectedIndex = Math.Max(0, PerformancePreset.EnumViewModels.Count - 2);
				_isInternalUpdate = wasInternalUpdate;
				return;
			}

			// If a previous apply preset task is pending, cancel it
			_applyPresetCts?.Cancel();
			_applyPresetCts = new CancellationTokenSource();

			if (IsUserInteracting)
			{
				// ApplyExternalUpdate checks IsUserInteracting again under the lock: it stores the
				// index as pending, or applies it at once if the interaction has ended in the
				// meantime.
				ApplyExternalUpdate(newIndex);
				return;
			}

			await ApplyPresetAsync(newIndex, _applyPresetCts.Token);
		}

		/// <summary>
		/// Takes any deferred index under the lock and clears it to the sentinel. The apply runs
		/// outside the lock, so ApplyExternalUpdate isn't blocked while it runs.
		/// </summary>
		private void OnUserReleased()
		{
			int indexOld;

			lock (_changeLock)
			{
				if (_pendingIndex < 0)
				{
					return; // No pending change
				}

				indexOld = _pendingIndex;
				_pendingIndex = ~0;
			}

			// Apply change
			ApplyPresetIndexOnUIThread(indexOld);
		}

		/// <summary>
		/// Used when another ImportersViewModel changes the preset: the top items re-read their
		/// values unless the selected mode is Custom, and this runs under the internal-update
		/// guard, so the refresh doesn't trigger commits.
		/// </summary>
		private void RefreshTopItemsForPerformanceMode()
		{
			_isInternalUpdate = true;

			ImporterPerformancePresetOptionModel.PerformanceMode mode = (ImporterPerformancePresetOptionModel.PerformanceMode)PerformancePreset.SelectedEnumViewModel.KeyValuePair.Key;

			TelemetryManager.LockTelemetry = true;

			if (mode != ImporterPerformancePresetOptionModel.PerformanceMode.Custom)
			{
				GeneralTopItemViews.Apply(option => option.RefreshValue());
				PerformanceTopItemViews.Apply(option => option.RefreshValue());
				FilterTopItemViews.Apply(option => option.RefreshValue());
			}

			CheckForPendingChanges();

			TelemetryManager.LockTelemetry = false;

			_isInternalUpdate = false;
		}

		/// <summary>
		/// Serialized with option commits through _semaphore. Cancelled while waiting, it returns
		/// without releasing the semaphore, which it never acquired. After it acquires the
		/// semaphore, a token already cancelled still goes through finally, which releases it.
		/// </summary>
		private async Task ApplyPresetAsync(int index, CancellationToken token)
		{
			try
			{
				await _semaphore.WaitAsync(token);
			}
			catch (OperationCanceledException)
			{
				return;
			}

			try
			{
				if (token.IsCancellationRequested)
				{
					return;
				}

				_isUpdatingPresetIndex = true;
				// The index is cast to PerformanceMode below, so slider positions are assumed to
				// equal the enum's values.
				PerformancePreset.SelectedIndex = index;
				_isUpdatingPresetIndex = false;

				await ApplyPresetToImportersAsync((ImporterPerformancePresetOptionModel.PerformanceMode)index, token);

				// Other ImportersViewModel instances react to this message through
				// RefreshTopItemsForPerformanceMode; this instance ignores its own.
				_Events?.PublishOnUIThread(new PerformanceModeChangedMessage(this, Settings.Default));
			}
			catch (OperationCanceledException)
			{
				// Intentionally ignored
			}
			finally
			{
				_semaphore.Release();
			}
		}

		/// <summary>
		/// Runs synchronously and returns a completed task. It rewrites each stored importer's
		/// options toward the preset in memory, refreshes the top items, then saves the changed
		/// importers on a background thread under the settings mutex. Custom has no values and is a
		/// no-op.
		/// </summary>
		private Task ApplyPresetToImportersAsync(ImporterPerformancePresetOptionModel.PerformanceMode mode, CancellationToken token)
		{
			if (mode == ImporterPerformancePresetOptionModel.PerformanceMode.Custom)
			{
				return Task.CompletedTask;
			}

			List<object> values;
			ImportModel.PerformanceModeImportSettingValues.TryGetValue(mode, out values);

			List<ImporterViewModel> changedImporters = new List<ImporterViewModel>();

			foreach (ImporterViewModel item in StoredImporterViewModels)
			{
				if (token.IsCancellationRequested)
				{
					// An early return leaves importers already processed changed in memory, with
					// the views not refreshed and nothing saved.
					return Task.CompletedTask;
				}

				// An importer that had locked or unlocked option tracking must be saved even when
				// no value changes, because resetting that tracking changes its settings.
				bool hasTrackedOptions = !string.IsNullOrEmpty(item.ImporterModel.Settings.GetLockedOptionNamesValue()) || !string.IsNullOrEmpty(item.ImporterModel.Settings.GetUnlockedOptionNamesValue());

				// Reset tracking values
				item.ImporterModel.Settings.ResetIsUnlockedOptionValue();

				List<OptionModel> optionModels = item.ImporterModel.GetOptions();

				// A single | rather than ||, so that UpdateOptionModels runs for every importer,
				// not only for those without tracked options.
				if (UpdateOptionModels(values, ref optionModels, true) | hasTrackedOptions)
				{
					changedImporters.Add(item);
				}
			}

			_isInternalUpdate = true;
			TelemetryManager.LockTelemetry = true;

			GeneralTopItemViews.Apply(option => option.RefreshValue());
			PerformanceTopItemViews.Apply(option => option.RefreshValue());
			FilterTopItemViews.Apply(option => option.RefreshValue());

			CheckForPendingChanges();

			TelemetryManager.LockTelemetry = false;
			_isInternalUpdate = false;

			if (changedImporters.Count > 0 && !SuppressSave)
			{
				Task.Run(() =>
				{
					// If the mutex can't be acquired in time, or the apply was cancelled, nothing
					// is saved.
					if (token.IsCancellationRequested || _saveMutex?.WaitOne(_mutexTimeoutMs) != true)
					{
						return;
					}

					try
					{
						foreach (ImporterViewModel importer in changedImporters)
						{
							if (token.IsCancellationRequested)
							{
								break;
							}

							importer.ImporterModel.Settings.Save();
						}

						if (!token.IsCancellationRequested)
						{
							_Events.PublishOnUIThread(new RefreshSettingsMessage(this, null));
						}
					}
					finally
					{
						_saveMutex.ReleaseMutex();
						// Runs after the release, whether or not the saves completed, so the
						// "differs from defaults" state is re-read from whatever was saved.
						CheckForPendingChanges();
					}
				}, token);
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Moves the selector to index on the UI thread without triggering the slider handler. The
		/// importers are rewritten only if some preset apply has already created _applyPresetCts;
		/// that source is replaced here without being cancelled. PerformanceModeChangedMessage is
		/// published in both cases.
		/// </summary>
		private void ApplyPresetIndexOnUIThread(int index)
		{
			Execute.OnUIThread(async () =>
			{
				_isUpdatingPresetIndex = true;
				PerformancePreset.SelectedIndex = index;
				_isUpdatingPresetIndex = false;

				if (_applyPresetCts != null)
				{
					_applyPresetCts = new CancellationTokenSource();

					await ApplyPresetToImportersAsync((ImporterPerformancePresetOptionModel.PerformanceMode)index, _applyPresetCts.Token);
				}

				await _Events.PublishOnUIThreadAsync(new PerformanceModeChangedMessage(this, Settings.Default));
			});
		}

		/// <summary>
		/// Runs off the UI thread by way of AllOptions. It merges every option of every licensed
		/// importer into one aggregate dialog, with progress split into n + 1 steps. The dialog
		/// opens marked as having pending changes when merged importers disagree on any value.
		/// </summary>
		internal void GatherAllSettings()
		{
			_Events.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("GatheringAllImportersSettings")}...", true));
			_Events.PublishOnUIThread(new ProcessingMessageMessage($"{Application.Current.TryFindResource("InitializingAllSettingsDialog")}..."));

			try
			{
				double progressStep = 100.0 / (StoredImporterViewModels.Count + 1);
				double currentProgress = 0.0;

				Dictionary<string, AggregateOptionModel> allOptionModels = new Dictionary<string, AggregateOptionModel>();

				List<ISettingsWrapper> settings = new List<ISettingsWrapper>();
				bool settingsChanged = false;

				foreach (ImporterViewModel install in StoredImporterViewModels)
				{
					if (install.IsLicensed)
					{
						settings.Add(install.ImporterModel.Settings);

						foreach (OptionModel optionModel in install.GetOptions())
						{
							// |= so that a single disagreement, reported by AddOptionValue, marks
							// the whole dialog.
							settingsChanged |= AddOptionValue(optionModel, allOptionModels);
						}

						// Update progress
						currentProgress += progressStep;
						_Events.PublishOnUIThread(new ProcessingValueMessage(currentProgress));
					}
				}

				// Update progress
				_Events.PublishOnUIThread(new ProcessingValueMessage(100));

				ImporterOptionsViewModel aggregate = new ImporterOptionsViewModel(_windowManager, _Events, new AggregateImportModel(allOptionModels, settings.ToArray()))
				{
					DisplayName = Application.Current.TryFindResource("AllOptions").ToString(),
					HasPendingChanges = settingsChanged
				};

				Execute.OnUIThread(() => { _windowManager.ShowDialog(aggregate); });

				// If the user cancels after the dialog showed pending changes, its settings are
				// refreshed to drop the edits.
				if (aggregate.HasPendingChanges && aggregate.IsCancel)
				{
					aggregate.RefreshSettings();
				}
			}
			catch (Exception ex)
			{
				string message = Application.Current.TryFindResource("AllImporterSettingsException").ToString() + Environment.NewLine + ex.Message;

				Execute.OnUIThread(() => { MessageBox.Show(message, Application.Current.TryFindResource("AllOptions").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning, ex.ToString(), false); });
			}

			_Events.PublishOnUIThread(new ProcessingMessageMessage(String.Empty));
			_Events.PublishOnUIThread(new ProcessingFinishedMessage(null));
		}

		/// <summary>
		/// Moves the selector at once and records mode as pending; the importers are rewritten
		/// through OnUserReleased when an interaction next ends.
		/// </summary>
		internal void SetPerformancePresetMode(ImporterPerformancePresetOptionModel.PerformanceMode mode)
		{
			PerformancePreset.SelectedEnumViewModel = (EnumViewModel)PerformancePreset.GetEnumViewModel(mode);
			_pendingIndex = (int)mode;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Starts ResetToDefaults on a long-running task; its dialogs are shown on the UI thread
		/// through Execute.OnUIThread.
		/// </summary>
		public void ResetToDefault()
		{
			Task.Factory.StartNew(() => ResetToDefaults(), TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Starts GatherAllSettings on a long-running task, in the same way as ResetToDefault.
		/// </summary>
		public void AllOptions()
		{
			Task.Factory.StartNew(() => GatherAllSettings(), TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Reacts only to user moves of a Slider: changes made under either guard flag, or during a
		/// theme update, are ignored. The double values are truncated to preset indices.
		/// </summary>
		public async Task OnPerformancePresetSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_isInternalUpdate || _isUpdatingPresetIndex || ApplicationProperties.IsThemeUpdating || !(sender is Slider))
				return;

			await RunApplyPresetAsync((int)e.OldValue, (int)e.NewValue);
		}

		/// <summary>
		/// Another sender's refresh of import settings can change which preset the importers share,
		/// so the selector is recomputed under the guard so that it isn't treated as a user move.
		/// </summary>
		public void Handle(RefreshSettingsMessage message)
		{
			// The check is on the settings type name: only types whose name starts with "Import"
			// count, and a null Settings is skipped.
			if (message.Sender != this && (message.Settings?.GetType().Name.StartsWith("Import") ?? false))
			{
				bool wasInternalUpdate = _isInternalUpdate;
				_isInternalUpdate = true;
				UpdateEnumViewModel(PerformancePreset, GetPerformancePresetMode());
				_isInternalUpdate = wasInternalUpdate;
			}
		}

		public void Handle(PerformanceModeChangedMessage message)
		{
			// Only messages from other ImportersViewModel instances are handled; this instance has
			// already refreshed after its own apply.
			if (message.Sender == this || !(message.Sender is ImportersViewModel))
			{
				return;
			}

			RefreshTopItemsForPerformanceMode();
		}

		public void Handle(UpdateTopItemsUIMessage message)
		{
			GeneralTopItemViews.Apply(option => option.RefreshValue());
			PerformanceTopItemViews.Apply(option => option.RefreshValue());
			FilterTopItemViews.Apply(option => option.RefreshValue());
		}

		public void Handle(ExtensionAssociationMessage message)
		{
			NotifyOfPropertyChange(() => AssociateAll);
		}

		public void Handle(LicenseStatusChangedMessage message)
		{
			NotifyOfPropertyChange(() => AssociateAll);
		}

		/// <summary>
		/// Display names can change with the language, so the list is re-sorted and replaced. The
		/// entry that the constructor put first is sorted along with the others.
		/// </summary>
		public void Handle(UpdateLanguageMessage message)
		{
			List<ImporterViewModel> items = Items.ToList();
			Items = new BindableCollection<ImporterViewModel>(items.OrderBy(item => item.DisplayName));
			NotifyOfPropertyChange(() => Items);
		}

		/// <summary>
		/// Refreshes every stored importer and then the top items; the ?. lets this run before
		/// SetupOptionViewGroups has built the lists.
		/// </summary>
		public void RefreshSettings()
		{
			foreach (ImporterViewModel item in StoredImporterViewModels)
			{
				item.RefreshSettings();
			}

			GeneralTopItemViews?.Apply(option => option.RefreshValue());
			PerformanceTopItemViews?.Apply(option => option.RefreshValue());
			FilterTopItemViews?.Apply(option => option.RefreshValue());
		}

		/// <summary>
		/// Public apply with a token that is never cancelled, so the apply can only be cut short by
		/// the internal checks in ApplyPresetAsync.
		/// </summary>
		public async Task ApplyPresetAsync(ImporterPerformancePresetOptionModel.PerformanceMode preset)
		{
			using (CancellationTokenSource cancellationTokenSource = new CancellationTokenSource())
			{
				await ApplyPresetAsync((int)preset, cancellationTokenSource.Token);
			}
		}

		/// <summary>
		/// Rewrites every stored importer toward mode in memory only: nothing is saved and no views
		/// are refreshed, so the caller must save the importers when isSettingsChanged is true. It
		/// is set when any importer had option tracking or any value changed.
		/// </summary>
		public void ApplyPreset(ImporterPerformancePresetOptionModel.PerformanceMode mode, out bool isSettingsChanged)
		{
			isSettingsChanged = false;

			List<object> values;
			ImportModel.PerformanceModeImportSettingValues.TryGetValue(mode, out values);

			// Foreach importer
			foreach (ImporterViewModel item in StoredImporterViewModels)
			{
				if (!string.IsNullOrEmpty(item.ImporterModel.Settings.GetLockedOptionNamesValue()) || !string.IsNullOrEmpty(item.ImporterModel.Settings.GetUnlockedOptionNamesValue()))
				{
					isSettingsChanged = true;
				}

				// Reset tracking values
				item.ImporterModel.Settings.ResetIsUnlockedOptionValue();

				List<OptionModel> optionModels = item.ImporterModel.GetOptions();

				if (UpdateOptionModels(values, ref optionModels, true))
				{
					isSettingsChanged = true;
				}
			}
		}

		/// <summary>
		/// Posts the SettingsDifferFromDefaults notification to the UI thread without waiting, so
		/// it can be called from the background save task.
		/// </summary>
		public void CheckForPendingChanges()
		{
			Execute.OnUIThreadAsync(NotifyOfPropertyChanges);
		}

		/// <summary>
		/// Commits an edit of a top item or an advanced option. The owning group is searched in the
		/// order general, performance, filter; an option found in none of them passes a null model.
		/// The commit runs on a pool thread, capturing the current telemetry lock because that flag
		/// can change before the commit runs.
		/// </summary>
		public virtual void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
		{
			if (_isInternalUpdate) // Do not notify of change
			{
				return;
			}

			if (optionViewModel is TessellationAdvancedOptionViewModel tessellationAdvancedOptionViewModel)
			{
				tessellationAdvancedOptionViewModel.UpdateAdvancedOptions();
			}

			AggregateImportModel aggergateModel = null;

			if (_generalImporterSettings.AllSettingsByOptionName.TryGetValue(optionViewModel.OptionModel.OptionName, out AggregateOptionModel aggregateOption))
			{
				aggergateModel = _generalImporterSettings;
				aggergateModel.Settings?.GetApplicationSettingsBase();
			}
			else if (_performanceImporterSettings.AllSettingsByOptionName.TryGetValue(optionViewModel.OptionModel.OptionName, out aggregateOption))
			{
				aggergateModel = _performanceImporterSettings;
				aggergateModel.Settings?.GetApplicationSettingsBase();
			}
			else if (_filterImporterSettings.AllSettingsByOptionName.TryGetValue(optionViewModel.OptionModel.OptionName, out aggregateOption))
			{
				aggergateModel = _filterImporterSettings;
				aggergateModel.Settings?.GetApplicationSettingsBase();
			}

			Task.Run(() => CommitChangeAsync(optionViewModel, aggergateModel, TelemetryManager.LockTelemetry));
		}

		/// <summary>
		/// Applies the edit to every importer of the group and saves it, one commit at a time; the
		/// preset selector then shows the mode the importers now agree on.
		/// </summary>
		private async Task CommitChangeAsync(OptionViewModel optionViewModel, AggregateImportModel aggregateModel, bool lockTelemetry)
		{
			// Waits on the same semaphore as preset applies, so an edit can't be saved while a
			// preset is rewriting the same importers.
			await _semaphore.WaitAsync();
			try
			{
				ImporterOptionsViewModel.SaveImportOptionSettings(aggregateModel, new List<OptionViewModel> { optionViewModel });

				if (!lockTelemetry)
				{
					TelemetryManager.LogModifiedSettingsTelemetry();
				}

				await Execute.OnUIThreadAsync(() =>
				{
					UpdateEnumViewModel(PerformancePreset, GetPerformancePresetMode());
					NotifyOfPropertyChanges();
				});
			}
			finally
			{
				_semaphore.Release();
			}
		}

		/// <summary>
		/// Input handlers for the preset slider. Each start of a mouse, drag, touch or keyboard
		/// interaction sets IsUserInteracting and cancels the running apply; each end clears it,
		/// and clearing it applies any index deferred during the interaction.
		/// </summary>
		public void OnSliderPreviewMouseDown(object source, MouseButtonEventArgs e)
		{
			if (!IsUserInteracting)
			{
				IsUserInteracting = true;
			}

			_applyPresetCts?.Cancel();
		}

		public void OnSliderPreviewMouseUp(object source, MouseButtonEventArgs e)
		{
			// During a thumb drag, mouse-up is ignored; OnSliderThumbDragCompleted ends the
			// interaction instead.
			if (_isDraggingSlider)
				return;

			IsUserInteracting = false;
		}

		public void OnSliderThumbDragStarted(object source, DragStartedEventArgs e)
		{
			_isDraggingSlider = true;

			IsUserInteracting = true;

			_applyPresetCts?.Cancel();
		}

		public void OnSliderThumbDragCompleted(object source, DragCompletedEventArgs e)
		{
			_isDraggingSlider = false;

			IsUserInteracting = false;
		}

		public void OnSliderManipulationStarted(object source, ManipulationStartedEventArgs e)
		{
			IsUserInteracting = true;

			_applyPresetCts?.Cancel();
		}

		public void OnSliderManipulationCompleted(object source, ManipulationCompletedEventArgs e)
		{
			IsUserInteracting = false;
		}

		public void OnSliderPreviewKeyDown(object source, KeyEventArgs e)
		{
			// Only keys that move a slider start an interaction; other keys pass without effect.
			if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Home ||
				e.Key == Key.End || e.Key == Key.PageUp || e.Key == Key.PageDown)
			{
				IsUserInteracting = true;

				_applyPresetCts?.Cancel();
			}
		}

		public void OnSliderPreviewKeyUp(object source, KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Right ||
				e.Key == Key.Home || e.Key == Key.End || e.Key == Key.PageUp || e.Key == Key.PageDown)
			{
				IsUserInteracting = false;
			}
		}

		/// <summary>
		/// Losing focus ends the interaction even during a drag, so a pending index can't stay
		/// unapplied.
		/// </summary>
		public void OnSliderLostFocus(object source, RoutedEventArgs e)
		{
			IsUserInteracting = false;
		}

		public void OnSliderLostMouseCapture(object source, MouseEventArgs e)
		{
			// Mouse capture is lost during a thumb drag; the drag-completed handler ends the
			// interaction instead.
			if (_isDraggingSlider)
				return;

			IsUserInteracting = false;
		}

		/// <summary>
		/// While the user is interacting, only the latest index is kept as pending and later
		/// applied by OnUserReleased; otherwise it is applied now, while the lock is still held.
		/// </summary>
		public void ApplyExternalUpdate(int newIndex)
		{
			lock (_changeLock)
			{
				if (IsUserInteracting)
				{
					_pendingIndex = newIndex;
					return;
				}

				ApplyPresetIndexOnUIThread(newIndex);
			}
		}

		/// <summary>
		/// The last entry of EnumViewModels is never applied from a click, and an item not in the
		/// list (IndexOf -1) is ignored.
		/// </summary>
		public async Task OnPresetItemClicked(object item)
		{
			if (item is EnumViewModel choice)
			{
				int index = PerformancePreset.EnumViewModels.IndexOf(choice);

				if (index >= 0 && index < PerformancePreset.EnumViewModels.Count - 1)
				{
					await RunApplyPresetAsync(PerformancePreset.SelectedIndex, index);
				}
			}
		}

		/// <summary>
		/// Order matters: Items must be filled before the preset mode is computed and before
		/// SetupOptionViewGroups reads the stored importers. The mutex is created last, so the ?.
		/// checks on _saveMutex cover calls made before that point.
		/// </summary>
		public ImportersViewModel(IWindowManager windowManager, IEventAggregator events)
		{
			_windowManager = windowManager;
			_Events = events;
			_Events.Subscribe(this);

			ParallelProcessingUIUpdateMessage.Events = events;

			Items = new BindableCollection<ImporterViewModel>(ImportUtilities.GetDisplayedImportModels().Select(model => new ImporterViewModel(_windowManager, _Events, model)).OrderBy(item => item.DisplayName));
			// Inserted after the sort, so this model's entry comes first at construction.
			Items.Insert(0, new ImporterViewModel(_windowManager, _Events, new SpinFireProImportModel()));

			// The preset selector starts at the mode the importers currently share, or Custom if
			// they disagree.
			var performancePresetViewModel = new ImporterSettingsModel(GetPerformancePresetMode()).ImporterPerformancePresetOptionModel;
			_performancePresetOptionViewModel = (ImporterPerformancePresetOptionViewModel)OptionViewModel.CreateOptionViewModel(performancePresetViewModel, _Events, this);

			SetupOptionViewGroups();

			_saveMutex = SpinFire.Common.Utilities.MutexUtilities.CreateOrOpenMutex(_settingsMutexName);
		}

		private void NotifyOfPropertyChanges()
		{
			NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
		}
	}
}
