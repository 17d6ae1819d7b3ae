using SpinFire.IO.Data.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using Caliburn.Micro;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;
using SpinFire.Common.Managers;
using SpinFire.IO.Utilities;
using ZetaLongPaths;

using Application = System.Windows.Application;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using Path = SpinFire.Common.Utilities.AppInfo;

namespace SpinFire.Common.Utilities;

public static partial class SettingsExtensions
{
    #region Fields

    private static readonly System.Collections.IDictionary contexts = new System.Collections.Hashtable();

    #endregion

    #region Properties

    private static List<ApplicationSettingsBase> applicationSettings;
    /// <summary>
    /// Built on first access and cached; later sections aren't picked up, and the unsynchronized
    /// null check can let two threads each build the list.
    /// </summary>
    public static List<ApplicationSettingsBase> AllSettingsSections => applicationSettings ?? (applicationSettings = add());

    public const string SettingsFolderName = "Settings";
    public const string ComesFromSharedSettings = "ComesFromSharedSettings";
    public const string AdminSharedSetting = "AdminSharedSetting";
    public const string UnlockedOptionNamesSettingName = "UnlockedOptionNames";
    public const string LockedOptionNamesSettingName = "LockedOptionNames";
    public const string AccentOptionName = "Accent";

    /// <summary>
    /// Group 1 is an optional Import or Export prefix, group 2 the base name, and group 3 the
    /// trailing "Settings"; for example, "ImportColorSettings" gives "Import", "Color" and
    /// "Settings".
    /// </summary>
    public const string SettingNamePattern = "^(Import|Export)?(.*)(Settings)$";

    #endregion

    #region Properties

    public class CompareSettingsPropertyInfo
    {
        public string Name { get; private set; }
        public string DisplayName { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public Type Type { get; private set; }
        public object Value { get; set; }
        public object OldValue { get; set; }

        /*
         * We need to track this because just like in SaveSet we can deselect properties and 
         * when we confirm the change, those properties will have been skipped and when we try to save
         * settings for these properties it will break because we are trying to save settings that don't
         * exist in the file being imported, thus we also have to skip them.
         */
        public bool Equal => Equals(Value, OldValue);

        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        private bool isLoadedFromDedicatedFile;
        public bool IsLoadedFromDedicatedFile
        {
            get { return isLoadedFromDedicatedFile; }
            set { isLoadedFromDedicatedFile = value; }
        }

        private string error;
        public string Error
        {
            get { return error; }
            set { error = value; }
        }

        private bool success;
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        #endregion

        #region Constructors

        public CompareSettingsPropertyInfo(string name, Type type, object value = null, string error = null, bool success = false, object oldValue = null, bool isEnabled = true, bool isLoadedFromDedicatedFile = false)
        {
            Name = name;
            Type = type;
            Value = value;
            Error = error;
            Success = success;
            OldValue = oldValue;
            IsSelected = !Equal; //This is set because we don't want to select all properties that will have the same value, and are going to be skipped, to confuse the user.
            IsEnabled = isEnabled;
            IsLoadedFromDedicatedFile = isLoadedFromDedicatedFile;
        }

        #endregion
    }

    #region Methods to check or set the current value of a setting that will be reset.

