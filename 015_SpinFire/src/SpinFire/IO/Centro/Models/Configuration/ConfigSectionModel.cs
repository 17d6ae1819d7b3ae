namespace SpinFire.IO.Centro.Models.Configuration
{
    using System;
    using System.Configuration;

    /// <summary>
    /// Basic model class defining a client-side configuration settings for SpinFire.
    /// Settings are written to config file when object is disposed or explicitly written.
    /// </summary>
    public sealed class ConfigSectionModel : ConfigurationSection
    {
        /// <summary>
        /// This assembly-qualified type name is what gets written into the configuration file for
        /// this section.
        /// </summary>
        private const String QUALIFIED_NAME = "SpinFire.IO.Centro.Models.Configuration.ConfigSectionModel, SpinFire.IO";

        [ConfigurationProperty("Settings")]
        public ConfigSettingsModel Settings => this["Settings"] as ConfigSettingsModel;

        /// <summary>
        /// Calls the parameterless constructor first, so the section metadata is set before any
        /// value is assigned.
        /// </summary>
        public ConfigSectionModel(String address, String userName, String encryptedPassword, Boolean keepLoggedIn) : this()
        {
            Settings.URL = address;
            Settings.UserName = userName;
            // The password is stored exactly as given, so it must already be encrypted by the
            // caller.
            Settings.Password = encryptedPassword;
            Settings.KeepLoggedIn = keepLoggedIn;
        }

        public ConfigSectionModel() : base()
        {
            SectionInformation.Type = QUALIFIED_NAME;
            SectionInformation.RequirePermission = false;
            // Lets the section be defined down to the local user level, so each user keeps their
            // own settings.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
            // This allows the settings to be saved to config file (at the user level).
            SectionInformation.ForceSave = true;
            // This allows the model to be overriden from user to be stored elsewhere
            SectionInformation.AllowOverride = true;
        }
    }

    /// <summary>
    /// The user settings model associated with ConfigSectionModel
    /// </summary>
    public sealed class ConfigSettingsModel : ConfigurationElement
    {
        [ConfigurationProperty("UserName")]
        public String UserName
        { 
            get => this["UserName"] as String; 
            set => this["UserName"] = value; 
        }

        [ConfigurationProperty("Password")]
        public String Password 
        { 
            get => this["Password"] as String; 
            set => this["Password"] = value; 
        }

        [ConfigurationProperty("KeepLoggedIn")]
        public Boolean KeepLoggedIn 
        {
            // Gives false when the value is missing or is not a Boolean.
            get => this["KeepLoggedIn"] is Boolean value && value;
            set => this["KeepLoggedIn"] = value;
        }

        [ConfigurationProperty("URL")]
        public String URL 
        { 
            get => this["URL"] as String; 
            set
            {
                // Adds a trailing slash so that relative paths such as "token" are resolved under
                // the address and do not replace its last segment; null is stored as null.
                if (value != null && !value.EndsWith("/"))
                {
                    value += "/";
                }
                this["URL"] = value; 
            }
        }
    }
}
