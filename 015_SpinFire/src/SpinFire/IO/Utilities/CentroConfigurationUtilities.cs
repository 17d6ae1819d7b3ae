using System;
using System.Configuration;
using System.IO;
using SpinFire.IO.Centro.Models.Configuration;

namespace SpinFire.IO.Utilities
{
    /// <summary>
    /// Keeps the Centro connection settings (URL, user name, encrypted password, KeepLoggedIn) in a
    /// configuration file of their own in the user preferences folder.
    /// </summary>
    public static class CentroConfigurationUtilities
    {
        private const string SectionName = "CentroSettings";

        public static string ConfigPath => Path.Combine(UserPreferences.UserPreferencesDirectory, "Centro.config");

        private static Configuration OpenConfiguration()
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = ConfigPath };
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// False, with the reason, when there is no settings file, no settings in it, or no URL.
        /// </summary>
        public static bool LoadSettings(out ConfigSettingsModel configSettings, out string errorValue)
        {
            configSettings = null;
            errorValue = null;
            try
            {
                if (!File.Exists(ConfigPath))
                {
                    errorValue = $"The file {ConfigPath} does not exist.";
                    return false;
                }

                configSettings = (OpenConfiguration().GetSection(SectionName) as ConfigSectionModel)?.Settings;
                if (string.IsNullOrEmpty(configSettings?.URL))
                {
                    errorValue = $"The file {ConfigPath} holds no Centro address.";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorValue = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Replaces the stored settings. The password must already be encrypted
        /// (EncryptionUtilities.Encrypt); an empty one clears it.
        /// </summary>
        public static bool UpdateConfiguration(string address, string userName, string encryptedPassword, bool keepLoggedIn,
            out string error, out string errorMessage)
        {
            error = null;
            errorMessage = null;
            try
            {
                var configuration = OpenConfiguration();
                configuration.Sections.Remove(SectionName);
                configuration.Sections.Add(SectionName, new ConfigSectionModel(address, userName, encryptedPassword, keepLoggedIn));
                configuration.Save(ConfigurationSaveMode.Modified);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.GetType().Name;
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