    /// <summary>
    /// Sets the default value according to the configuration file values. When we navigate 
    /// through the sections, we delete the settings. If we delete them, then restore them,
    /// we need to mark them as changed and reassign because the configuration framework
    /// hasn't saved the settings back to the config file yet.
    /// </summary>
    /// <param name="property">The property that will be checked and reassigned the default value.</param>
    /// <returns>If the default value has been assigned, true; otherwise, false.</returns>
    private static bool checkAndAssignDefaultSettingToTheProperty(SettingsProperty property, bool isViewerSettingsSection)
    {
        ErrorData errorData = new ErrorData();
        string filePath = null;
        string defaultSettingName = null;
        // Only the four names below get a default derived from files; every other property returns
        // false with its DefaultValue untouched.
        switch (property.Name)
        {
            // Settings that have no default in the .settings file, but a default file.  The dedicated file should be leading here,
            // as it is written to be a backup in case the configuration file somehow gets corrupted.
            case "Selected3DPackingContainer":
                List<Packing3DContainerViewModel> container3DModels;
                if (ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty(Properties.SharedSettings.Default.SharedSettingsDirectoryPath))
                {
                    Packing3DContainerUtilities.FindLoadPacking3DContainers(Properties.SharedSettings.Default.SharedSettingsDirectoryPath, out container3DModels, null);
                }
                else
                {
                    container3DModels = Packing3DContainerUtilities.Load(out errorData);
                }
                // A null list falls back to the built-in set, taking its last entry; an empty list
                // gives a null name.
                defaultSettingName = container3DModels != null
                    ? container3DModels.LastOrDefault()?.Name
                    : Packing3DContainerUtilities.GetDefaultPacking3DContainers(null).LastOrDefault()?.Name;
                break;

            case "SelectedColorPalette":
                ColorUtilities.ColorPaletteType colorPaletteType = isViewerSettingsSection ? ColorUtilities.ColorPaletteType.Viewer : ColorUtilities.ColorPaletteType.Insight;
                List<ColorPaletteViewModel> colorPalettes = (ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty(Properties.SharedSettings.Default.SharedSettingsDirectoryPath))
                    ? ColorUtilities.FindImportColorPalettes(Properties.SharedSettings.Default.SharedSettingsDirectoryPath, colorPaletteType)
                    : ColorUtilities.GetPremadeColorPalettes();
                defaultSettingName = colorPalettes != null
                    ? colorPalettes.FirstOrDefault()?.PaletteName
                    : ColorUtilities.GetAllColorPalettes(colorPaletteType).FirstOrDefault()?.PaletteName;
                break;

            // Settings that have a default in the .settings file, but aren't written to back up .settings file.  The configuration file should lead here,
            // as it has been written to be a backup when the current settings file is corrupted.
            case "SelectedMaterial":
                List<MaterialViewModel> materials = null;
                if (ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty(Properties.SharedSettings.Default.SharedSettingsDirectoryPath))
                {
                    List<MaterialViewModel> materialModels = MaterialUtilities.FindLoadMaterials(Properties.SharedSettings.Default.SharedSettingsDirectoryPath);
                    if (materialModels != null)
                    {
                        materials = materialModels.ToList();
                    }
                }

                if (materials == null)
                {
                    MaterialUtilities.Load(ref filePath, out materials, out errorData);
                }

                // The loaded list uses its first entry, while the built-in fallback uses its last
                // one.
                defaultSettingName = materials != null
                    ? materials.FirstOrDefault()?.Name
                    : MaterialUtilities.GetDefaultMaterials().LastOrDefault()?.Name;
                break;

            case "SelectedStamp":
                List<StampViewModel> stamps;
                if (ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty(Properties.SharedSettings.Default.SharedSettingsDirectoryPath))
                {
                    StampUtilities.FindLoadStamps(Properties.SharedSettings.Default.SharedSettingsDirectoryPath, out stamps);
                }
                else
                {
                    stamps = StampUtilities.Load(out errorData);
                }

                // Unlike the other cases, an empty stamp list also falls back to the built-in
                // stamps.
                defaultSettingName = stamps?.Count > 0
                    ? stamps.FirstOrDefault()?.Name
                    : StampUtilities.GetDefaultStamps().FirstOrDefault()?.Name;
                break;

            default:
                return false;
        }

        // When a load reported an error, the default is left unchanged, a warning goes to
        // telemetry, and false is returned.
        if (!errorData.IsEmpty)
        {
            string errorMessage = string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), filePath);
            // The message with the file path is used only when the error carries details;
            // otherwise the error message plus a format hint is sent instead.
            if (string.IsNullOrEmpty(errorData.Details))
            {
                errorMessage = $"{errorData.Message}{Environment.NewLine}{Application.Current.TryFindResource("WrongFileFormatOrMissingData")}";
            }

            TelemetryManager.TrackWarning(errorMessage);
            return false;
        }

