/*
 * Stores application settings by layering several Settings.config files: a shared directory named
 * in the executable's config, the roaming and local application-data files, a program-data file,
 * the executable's own file, and in-memory default overrides. GetPropertyValues resolves each
 * setting through these layers and tags user settings found in the shared file with marker
 * attributes. SetPropertyValues writes changed user settings to the roaming or local file and
 * application settings to the executable's file, each write under a cross-process named mutex.
 * Paths and the shared-enabled flag are computed lazily and cached per instance;
 * ReloadSharedSettings clears the two shared-related caches so later reads fetch them again.
 * Static helpers export, extract, reset and save settings on any Configuration. When the shared
 * directory cannot be used, ApplicationProperties.IsSharedSettingsAvailable_PrivateSet is cleared
 * and localized text from WPF resources describes the problem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml;
using ZetaLongPaths;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.Utilities
{
   public partial class CommonSettingsProvider : SettingsProvider, IApplicationSettingsProvider
   {
      /// <summary>
      /// Default section in the executable's config that holds the shared-settings switch and
      /// directory path; derived classes can replace it through SharedSettingsSection.
      /// </summary>
      private const String DefaultSharedSettingsSection = "SpinFire.Common.Properties.SharedSettings";
      private const String DefaultSharedSettingsPathSettingName = "SharedSettingsDirectoryPath";
      private const String DefaultSharedSettingsEnabledSettingName = "SharedSettingsEnabled";
      private const String DefaultApplicationSettings = "SpinFire.Common.Properties.ApplicationSettings";
      /// <summary>
      /// Marker keys added to a SettingsProperty's Attributes dictionary with an empty value. Only
      /// their presence is tested, to record that a user setting's value exists in the shared
      /// configuration.
      /// </summary>
      private const String ComesFromSharedSettingsAttribute = "ComesFromSharedSettings";
      private const String AdminSharedSettingAttribute = "AdminSharedSetting";
      public const String SettingsFileNameString = "Settings.config";
      /// <summary>
      /// Milliseconds SaveSettings waits for the named mutex; if the wait times out, the write is
      /// skipped without an error.
      /// </summary>
      private static readonly Int32 MutexTimeout = 2000;
      private static readonly String MutexName = "SpinFireCommonSettingsMutex";
      /// <summary>
      /// Named mutex, so every process that opens the same name serializes its writes to the
      /// settings files with this provider.
      /// </summary>
      private static readonly Mutex SharedSettingMutex = MutexUtilities.CreateOrOpenMutex(MutexName);
      /// <summary>
      /// Static and shared by all provider instances; created on the first SetDefaultValue call and
      /// keyed "section.setting". While it is null, TryGetDefaultValue simply reports no override.
      /// </summary>
      private static Dictionary<String, String> _defaultValues;
      /// <summary>
      /// Caches for the lazily built file paths. Each one is computed on first access and then
      /// reused for the lifetime of the instance; ExecutablePath lowercases the unescaped CodeBase
      /// path, so "%20" becomes a space before the directory is taken.
      /// </summary>
      private String _executablePath;
      private String _executableConfigPath;
      private String _localConfigPath;
      private String _roamConfigPath;
      private String _programDataConfigPath;
      /// <summary>
      /// Shared directory path read from the executable's config. ReloadSharedSettings sets it back
      /// to null so the next access reads the file again.
      /// </summary>
      private String _customSettingsLocationPath;
      /// <summary>
      /// Tri-state cache: null means not read yet since construction or the last
      /// ReloadSharedSettings; otherwise it holds the parsed switch.
      /// </summary>
      private Boolean? _sharedSettingsEnabled;
      private String _applicationName;

      /// <summary>
      /// Gets the executable directory path.
      /// </summary>
      private String ExecutablePath => (_executablePath ?? (_executablePath = Uri.UnescapeDataString(new UriBuilder(AssemblyOwner.CodeBase).Path))).ToLowerInvariant();

      /// <summary>
      /// Gets the path of the executable's configuration file.
      /// </summary>
      private String ExecutableConfigPath => _executableConfigPath ?? (_executableConfigPath =
                                                  ZlpPathHelper.Combine(ZlpPathHelper.GetDirectoryPathNameFromFilePath(ExecutablePath), SettingsFileName));

      /// <summary>
      /// Gets local configuration file's path.
      /// </summary>
      private String LocalConfigPath => _localConfigPath ?? (_localConfigPath = ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, SettingsFileName));

      /// <summary>
      /// Gets roaming configuration file's path.
      /// </summary>
      private String RoamConfigPath => _roamConfigPath ?? (_roamConfigPath = ZlpPathHelper.Combine(ApplicationProperties.RoamingApplicationDataPath, SettingsFileName));

      /// <summary>
      /// Gets program data configuration file's path.
      /// </summary>
      private String ProgramDataConfigPath => _programDataConfigPath ?? (_programDataConfigPath = ZlpPathHelper.Combine(ApplicationPaths.ProgramDataPath, SettingsFileName));

      /// <summary>
      /// Gets the shared settings directory path read from the executable's configuration file.
      /// </summary>
      private String CustomSettingsLocationPath => _customSettingsLocationPath ?? (_customSettingsLocationPath = ExecutableConfigPath.OpenConfiguration().GetValue("applicationSettings/",
                                                       SharedSettingsSection, SharedSettingsPathSettingName));

      /// <summary>
      /// Reads the switch from the executable's config once and caches it. A missing value or one
      /// that Boolean.TryParse rejects (for example "yes") counts as false, so shared settings stay
      /// off unless the text is "true" in any letter case.
      /// </summary>
      private Boolean IsSharedSettingsEnabled
      {
         get
         {
            if (!_sharedSettingsEnabled.HasValue) // check if value wasn't already loaded
            {
               var value = GetSharedEnabledValue();

               if (value != null && Boolean.TryParse(value, out var sharedEnabled))
               {
                  _sharedSettingsEnabled = sharedEnabled;
               }
               else
               {
                  _sharedSettingsEnabled = false;
               }
            }

            return _sharedSettingsEnabled.Value;
         }
      }

      /// <summary>
      /// Should be implemented by derived classes to return the assebmly whose directory holds the settings file.
      /// </summary>
      protected virtual Assembly AssemblyOwner => Assembly.GetExecutingAssembly();

      /// <summary>
      /// Should be overrided by derived classes if they wish for a different settings file name.
      /// </summary>
      protected virtual String SettingsFileName => SettingsFileNameString;

      /// <summary>
      /// Should be overrided by derived classes to get the section that will be looked at in the setting file when reading shared settings.
      /// </summary>
      protected virtual String SharedSettingsSection => DefaultSharedSettingsSection;

      /// <summary>
      /// Should be overrided by derived classes to get the shared setting name for the custom path.
      /// </summary>
      protected virtual String SharedSettingsPathSettingName => DefaultSharedSettingsPathSettingName;

      /// <summary>
      /// Should be overrided by derived classes to get the shared setting name that enables shared settings.
      /// </summary>
      protected virtual String SharedSettingsEnabledSettingName => DefaultSharedSettingsEnabledSettingName;

      /// <summary>
      /// Opens the shared configuration anew on each access; it is not cached. Returns null when
      /// shared settings are marked unavailable or switched off.
      /// </summary>
      public Configuration SharedSettingsConfiguration
      {
         get
         {
            if (!ApplicationProperties.IsSharedSettingsAvailable_PrivateSet || !IsSharedSettingsEnabled)
            {
               return null;
            }

            // Opening can fail in two ways: the configuration is null, and exceptionMessage may
            // carry the reason. The method handles the two separately.
            var configuration = CustomSettingsLocationPath.FindTryOpenConfiguration(out String exceptionMessage);

            if (configuration != null)
            {
               // Resets the freshly opened configuration before callers read from it.
               ConfigurationExtensions.ResetSettings(configuration);
            }

            if (!String.IsNullOrEmpty(exceptionMessage))
            {
               // Reports the failure once and then marks shared settings unavailable, so later
               // accesses return null at the first check instead of showing the dialog again.
               // Whatever configuration was obtained is still returned to this caller.
               MessageBox.Show($"{String.Format(GetResourceString("UnableToReadContentOfSharedDirectory"), CustomSettingsLocationPath)}{Environment.NewLine}{GetResourceString("SharedSettingsWillNotBeApplied")}", GetResourceString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand, exceptionMessage, false);
               ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = false;
            }

            return configuration;
         }
      }

      // Don't need the application name, since everything is stored in the same file 
      // on the same path, according to the same format.
      public override String ApplicationName
      {
         // The stored name is not used anywhere in this class to build paths or choose sections.
         get
         {
            return _applicationName;
         }
         set
         {
            _applicationName = value;
         }
      }

      /// <summary>
      /// Exposes the cached switch without starting a read, so callers can tell "not loaded yet"
      /// (null) apart from a loaded false.
      /// </summary>
      internal Boolean? BareIsSharedSettingsEnabled
      {
         get
         {
            return _sharedSettingsEnabled;
         }
      }

      /// <summary>
      /// Looks the key up in the current WPF application's resources and returns null when it is
      /// not found. Application.Current must exist when this runs.
      /// </summary>
      private static String GetResourceString(String key)
      {
         return Application.Current.TryFindResource(key)?.ToString();
      }

      #region Static Settings Methods

      /// <summary>
      /// Writes each dictionary entry into the named client settings section of the configuration,
      /// in memory only; the caller is responsible for saving. Keys must be strings and values must
      /// be PropertyCollection instances, or the casts below throw.
      /// </summary>
      private static void WriteSettings(Configuration configuration, String settingsGroupName, String settingsGroupSectionName, IDictionary dictionary)
      {
         // The section is requested with true here, while ResetSettings passes false. If the call
         // still yields null, the save is aborted with an exception.
         var section = configuration.GetClientSettingsSection(settingsGroupName, settingsGroupSectionName, true);
         if (section == null)
         {
            throw new ConfigurationErrorsException("Settings save failed. No section.");
         }

         var subSection = section;
         var settingElementCollection = subSection.Settings;

         foreach (DictionaryEntry dictionaryEntry in dictionary)
         {
            // Updates an existing element in place so its position and other attributes are kept;
            // an element is created only when the name is new.
            var settingElement = settingElementCollection.Get((String)dictionaryEntry.Key);
            if (settingElement == null)
            {
               settingElement = new SettingElement
               {
                  Name = (String)dictionaryEntry.Key
               };
               settingElementCollection.Add(settingElement);
            }

            var propertyCollection = (PropertyCollection)dictionaryEntry.Value;
            settingElement.SerializeAs = propertyCollection.SettingsSerializeAs;
            // Replaces the whole value node with the serialized XML produced by
            // SerializePropertyValue.
            settingElement.Value.ValueXml = propertyCollection.Value;
         }
      }

      /// <summary>
      /// Resets the setting for all configurations in the dictionary to the default value.
      /// </summary>
      /// <param name="settingsGroupNameByConfiguration">A dictionary where the key is a configuration element and value is the settings group name (like applicationSettings or userSettings)</param>
      /// <param name="context">Context for this current settings reset.</param>
      /// <param name="saveConfiguration">Boolean defining if all the given configurations should save after the new values are applied.</param>
      /// <exception cref="ConfigurationErrorsException">Thrown when there are errors trying to save the configuration.</exception>
      public static void ResetConfigurations(Dictionary<Configuration, String> settingsGroupNameByConfiguration, SettingsContext context, Boolean saveConfiguration)
      {
         // Each configuration is reset against its own group name. If a save throws, the loop
         // stops and the remaining configurations are left untouched.
         foreach (Configuration configuration in settingsGroupNameByConfiguration.Keys)
         {
            ResetSettings(configuration, settingsGroupNameByConfiguration[configuration], context, saveConfiguration);
         }
      }

      /// <summary>
      /// Saves all configurations that are in the configurations collection
      /// </summary>
      /// <param name="configurations">Configurations to save.</param>
      /// <exception cref="ConfigurationErrorsException">Thrown when there are errors trying to save the configurations.</exception>
      public static void SaveConfigurations(Configuration[] configurations)
      {
         // Saves in array order and stops at the first failure, so earlier files stay saved and
         // later ones are not written.
         foreach (Configuration configuration in configurations)
         {
            try
            {
               configuration.Save();
               // After each save, the configuration is copied to its long-path location.
               ConfigurationExtensions.CopyToLongPath(configuration);
            }
            catch (ConfigurationErrorsException confError)
            {
               // Rewraps with a "Settings save failed." prefix and keeps the original exception as
               // InnerException.
               throw new ConfigurationErrorsException("Settings save failed. " + confError.Message, confError);
            }
         }
      }

      /// <summary>
      /// Puts a configuration's settings back to their defaults. Application settings are compared
      /// one by one with their DefaultSettingValueAttribute; any other group is emptied entirely.
      /// </summary>
      private static void ResetSettings(Configuration configuration, String settingsGroupName, SettingsContext context, Boolean save = true)
      {
         var sectionName = context.GetSectionName();
         // Passes false and returns early on null, so a missing section is neither created nor
         // saved.
         var section = configuration.GetClientSettingsSection(settingsGroupName, sectionName, false);

         // first check if there is any element in the section.
         if (section == null || section.Settings.Count <= 0)
         {
            return;
         }

         switch (settingsGroupName)
         {
            case "applicationSettings":
               // The settings class type comes from the context; each stored element name is
               // looked up as a property on that class to find its declared default.
               var settingsClassType = (Type)context["SettingsClassType"];

               foreach (SettingElement element in section.Settings)
               {
                  var property = settingsClassType.GetProperty(element.Name);
                  var defaultValue = Attribute.GetCustomAttribute(property, typeof(DefaultSettingValueAttribute)) as DefaultSettingValueAttribute;

                  // if there is a default value defined and the value is not the default, reset it.
                  if (defaultValue != null)
                  {
                     // Only differing values are replaced. Example: the default is "True" and the
                     // stored value is "False"; InnerXml "False" is not "True", so a new element
                     // with the same tag name and inner XML "True" replaces it.
                     if (element.Value.ValueXml.InnerXml != defaultValue.Value)// Reset to default value
                     {
                        // Create new node to replace the saved one.
                        var document = new XmlDocument();
                        var node = document.CreateElement(element.Value.ValueXml.Name);

                        // An empty default leaves the new element with no content instead of
                        // assigning an empty InnerXml.
                        if (!String.IsNullOrEmpty(defaultValue.Value))
                        {
                           node.InnerXml = defaultValue.Value;
                        }

                        element.Value.ValueXml = node;
                     }
                  }
               }

               break;
            default:
               // For userSettings and any other group, every element is removed, so readers fall
               // back to values from other files or to defaults.
               section.Settings.Clear();

               break;
         }

         try
         {
            if (save)
            {
               // Saving happens only after the whole section has been modified, so one file write
               // covers all reset elements.
               SaveConfigurations(new[] { configuration });
            }
         }
         catch (ConfigurationErrorsException confError)
         {
            throw new ConfigurationErrorsException("Settings save failed. " + confError.Message, confError);
         }
      }

      #endregion

      #region SettingsProvider Overrides

      /// <summary>
      /// Checks that the shared directory exists and contains at least one *.config file. On
      /// failure it fills localized errorText and errorDetails and clears the availability flag. On
      /// success it leaves the flag unchanged; only UpdateSharedSettings sets it back to true.
      /// </summary>
      private Boolean CheckCustomSettingsAvailable(out String errorText, out String errorDetails)
      {
         errorDetails = null;
         errorText = null;
         var path = CustomSettingsLocationPath;

         if (ZlpIOHelper.DirectoryExists(path))
         {
            try
            {
               // Listing the directory can throw, for example when access is denied or the share
               // is unreachable; that case is handled by the catch below, with its own message.
               if (!new ZlpDirectoryInfo(path).GetFiles("*.config").Any())
               {
                  errorText = $"{String.Format(GetResourceString("NoConfigFileInSharedDirectory"), path)}{Environment.NewLine}{GetResourceString("SharedSettingsWillNotBeApplied")}";
                  errorDetails = $"{GetResourceString("FileNotFound")} ({path})";
                  ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = false;
                  return false;
               }
            }
            catch (Exception ex)
            {
               errorText = $"{String.Format(GetResourceString("SharedSettingsDirectoryIsNotAvailable"), path)}{Environment.NewLine}{GetResourceString("SharedSettingsWillNotBeApplied")}";
               errorDetails = ex.Message;
               ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = false;
               return false;
            }
         }
         else
         {
            errorText = $"{String.Format(GetResourceString("SharedSettingsDirectoryDoesNotExist"), path)}{Environment.NewLine}{GetResourceString("SharedSettingsWillNotBeApplied")}";
            errorDetails = $"{GetResourceString("DirectoryNotExists")} ({path})";
            ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = false;
            return false;
         }

         return true;
      }

      /// <summary>
      /// A setting must carry exactly one scope attribute. Both or neither throws
      /// ConfigurationErrorsException, with the literal text "BothScopeAttributes" or
      /// "NoScopeAttributes".
      /// </summary>
      private static Boolean IsUserSetting(SettingsProperty setting)
      {
         var isUserScoped = setting.Attributes[typeof(UserScopedSettingAttribute)] is UserScopedSettingAttribute;
         var isApplicationScoped = setting.Attributes[typeof(ApplicationScopedSettingAttribute)] is ApplicationScopedSettingAttribute;

         if (isUserScoped && isApplicationScoped)
            throw new ConfigurationErrorsException("BothScopeAttributes");

         if (!isUserScoped && !isApplicationScoped)
            throw new ConfigurationErrorsException("NoScopeAttributes");

         return isUserScoped; // if it is user scoped, it is a user's setting.
      }

      /// <summary>
      /// Returns false when the setting has no SettingsManageabilityAttribute. Otherwise the
      /// attribute's flags are tested against Roaming, and callers route settings reported as
      /// unmanageable to the roaming file and all others to the local file.
      /// </summary>
      private static Boolean IsUnmanageableSetting(SettingsProperty setting)
      {
         var manageability = setting.Attributes[typeof(SettingsManageabilityAttribute)] as SettingsManageabilityAttribute;
         return manageability != null && (manageability.Manageability & SettingsManageability.Roaming) == 0;
      }

      /// <summary>
      /// Looks up an override that SetDefaultValue registered under the "section.setting" key;
      /// callers must build the key in that same form.
      /// </summary>
      private static Boolean TryGetDefaultValue(String settingName, out String value)
      {
         value = null;
         return _defaultValues != null && _defaultValues.TryGetValue(settingName, out value);
      }

      /// <summary>
      /// Writes one group of changed settings to one file. An empty dictionary returns before the
      /// file is opened or the mutex is taken.
      /// </summary>
      private static void SaveSettings(String configurationPath, String settingsGroupName, String settingsGroupSectionName, IDictionary settings)
      {
         if (settings.Count <= 0)
         {
            return;
         }
         // A null mutex, or a wait that exceeds MutexTimeout, skips the write entirely and
         // silently. The changes are then lost for this call.
         if (SharedSettingMutex?.WaitOne(MutexTimeout) ?? false)
         {
            try
            {
               var configuration = ConfigurationExtensions.OpenConfiguration(configurationPath);
               // The arguments are passed crosswise because callers give the section name first:
               // SetPropertyValues passes (path, sectionName, "userSettings"), so WriteSettings
               // receives "userSettings" as its group and sectionName as its section.
               WriteSettings(configuration, settingsGroupSectionName, settingsGroupName, settings);
               configuration.TrySave();
            }
            finally
            {
               // Released in finally so an exception during open or write does not leave other
               // processes blocked until this one exits.
               SharedSettingMutex?.ReleaseMutex();
            }
         }
      }

      /// <summary>
      /// Clears only the shared-directory path and switch caches; the file paths derived from the
      /// executable and data folders stay cached.
      /// </summary>
      protected void ReloadSharedSettings()
      {
         _customSettingsLocationPath = null;
         _sharedSettingsEnabled = null;
      }

      /// <summary>
      /// Pairs a setting's serialization mode with its serialized XML node. WriteSettings reads
      /// both fields when it fills a SettingElement.
      /// </summary>
      private struct PropertyCollection
      {
         internal readonly SettingsSerializeAs SettingsSerializeAs;
         internal readonly XmlNode Value;

         internal PropertyCollection(SettingsSerializeAs serializeAs, XmlNode value)
         {
            SettingsSerializeAs = serializeAs;
            Value = value;
         }
      }

      /// <summary>
      /// Extracts all possible settings from the given configuration
      /// </summary>
      /// <param name="configuration">Configuration where settings collection will be extracted from</param>
      /// <param name="context">One context of information about the settings being extracted</param>
      /// <param name="collection">A collection that contains information about the settings to extract</param>
      /// <returns>The settings found in the configuration.</returns>
      public static List<SettingsExtensions.CompareSettingsPropertyInfo> ExtractSettingsFromConfiguration(Configuration configuration, SettingsContext context, SettingsPropertyCollection collection)
      {
         // Builds one comparison entry for each setting found in the given configuration; settings
         // absent from it produce no entry.
         var ret = new List<SettingsExtensions.CompareSettingsPropertyInfo>();
         var sectionName = context.GetSectionName();

         var unlockedOptionProp = collection["UnlockedOptionNames"];
         // The default value of the UnlockedOptionNames property is a ";"-terminated list of
         // names. A setting is in the list when the text contains "Name;".
         var lockedOptions = unlockedOptionProp == null ? String.Empty : unlockedOptionProp.DefaultValue.ToString();

         foreach (SettingsProperty settingsProperty in collection)
         {
            var settingName = settingsProperty.Name;
            //skip this property that were removed
            if (settingName == "Selected3DPackingContainer")
            {
               // This name is excluded from extraction and from ExportSettings.
               continue;
            }

            SettingsExtensions.CompareSettingsPropertyInfo compareResult = null;

            if (settingsProperty.Attributes[typeof(SpecialSettingAttribute)] is SpecialSettingAttribute specialAttribute && specialAttribute.SpecialSetting == SpecialSetting.ConnectionString)
            {
               // Connection strings are looked up in the connectionStrings section under
               // "section.setting", the same key GetPropertyValues uses.
               var connectionStringSettingName = $"{sectionName}.{settingName}";

               //if section and connection string are present, we take its value
               var connectionStringSection = configuration.ConnectionStrings.ConnectionStrings;
               if (connectionStringSection?[connectionStringSettingName] != null)
               {
                  //and advise current string is not default
                  compareResult = new SettingsExtensions.CompareSettingsPropertyInfo(settingName, settingsProperty.PropertyType, connectionStringSection[connectionStringSettingName].ConnectionString, null, false, null, true, false);
               }
            }
            else
            {
               // Picks the group from the setting's scope; IsUserSetting throws if the scope
               // attributes are missing or conflicting.
               var settingsGroupName = IsUserSetting(settingsProperty) ? "userSettings/" : "applicationSettings/";
               var value = configuration.GetValue(settingsGroupName, sectionName, settingsProperty.Name); // GetSetting returns a string
               if (value != null)
               {
                  var isInUserContext = settingsProperty.Attributes[ComesFromSharedSettingsAttribute] == null;
                  // A value may be imported when the process is elevated, when the property is not
                  // marked as coming from the shared settings, or when its name appears in the
                  // UnlockedOptionNames list.
                  var isSafeToSave = UACUtilities.IsProcessElevated || isInUserContext || lockedOptions.Contains(settingName + ";");

                  var errorMessage = Application.Current.TryFindResource("ImportSharedSettingsWarning").ToString();

                  var unsafeSettings = new[] { DefaultSharedSettingsEnabledSettingName, DefaultSharedSettingsPathSettingName };

                  // The two settings that turn shared settings on and point to their directory are
                  // blocked for non-elevated processes whatever the other conditions say, and they
                  // get a more specific warning.
                  if (!UACUtilities.IsProcessElevated && unsafeSettings.Any(s => s.Equals(settingName)))
                  {
                     isSafeToSave = false;
                     errorMessage = Application.Current.TryFindResource("ImportSharedSettingsNonPrivilegedUserWarning").ToString();
                  }

                  // The entry starts with no value and an error message only when importing is
                  // blocked; Value and Success are filled below only if the string converts.
                  compareResult = new SettingsExtensions.CompareSettingsPropertyInfo(settingName, settingsProperty.PropertyType, null, isSafeToSave ? null : errorMessage, false, null, isSafeToSave, false);

                  var converter = TypeDescriptor.GetConverter(settingsProperty.PropertyType);
                  if (converter.CanConvertTo(typeof(String)) && converter.CanConvertFrom(typeof(String)))
                  {
                     try
                     {
                        // The conversion uses the invariant culture, matching how values are
                        // stored in the config file. A parse failure is kept as the entry's error
                        // instead of being thrown.
                        compareResult.Value = converter.ConvertFromInvariantString(value);
                        compareResult.Success = true;
                     }
                     catch (Exception ex)
                     {
                        compareResult.Error = ex.Message;
                     }
                  }
                  else
                  {
                     compareResult.Error = $"{Application.Current.TryFindResource("CannotConvertFromStringTo")} {settingsProperty.PropertyType.Name}.";
                  }
               }
            }

            if (compareResult != null)
            {
               ret.Add(compareResult);
            }
         }

         return ret;
      }

      /// <summary>
      /// Reads the raw shared-settings switch from the executable's config; open failures are
      /// discarded, and IsSharedSettingsEnabled parses the result.
      /// </summary>
      internal String GetSharedEnabledValue()
      {
         return ExecutableConfigPath.TryOpenConfiguration(out _, false).GetValue("applicationSettings/", SharedSettingsSection, SharedSettingsEnabledSettingName);
      }

      /// <summary>
      /// Reads and writes a user setting in the local file under the fixed default section, not
      /// under the section of any settings context.
      /// </summary>
      internal String GetUserSettingValue(String settingName)
      {
         return LocalConfigPath.TryOpenConfiguration(out _, false).GetValue("userSettings/", DefaultApplicationSettings, settingName);
      }

      internal void SetUserSettingValue(String settingName, String value)
      {
         LocalConfigPath.TryOpenConfiguration(out _, false).SetValue("userSettings/", DefaultApplicationSettings, settingName, value);
      }

      /// <summary>
      /// Writes all properties that are collected on configuration files
      /// </summary>
      /// <param name="settingsConfiguration">Settings configuration that will be saved, it was extracted from file according to CommonSettingsProvider</param>
      /// <param name="context">One context of information about the settings being exported</param>
      /// <param name="collection">A collection that contains information about the settings to write</param>
      public static void ExportSettings(Configuration settingsConfiguration, SettingsContext context, SettingsPropertyValueCollection collection)
      {
         var sectionName = context.GetSectionName();

         IDictionary userSettings = new Hashtable();
         IDictionary applicationSettings = new Hashtable();

         foreach (SettingsPropertyValue settingsPropertyValue in collection)
         {
            var settingName = settingsPropertyValue.Name;
            //skip this property that were removed
            if (settingName == "Selected3DPackingContainer")
            {
               continue;
            }

            var settingsProperty = settingsPropertyValue.Property;
            var isUserSetting = IsUserSetting(settingsProperty);
            // Serialization happens here, so the XML written matches the property's SerializeAs
            // mode.
            var propertyCollection = new PropertyCollection(settingsProperty.SerializeAs, settingsProperty.SerializePropertyValue(settingsPropertyValue));

            if (isUserSetting)
            {
               userSettings[settingsProperty.Name] = propertyCollection;
            }
            else
            {
               applicationSettings[settingsProperty.Name] = propertyCollection;
            }
         }

         if (userSettings.Count > 0)
         {
            WriteSettings(settingsConfiguration, "userSettings", sectionName, userSettings);
         }

         if (applicationSettings.Count > 0)
         {
            WriteSettings(settingsConfiguration, "applicationSettings", sectionName, applicationSettings);
         }
      }

      /// <summary>
      /// Registers or replaces an override default under "section.setting". Example: section "Sec"
      /// and setting "Theme" give the key "Sec.Theme", which GetPropertyValues checks before the
      /// executable's config and the context default.
      /// </summary>
      public static void SetDefaultValue(ApplicationSettingsBase applicationSettingsBase, String settingsName, String newValue)
      {
         if (_defaultValues == null)
         {
            _defaultValues = new Dictionary<String, String>();
         }

         var sectionName = applicationSettingsBase.Context.GetSectionName();
         var parameterName = sectionName + "." + settingsName;

         if (_defaultValues.ContainsKey(parameterName))
         {
            _defaultValues[parameterName] = newValue;
         }
         else
         {
            _defaultValues.Add(sectionName + "." + settingsName, newValue);
         }
      }

      /// <summary>
      /// ProviderBase.Initialize rejects a null or empty name, so a fixed fallback name is supplied
      /// first.
      /// </summary>
      public override void Initialize(String name, NameValueCollection config)
      {
         if (String.IsNullOrEmpty(name))
         {
            name = "CommonSettingsProvider";
         }

         base.Initialize(name, config);
      }

      /// <summary>
      /// Checks that all four settings files can be opened and, when shared settings are switched
      /// on, that the shared directory is usable. Problems are collected as localized text rather
      /// than thrown.
      /// </summary>
      public void CheckConfigurationSettings(out String errorText, out String errorDetails)
      {
         errorDetails = String.Empty;
         errorText = String.Empty;
         
         var executableConfig = ExecutableConfigPath.TryOpenConfiguration(out var executableMessage, true);
         var roamConfig = RoamConfigPath.TryOpenConfiguration(out var roamMessage, true);
         var localConfig = LocalConfigPath.TryOpenConfiguration(out var localMessage, true);
         var programDataConfig = ProgramDataConfigPath.TryOpenConfiguration(out var appDataMessage, true);

         var configurationMessages = new Dictionary<String, String>
                                   {
                                      { ExecutableConfigPath, executableMessage },
                                      { RoamConfigPath, roamMessage },
                                      { LocalConfigPath, localMessage },
                                      { ProgramDataConfigPath, appDataMessage }
                                   };

         // Adds one error line and one detail line for each file whose open returned a non-blank
         // message.
         foreach (var item in configurationMessages.Where(item => !String.IsNullOrWhiteSpace(item.Value)).ToList())
         {
            errorText += String.Format(GetResourceString("OpenConfigurationFileError"), item.Key);
            errorText += Environment.NewLine;
            errorDetails += item.Value;
            errorDetails += Environment.NewLine;
         }

         // Without the executable's config, the shared-settings switch cannot be read, so the
         // shared checks are skipped.
         if (executableConfig == null)
         {
            return;
         }

         Boolean isValueAvailable;
         try
         {
            // The TryParse result is ignored; a missing or unparseable switch leaves
            // isValueAvailable false, and the method returns below.
            Boolean.TryParse(executableConfig.GetValue("applicationSettings/", SharedSettingsSection, SharedSettingsEnabledSettingName), out isValueAvailable);
         }
         catch (ConfigurationErrorsException)
         {
            // this is a bit dirty, but what it does is to simply return if an exception is thrown to skip any shared setting change since we don't know if there is
            // any configuration active for it.
            return;
         }

         if (!isValueAvailable)
         {
            return;
         }

         // The texts are appended even on success, when they are null, so errorText and
         // errorDetails gain a trailing newline in that case.
         CheckCustomSettingsAvailable(out var errorFileExists, out var errorFileExceptionMessage);
         errorText += errorFileExists;
         errorText += Environment.NewLine;
         errorDetails += errorFileExceptionMessage;
         errorDetails += Environment.NewLine;

         // check if it is still available for this computer and mark it as so
         if (ApplicationProperties.IsSharedSettingsAvailable_PrivateSet)
         {
            // Runs only if CheckCustomSettingsAvailable did not clear the flag. Opening the shared
            // configuration can still fail, for example on an unreadable file, which also marks
            // shared settings unavailable.
            CustomSettingsLocationPath.FindTryOpenConfiguration(out String errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
            {
               errorText += String.Format(GetResourceString("UnableToReadContentOfSharedDirectory"), CustomSettingsLocationPath);
               errorText += $"{Environment.NewLine}{GetResourceString("SharedSettingsWillNotBeApplied")}";
               errorDetails += errorMessage;
               ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = false;
            }
         }
      }

      /// <summary>
      /// Refreshes which user settings are marked as coming from the shared configuration, without
      /// loading any values. Availability is re-evaluated first, so a restored shared directory
      /// becomes usable again.
      /// </summary>
      public void UpdateSharedSettings(SettingsContext context, SettingsPropertyCollection collection)
      {
         // reload the configuration just in case the custom configuration was deleted.
         ReloadSharedSettings();

         if (CheckCustomSettingsAvailable(out _, out _))
         {
            // This is where the availability flag is set back to true after an earlier failure.
            ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = true;
         }

         var sharedConfig = SharedSettingsConfiguration;
         var sectionName = context.GetSectionName();

         foreach (SettingsProperty settingsProperty in collection)
         {
            // The wrapper refers to the same SettingsProperty, so adding or removing attributes
            // through it changes the property itself.
            var settingsPropertyValue = new SettingsPropertyValue(settingsProperty);

            // if it is not a user setting does not care since they cannot be overridden with custom settings.
            if (!IsUserSetting(settingsProperty))
            {
               continue;
            }

            // Both markers are removed first so that stale flags from an earlier pass do not
            // survive when the shared value has been deleted.
            if (settingsProperty.Attributes[ComesFromSharedSettingsAttribute] != null)
            {
               settingsPropertyValue.Property.Attributes.Remove(ComesFromSharedSettingsAttribute);
            }

            if (settingsProperty.Attributes[AdminSharedSettingAttribute] != null)
            {
               settingsPropertyValue.Property.Attributes.Remove(AdminSharedSettingAttribute);
            }

            String sharedSettingValue = null;
            if (IsSharedSettingsEnabled)
            {
               sharedSettingValue = sharedConfig.GetValue("userSettings/", sectionName, settingsProperty.Name);
               if (sharedSettingValue != null)
               {
                  settingsPropertyValue.Property.Attributes.Add(ComesFromSharedSettingsAttribute, String.Empty);
               }
            }

            // Elevated processes get the admin marker whenever the shared file holds a value. The
            // lookup repeats only if the enabled check above did not already find one.
            if (UACUtilities.IsProcessElevated)
            {
               if (sharedSettingValue == null)
               {
                  sharedSettingValue = sharedConfig.GetValue("userSettings/", sectionName, settingsProperty.Name);
               }

               if (sharedSettingValue != null)
               {
                  settingsPropertyValue.Property.Attributes.Add(AdminSharedSettingAttribute, String.Empty);
               }
            }
         }
      }

      /// <summary>
      /// Returns a collection of all the values stored by this settings provider.
      /// </summary>
      /// <param name="context"> context of the settings being read. </param>
      /// <param name="collection"> collection of settings. </param>
      /// <returns> collection of property names and their values. </returns>
      public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
      {
         // reload the configuration just in case the custom configuration was deleted.
         ReloadSharedSettings();

         // The shared configuration is null when shared settings are off or unavailable; the file
         // configurations are opened for every call so that changes made by other processes are
         // seen.
         var sharedConfiguration = SharedSettingsConfiguration;
         var executablesConfiguration = ExecutableConfigPath.OpenConfiguration();
         var roamFileConfiguration = RoamConfigPath.OpenConfiguration();
         var localFileConfiguration = LocalConfigPath.OpenConfiguration();
         var programDataConfiguration = ProgramDataConfigPath.OpenConfiguration();

         var collectionOfValues = new SettingsPropertyValueCollection();
         var sectionName = context.GetSectionName();

         // The UnlockedOptionNames value from the shared file lists names ending with ";". A
         // listed setting keeps the user's own value from the local or roaming file even when the
         // shared file defines it.
         var lockedOptions = sharedConfiguration.GetValue("userSettings/", sectionName, "UnlockedOptionNames");

         foreach (SettingsProperty settingsProperty in collection)
         {
            var settingName = settingsProperty.Name;
            var settingsPropertyValue = new SettingsPropertyValue(settingsProperty);
            var specialSettingAttribute = settingsProperty.Attributes[typeof(SpecialSettingAttribute)] as SpecialSettingAttribute;
            var isConnectionString = specialSettingAttribute != null
                                     && specialSettingAttribute.SpecialSetting == SpecialSetting.ConnectionString;
            // connection strings are 'special'...just use them
            var connectionStringSettingName = sectionName + "." + settingName;

            // Connection strings come only from the executable's config, or from the property's
            // default when that default is a string; otherwise they are empty. No other layer is
            // consulted.
            if (isConnectionString)
            {
               var connectionStringSection = executablesConfiguration.ConnectionStrings.ConnectionStrings;
               if (connectionStringSection?[connectionStringSettingName] != null)
               {
                  settingsPropertyValue.PropertyValue = connectionStringSection[connectionStringSettingName].ConnectionString;
               }
               else
               {
                  if (settingsProperty.DefaultValue is String)
                  {
                     settingsPropertyValue.PropertyValue = settingsProperty.DefaultValue;
                  }
                  else
                  {
                     settingsPropertyValue.PropertyValue = String.Empty;
                  }
               }

               settingsPropertyValue.IsDirty = false;
               collectionOfValues.Add(settingsPropertyValue);

               continue;
            }

            var isUserSetting = IsUserSetting(settingsProperty);
            // we always want to get all settings to marked the ones that comes from shared settings if present.
            var isUnmanageableSetting = IsUnmanageableSetting(settingsProperty);
            String elementValue = null;
            String settingValue = null;
            // For a user setting, settingValue becomes the property's default and elementValue its
            // current value. Either one falls back to the other when it is missing.
            if (isUserSetting)
            {
               if (settingsProperty.Attributes[ComesFromSharedSettingsAttribute] != null)
               {
                  settingsPropertyValue.Property.Attributes.Remove(ComesFromSharedSettingsAttribute);
               }

               if (settingsProperty.Attributes[AdminSharedSettingAttribute] != null)
               {
                  settingsPropertyValue.Property.Attributes.Remove(AdminSharedSettingAttribute);
               }

               if (IsSharedSettingsEnabled)
               {
                  settingValue = sharedConfiguration.GetValue("userSettings/", sectionName, settingsProperty.Name);
                  if (settingValue != null)
                  {
                     settingsPropertyValue.Property.Attributes.Add(ComesFromSharedSettingsAttribute, String.Empty);
                  }
               }

               if (UACUtilities.IsProcessElevated)
               {
                  if (settingValue == null)
                  {
                     settingValue = sharedConfiguration.GetValue("userSettings/", sectionName, settingsProperty.Name);
                  }

                  if (settingValue != null)
                  {
                     settingsPropertyValue.Property.Attributes.Add(AdminSharedSettingAttribute, String.Empty);
                  }
               }

               // Local data is read when the shared file has no value, or when shared settings are
               // on, the list is non-empty and this name is listed (UnlockedOptionNames itself
               // counts as listed for elevated processes). Example: the list is "Theme;" and the
               // setting is Theme, so "Theme;" is found and the user's local value is used.
               if (settingValue == null || ((IsSharedSettingsEnabled && !String.IsNullOrEmpty(lockedOptions) && (lockedOptions.Contains(settingsProperty.Name + ";") || (settingsProperty.Name == "UnlockedOptionNames" && UACUtilities.IsProcessElevated)))))
               {
                  elementValue = (isUnmanageableSetting ? roamFileConfiguration : localFileConfiguration).GetValue("userSettings/", sectionName, settingsProperty.Name);
                  // A shared value, when present and enabled, stays the default; program data
                  // supplies the default only in the other cases.
                  if (settingValue == null || !IsSharedSettingsEnabled)
                  {
                     settingValue = programDataConfiguration.GetValue("userSettings/", sectionName, settingsProperty.Name);
                  }
               }
               // Fallback order for the default: program data, then the SetDefaultValue override,
               // then the executable's userSettings, then the context's declared default.
               if (settingValue == null)
               {
                  if (!TryGetDefaultValue(connectionStringSettingName, out settingValue))
                  {
                     settingValue = executablesConfiguration.GetValue("userSettings/", sectionName, settingsProperty.Name);
                  }
               }

               if (settingValue == null)
               {
                  settingValue = context.GetDefaultSettingValue(settingsProperty.Name);
               }
            }
            //if not a user setting, it is a application setting
            else
            {
               // An override replaces both layers for application settings. Without one, the
               // executable's applicationSettings give the current value and the context default
               // gives the default.
               if (!TryGetDefaultValue(connectionStringSettingName, out settingValue))
               {
                  elementValue = executablesConfiguration.GetValue("applicationSettings/", sectionName, settingsProperty.Name);
                  settingValue = context.GetDefaultSettingValue(settingsProperty.Name);
               }
            }

            // Trace: shared settings are off, the local file has "Dark" and program data has
            // "Light". Then elementValue is "Dark" and settingValue is "Light"; if the local file
            // had nothing, the value would fall back to "Light".
            if (elementValue == null && settingValue != null)
            {
               elementValue = settingValue;
            }

            var converter = TypeDescriptor.GetConverter(settingsPropertyValue.Property.PropertyType);
            if (converter.CanConvertTo(typeof(String)) && converter.CanConvertFrom(typeof(String)))
            {
               // The default is converted with the invariant culture; types with no two-way string
               // converter get a null default.
               settingsPropertyValue.Property.DefaultValue = converter.ConvertFromInvariantString(settingValue);
            }
            else
            {
               settingsPropertyValue.Property.DefaultValue = null;
            }

            if (elementValue != null)
            {
               // Setting SerializedValue defers deserialization to the SettingsPropertyValue;
               // otherwise the converted default is used directly.
               settingsPropertyValue.SerializedValue = elementValue;
            }
            else
            {
               settingsPropertyValue.PropertyValue = settingsPropertyValue.Property.DefaultValue;
            }

            // Records the loaded value so that SetPropertyValues can skip values that did not
            // change.
            settingsPropertyValue.Property.SetCurrentValue(settingsPropertyValue.PropertyValue);
            settingsPropertyValue.IsDirty = false;
            collectionOfValues.Add(settingsPropertyValue);
         }
         return collectionOfValues;
      }

      /// <summary>
      /// Writes only the values that changed. User settings go to the roaming or local file and
      /// application settings to the executable's config, so three separate files may each be
      /// opened and saved.
      /// </summary>
      public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
      {
         var sectionName = context.GetSectionName();

         IDictionary userSettings = new Hashtable();
         IDictionary userProgramDataSettings = new Hashtable();
         IDictionary applicationSettings = new Hashtable();

         foreach (SettingsPropertyValue settingPropertyValue in collection)
         {
            var settingsProperty = settingPropertyValue.Property;
            var isUserSetting = IsUserSetting(settingsProperty);

            // A value is skipped only when it is both not dirty and equal to the recorded current
            // value; either condition alone is enough to write it.
            if (!settingPropertyValue.IsDirty
                && Equals(settingPropertyValue.PropertyValue, settingPropertyValue.Property.GetCurrentValue()))
            {
               continue;
            }

            var propertyCollection = new PropertyCollection(settingsProperty.SerializeAs, settingsProperty.SerializePropertyValue(settingPropertyValue));
            if (isUserSetting)
            {
               var isUnmanageableSetting = IsUnmanageableSetting(settingsProperty);
               // Settings reported as unmanageable go to the roaming file; all other user settings
               // go to the local file.
               if (isUnmanageableSetting)
               {
                  userSettings[settingsProperty.Name] = propertyCollection;
               }
               else
               {
                  userProgramDataSettings[settingsProperty.Name] = propertyCollection;
               }
               settingPropertyValue.IsDirty = false;
            }
            else
            {
               applicationSettings[settingsProperty.Name] = propertyCollection;
            }

            // force set property value to be accessible in default provider.
            settingPropertyValue.Property.SetCurrentValue(settingPropertyValue.PropertyValue);
         }

         // Each call takes the mutex separately, so one file can be saved while another write is
         // skipped on a timeout.
         SaveSettings(RoamConfigPath, sectionName, "userSettings", userSettings);
         SaveSettings(LocalConfigPath, sectionName, "userSettings", userProgramDataSettings);
         SaveSettings(ExecutableConfigPath, sectionName, "applicationSettings", applicationSettings);
      }

      public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// Only the roaming, local and executable files are covered; the program-data and shared
      /// configurations are not reset.
      /// </summary>
      public Dictionary<Configuration, String> OpenConfigurations()
      {
         // gets ordered configurations from the least important to the most important.
         return new Dictionary<Configuration, String>
                 {
                    { RoamConfigPath.OpenConfiguration(), "userSettings" },
                    { LocalConfigPath.OpenConfiguration(), "userSettings" },
                    { ExecutableConfigPath.OpenConfiguration(), "applicationSettings" }
                 };
      }

      /// <summary>
      /// Each of the three files is reset and saved in turn. A save failure throws and leaves the
      /// later files unchanged.
      /// </summary>
      public void Reset(SettingsContext context)
      {
         ResetConfigurations(OpenConfigurations(), context, true);
      }

      public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
      {
         throw new NotSupportedException();
      }

      #endregion
   }
}
