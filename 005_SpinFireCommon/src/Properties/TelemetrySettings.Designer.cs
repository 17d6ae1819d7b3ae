namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.6.0.0")]
    public sealed class TelemetrySettings : global::System.Configuration.ApplicationSettingsBase {
        private static TelemetrySettings defaultInstance = ((TelemetrySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new TelemetrySettings())));

        public static TelemetrySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether it is the first startup since telemetry " +
            "has been implemented.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstStartup_11_10_2
        {
            get
            {
                return ((bool)(this["FirstStartup_11_10_2"]));
            }
            set
            {
                this["FirstStartup_11_10_2"] = value;
            }
        }
    }
}
