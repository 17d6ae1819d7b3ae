namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    public sealed class ImportCGMSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ImportCGMSettings defaultInstance = ((ImportCGMSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportCGMSettings())));
        
        public static ImportCGMSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use line thickness values for drawing" +
            "s.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LineThickness {
            get {
                return ((bool)(this["LineThickness"]));
            }
            set {
                this["LineThickness"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to ignore all color information and use bl" +
            "ack on white background for drawings.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BlackAndWhite {
            get {
                return ((bool)(this["BlackAndWhite"]));
            }
            set {
                this["BlackAndWhite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the unlocked option names.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UnlockedOptionNames {
            get {
                return ((string)(this["UnlockedOptionNames"]));
            }
            set {
                this["UnlockedOptionNames"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the locked option names.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LockedOptionNames {
            get {
                return ((string)(this["LockedOptionNames"]));
            }
            set {
                this["LockedOptionNames"] = value;
            }
        }
    }
}
