// The stored hardcopy (PDF) export options: one user setting per option name that the hardcopy (PDF) options model reads and
// writes through ApplicationSettingsWrapper (defaults from the neighbouring export settings), written from its callers.
namespace SpinFire.Common.Properties {
    public sealed partial class ExportHardcopySettings : global::System.Configuration.ApplicationSettingsBase {
        private static ExportHardcopySettings defaultInstance = ((ExportHardcopySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportHardcopySettings())));

        public static ExportHardcopySettings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsConversionEnabled { get => (bool)this["IsConversionEnabled"]; set => this["IsConversionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WYSIWYG { get => (bool)this["WYSIWYG"]; set => this["WYSIWYG"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double Resolution { get => (double)this["Resolution"]; set => this["Resolution"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double Width { get => (double)this["Width"]; set => this["Width"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double Height { get => (double)this["Height"]; set => this["Height"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UnlockedOptionNames { get => (string)this["UnlockedOptionNames"]; set => this["UnlockedOptionNames"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LockedOptionNames { get => (string)this["LockedOptionNames"]; set => this["LockedOptionNames"] = value; }
    }
}