        // Assign the default value, or else we will cause and endless loop where we will be unable to navigate out of the settings property, endlessly resetting the value.
        property.DefaultValue = defaultSettingName;
        return true;
    }

    /// <summary>
    /// When opening the modal and then closing without saving, we don't want to mess with the
    /// configuration system, so we keep track of whether the settings are different than their
    /// defaults. If they are, then reset them.
    /// </summary>
    /// <param name="settings">The application settings section being checked.</param>
    /// <returns>True if they are different than their defaults, otherwise false.</returns>
    public static bool CheckSettingsDifferFromDefaults(this ApplicationSettingsBase settings)
    {
        List<SettingsProvider> providers = [];
        foreach (SettingsPropertyValue propertyValue in settings.PropertyValues)
        {
            // Providers are collected once each from the loaded property values, skipping two
            // names, so later lookups only trust current values for providers already in use.
            if (propertyValue.Name != "Selected3DPackingContainer" && propertyValue.Name != "ShowExpiringLicenseDialog" && propertyValue.Property.Provider != null && !providers.Contains(propertyValue.Property.Provider))
            {
                providers.Add(propertyValue.Property.Provider);
            }
        }

        bool isViewerSettingsSection = settings is Viewer2DSettings;
        foreach (SettingsProperty property in settings.Properties)
        {
            // Skip Selected3DPackingContainer because Default value comes from physical file.
            // Skip ShowExpiringLicenseDialog because it's just a simple value.
            if (property.Name != "Selected3DPackingContainer" && property.Name != "ShowExpiringLicenseDialog")
            {
                object currentValue;
                // When a file-based default was assigned, or the property's provider was not
                // collected above, the value is read through the indexer instead of the value
                // stored with SetCurrentValue.
                if (checkAndAssignDefaultSettingToTheProperty(property, isViewerSettingsSection) || !providers.Contains(property.Provider))
                {
                    currentValue = settings[property.Name];
                }
                else
                {
                    // The value stored through SetCurrentValue wins; a null stored value, or one
                    // never set, falls back to the section's indexer.
                    currentValue = property.GetCurrentValue() ?? settings[property.Name];
                }

                // The first property whose value differs from its default ends the scan with true;
                // an empty section returns false.
                if (!Equals(currentValue, property.DefaultValue))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// When opening the modal and then closing without saving, we don't want to mess with the
    /// configuration system, so we keep track of whether the settings are different than their
    /// defaults. If they are, then reset them.
    /// Use settingsByOptionName to compare.
    /// </summary>
    /// <param name="settings">The application settings section being checked.</param>
    /// <param name="settingsByOptionName">The settings being compared against.</param>
    /// <returns>True if they are different than their defaults, otherwise false.</returns>
    public static bool CheckSettingsByOptionNameDifferFromDefaults(this ApplicationSettingsBase settings, Dictionary<string, object> settingsByOptionName)
    {
        bool isViewerSettingsSection = settings is Viewer2DSettings;
        foreach (SettingsProperty property in settings.Properties)
        {
            // Skip Selected3DPackingContainer because Default value comes from physical file.
            // Skip ShowExpiringLicenseDialog because it's just a simple value.
            if (property.Name != "Selected3DPackingContainer" && property.Name != "ShowExpiringLicenseDialog" && settingsByOptionName.ContainsKey(property.Name))
            {
                object currentValue = settingsByOptionName[property.Name];
                // The default is refreshed from the file-based sources first, so that the
                // comparison below uses it; any return value is ignored here.
                checkAndAssignDefaultSettingToTheProperty(property, isViewerSettingsSection);

                // If the current value is a Font, we use Equals because it's an override and the == doesn't work as expected.
                if (currentValue is FontModel)
                {
                    // A FontModel is compared against a FontModel built from the default's string
                    // form, so a font equal to its default is not counted as a difference.
                    if (Equals(currentValue, new FontModel(FontUtilities.CreateFontData(property.DefaultValue.ToString()))))
                    {
                        continue;
                    }

                    return true;
                }

                if (!Equals(currentValue, property.DefaultValue))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the current value in our viewer settings property to the given value.
    /// </summary>
    /// <param name="settingsProperty">The settings property being set.</param>
    /// <param name="value">The value to set in this settings property.</param>
    public static void SetCurrentValue(this SettingsProperty settingsProperty, object value)
    {
        // Values are keyed by the SettingsProperty instance in a static table, so they last for
        // the process lifetime and are shared by all callers.
        contexts[settingsProperty] = value;
    }

    /// <summary>
    /// Gets the current value of the given SettingsProperty.
    /// </summary>
    /// <param name="settingsProperty">The settings property whose value we want.</param>
    /// <returns>The value in this settings property.</returns>
    public static object GetCurrentValue(this SettingsProperty settingsProperty)
    {
        // Returns null for a property that was never set, because a Hashtable lookup on a missing
        // key yields null.
        return contexts[settingsProperty];
    }
    #endregion

    #region Methods to reload all the settings

    public static void ReloadAllSettingsSections(IEventAggregator events)
    {
        // The divisor is the section count plus two, so the last progress value stays below 100;
        // for example, with 3 sections each step is 20 and the last value sent is 60 before the
        // finish message.
        double stepValue = 100.0 / (AllSettingsSections.Count + 2);
        double accumulator = 0;
        events.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("ReloadSettings")}...", false));

        foreach (ApplicationSettingsBase settingsSection in AllSettingsSections)
        {
            events.PublishOnUIThread(new ProcessingMessageMessage(TryGetSettingsSectionDisplayName(settingsSection)));

            // Reload discards unsaved in-memory values for the section and reads them again from
            // the configuration store before the refresh message is sent.
            settingsSection.Reload();

            events.PublishOnUIThread(new RefreshSettingsMessage(null, settingsSection));
            accumulator += stepValue;
            events.PublishOnUIThread(new ProcessingValueMessage(accumulator));
        }

        events.PublishOnUIThread(new ProcessingFinishedMessage());
    }

    #endregion

    #region Import and Export methods

    /// <summary>
    /// Saves the persisted settings in the configuration that we would normally save into the given file.
    /// The settings are saved for the caller who is responsible for determining which settings they want.
    /// </summary>
    /// <param name="configuration">The configuration whose properties are being saved.</param>
    public static void TrySave(this Configuration configuration)
    {
        try
        {
            ProtectedConfigurationSection config = (ProtectedConfigurationSection)configuration.RootSectionGroup.Sections["configProtectedData"];
            KeyValueConfigurationElement keyValueConfigurationElement = config.CurrentConfiguration.AppSettings.Settings["Version"];
            if (keyValueConfigurationElement == null)
            {
                config.CurrentConfiguration.AppSettings.Settings.Add(new KeyValueConfigurationElement("Version", ApplicationProperties.StringVersion));
            }
            else
            {
                keyValueConfigurationElement.Value = ApplicationProperties.StringVersion;
            }

            configuration.Save();
            ConfigurationExtensions.CopyToLongPath(configuration);
        }
        catch (ConfigurationErrorsException ex)
        {
            throw new ConfigurationErrorsException($"{Application.Current.TryFindResource("SettingsSaveFailed")} {ex.Message}", ex);
        }
    }

    public static Dictionary<ApplicationSettingsBase, List<CompareSettingsPropertyInfo>> ExtractImportedSettingsBySettingsBase(string fileName)
    {
        // Creation and last-access times are captured before the file is opened so that a change
        // caused by opening it can be detected below.
        DateTime creationTime = ZlpIOHelper.GetFileCreationTime(fileName).ToUniversalTime();
        DateTime accessTime = ZlpIOHelper.GetFileLastAccessTime(fileName).ToUniversalTime();

        string settingsDirectory = null;
        try
        {
            ExeConfigurationFileMap map;
            // For a long path the file is copied into a temporary Settings folder and the copy is
            // opened, so System.Configuration only ever sees the short path; the folder is deleted
            // in the finally block.
            if (ZlpIOHelper.IsPathLong(fileName))
            {
                settingsDirectory = Path.GetUserTempDataDirectory(SettingsFolderName, true);
                if (!ZlpIOHelper.DirectoryExists(settingsDirectory))
                {
                    ZlpIOHelper.CreateDirectory(settingsDirectory);
                }

                string shortFileName = ZlpPathHelper.Combine(settingsDirectory, ZlpPathHelper.GetFileNameFromFilePath(fileName));
                ZlpIOHelper.CopyFile(fileName, shortFileName, false);
                map = new ExeConfigurationFileMap { ExeConfigFilename = shortFileName };
            }
            else
            {
                map = new ExeConfigurationFileMap { ExeConfigFilename = fileName };
            }

            // OpenMappedExeConfiguration is called a second time only when the file's creation or
            // last-access time in UTC differs from the values read before opening, so the returned
            // configuration comes from the read after that timestamp change.
            Configuration fileConfiguration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            // That an issue with time checking, Microsofts bug :) .
            if (creationTime != ZlpIOHelper.GetFileCreationTime(fileName).ToUniversalTime()
                || accessTime != ZlpIOHelper.GetFileLastAccessTime(fileName).ToUniversalTime())
            {
                fileConfiguration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            }

            Dictionary<ApplicationSettingsBase, List<CompareSettingsPropertyInfo>> importedSettingsBySettingsBase = [];
            foreach (ApplicationSettingsBase settingsSection in AllSettingsSections)
            {
                if (settingsSection is not Settings) //We don't need Import/Export for the General Settings because it doesn't have anything relevant.
                {
                    List<CompareSettingsPropertyInfo> settings = CommonSettingsProvider.ExtractSettingsFromConfiguration(fileConfiguration, settingsSection.Context, settingsSection.Properties);
                    // Sections with no matching entries in the file are left out of the result, so
                    // an empty dictionary means nothing in the file matched.
                    if (settings.Count > 0)
                    {
                        importedSettingsBySettingsBase.Add(settingsSection, settings);
                        // We save the OldValues separately, because we might modify the Value later.
                        foreach (CompareSettingsPropertyInfo setting in settings)
                        {
                            // OldValue holds the live value of the section, which lets Equal and
                            // IsSelected compare the file's value with what is in use now.
                            setting.OldValue = settingsSection[setting.Name];
                        }
                    }
                }
            }

            return importedSettingsBySettingsBase;
        }
        finally
        {
            // Runs on both success and exception; settingsDirectory stays null when the path was
            // short, so DirectoryUtilities.Delete receives null in that case.
            DirectoryUtilities.Delete(settingsDirectory);
        }
    }

    public static void ApplyImportedSettingsBySettingsBase(Dictionary<ApplicationSettingsBase, List<CompareSettingsPropertyInfo>> importedSettingsBySettingsBase)
    {
        foreach (KeyValuePair<ApplicationSettingsBase, List<SettingsExtensions.CompareSettingsPropertyInfo>> settingsBase in importedSettingsBySettingsBase)
        {
            foreach (SettingsExtensions.CompareSettingsPropertyInfo setting in settingsBase.Value)
            {
                // Only successful, user-selected entries that actually change a value are written;
                // each section is still saved even if none of its entries were applied.
                if (setting.Success && setting.IsSelected && !setting.Equal)
                {
                    settingsBase.Key[setting.Name] = setting.Value;
                }
            }

            settingsBase.Key.Save();
        }
    }

    public static void ExportGivenSettingsBySettingsBase(string filename, Dictionary<ApplicationSettingsBase, List<string>> exportedSettingsBySettingsBase)
    {
        // We need to delete the file because Configuration.Save doesn't truncate the file.
        if (ZlpIOHelper.FileExists(filename))
        {
            ZlpIOHelper.DeleteFile(filename);
        }

        ExeConfigurationFileMap map;
        string settingsDirectory = null;
        try
        {
            // For a long target path the configuration is written to a short path inside a
            // temporary folder and copied to the real name after saving.
            if (ZlpIOHelper.IsPathLong(filename))
            {
                settingsDirectory = Path.GetUserTempDataDirectory(SettingsFolderName, true);
                if (!ZlpIOHelper.DirectoryExists(settingsDirectory))
                {
                    ZlpIOHelper.CreateDirectory(settingsDirectory);
                }

                string shortFileName = ZlpPathHelper.Combine(settingsDirectory, ZlpPathHelper.GetFileNameFromFilePath(filename));
                map = new ExeConfigurationFileMap { ExeConfigFilename = shortFileName };
            }
            else
            {
                map = new ExeConfigurationFileMap { ExeConfigFilename = filename };
            }

            Configuration fileConfiguration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

            foreach (ApplicationSettingsBase settingsSection in exportedSettingsBySettingsBase.Keys)
            {
                if (settingsSection is not Settings) //We don't need Import/Export for the General Settings because it doesn't have anything relevant.
                {
                    SettingsPropertyValueCollection values = new();
                    foreach (string settingName in exportedSettingsBySettingsBase[settingsSection])
                    {
                        // This indexer read comes before PropertyValues is used, so the value for
                        // settingName is loaded before it is added to the exported collection.
                        object settingValue = settingsSection[settingName];
                        // A name with no entry in PropertyValues adds whatever that lookup returns
                        // to the collection that gets exported.
                        values.Add(settingsSection.PropertyValues[settingName]);
                    }

                    CommonSettingsProvider.ExportSettings(fileConfiguration, settingsSection.Context, values);
                }
            }

            TrySave(fileConfiguration);
            // The copy only happens when the temporary folder was used; for a short path the
            // configuration was already saved straight to filename.
            if (settingsDirectory != null && ZlpIOHelper.DirectoryExists(settingsDirectory))
            {
                ZlpIOHelper.CopyFile(map.ExeConfigFilename, filename, false);
            }
        }
        finally
        {
            DirectoryUtilities.Delete(settingsDirectory);
        }
    }

    #endregion

    /// <summary>
    /// Checks to see if there are any settings that differ from their defaults, so that for optimization purposes, when settings are imported, we know
    /// whether we want to use a faster method of comparing the defaults or a longer, more precise method of comparing the defaults.
    /// </summary>
    /// <returns>Are there any settings differences?</returns>
    public static bool CheckAllSettingsDifferFromDefaults()
    {
        foreach (ApplicationSettingsBase settingsBase in AllSettingsSections)
        {
            // Without elevation the shared section is skipped and so never counts as differing.
            if (settingsBase is SharedSettings && !UACUtilities.IsProcessElevated) // Skip SharedSettings if the process isn't run as administrator, or else it will crash because of a protection issue over in the common settings provider.
            {
                continue;
            }

            if (settingsBase is Settings || settingsBase is TelemetrySettings) // Don't want to include the hidden settings that are not in the UI.
            {
                continue;
            }

            if (settingsBase.CheckSettingsDifferFromDefaults())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the settings of the section compared with their defaults.
    /// </summary>
    public static List<CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList(this ApplicationSettingsBase settings)
    {
        List<SettingsProvider> providers = [];
        foreach (SettingsPropertyValue propertyValue in settings.PropertyValues)
        {
            if (propertyValue.Name != "Selected3DPackingContainer" && propertyValue.Name != "FirstStartup_11_10_2" && propertyValue.Property.Provider != null && !providers.Contains(propertyValue.Property.Provider))
            {
                providers.Add(propertyValue.Property.Provider);
            }
        }

        List<CompareSettingsPropertyInfo> info = new();
        bool isViewerSettingsSection = settings is Viewer2DSettings;
        foreach (SettingsProperty property in settings.Properties)
        {
            // Skip Selected3DPackingContainer because Default value comes from physical file.
            // Skip ShowExpiringLicenseDialog because it's just a simple value.
            if (property.Name != "Selected3DPackingContainer" && property.Name != "FirstStartup_11_10_2" && property.Name != "ShowExpiringLicenseDialog")
            {
                bool isDefaultSet = checkAndAssignDefaultSettingToTheProperty(property, isViewerSettingsSection);

                object currentValue;
                if (isDefaultSet || !providers.Contains(property.Provider))
                {
                    currentValue = settings[property.Name];
                }
                else
                {
                    currentValue = property.GetCurrentValue() ?? settings[property.Name];
                }

                string displayName = ((DisplayNameAttribute)property.Attributes[typeof(DisplayNameAttribute)])?.DisplayName;
                // The default is passed as Value and the live value as OldValue, so Equal is true
                // and the entry starts unselected when nothing has changed.
                info.Add(new CompareSettingsPropertyInfo(property.Name, property.PropertyType, property.DefaultValue, null, true, currentValue, true, isDefaultSet) { DisplayName = displayName });
            }
        }

        return info;
    }

    /// <summary>
    /// Gets the settings by option name to compare.
    /// </summary>
    public static List<CompareSettingsPropertyInfo> GetSettingsByOptionNameCompareWithDefaultsList(this ApplicationSettingsBase settings, Dictionary<string, object> settingsByOptionName)
    {
        List<CompareSettingsPropertyInfo> info = new();
        foreach (SettingsProperty property in settings.Properties)
        {
            // Skip Selected3DPackingContainer because Default value comes from physical file.
            // Skip ShowExpiringLicenseDialog because it's just a simple value.
            if (property.Name != "Selected3DPackingContainer" && property.Name != "ShowExpiringLicenseDialog" && settingsByOptionName.ContainsKey(property.Name))
            {
                object currentValue = settingsByOptionName[property.Name];
                if (currentValue is FontModel)
                {
                    // A font equal to its default is replaced by the default itself, so Equal
                    // holds for it.
                    if (Equals(new FontModel(FontUtilities.CreateFontData(property.DefaultValue.ToString())), currentValue))
                    {
                        currentValue = property.DefaultValue;
                    }
                }

                info.Add(new CompareSettingsPropertyInfo(property.Name, property.PropertyType, property.DefaultValue, null, true, currentValue, true, false));
            }
        }

        return info;
    }

    private static List<ApplicationSettingsBase> add()
    {
        List<ApplicationSettingsBase> settings = [];

        // List news settings sections here after adding them as new "SettingsSectionNameSettings.settings" in SpinFire.Common/Properties and update version of settings.
        foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
        {
            // Only public-static-Default subclasses in the Properties namespace are listed, with
            // the general Settings section left out.
            if (type.IsSubclassOf(typeof(ApplicationSettingsBase))
                && type != typeof(Settings) //We don't list settings because it's formatted differently in the UI.
                && type.Namespace == "SpinFire.Common.Properties")
            {
                PropertyInfo pi = type.GetProperty("Default");
                if (pi != null)
                {
                    settings.Add((ApplicationSettingsBase)pi.GetValue(null, null));
                }
            }
        }

        try
        {
            // A failed display-name lookup during sorting is shown to the user, and the list is
            // returned in whatever order remained.
            settings.Sort((a, b) => string.CompareOrdinal(a.GetSettingsSectionDisplayName(), b.GetSettingsSectionDisplayName()));
        }
        catch (Exception ex)
        {
            handleException(ex);
        }

        return settings;
    }

    /// <summary>
    /// Gets the application settings section based on the name already entered.
    /// </summary>
    /// <param name="settingsSectionName">The name of the settings section.</param>
    /// <returns>The application settings section.</returns>
    public static ApplicationSettingsBase GetApplicationSettingsByName(string settingsSectionName)
    {
        foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
        {
            if (type.IsSubclassOf(typeof(ApplicationSettingsBase))
                && type != typeof(Settings)
                && type.Namespace == "SpinFire.Common.Properties"
                && type.Name == settingsSectionName)
            {
                PropertyInfo pi = type.GetProperty("Default");
                if (pi != null)
                {
                    return (ApplicationSettingsBase)pi.GetValue(null, null);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// We need to override the SectionName because the one generated doesn't give the Section.SettingsKey
    /// which is the real filename we need to target, not the group name which it defaults to.
    /// </summary>
    /// <param name="context">The settings context passed in from the framework.</param>
    /// <returns>Section.SettingsKey</returns>
    public static string GetSectionName(this SettingsContext context)
    {
        string groupName = (string)context["GroupName"];
        string settingsKey = (string)context["SettingsKey"];
        // With no SettingsKey, the section name is just the group name; otherwise it is
        // "group.key", and it is then encoded to be a valid XML name.
        string sectionName = groupName; //If settingsKey is missing, we use the groupName of GroupNameSettings for the settingsKey.
        if (!string.IsNullOrEmpty(settingsKey))
        {
            sectionName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", groupName, settingsKey);
        }

        return XmlConvert.EncodeLocalName(sectionName);
    }

    #region Methods to get the custom display name for settings sections

    /// <summary>
    /// Gets the prefix string used to match against a settings in a settings section. If there is no match, then nothing is returned.
    /// </summary>
    public static string GetSettingsSectionDisplayNamePrefix(this ApplicationSettingsBase applicationSettingsBase)
    {
        // A type name that does not end in "Settings" doesn't match, so the full name is returned
        // unchanged.
        return Regex.Replace(applicationSettingsBase.GetType().Name, SettingNamePattern, "$1");
    }

    /// <summary>
    /// Need to guarantee that the section displays a custom name or else we need default behavior
    /// </summary>
    public static string GetSettingsSectionDisplayName(this ApplicationSettingsBase applicationSettingsBase)
    {
        string settingsSectionName = applicationSettingsBase.GetType().Name;
        string prefix = Regex.Replace(settingsSectionName, SettingNamePattern, "$1");
        string baseDisplayName = Regex.Replace(settingsSectionName, SettingNamePattern, "$2");

        string displayNameSuffix = !string.IsNullOrEmpty(prefix) ? "DisplayName" : string.Empty;
        // A prefixed section looks up its base name plus "DisplayName"; when no resource is found,
        // the raw base name is used.
        object displayName = Application.Current.TryFindResource(baseDisplayName + displayNameSuffix) ?? baseDisplayName;

        // For "ImportColorSettings" the format key is "ImportSettingsDisplayName"; without that
        // resource the bare type name is returned.
        string formatName = Regex.Replace(settingsSectionName, SettingNamePattern, "$1$3DisplayName");
        object formatDisplayName = Application.Current.TryFindResource(formatName);
        if (formatDisplayName != null)
        {
            return string.Format(formatDisplayName.ToString(), displayName);
        }

        return settingsSectionName;
    }

    /// <summary>
    /// The GetSettingsSectionDisplayName method is not safe, but we often want a backup plan of just
    /// calling ToString, so we wrap the GetSettingsSectionDisplayName in a try-catch for safety.
    /// </summary>
    public static string TryGetSettingsSectionDisplayName(this ApplicationSettingsBase applicationSettingsBase)
    {
        try
        {
            return applicationSettingsBase.GetSettingsSectionDisplayName();
        }
        catch (Exception ex)
        {
            handleException(ex);

            return applicationSettingsBase.GetType().Name;
        }
    }

    /// <summary>
    /// Alerts the user on the UI thread that an exception occurred.
    /// </summary>
    /// <param name="exception">The exception to show.</param>
    private static void handleException(Exception exception)
    {
        string displayInfo = Application.Current.TryFindResource("ExceptionHasOccurred").ToString() + ": " + exception.Message;
        Execute.OnUIThread(() => MessageBox.Show(Application.Current.MainWindow, displayInfo, "SpinFire Insight", MessageBoxButton.OK, MessageBoxImage.Exclamation, exception.ToString()));
    }
    #endregion

    /// <summary>
    /// Set a new default setting value programatically.  This will overwrite the value that gets loaded if none of the settings files can be read from.
    /// </summary>
    /// <param name="applicationSettingsBase">The Settings Section that needs a default value set.</param>
    /// <param name="settingsName">The setting for which we are setting the Default value.</param>
    /// <param name="newDefaultValue">The new Default value</param>
    public static void SetDefaultValue(ApplicationSettingsBase applicationSettingsBase, string settingsName, string newDefaultValue)
    {
        // The default is only changed when the section's provider under that name is a
        // CommonSettingsProvider; otherwise the call does nothing.
        if (applicationSettingsBase.Providers[typeof(CommonSettingsProvider).Name.ToString()] is CommonSettingsProvider)
        {
            CommonSettingsProvider.SetDefaultValue(applicationSettingsBase, settingsName, newDefaultValue);
        }
    }
}
