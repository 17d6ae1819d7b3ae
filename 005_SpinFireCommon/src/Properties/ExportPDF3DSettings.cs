// The stored 3D PDF export options: one user setting per option name that the 3D PDF options model reads and
// writes through ApplicationSettingsWrapper (defaults from the neighbouring export settings), written from its callers.
namespace SpinFire.Common.Properties {
    public sealed partial class ExportPDF3DSettings : global::System.Configuration.ApplicationSettingsBase {
        private static ExportPDF3DSettings defaultInstance = ((ExportPDF3DSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportPDF3DSettings())));

        public static ExportPDF3DSettings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsConversionEnabled { get => (bool)this["IsConversionEnabled"]; set => this["IsConversionEnabled"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFFFF")]
        public global::System.Windows.Media.Color BackgroundColor { get => (global::System.Windows.Media.Color)this["BackgroundColor"]; set => this["BackgroundColor"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnlyVisible { get => (bool)this["OnlyVisible"]; set => this["OnlyVisible"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Title { get => (string)this["Title"]; set => this["Title"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Author { get => (string)this["Author"]; set => this["Author"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Subject { get => (string)this["Subject"]; set => this["Subject"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string User { get => (string)this["User"]; set => this["User"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Owner { get => (string)this["Owner"]; set => this["Owner"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Interactivity { get => (bool)this["Interactivity"]; set => this["Interactivity"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PMIHighlightSurfaces { get => (bool)this["PMIHighlightSurfaces"]; set => this["PMIHighlightSurfaces"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PMIMetadata { get => (bool)this["PMIMetadata"]; set => this["PMIMetadata"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ModelTreeVisibility { get => (bool)this["ModelTreeVisibility"]; set => this["ModelTreeVisibility"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AttributeRemoval { get => (bool)this["AttributeRemoval"]; set => this["AttributeRemoval"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BRepRemoval { get => (bool)this["BRepRemoval"]; set => this["BRepRemoval"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TessellationCompression { get => (bool)this["TessellationCompression"]; set => this["TessellationCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ToolbarVisibility { get => (bool)this["ToolbarVisibility"]; set => this["ToolbarVisibility"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TransparentBackground { get => (bool)this["TransparentBackground"]; set => this["TransparentBackground"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Compression { get => (int)this["Compression"]; set => this["Compression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("A4")]
        public string PageFormat { get => (string)this["PageFormat"]; set => this["PageFormat"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Portrait")]
        public string Orientation { get => (string)this["Orientation"]; set => this["Orientation"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Artwork")]
        public string Lighting { get => (string)this["Lighting"]; set => this["Lighting"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Solid")]
        public string Rendering { get => (string)this["Rendering"]; set => this["Rendering"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("PRC")]
        public string AnnotationFormat { get => (string)this["AnnotationFormat"]; set => this["AnnotationFormat"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string BRepCompression { get => (string)this["BRepCompression"]; set => this["BRepCompression"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("ECMA1")]
        public string Version { get => (string)this["Version"]; set => this["Version"] = value; }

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
