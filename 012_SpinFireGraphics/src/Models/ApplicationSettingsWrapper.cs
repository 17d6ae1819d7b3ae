/*
 * Adapts an `ApplicationSettingsBase`, which may be null, to `ISettingsWrapper`. Most readers
 * return null, false or an empty list when no settings object is held. Two extra string settings
 * record option names that are unlocked or locked. Each is a run of names, each ending in ";",
 * such as "A;B;". The get and set helpers read, append to or rebuild these strings through the
 * indexer. Pending-change checks and refresh compare them with
 * `SettingsExtensions.GetCurrentValue`.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;

namespace SpinFire.Graphics.Models
{
    public class ApplicationSettingsWrapper : ISettingsWrapper
    {
        const string UnlockedOptionNamesKey = "UnlockedOptionNames";
        const string LockedOptionNamesKey = "LockedOptionNames";

        readonly ApplicationSettingsBase applicationSettings;
        /// <summary>
        /// Held only in this object, not in the settings; the constructor sets it to true.
        /// </summary>
        bool createViewRepresentation;

        /// <summary>
        /// Null when there are no settings or no such property; in that case the setter does
        /// nothing.
        /// </summary>
        string UnlockedOptionNames
        {
            get
            {
                if (applicationSettings?.Properties[UnlockedOptionNamesKey] != null)
                {
                    return this[UnlockedOptionNamesKey].ToString();
                }
                return null;
            }
            set
            {
                if (applicationSettings?.Properties[UnlockedOptionNamesKey] != null)
                {
                    this[UnlockedOptionNamesKey] = value;
                }
            }
        }

        string LockedOptionNames
        {
            get
            {
                if (applicationSettings?.Properties[LockedOptionNamesKey] == null)
                {
                    return null;
                }
                return this[LockedOptionNamesKey].ToString();
            }
            set
            {
                if (applicationSettings?.Properties[LockedOptionNamesKey] != null)
                {
                    this[LockedOptionNamesKey] = value;
                }
            }
        }

        public bool CreateViewRepresentation
        {
            get { return createViewRepresentation; }
            set { createViewRepresentation = value; }
        }

        public CommonSettingsProvider CommonSettingsProvider
        {
            // Looks up the provider registered under this name; `as` gives null if it is absent or
            // of another type.
            get { return applicationSettings.Providers["CommonSettingsProvider"] as CommonSettingsProvider; }
        }

        /// <summary>
        /// The getter returns null for unknown names instead of letting `ApplicationSettingsBase`
        /// throw; the setter writes straight to the settings object.
        /// </summary>
        public object this[string optionName]
        {
            get
            {
                if (applicationSettings?.Properties[optionName] != null)
                {
                    return applicationSettings[optionName];
                }
                return null;
            }
            set
            {
                applicationSettings[optionName] = value;
            }
        }

        public void Reset()
        {
            applicationSettings?.Reset();
        }

        public void UpdateUI()
        {
            // Hands the settings context and the full property collection to the common provider.
            CommonSettingsProvider.UpdateSharedSettings(applicationSettings.Context, applicationSettings.Properties);
        }

        public bool CheckSettingsDifferFromDefaults()
        {
            return applicationSettings != null && SettingsExtensions.CheckSettingsDifferFromDefaults(applicationSettings);
        }

        public bool CheckSettingsByOptionNameDifferFromDefaults(Dictionary<string, object> settingsByOptionName)
        {
            return applicationSettings != null && SettingsExtensions.CheckSettingsByOptionNameDifferFromDefaults(applicationSettings, settingsByOptionName);
        }

        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList()
        {
            if (applicationSettings == null)
            {
                return new List<SettingsExtensions.CompareSettingsPropertyInfo>();
            }
            return SettingsExtensions.GetSettingsCompareWithDefaultsList(applicationSettings);
        }

        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsByOptionNameCompareWithDefaultsList(Dictionary<string, object> settingsByOptionName)
        {
            if (applicationSettings == null)
            {
                return new List<SettingsExtensions.CompareSettingsPropertyInfo>();
            }
            return SettingsExtensions.GetSettingsByOptionNameCompareWithDefaultsList(applicationSettings, settingsByOptionName);
        }

        /// <summary>
        /// With settings present, a name with no matching property counts as true; with no settings
        /// it is false.
        /// </summary>
        public bool ComesFromSharedSettings(string propertyName)
        {
            if (applicationSettings != null)
            {
                SettingsProperty property = applicationSettings.Properties[propertyName];
                if (property != null)
                {
                    return property.Attributes.Contains("ComesFromSharedSettings");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same rule as `ComesFromSharedSettings`, using the "AdminSharedSetting"
        /// attribute.
        /// </summary>
        public bool IsAdminSharedSetting(string propertyName)
        {
            if (applicationSettings != null)
            {
                SettingsProperty property = applicationSettings.Properties[propertyName];
                if (property != null)
                {
                    return property.Attributes.Contains("AdminSharedSetting");
                }
                return true;
            }
            return false;
        }

        public void Save()
        {
            applicationSettings?.Save();
        }

        public ApplicationSettingsBase GetApplicationSettingsBase()
        {
            return applicationSettings;
        }

        public bool GetIsPropertyUnlocked(string propertyName)
        {
            // Matches the name together with its ";" terminator.
            return UnlockedOptionNames != null && UnlockedOptionNames.Contains(propertyName + ";");
        }

        public void SetIsPropertyUnlocked(string propertyName, bool value)
        {
            // With no backing property, both locking lists stay untouched.
            if (UnlockedOptionNames != null)
            {
                if (GetIsPropertyUnlocked(propertyName) && !value)
                {
                    // The trailing ";" yields an empty last element, which keeps the terminator.
                    // For example, removing A from "A;B;B;" splits into A, B, B and the empty
                    // string. `Distinct` and the filter leave B and the empty string, which join
                    // to "B;".
                    UnlockedOptionNames = string.Join(";", UnlockedOptionNames.Split(';').Distinct().Where(name => name != propertyName));
                }
                if (!GetIsPropertyUnlocked(propertyName) && value)
                {
                    // Appends the name with its terminator, such as "B;" becoming "B;A;".
                    UnlockedOptionNames = UnlockedOptionNames + propertyName + ";";
                }
            }
        }

        public bool GetIsPropertyLocked(string propertyName)
        {
            return LockedOptionNames != null && LockedOptionNames.Contains(propertyName + ";");
        }

        public void SetIsPropertyLocked(string propertyName, bool value)
        {
            // Same scheme as `SetIsPropertyUnlocked`, applied to the locked list.
            if (LockedOptionNames != null)
            {
                if (GetIsPropertyLocked(propertyName) && !value)
                {
                    LockedOptionNames = string.Join(";", LockedOptionNames.Split(';').Distinct().Where(name => name != propertyName));
                }
                if (!GetIsPropertyLocked(propertyName) && value)
                {
                    LockedOptionNames = LockedOptionNames + propertyName + ";";
                }
            }
        }

        public bool IsUnlockedOptionNamesHasPendingChanges()
        {
            SettingsProperty unlockedProperty = applicationSettings?.Properties[UnlockedOptionNamesKey];
            SettingsProperty lockedProperty = applicationSettings?.Properties[LockedOptionNamesKey];
            // True if either list differs from what `GetCurrentValue` reports for its property. A
            // missing property never counts as a change.
            return unlockedProperty != null && !Equals(SettingsExtensions.GetCurrentValue(unlockedProperty), UnlockedOptionNames)
                || lockedProperty != null && !Equals(SettingsExtensions.GetCurrentValue(lockedProperty), LockedOptionNames);
        }

        public void RefreshIsUnlockedOptionValue()
        {
            // Only a list that currently reads as non-null is reloaded from `GetCurrentValue`.
            if (UnlockedOptionNames != null)
            {
                UnlockedOptionNames = applicationSettings == null
                    ? null
                    : SettingsExtensions.GetCurrentValue(applicationSettings.Properties[UnlockedOptionNamesKey]).ToString();
            }
            if (LockedOptionNames != null)
            {
                LockedOptionNames = applicationSettings == null
                    ? null
                    : SettingsExtensions.GetCurrentValue(applicationSettings.Properties[LockedOptionNamesKey]).ToString();
            }
        }

        public void ResetIsUnlockedOptionValue()
        {
            // Empties both lists, leaving nothing unlocked or locked; ignored for a property that
            // doesn't exist.
            UnlockedOptionNames = string.Empty;
            LockedOptionNames = string.Empty;
        }

        public string GetUnlockedOptionNamesValue()
        {
            return UnlockedOptionNames;
        }

        public string GetLockedOptionNamesValue()
        {
            return LockedOptionNames;
        }

        public object GetDefaultOptionValue(string optionName)
        {
            // The declared default of the named property, or null if there are no settings or no
            // such property.
            return applicationSettings?.Properties[optionName]?.DefaultValue;
        }

        public ApplicationSettingsWrapper(ApplicationSettingsBase applicationSettingsBase)
        {
            applicationSettings = applicationSettingsBase;
            CreateViewRepresentation = true;
        }
    }
}
