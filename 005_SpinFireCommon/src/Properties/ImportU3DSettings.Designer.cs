namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
    public sealed class ImportU3DSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ImportU3DSettings defaultInstance = ((ImportU3DSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportU3DSettings())));
        
        public static ImportU3DSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import solids from the CAD file.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Solids {
            get {
                return ((bool)(this["Solids"]));
            }
            set {
                this["Solids"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import surfaces from the CAD file.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Surfaces {
            get {
                return ((bool)(this["Surfaces"]));
            }
            set {
                this["Surfaces"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to read all wireframe entities in the CAD " +
            "file.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Wireframes {
            get {
                return ((bool)(this["Wireframes"]));
            }
            set {
                this["Wireframes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the units to use for a CAD file if it is not well defined.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public string DefaultUnits {
            get {
                return ((string)(this["DefaultUnits"]));
            }
            set {
                this["DefaultUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the unlocked option names.")]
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
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the locked option names.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LockedOptionNames {
            get {
                return ((string)(this["LockedOptionNames"]));
            }
            set {
                this["LockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to prevent the thumbnail creation.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PreventThumbnailCreation {
            get {
                return ((bool)(this["PreventThumbnailCreation"]));
            }
            set {
                this["PreventThumbnailCreation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to load surfaces in the assembly tree wh" +
            "en needed and not during file loading.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoadSurfacesOnDemand {
            get {
                return ((bool)(this["LoadSurfacesOnDemand"]));
            }
            set {
                this["LoadSurfacesOnDemand"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the static model is enabled.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StaticModelEnabled {
            get {
                return ((bool)(this["StaticModelEnabled"]));
            }
            set {
                this["StaticModelEnabled"] = value;
            }
        }
    }
}
