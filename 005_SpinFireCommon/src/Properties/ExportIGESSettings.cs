// The stored IGES export options: one user setting per option name that the IGES options model reads and
// writes through ApplicationSettingsWrapper (defaults from the neighbouring export settings), written from its callers.
namespace SpinFire.Common.Properties {
    public sealed partial class ExportIGESSettings : global::System.Configuration.ApplicationSettingsBase {
        private static ExportIGESSettings defaultInstance = ((ExportIGESSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportIGESSettings())));

        public static ExportIGESSettings Default => defaultInstance;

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
        public bool AnalyticsAsNURBS { get => (bool)this["AnalyticsAsNURBS"]; set => this["AnalyticsAsNURBS"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FacetedAsWireframe { get => (bool)this["FacetedAsWireframe"]; set => this["FacetedAsWireframe"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HiddenObjects { get => (bool)this["HiddenObjects"]; set => this["HiddenObjects"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SolidsAsFaces { get => (bool)this["SolidsAsFaces"]; set => this["SolidsAsFaces"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Tessellation { get => (bool)this["Tessellation"]; set => this["Tessellation"] = value; }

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
