// The stored VRML import options: one user setting per option name that the VRML options model reads and
// writes through ApplicationSettingsWrapper (defaults from the neighbouring import settings), written from its callers.
namespace SpinFire.Common.Properties {
    public sealed partial class ImportVrmlSettings : global::System.Configuration.ApplicationSettingsBase {
        private static ImportVrmlSettings defaultInstance = ((ImportVrmlSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportVrmlSettings())));

        public static ImportVrmlSettings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Solids { get => (bool)this["Solids"]; set => this["Solids"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Surfaces { get => (bool)this["Surfaces"]; set => this["Surfaces"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PreventThumbnailCreation { get => (bool)this["PreventThumbnailCreation"]; set => this["PreventThumbnailCreation"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoadSurfacesOnDemand { get => (bool)this["LoadSurfacesOnDemand"]; set => this["LoadSurfacesOnDemand"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StaticModelEnabled { get => (bool)this["StaticModelEnabled"]; set => this["StaticModelEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public string DefaultUnits { get => (string)this["DefaultUnits"]; set => this["DefaultUnits"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Wireframes { get => (bool)this["Wireframes"]; set => this["Wireframes"] = value; }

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
