/*
 * Opens, caches and edits .NET configuration files that hold client settings sections.
 * OpenConfiguration keeps one Configuration per file name in a shared dictionary, together with
 * the file's last write time, and reloads the file when that time changes. Each load also renames
 * the OpenShells setting in import sections to Surfaces. Files on long paths are opened through a
 * temp copy, so each save of such a configuration must be followed by CopyToLongPath, as SetValue
 * does. The other helpers find, create, read and write sections and settings inside an opened
 * configuration, and ResetSettings drops a configuration from the cache.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ZetaLongPaths;
using SpinFire.IO.Utilities;

namespace SpinFire.Common.Utilities
{
    internal static class ConfigurationExtensions
    {
        #region Public Methods

        /// <summary>
        /// In each userSettings section whose name contains "Import" (the match is case-sensitive),
        /// replaces an OpenShells setting with a Surfaces setting holding the same value; sections
        /// without OpenShells are left as they are. For example, OpenShells in a section named
        /// ImportOptions becomes Surfaces with its value kept. The change is made only in memory
        /// and reaches the file only when the configuration is saved.
        /// </summary>
        public static void RenameImportSections(Configuration configuration)
        {
            var userSection = configuration.SectionGroups[UserSettingsGroupName];
            // A file with no userSettings group has nothing to rename.
            if (userSection == null) return;

            foreach (var key in userSection.Sections.Keys)
            {
                var keyString = key as string;
                if (keyString == null || !keyString.Contains("Import")) continue;

                var importSection = userSection.Sections[keyString] as ClientSettingsSection;
                if (importSection == null) continue;

                var openShells = importSection.Settings.Get("OpenShells");
                if (openShells == null) continue;

                var newValue = openShells.Value;
                // The element is removed and a new one is added because Name is the element's key
                // in the collection; the value element itself moves over unchanged.
                importSection.Settings.Remove(openShells);
                var newSetting = new SettingElement { Name = "Surfaces", Value = newValue };
                importSection.Settings.Add(newSetting);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Opens the file, applies the import-section rename, and pairs the result with the file's
        /// last write time, which OpenConfiguration later compares to decide whether the cached
        /// object is stale.
        /// </summary>
        private static ConfigurationInfo LoadConfigurationInfo(string fileName)
        {
            var configuration = OpenConfigurationInner(fileName);
            RenameImportSections(configuration);
            var lastWriteTime = FileUtilities.GetLastWriteTime(fileName);
            return new ConfigurationInfo(configuration, lastWriteTime);
        }
        /// <summary>
        /// System.Configuration cannot open a file on a long path, so such a file is worked on
        /// through a copy in a user temp folder, which CopyToLongPath writes back after a save. A
        /// long path that does not exist yet is first created there from the running executable's
        /// configuration and then copied to the long path.
        /// </summary>
        private static Configuration OpenConfigurationInner(string fileName)
        {
            string tempPath = null;
            try
            {
                ExeConfigurationFileMap configFileMap;
                if (ZlpIOHelper.IsPathLong(fileName))
                {
                    tempPath = AppInfo.GetUserTempDataDirectory("Settings", true);
                    if (!ZlpIOHelper.DirectoryExists(tempPath))
                    {
                        ZlpIOHelper.CreateDirectory(tempPath);
                    }
                    var tempFilePath = ZlpPathHelper.Combine(tempPath, ZlpPathHelper.GetFileNameFromFilePath(fileName));
                    // A missing long-path file is seeded from the running executable's own
                    // configuration. It is first written in full to the temp copy, then copied to
                    // the long path, where overwrite is false because the file was just found
                    // missing.
                    if (!ZlpIOHelper.FileExists(fileName))
                    {
                        var directoryPath = ZlpPathHelper.GetDirectoryPathNameFromFilePath(fileName);
                        if (!ZlpIOHelper.DirectoryExists(directoryPath))
                        {
                            ZlpIOHelper.CreateDirectory(directoryPath);
                        }
                        var currentConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        currentConfiguration.SaveAs(tempFilePath, ConfigurationSaveMode.Full, true);
                        ZlpIOHelper.CopyFile(tempFilePath, fileName, false);
                    }
                    else
                    {
                        ZlpIOHelper.CopyFile(fileName, tempFilePath, false);
                    }
                    // From here on, the returned configuration is mapped to the temp copy, and a
                    // Save writes to that copy; CopyToLongPath then copies it to the long path.
                    configFileMap = new ExeConfigurationFileMap { ExeConfigFilename = tempFilePath };
                }
                else
                {
                    configFileMap = new ExeConfigurationFileMap { ExeConfigFilename = fileName };
                }
                return ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            }
            catch
            {
                // Only a failed open removes the temp folder: an opened configuration keeps
                // reading and saving its copy there. For a short path tempPath is null, so Delete
                // receives null.
                DirectoryUtilities.Delete(tempPath);
                throw;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns the cached configuration for this file name while the file's last write time
        /// still matches the one recorded at load; otherwise it loads the file again and replaces
        /// the cache entry. Keys are the file names exactly as passed, so two spellings of one path
        /// get separate entries. A load that throws leaves the cache unchanged.
        /// </summary>
        internal static Configuration OpenConfiguration(this string fileName)
        {
            if (_configurationInfoDictionary != null)
            {
                ConfigurationInfo configurationInfo;
                if (!_configurationInfoDictionary.TryGetValue(fileName, out configurationInfo))
                {
                    configurationInfo = LoadConfigurationInfo(fileName);
                    _configurationInfoDictionary[fileName] = configurationInfo;
                }
                else
                {
                    var lastWriteTime = FileUtilities.GetLastWriteTime(fileName);
                    // Reloads when the file can no longer be dated although the cached object was
                    // read from a file, or when the recorded and current write times differ, for
                    // example after the file was saved elsewhere.
                    if ((lastWriteTime == null && configurationInfo.Configuration.HasFile) || configurationInfo.LastWriteTime != lastWriteTime)
                    {
                        configurationInfo = LoadConfigurationInfo(fileName);
                        _configurationInfoDictionary[fileName] = configurationInfo;
                    }
                }
                return configurationInfo.Configuration;
            }

            return OpenConfigurationInner(fileName);
        }
        /// <summary>
        /// Wraps OpenConfiguration so that a failure comes back as a null result plus the exception
        /// message instead of an exception. A null or empty fileName returns null with an empty
        /// message. Only a ConfigurationErrorsException can trigger removal of the file when
        /// removeIfInvalid is set.
        /// </summary>
        internal static Configuration TryOpenConfiguration(this string fileName, out string errorMessage, bool removeIfInvalid = false)
        {
            errorMessage = String.Empty;
            Configuration configuration = null;
            if (!String.IsNullOrEmpty(fileName))
            {
                try
                {
                    configuration = OpenConfiguration(fileName);
                }
                catch (ConfigurationErrorsException ex)
                {
                    errorMessage = ex.Message;
                    // The file is deleted through System.IO, and a failure to delete is appended
                    // to the open error rather than thrown.
                    if (removeIfInvalid && System.IO.File.Exists(fileName))
                    {
                        try
                        {
                            System.IO.File.Delete(fileName);
                        }
                        catch (SystemException ex1)
                        {
                            errorMessage += Environment.NewLine + ex1.Message;
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
            }
            return configuration;
        }
        /// <summary>
        /// Tries every *.config file in the directory, from the oldest last write time to the
        /// newest, and returns the first one that opens. Each attempt overwrites errorMessage, so
        /// on overall failure it holds the error of the newest file. A missing directory returns
        /// null with an empty message.
        /// </summary>
        internal static Configuration FindTryOpenConfiguration(this string directoryPath, out string errorMessage)
        {
            errorMessage = String.Empty;
            if (ZlpIOHelper.DirectoryExists(directoryPath))
            {
                List<ZlpFileInfo> fileInfos;
                try
                {
                    fileInfos = (from f in new ZlpDirectoryInfo(directoryPath).GetFiles("*.config")
                                       orderby f.LastWriteTime
                                       select f).ToList();
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    return null;
                }
                foreach (var fileInfo in fileInfos)
                {
                    var configuration = TryOpenConfiguration(fileInfo.FullName, out errorMessage);
                    if (configuration != null)
                    {
                        return configuration;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Makes sure a section group at sectionPath exists, adding a UserSettingsGroup when it is
        /// missing, and that a ClientSettingsSection named sectionName exists inside it. Nothing is
        /// saved here.
        /// </summary>
        internal static void CreateSection(Configuration configuration, string sectionPath, string sectionName)
        {
            var sectionGroup = configuration.GetSectionGroup(sectionPath);
            if (sectionGroup == null)
            {
                var newSectionGroup = new UserSettingsGroup();
                configuration.SectionGroups.Add(sectionPath, newSectionGroup);
            }

            // The group is fetched again so the object used below is the one the configuration
            // holds after the add.
            sectionGroup = configuration.GetSectionGroup(sectionPath);
            if (sectionGroup != null)
            {
                var configurationSection = sectionGroup.Sections[sectionName];
                if (configurationSection == null)
                {
                    configurationSection = new ClientSettingsSection();
                    // MachineToLocalUser allows the section to be defined at every level down to
                    // the local user file, and RequirePermission false lets the section be read
                    // without a configuration permission demand.
                    configurationSection.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
                    configurationSection.SectionInformation.RequirePermission = false;
                    sectionGroup.Sections.Add(sectionName, configurationSection);
                }
            }
        }

        /// <summary>
        /// Looks up the section at "group/section". When it is absent and create is true,
        /// CreateSection adds it and the lookup is repeated. Returns null for a null configuration,
        /// for a missing section when create is false, or when the existing section is not a
        /// ClientSettingsSection.
        /// </summary>
        internal static ClientSettingsSection GetClientSettingsSection(this Configuration configuration, string sectionGroupName, string sectionName, bool create)
        {
            var sectionPath = sectionGroupName + "/" + sectionName;
            ClientSettingsSection result = null;
            if (configuration != null)
            {
                result = configuration.GetSection(sectionPath) as ClientSettingsSection;
                if (result == null && create)
                {
                    CreateSection(configuration, sectionGroupName, sectionName);
                    result = configuration.GetSection(sectionPath) as ClientSettingsSection;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a setting's stored text. sectionGroupName is joined to sectionName without a
        /// separator, so it must already end in "/", as UserSettingsPath and
        /// ApplicationSettingsPath do. The inner XML of the value node is decoded only for settings
        /// serialized as String; null means there is no configuration, section or setting.
        /// </summary>
        internal static string GetValue(this Configuration configuration, string sectionGroupName, string sectionName, string settingName)
        {
            var clientSettingsSection = configuration?.GetSection(sectionGroupName + sectionName) as ClientSettingsSection;
            var settingElement = clientSettingsSection?.Settings.Get(settingName);
            string result;
            if (settingElement != null)
            {
                result = settingElement.Value.ValueXml.InnerXml;
                if (settingElement.SerializeAs == SettingsSerializeAs.String)
                {
                    result = XmlUtilities.DecodeString(result);
                }
            }
            else
                result = null;
            return result;
        }

        /// <summary>
        /// Writes one setting as String-serialized text, saves at once in Minimal mode, then copies
        /// a long-path file back. Unlike WriteSetting it does not create a missing section, so
        /// without one nothing is written or saved. As in GetValue, sectionGroupName must end in
        /// "/".
        /// </summary>
        internal static void SetValue(this Configuration configuration, string sectionGroupName, string sectionName, string settingName, string settingValue)
        {
            var clientSettingsSection = configuration?.GetSection(sectionGroupName + sectionName) as ClientSettingsSection;
            if (clientSettingsSection != null)
            {
                var setting = clientSettingsSection.Settings.Get(settingName);
                if (setting == null)
                {
                    setting = new SettingElement(settingName, SettingsSerializeAs.String);
                    clientSettingsSection.Settings.Add(setting);
                }
                setting.Value.ValueXml = XmlUtilities.EncodeString(settingValue, true);
                configuration.Save(ConfigurationSaveMode.Minimal);
                CopyToLongPath(configuration);
            }
        }

        /// <summary>
        /// Creates the section if needed and stores the value as String, also switching an existing
        /// setting to String serialization. It does not save, so the caller must save the
        /// configuration and, for a long path, call CopyToLongPath. A null configuration yields no
        /// section and so the exception.
        /// </summary>
        internal static void WriteSetting(Configuration configuration, string sectionPath, string sectionName, string settingName, string settingValue)
        {
            var clientSettingsSection = GetClientSettingsSection(configuration, sectionPath, sectionName, true);
            if (clientSettingsSection != null)
            {
                var settings = clientSettingsSection.Settings;
                var setting = settings.Get(settingName);
                if (setting == null)
                {
                    setting = new SettingElement { Name = settingName };
                    settings.Add(setting);
                }
                setting.SerializeAs = SettingsSerializeAs.String;
                setting.Value.ValueXml = XmlUtilities.EncodeString(settingValue, true);
            }
            else 
                throw new ConfigurationErrorsException("Settings save failed. No section.");
        }

        /// <summary>
        /// Returns the DefaultSettingValue text declared on the named property of the settings
        /// class stored under the context's SettingsClassType key, or null when that property has
        /// no such attribute. The property must exist on that type.
        /// </summary>
        internal static string GetDefaultSettingValue(this SettingsContext settingsContext, string propertyName)
        {
            var property = ((System.Type)settingsContext["SettingsClassType"]).GetProperty(propertyName);
            var attribute = System.Attribute.GetCustomAttribute(property, typeof(DefaultSettingValueAttribute)) as DefaultSettingValueAttribute;
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// Drops the cached copy of this configuration, so the next open reads its file again
        /// instead of reusing values held in memory.
        /// </summary>
        internal static void ResetSettings(Configuration configuration)
        {
            // ToList snapshots the matching keys so the dictionary is not changed while it is
            // being enumerated; one configuration can be cached under several file names.
            foreach (var fileName in _configurationInfoDictionary.Where(a => a.Value.Configuration == configuration).Select(a => a.Key).ToList())
            {
                _configurationInfoDictionary.Remove(fileName);
            }
        }

        /// <summary>
        /// After a save, copies the temp copy of a configuration opened from a long path back to
        /// that path. A configuration opened from a short path has no copy and is left alone.
        /// </summary>
        internal static void CopyToLongPath(Configuration configuration)
        {
            foreach (var fileName in _configurationInfoDictionary.Where(a => a.Value.Configuration == configuration && ZlpIOHelper.IsPathLong(a.Key)).Select(a => a.Key).ToList())
            {
                // FilePath is the temp copy the configuration was mapped to, and the file at the
                // long path is overwritten.
                ZlpIOHelper.CopyFile(configuration.FilePath, fileName, true);
            }
        }

        /// <summary>
        /// Builds the "value" node that a settings file stores for the property's current value,
        /// in the property's serialization form.
        /// </summary>
        internal static System.Xml.XmlNode SerializePropertyValue(this SettingsProperty settingsProperty, SettingsPropertyValue settingsPropertyValue)
        {
            // For example, a Binary property holding the bytes 1, 2, 3 becomes the text "AQID".
            // Any value that is not a string after this step becomes an empty string.
            var serializedValue = settingsPropertyValue.SerializedValue;
            if (settingsProperty.SerializeAs == SettingsSerializeAs.Binary && serializedValue is byte[] bytes)
            {
                serializedValue = Convert.ToBase64String(bytes);
            }

            var text = serializedValue as string ?? string.Empty;
            // The second argument is false only for Xml-serialized properties.
            return XmlUtilities.EncodeString(text, settingsProperty.SerializeAs != SettingsSerializeAs.Xml);
        }
        #endregion

        #region Fields

        /// <summary>
        /// Shared by OpenConfiguration, ResetSettings and CopyToLongPath. Entries are keyed by the
        /// file name as passed, including long paths, and never by the temp copy.
        /// </summary>
        private static readonly Dictionary<string, ConfigurationInfo> _configurationInfoDictionary = new Dictionary<string, ConfigurationInfo>();

        #endregion

        #region Other

        internal const string ApplicationSettingsGroupName = "applicationSettings";
        internal const string UserSettingsGroupName = "userSettings";
        /// <summary>
        /// The trailing "/" lets callers append a section name directly, as GetValue and SetValue
        /// expect.
        /// </summary>
        internal const string ApplicationSettingsPath = ApplicationSettingsGroupName + "/";
        internal const string UserSettingsPath = UserSettingsGroupName + "/";
        internal const string ConfigFileExtension = ".config";

        /// <summary>
        /// Pairs a cached configuration with the write time its file had when it was loaded.
        /// </summary>
        private class ConfigurationInfo
        {
            public Configuration Configuration { get; }
            public DateTime? LastWriteTime { get; }
            public ConfigurationInfo(Configuration configuration, DateTime? lastWriteTime)
            {
                Configuration = configuration;
                LastWriteTime = lastWriteTime;
            }
        }

        #endregion
    }
}
