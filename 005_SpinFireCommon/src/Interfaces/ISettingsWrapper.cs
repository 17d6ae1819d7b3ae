/*
 * Abstracts an application settings store. It covers resetting and saving, comparing current
 * values with defaults for the whole store or for a given option-name dictionary, and locked and
 * unlocked flags per property. It also offers object access by option name through an indexer,
 * while GetApplicationSettingsBase exposes the underlying System.Configuration object.
 */
namespace SpinFire.Common.Interfaces
{
    using System.Collections.Generic;
    using System.Configuration;
    using Utilities;

    public interface ISettingsWrapper
    {
        bool CreateViewRepresentation { get; set; }

        void Reset();

        bool CheckSettingsDifferFromDefaults();
        bool CheckSettingsByOptionNameDifferFromDefaults(Dictionary<string, object> settingsByOptionName);

        /// <summary>
        /// These list variants return a comparison entry per property, while the Check methods
        /// above reduce the same comparison to a single bool.
        /// </summary>
        List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList();
        List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsByOptionNameCompareWithDefaultsList(Dictionary<string, object> settingsByOptionName);

        bool ComesFromSharedSettings(string propertyName);

        bool IsAdminSharedSetting(string propertyName);

        void Save();

        ApplicationSettingsBase GetApplicationSettingsBase();

        bool GetIsPropertyUnlocked(string propertyName);

        void SetIsPropertyUnlocked(string propertyName, bool value);

        bool GetIsPropertyLocked(string propertyName);

        void SetIsPropertyLocked(string propertyName, bool value);

        bool IsUnlockedOptionNamesHasPendingChanges();

        void RefreshIsUnlockedOptionValue();

        void ResetIsUnlockedOptionValue();

        string GetUnlockedOptionNamesValue();

        string GetLockedOptionNamesValue();

        object GetDefaultOptionValue(string optionName);

        object this[string optionName] { get; set; }
    }
}
