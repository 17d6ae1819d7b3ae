/*
 * Stores option values in a plain dictionary keyed by option name and read or written through the
 * indexer, plus a flag telling whether a view representation should be created. The constructor
 * starts with an empty Hashtable. SetSettings swaps in the caller's dictionary object, so later
 * indexer writes land in that caller's object. The other settings operations do nothing or return
 * false or null: comparing with defaults, shared and locked property queries, saving, resetting
 * and default lookup. OptionsModel falls back to this type when its named constructor gets no
 * settings wrapper.
 */
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;

namespace SpinFire.Graphics.Models
{
    public class ConverterSettingsWrapper : ISettingsWrapper
    {
        private IDictionary _applicationSettings;
        private bool _createViewRepresentation;

        public IDictionary ApplicationSettings => _applicationSettings;

        public object this[string optionName]
        {
            // With the initial Hashtable, a missing option name yields null instead of throwing.
            get => _applicationSettings[optionName];
            // Assigning adds the key when it is absent and overwrites the value when it is
            // present.
            set => _applicationSettings[optionName] = value;
        }

        public bool CreateViewRepresentation
        {
            get => _createViewRepresentation;
            set => _createViewRepresentation = value;
        }

        public void Reset()
        {
        }

        public bool CheckSettingsDifferFromDefaults()
        {
            // Because this returns false, OptionsModel.CheckSettingsDifferFromDefaults reports a
            // difference only when one of its non-stored options differs.
            return false;
        }

        public bool CheckSettingsByOptionNameDifferFromDefaults(Dictionary<string, object> settingsByOptionName)
        {
            return false;
        }

        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList()
        {
            // OptionsModel.GetSettingsCompareWithDefaultsList replaces this null with an empty
            // list before it adds non-stored options.
            return null;
        }

        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsByOptionNameCompareWithDefaultsList(Dictionary<string, object> settingsByOptionName)
        {
            return null;
        }

        public bool ComesFromSharedSettings(string propertyName)
        {
            return false;
        }

        public bool IsAdminSharedSetting(string propertyName)
        {
            return false;
        }

        public void Save()
        {
        }

        public ApplicationSettingsBase GetApplicationSettingsBase()
        {
            return null;
        }

        public bool GetIsPropertyUnlocked(string propertyName)
        {
            return false;
        }

        public void SetIsPropertyUnlocked(string propertyName, bool value)
        {
        }

        public bool GetIsPropertyLocked(string propertyName)
        {
            return false;
        }

        public void SetIsPropertyLocked(string propertyName, bool value)
        {
        }

        public bool IsUnlockedOptionNamesHasPendingChanges()
        {
            return false;
        }

        public void RefreshIsUnlockedOptionValue()
        {
        }

        public void ResetIsUnlockedOptionValue()
        {
        }

        public string GetUnlockedOptionNamesValue()
        {
            return null;
        }

        public string GetLockedOptionNamesValue()
        {
            return null;
        }

        public object GetDefaultOptionValue(string optionName)
        {
            return null;
        }

        public void SetSettings(IDictionary settings)
        {
            // The reference is kept as given. A null argument makes every later indexer access
            // throw NullReferenceException.
            _applicationSettings = settings;
        }

        public ConverterSettingsWrapper()
        {
            _applicationSettings = new Hashtable();
            // OptionsModel's named constructor sets this to true right after construction.
            CreateViewRepresentation = false;
        }
    }
}
