namespace SpinFire.Common.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    public sealed class ExportPartsListSettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static ExportPartsListSettings defaultInstance = ((ExportPartsListSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ExportPartsListSettings())));
        
        public static ExportPartsListSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the parts list is flattened.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Flatten
        {
            get
            {
                return ((bool)(this["Flatten"]));
            }
            set
            {
                this["Flatten"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the assembly is shown opened.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsAssemblyOpened
        {
            get
            {
                return ((bool)(this["IsAssemblyOpened"]));
            }
            set
            {
                this["IsAssemblyOpened"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether hidden parts are listed.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeHiddenParts
        {
            get
            {
                return ((bool)(this["IncludeHiddenParts"]));
            }
            set
            {
                this["IncludeHiddenParts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the list is sorted ascending.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsAscendSort
        {
            get
            {
                return ((bool)(this["IsAscendSort"]));
            }
            set
            {
                this["IsAscendSort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the name of the column the list is sorted by.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SortColumnName
        {
            get
            {
                return ((string)(this["SortColumnName"]));
            }
            set
            {
                this["SortColumnName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the indentation of a name per assembly level.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int NameOffsetPerLevel
        {
            get
            {
                return ((int)(this["NameOffsetPerLevel"]));
            }
            set
            {
                this["NameOffsetPerLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the location of the parts list window.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point WindowLocation
        {
            get
            {
                return ((global::System.Drawing.Point)(this["WindowLocation"]));
            }
            set
            {
                this["WindowLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the size of the parts list window.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size WindowSize
        {
            get
            {
                return ((global::System.Drawing.Size)(this["WindowSize"]));
            }
            set
            {
                this["WindowSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the print template path.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrintTemplatePath
        {
            get
            {
                return ((string)(this["PrintTemplatePath"]));
            }
            set
            {
                this["PrintTemplatePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use default print template.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseDefaultPrintTemplate
        {
            get
            {
                return ((bool)(this["UseDefaultPrintTemplate"]));
            }
            set
            {
                this["UseDefaultPrintTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the location of the print preview window.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point PrintPreviewLocation
        {
            get
            {
                return ((global::System.Drawing.Point)(this["PrintPreviewLocation"]));
            }
            set
            {
                this["PrintPreviewLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the print page orientation.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Portrait")]
        public string PrintPageOrientation
        {
            get
            {
                return ((string)(this["PrintPageOrientation"]));
            }
            set
            {
                this["PrintPageOrientation"] = value;
            }
        }
    }
}
