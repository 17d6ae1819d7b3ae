namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13" +
        ".0.0")]
    public sealed class ImportAutoCADSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ImportAutoCADSettings defaultInstance = ((ImportAutoCADSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportAutoCADSettings())));
        
        public static ImportAutoCADSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the document types.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Both")]
        public string DocumentTypes {
            get {
                return ((string)(this["DocumentTypes"]));
            }
            set {
                this["DocumentTypes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the render model type.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string RenderModelType {
            get {
                return ((string)(this["RenderModelType"]));
            }
            set {
                this["RenderModelType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the font directories.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FontDirectories {
            get {
                return ((string)(this["FontDirectories"]));
            }
            set {
                this["FontDirectories"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the default unit.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Millimeters")]
        public string AutoCADDefaultUnits {
            get {
                return ((string)(this["AutoCADDefaultUnits"]));
            }
            set {
                this["AutoCADDefaultUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the view type to use when a 3D model layout is being shown in 2D pap" +
            "er space.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string ModelLayoutToPaperSpaceViewType {
            get {
                return ((string)(this["ModelLayoutToPaperSpaceViewType"]));
            }
            set {
                this["ModelLayoutToPaperSpaceViewType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to read all wireframe entities in the CAD" +
            " file.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import hidden objects from the CAD fil" +
            "e.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HiddenObjects {
            get {
                return ((bool)(this["HiddenObjects"]));
            }
            set {
                this["HiddenObjects"] = value;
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
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to ignore all color information and use " +
            "black on white background for drawings.")]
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
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to prevent the thumbnail creation.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use line thickness values for drawings" +
            ".")]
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
    }
}
