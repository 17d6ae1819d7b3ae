// The stored ACIS export options: one user setting per option name that the ACIS options model reads and
// writes through ApplicationSettingsWrapper (defaults from the neighbouring export settings), written from its callers.
namespace SpinFire.Common.Properties {
    public sealed partial class ExportACISSettings : global::System.Configuration.ApplicationSettingsBase {
        private static ExportACISSettings defaultInstance = ((ExportACISSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportACISSettings())));

        public static ExportACISSettings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsConversionEnabled { get => (bool)this["IsConversionEnabled"]; set => this["IsConversionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnlyVisible { get => (bool)this["OnlyVisible"]; set => this["OnlyVisible"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MillimeterUnits { get => (bool)this["MillimeterUnits"]; set => this["MillimeterUnits"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UnlockedOptionNames { get => (string)this["UnlockedOptionNames"]; set => this["UnlockedOptionNames"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LockedOptionNames { get => (string)this["LockedOptionNames"]; set => this["LockedOptionNames"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SaveDirectory { get => (string)this["SaveDirectory"]; set => this["SaveDirectory"] = value; }
    }
}
