namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    public sealed class ExportMarkupDimensions : global::System.Configuration.ApplicationSettingsBase {
        
        private static ExportMarkupDimensions defaultInstance = ((ExportMarkupDimensions)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportMarkupDimensions())));
        
        public static ExportMarkupDimensions Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the print template path.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrintTemplatePath {
            get {
                return ((string)(this["PrintTemplatePath"]));
            }
            set {
                this["PrintTemplatePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use default print template.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseDefaultPrintTemplate {
            get {
                return ((bool)(this["UseDefaultPrintTemplate"]));
            }
            set {
                this["UseDefaultPrintTemplate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the print page orientation.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Portrait")]
        public string PrintPageOrientation {
            get {
                return ((string)(this["PrintPageOrientation"]));
            }
            set {
                this["PrintPageOrientation"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to export only visible markups.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OnlyVisible {
            get {
                return ((bool)(this["OnlyVisible"]));
            }
            set {
                this["OnlyVisible"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show units.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowUnits {
            get {
                return ((bool)(this["ShowUnits"]));
            }
            set {
                this["ShowUnits"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets print margins.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public string PrintMargins {
            get {
                return ((string)(this["PrintMargins"]));
            }
            set {
                this["PrintMargins"] = value;
            }
        }
    }
}
