namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0" +
        ".0")]
    public sealed class ExportPellenixSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ExportPellenixSettings defaultInstance = ((ExportPellenixSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportPellenixSettings())));
        
        public static ExportPellenixSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the level of B-rep compression.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string BRepCompression {
            get {
                return ((string)(this["BRepCompression"]));
            }
            set {
                this["BRepCompression"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the tessellation should be compressed.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TessellationCompression {
            get {
                return ((bool)(this["TessellationCompression"]));
            }
            set {
                this["TessellationCompression"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to include B-rep.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeBRep {
            get {
                return ((bool)(this["IncludeBRep"]));
            }
            set {
                this["IncludeBRep"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to save 3D preview.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SavePreview3D {
            get {
                return ((bool)(this["SavePreview3D"]));
            }
            set {
                this["SavePreview3D"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether conversion is enabled.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsConversionEnabled {
            get {
                return ((bool)(this["IsConversionEnabled"]));
            }
            set {
                this["IsConversionEnabled"] = value;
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
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the folder the converted files are saved to.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SaveDirectory {
            get {
                return ((string)(this["SaveDirectory"]));
            }
            set {
                this["SaveDirectory"] = value;
            }
        }
    }
}
