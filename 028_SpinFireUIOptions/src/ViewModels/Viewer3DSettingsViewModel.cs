/*
 * Builds the 3D viewer's settings tab. The constructor wraps a Viewer3DSettingsModel and the
 * export options of a PellenixExportModel, registers fifteen named option groups, and then builds
 * the properties container that displays them. Apply and reset both act on Viewer3DSettings and
 * ExportPellenixSettings together and broadcast a RefreshSettingsMessage with this instance as
 * sender. The handler for that message skips the instance's own broadcasts, so other views stay in
 * step without double refreshes. Performance mode flows both ways: choosing a mode applies its
 * presets, and editing a performance-related option recomputes the mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.Models;

namespace SpinFire.UI.Options.ViewModels
{
    public sealed class Viewer3DSettingsViewModel : ViewerSettingsViewModel<Viewer3DSettingsModel>,
        IHandle<RefreshSettingsMessage>, IHandle<PerformanceModeChangedMessage>, IHandle<UserChangedSettingMessage>,
        IHandle<UpdateLanguageMessage>
    {
        private PropertiesContainerViewModel _propertiesContainer;

        public PropertiesContainerViewModel PropertiesContainer
        {
            get => _propertiesContainer;
            private set => _propertiesContainer = value;
        }
        
        /// <summary>
        /// Opens a compare dialog with the viewer settings against their defaults, plus a second
        /// "Export" section for the export settings. Nothing changes unless the dialog returns
        /// true; a null result counts as cancel through GetValueOrDefault.
        /// </summary>
        public void ResetToDefault()
        {
            var vm = new CompareSettingsDialogViewModel(_events,
                null,
                Viewer3DSettings.Default.TryGetSettingsSectionDisplayName(),
                Viewer3DSettings.Default.GetSettingsCompareWithDefaultsList(), CompareSettingsDialogViewModel.CompareSettingsMode.Reset);
            
            vm.CompareSettingsSections.Add(new CompareSettingsSectionItemViewModel(_events,
                "Export",
                ExportPellenixSettings.Default.TryGetSettingsSectionDisplayName(),
                ExportPellenixSettings.Default.GetSettingsCompareWithDefaultsList()));

            var showDialog = _windowManager.ShowDialog(vm).GetValueOrDefault();

            if (showDialog)
            {
                // The 3D color palettes are replaced with the premade ones as part of the reset.
                _events.PublishOnUIThread(new ColorPalettesApplyMessage(ColorUtilities.GetPremadeColorPalettes(), ColorUtilities.ColorPaletteType.Colors_3D));
                
                // Collects the items that are checked and loaded from a dedicated file, gathered
                // across every section including Export.
                List<CompareSettingsPropertyItemViewModel> itemsUnchecked = new List<CompareSettingsPropertyItemViewModel>();
                
                foreach (var section in vm.CompareSettingsSections)
                {
                    itemsUnchecked.AddRange(section.CompareSettingsPropertyItems.Where(item => item.IsChecked && item.IsLoadedFromDedicatedFile));
                }
                
                foreach (var item in itemsUnchecked)
                {
                    // Each collected item's current value is written as a default on
                    // Viewer3DSettings before the Reset calls below run.
                    SettingsExtensions.SetDefaultValue(Viewer3DSettings.Default, item.PropertyName, item.Value?.ToString());
                }
                
                Viewer3DSettings.Default.Reset();
                ExportPellenixSettings.Default.Reset();

                // Local options are re-read first, then the differs-from-defaults flag is raised,
                // then other listeners are told.
                RefreshSettings();
                NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, Viewer3DSettings.Default));
                TelemetryManager.LogModifiedSettingsTelemetry();
            }
        }

        /// <summary>
        /// The base applies pending edits to the models, then both stores are saved.
        /// CheckForPendingChanges runs after saving so it compares against the persisted values.
        /// </summary>
        public override void ApplySettings()
        {
            base.ApplySettings();

            Viewer3DSettings.Default.Save();
            ExportPellenixSettings.Default.Save();
            
            CheckForPendingChanges();

            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            _events.PublishOnUIThread(new RefreshSettingsMessage(this, Viewer3DSettings.Default));
            TelemetryManager.LogModifiedSettingsTelemetry();
        }

        public void Handle(RefreshSettingsMessage message)
        {
            // Own broadcasts are ignored, because ApplySettings and ResetToDefault have already
            // refreshed this instance.
            if (message.Sender == this) return;

            // Export settings count too, because this tab also shows the export options.
            if (message.Settings is Viewer3DSettings || message.Settings is ExportPellenixSettings)
            {
                RefreshSettings();
                NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            }
        }

        public void Handle(PerformanceModeChangedMessage message)
        {
            if (message.Sender is PerformanceModeOptionViewModel performanceModeOption)
            {
                // The sender's Value must be a KeyValuePair<object, string>, or the cast throws. A
                // key that is not a PerformanceMode falls back to PerformanceMode.Default.
                SetPerformanceModePresets((((KeyValuePair<object, string>)performanceModeOption.Value).Key as PerformanceModeOptionModel.PerformanceMode?).GetValueOrDefault(PerformanceModeOptionModel.PerformanceMode.Default));
            }
        }

        public void Handle(UserChangedSettingMessage message)
        {
            // The sender must be an OptionViewModel. Only options whose name is in the
            // performance-related list cause the current mode to be recomputed from the present
            // values.
            if (TabSettingsViewModel.PerformanceRelatedSettings.Contains(((OptionViewModel)message.Sender)
                    .OptionModel.OptionName))
            {
                SetPerformanceMode(GetCurrentPerformanceMode());
            }
        }

        public void Handle(UpdateLanguageMessage message)
        {
            CreateContainers();
        }


        /// <summary>
        /// Also runs on language change. The old container is disposed before a new one is built
        /// over the same model and option view models.
        /// </summary>
        private void CreateContainers()
        {
            PropertiesContainer?.Dispose();
            PropertiesContainer = null;

            PropertiesContainer = new PropertiesViewerSettingsContainerViewModel(_events,
                _windowManager,
                ViewerSettingsModel,
                this,
                OptionViewModels);
            // Each option in the fresh container subscribes to events again.
            PropertiesContainer.Options.Apply(a => a.SubscribeToEvents());

            NotifyOfPropertyChange(() => PropertiesContainer);
        }

        /// <summary>
        /// True if either the viewer model or the export model differs from its defaults, extending
        /// the base check, which looks only at the viewer model.
        /// </summary>
        public override bool SettingsDifferFromDefaults => ViewerSettingsModel.CheckSettingsDifferFromDefaults() || PellenixExportSettingsModel.CheckSettingsDifferFromDefaults();

        protected override List<OptionViewModel> AddOptionsGroup(string optionsGroupName,
            IEnumerable<OptionModel> optionModels)
        {
            var optionViewModels = base.AddOptionsGroup(optionsGroupName, optionModels);

            // Each option returned by the base is stamped with the name of the group it was added
            // under.
            optionViewModels.Apply(a => a.SetGroupName(optionsGroupName));

            return optionViewModels;
        }

        public Viewer3DSettingsViewModel(IWindowManager windowManager, IEventAggregator events) :
            base(windowManager, events)
        {
            // Options in this model can be unlocked.
            ViewerSettingsModel = new Viewer3DSettingsModel { CanOptionsBeUnlocked = true };
            // The PellenixExportModel is built with an empty name and null arguments only to reach
            // its PellenixOptionsModel; the outer object is not kept.
            PellenixExportSettingsModel = new PellenixExportModel(string.Empty, null, false, null)
            {
                CanOptionsBeUnlocked = true
            }.PellenixOptionsModel;

            AddOptionsGroup("Graphics", ViewerSettingsModel.GetGraphicsOptionsGroup());
            AddOptionsGroup("Colors", ViewerSettingsModel.GetColorsOptionsGroup());

            AddOptionsGroup("Bloom", ViewerSettingsModel.GetBloomEffectsOptionsGroup());
            AddOptionsGroup("SimpleShadow", ViewerSettingsModel.GetSimpleShadowEffectsOptionsGroup());
            AddOptionsGroup("ShadowMap", ViewerSettingsModel.GetShadowMapEffectsOptionsGroup());
            AddOptionsGroup("SimpleReflection", ViewerSettingsModel.GetSimpleReflectionEffectsOptionsGroup());

            AddOptionsGroup("Rendering", ViewerSettingsModel.GetRenderingOptionsGroup());
            AddOptionsGroup("Animations", ViewerSettingsModel.GetAnimationsOptions());
            AddOptionsGroup("ViewsAndViewports", ViewerSettingsModel.GetViewsAndViewportsOptions());
            AddOptionsGroup("Orientation", ViewerSettingsModel.GetOrientationOptions());
            AddOptionsGroup("Measurements", ViewerSettingsModel.GetMeasurementsOptions());

            AddOptionsGroup("LabelFontsAndColors", ViewerSettingsModel.GetLabelFontsAndColorsOptions());

            // This is the only group taken from the export model; the rest come from the viewer
            // model.
            AddOptionsGroup("SaveACT3D", PellenixExportSettingsModel.GetExportOptions());

            AddOptionsGroup("ShortcutToolBar", ViewerSettingsModel.GetShortcutToolBarOptions());
            AddOptionsGroup("TreeManagement", ViewerSettingsModel.GetTreeManagementOptions());

            // Built last, so the container receives the full OptionViewModels list from all groups
            // above.
            CreateContainers();
        }
    }
}
