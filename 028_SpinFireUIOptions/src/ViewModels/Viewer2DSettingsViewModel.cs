/*
 * Settings page for the 2D viewer, built on an unlockable Viewer2DSettingsModel with seven option
 * groups registered in a fixed order. Applying writes the option values, saves Viewer2DSettings
 * and publishes a RefreshSettingsMessage. Resetting works through a confirmation dialog, and
 * Handle refreshes the page when another sender reports changes to Viewer2DSettings.
 */
using Caliburn.Micro;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SpinFire.Common.ViewModels;
using SpinFire.Common.Utilities;
using SpinFire.Common.Messages;
using SpinFire.Common.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.Common.Properties;
using SpinFire.UI.Options.Models;

namespace SpinFire.UI.Options.ViewModels
{
    public sealed class Viewer2DSettingsViewModel : ViewerSettingsViewModel<Viewer2DSettingsModel>, IHandle<RefreshSettingsMessage>
    {
        #region constructors

        public Viewer2DSettingsViewModel(IWindowManager windowManager, IEventAggregator events)
            : base(windowManager, events)
        {
            ViewerSettingsModel = new Viewer2DSettingsModel
            {
                CanOptionsBeUnlocked = true
            };
            // Groups appear in this order, and option names must be unique across all of them
            // because each is added to one by-name map.
            AddOptionsGroup("Graphics", ViewerSettingsModel.GetGraphicsOptionsGroup());
            AddOptionsGroup("Colors", ViewerSettingsModel.GetColorsOptionsGroup());
            AddOptionsGroup("Rendering", ViewerSettingsModel.GetRenderingOptionsGroup());
            AddOptionsGroup("Measurements", ViewerSettingsModel.GetMeasurementsOptions());
            AddOptionsGroup("LabelFontsAndColors", ViewerSettingsModel.GetLabelFontsAndColorsOptions());
            AddOptionsGroup("Stamps", ViewerSettingsModel.GetStampsOptions());
            AddOptionsGroup("ShortcutToolBar", ViewerSettingsModel.GetShortcutToolBarOptions());
        }

        #endregion

        public void ResetToDefault()
        {
            var dialogViewModel = new CompareSettingsDialogViewModel(_events, null,
                compareSettingsSectionName: Viewer2DSettings.Default.TryGetSettingsSectionDisplayName(),
                compareSettingsPropertyInfoCollection: Viewer2DSettings.Default.GetSettingsCompareWithDefaultsList(),
                mode: CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

            // A dialog closed with a false or null result leaves every setting unchanged.
            if (_windowManager.ShowDialog(dialogViewModel).GetValueOrDefault())
            {
                _events.PublishOnUIThread(new ColorPalettesApplyMessage(ColorUtilities.GetPremadeColorPalettes(), ColorUtilities.ColorPaletteType.Colors_2D));

                var settingsToSaveAsDefaults = new List<CompareSettingsPropertyItemViewModel>();
                // The checked settings that were loaded from a dedicated file become the new
                // defaults before Reset, so Reset restores them rather than the built-in values.
                foreach (var section in dialogViewModel.CompareSettingsSections)
                {
                    //Only Settings that are checked and are loaded from a UnlockedSettingDedicatedFile should be saved as default.
                    settingsToSaveAsDefaults.AddRange(section.CompareSettingsPropertyItems.Where(
                        (setting) => setting.IsChecked && setting.IsLoadedFromDedicatedFile));
                }

                foreach (var setting in settingsToSaveAsDefaults)
                {
                    // A null value is passed as null rather than as a string.
                    SettingsExtensions.SetDefaultValue(Viewer2DSettings.Default, setting.PropertyName, setting.Value?.ToString());
                }
                
                Viewer2DSettings.Default.Reset();
                // Refresh runs after Reset so the options show the restored values. The message
                // then tells other listeners to refresh too.
                RefreshSettings();
                NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, Viewer2DSettings.Default));
                TelemetryManager.LogModifiedSettingsTelemetry();
            }
        }

        public void ApplySettings()
        {
			base.ApplySettings();
            // Values go into the settings before Save, so the saved file includes them. The
            // pending-changes check runs after saving.
            Viewer2DSettings.Default.Save();
            CheckForPendingChanges();
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            _events.PublishOnUIThread(new RefreshSettingsMessage(this, Viewer2DSettings.Default));
            TelemetryManager.LogModifiedSettingsTelemetry();
        }

        public void Handle(RefreshSettingsMessage message)
        {
            // Ignoring its own messages keeps this page from refreshing after its own Apply or
            // Reset. The type check skips messages about other settings objects.
            if (message.Sender != this && message.Settings is Viewer2DSettings)
            {
                RefreshSettings();
                NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            }
        }
    }
}
