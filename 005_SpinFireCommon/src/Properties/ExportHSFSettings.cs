// The stored HSF export options: one user setting per option name that the HSF options model reads and
// writes through ApplicationSettingsWrapper (defaults from the neighbouring export settings), written from its callers.
namespace SpinFire.Common.Properties {
    public sealed partial class ExportHSFSettings : global::System.Configuration.ApplicationSettingsBase {
        private static ExportHSFSettings defaultInstance = ((ExportHSFSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportHSFSettings())));

        public static ExportHSFSettings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsConversionEnabled { get => (bool)this["IsConversionEnabled"]; set => this["IsConversionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ColorCompressionEnabled { get => (bool)this["ColorCompressionEnabled"]; set => this["ColorCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ColorCompression { get => (int)this["ColorCompression"]; set => this["ColorCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ConnectivityCompressionEnabled { get => (bool)this["ConnectivityCompressionEnabled"]; set => this["ConnectivityCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ImageCompressionEnabled { get => (bool)this["ImageCompressionEnabled"]; set => this["ImageCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ImageCompression { get => (double)this["ImageCompression"]; set => this["ImageCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IndexCompressionEnabled { get => (bool)this["IndexCompressionEnabled"]; set => this["IndexCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int IndexCompression { get => (int)this["IndexCompression"]; set => this["IndexCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NormalCompressionEnabled { get => (bool)this["NormalCompressionEnabled"]; set => this["NormalCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NormalCompression { get => (int)this["NormalCompression"]; set => this["NormalCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ParameterCompressionEnabled { get => (bool)this["ParameterCompressionEnabled"]; set => this["ParameterCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ParameterCompression { get => (int)this["ParameterCompression"]; set => this["ParameterCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VertexCompressionEnabled { get => (bool)this["VertexCompressionEnabled"]; set => this["VertexCompressionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int VertexCompression { get => (int)this["VertexCompression"]; set => this["VertexCompression"] = value; }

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
