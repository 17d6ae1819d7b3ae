namespace SpinFire.Common.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the main window top screen coordinate.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Top {
            get {
                return ((double)(this["Top"]));
            }
            set {
                this["Top"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the main window left screen coordinate.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Left {
            get {
                return ((double)(this["Left"]));
            }
            set {
                this["Left"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the main window height.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Height {
            get {
                return ((double)(this["Height"]));
            }
            set {
                this["Height"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the main window width.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Width {
            get {
                return ((double)(this["Width"]));
            }
            set {
                this["Width"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the main window state.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.WindowState WindowState {
            get {
                return ((global::System.Windows.WindowState)(this["WindowState"]));
            }
            set {
                this["WindowState"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum number of items to display in Home page.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int HistoryCountMax {
            get {
                return ((int)(this["HistoryCountMax"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("350")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the news panel height.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int NewsPanelHeight {
            get {
                return ((int)(this["NewsPanelHeight"]));
            }
            set {
                this["NewsPanelHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show the news.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ShowNews {
            get {
                return ((bool)(this["ShowNews"]));
            }
            set {
                this["ShowNews"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show the Home scripting.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ShowHomeScripting {
            get {
                return ((bool)(this["ShowHomeScripting"]));
            }
            set {
                this["ShowHomeScripting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show the Getting Started section on the" +
            " Home page.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ShowGettingStarted {
            get {
                return ((bool)(this["ShowGettingStarted"]));
            }
            set {
                this["ShowGettingStarted"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show the Recent Files section on the Hom" +
            "e page.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ShowRecentFiles {
            get {
                return ((bool)(this["ShowRecentFiles"]));
            }
            set {
                this["ShowRecentFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show the Sample Files section on the Hom" +
            "e page.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ShowSampleFiles {
            get {
                return ((bool)(this["ShowSampleFiles"]));
            }
            set {
                this["ShowSampleFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the user has registered the application.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsRegistered {
            get {
                return ((bool)(this["IsRegistered"]));
            }
            set {
                this["IsRegistered"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user first name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FirstName {
            get {
                return ((string)(this["FirstName"]));
            }
            set {
                this["FirstName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user last name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LastName {
            get {
                return ((string)(this["LastName"]));
            }
            set {
                this["LastName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user company name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CompanyName {
            get {
                return ((string)(this["CompanyName"]));
            }
            set {
                this["CompanyName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user country name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CountryName {
            get {
                return ((string)(this["CountryName"]));
            }
            set {
                this["CountryName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user email.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string EMail {
            get {
                return ((string)(this["EMail"]));
            }
            set {
                this["EMail"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user address.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Address {
            get {
                return ((string)(this["Address"]));
            }
            set {
                this["Address"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user city address.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AddressCity {
            get {
                return ((string)(this["AddressCity"]));
            }
            set {
                this["AddressCity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user state address.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AddressState {
            get {
                return ((string)(this["AddressState"]));
            }
            set {
                this["AddressState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user zip code.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ZipCode {
            get {
                return ((string)(this["ZipCode"]));
            }
            set {
                this["ZipCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the registered user phone.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Phone {
            get {
                return ((string)(this["Phone"]));
            }
            set {
                this["Phone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the floating license server name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServerName {
            get {
                return ((string)(this["ServerName"]));
            }
            set {
                this["ServerName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the floating license server port.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServerPort {
            get {
                return ((string)(this["ServerPort"]));
            }
            set {
                this["ServerPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the floating license server id.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServerId {
            get {
                return ((string)(this["ServerId"]));
            }
            set {
                this["ServerId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CurrentCulture")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selected language key.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LanguageKey {
            get {
                return ((string)(this["LanguageKey"]));
            }
            set {
                this["LanguageKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ModernLight")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the theme.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Theme {
            get {
                return ((string)(this["Theme"]));
            }
            set {
                this["Theme"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the license borrow period in days.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int LicenseBorrowPeriodInDays {
            get {
                return ((int)(this["LicenseBorrowPeriodInDays"]));
            }
            set {
                this["LicenseBorrowPeriodInDays"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2001-01-01")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the news previous updated date.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime PreviousNewsUpdatedDate {
            get {
                return ((global::System.DateTime)(this["PreviousNewsUpdatedDate"]));
            }
            set {
                this["PreviousNewsUpdatedDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to highlight unread news.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool HighlightUnreadNews {
            get {
                return ((bool)(this["HighlightUnreadNews"]));
            }
            set {
                this["HighlightUnreadNews"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2001-01-01")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the news previous checked date.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime PreviousNewsCheckedDate {
            get {
                return ((global::System.DateTime)(this["PreviousNewsCheckedDate"]));
            }
            set {
                this["PreviousNewsCheckedDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use the default print template.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UseDefaultPrintTemplate {
            get {
                return ((bool)(this["UseDefaultPrintTemplate"]));
            }
            set {
                this["UseDefaultPrintTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the print template path.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PrintTemplatePath {
            get {
                return ((string)(this["PrintTemplatePath"]));
            }
            set {
                this["PrintTemplatePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the file list columns.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FileListColumns {
            get {
                return ((string)(this["FileListColumns"]));
            }
            set {
                this["FileListColumns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the conversion columns.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ConversionColumns {
            get {
                return ((string)(this["ConversionColumns"]));
            }
            set {
                this["ConversionColumns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the attributes columns.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AttributesColumns {
            get {
                return ((string)(this["AttributesColumns"]));
            }
            set {
                this["AttributesColumns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Details")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the file display mode.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FileDisplayMode {
            get {
                return ((string)(this["FileDisplayMode"]));
            }
            set {
                this["FileDisplayMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets parts list columns.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PartsListColumns {
            get {
                return ((string)(this["PartsListColumns"]));
            }
            set {
                this["PartsListColumns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Centro resource list columns.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CentroResourceListColumns {
            get {
                return ((string)(this["CentroResourceListColumns"]));
            }
            set {
                this["CentroResourceListColumns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether Output panel is visible.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsOutputPanelVisible {
            get {
                return ((bool)(this["IsOutputPanelVisible"]));
            }
            set {
                this["IsOutputPanelVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether Errors And Warnings List panel is visible" +
            ".")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsErrorsAndWarningsListPanelVisible {
            get {
                return ((bool)(this["IsErrorsAndWarningsListPanelVisible"]));
            }
            set {
                this["IsErrorsAndWarningsListPanelVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether Console panel is visible.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsConsolePanelVisible {
            get {
                return ((bool)(this["IsConsolePanelVisible"]));
            }
            set {
                this["IsConsolePanelVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether Comments panel is visible.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsCommentsPanelVisible {
            get {
                return ((bool)(this["IsCommentsPanelVisible"]));
            }
            set {
                this["IsCommentsPanelVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Translation Editor dialog.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TranslationsEditorColumnsData {
            get {
                return ((string)(this["TranslationsEditorColumnsData"]));
            }
            set {
                this["TranslationsEditorColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Browser 3D Markups view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Browser3DMarkupsColumnsData {
            get {
                return ((string)(this["Browser3DMarkupsColumnsData"]));
            }
            set {
                this["Browser3DMarkupsColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Browser 2D Markups view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Browser2DMarkupsColumnsData {
            get {
                return ((string)(this["Browser2DMarkupsColumnsData"]));
            }
            set {
                this["Browser2DMarkupsColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Browser 3D Views view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Browser3DViewsColumnsData {
            get {
                return ((string)(this["Browser3DViewsColumnsData"]));
            }
            set {
                this["Browser3DViewsColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Select Document And User View view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SelectDocumentAndUserViewColumnsData {
            get {
                return ((string)(this["SelectDocumentAndUserViewColumnsData"]));
            }
            set {
                this["SelectDocumentAndUserViewColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Browser 3D Annotations view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Browser3DAnnotationsColumnsData {
            get {
                return ((string)(this["Browser3DAnnotationsColumnsData"]));
            }
            set {
                this["Browser3DAnnotationsColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Browser 3D Assembly view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Browser3DAssemblyColumnsData {
            get {
                return ((string)(this["Browser3DAssemblyColumnsData"]));
            }
            set {
                this["Browser3DAssemblyColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the columns data of the Browser 2D Drawings view.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Browser2DDrawingsColumnsData {
            get {
                return ((string)(this["Browser2DDrawingsColumnsData"]));
            }
            set {
                this["Browser2DDrawingsColumnsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the printer properties.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PrinterProperties {
            get {
                return ((string)(this["PrinterProperties"]));
            }
            set {
                this["PrinterProperties"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether default scripts are added.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AreDefaultScriptsAdded {
            get {
                return ((bool)(this["AreDefaultScriptsAdded"]));
            }
            set {
                this["AreDefaultScriptsAdded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Balanced")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the importer performance preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ImporterPerformancePreset {
            get {
                return ((string)(this["ImporterPerformancePreset"]));
            }
            set {
                this["ImporterPerformancePreset"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ratio")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the tessellation chord limit type for Custom tessellation preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CustomTessellationChordLimitType {
            get {
                return ((string)(this["CustomTessellationChordLimitType"]));
            }
            set {
                this["CustomTessellationChordLimitType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ratio of the tessellation chord height to the bounding box heigh" +
            "t for Custom tessellation preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double CustomTessellationChordHeightRatio {
            get {
                return ((double)(this["CustomTessellationChordHeightRatio"]));
            }
            set {
                this["CustomTessellationChordHeightRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum distance between the surface definition and the tessell" +
            "ation approximation for Custom tessellation preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double CustomTessellationChordHeightLimit {
            get {
                return ((double)(this["CustomTessellationChordHeightLimit"]));
            }
            set {
                this["CustomTessellationChordHeightLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum angle in degrees between two consecutive wire elements i" +
            "n the generated tessellation for Custom tessellation preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double CustomTessellationAngleTolerance {
            get {
                return ((double)(this["CustomTessellationAngleTolerance"]));
            }
            set {
                this["CustomTessellationAngleTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use accurate tessellation for Custom t" +
            "essellation preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CustomAccurateTessellation {
            get {
                return ((bool)(this["CustomAccurateTessellation"]));
            }
            set {
                this["CustomAccurateTessellation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use curvature when performing accurate" +
            " tessellation for Custom importer preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CustomTessellationUseCurvature {
            get {
                return ((bool)(this["CustomTessellationUseCurvature"]));
            }
            set {
                this["CustomTessellationUseCurvature"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum length of stitches in the accurate tessellation generat" +
            "ed for B-rep data for Custom importer preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double CustomTessellationMaximumStitchLength {
            get {
                return ((double)(this["CustomTessellationMaximumStitchLength"]));
            }
            set {
                this["CustomTessellationMaximumStitchLength"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the accurate tessellation should have fac" +
            "es inner points on a grid for Custom importer preset.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CustomTessellationGridAligned {
            get {
                return ((bool)(this["CustomTessellationGridAligned"]));
            }
            set {
                this["CustomTessellationGridAligned"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Quick Access Toolbar configuration.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string QuickAccessToolBar {
            get {
                return ((string)(this["QuickAccessToolBar"]));
            }
            set {
                this["QuickAccessToolBar"] = value;
            }
        }
    }
}
