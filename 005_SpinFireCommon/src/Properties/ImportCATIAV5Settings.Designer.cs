namespace SpinFire.Common.Properties {
        
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
    public sealed partial class ImportCATIAV5Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ImportCATIAV5Settings defaultInstance = ((ImportCATIAV5Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportCATIAV5Settings())));
        
        public static ImportCATIAV5Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BRepAndTessellation")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the import mode for B-rep data in the CAD file.")]
        public string BRepMode {
            get {
                return ((string)(this["BRepMode"]));
            }
            set {
                this["BRepMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DoNotImport")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import construction and references, such " +
            "as planes and axes from the CAD file.")]
        public string ConstructionAndReferences {
            get {
                return ((string)(this["ConstructionAndReferences"]));
            }
            set {
                this["ConstructionAndReferences"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import hidden objects from the CAD file.")]
        public bool HiddenObjects {
            get {
                return ((bool)(this["HiddenObjects"]));
            }
            set {
                this["HiddenObjects"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import attributes (or metadata) from the" +
            " CAD file.")]
        public bool Attributes {
            get {
                return ((bool)(this["Attributes"]));
            }
            set {
                this["Attributes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to read PMI markups and notes.")]
        public bool PMI {
            get {
                return ((bool)(this["PMI"]));
            }
            set {
                this["PMI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import solids from the CAD file.")]
        public bool Solids {
            get {
                return ((bool)(this["Solids"]));
            }
            set {
                this["Solids"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import surfaces from the CAD file.")]
        public bool Surfaces {
            get {
                return ((bool)(this["Surfaces"]));
            }
            set {
                this["Surfaces"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to read all wireframe entities in the CAD" +
            " file.")]
        public bool Wireframes {
            get {
                return ((bool)(this["Wireframes"]));
            }
            set {
                this["Wireframes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the grid is aligned when generating the tes" +
            "sellation for B-rep data.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TessellationGridAligned {
            get {
                return ((bool)(this["TessellationGridAligned"]));
            }
            set {
                this["TessellationGridAligned"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Medium")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the predefined quality of the tessellation that will be generated for " +
            "B-rep data using the standard tessellation algorithm.")]
        public string TessellationLevel {
            get {
                return ((string)(this["TessellationLevel"]));
            }
            set {
                this["TessellationLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value for the tessellation maximum stitch length.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double TessellationMaximumStitchLength {
            get {
                return ((double)(this["TessellationMaximumStitchLength"]));
            }
            set {
                this["TessellationMaximumStitchLength"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum angle in degrees between two consecutive wire elements i" +
            "n the generated tessellation which should be in the range [10, 40].")]
        public double TessellationAngleTolerance {
            get {
                return ((double)(this["TessellationAngleTolerance"]));
            }
            set {
                this["TessellationAngleTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use accurate tessellation.")]
        public bool AccurateTessellation {
            get {
                return ((bool)(this["AccurateTessellation"]));
            }
            set {
                this["AccurateTessellation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum distance between the surface definition and the tessell" +
            "ation approximation.")]
        public double TessellationChordHeightLimit {
            get {
                return ((double)(this["TessellationChordHeightLimit"]));
            }
            set {
                this["TessellationChordHeightLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Ratio")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the type of chord limit that will be used to generate tessellation.")]
        public string TessellationChordLimitType {
            get {
                return ((string)(this["TessellationChordLimitType"]));
            }
            set {
                this["TessellationChordLimitType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ratio of the tessellation chord height to the bounding box height" +
            " which should be in the range [50, 10000].")]
        public double TessellationChordHeightRatio {
            get {
                return ((double)(this["TessellationChordHeightRatio"]));
            }
            set {
                this["TessellationChordHeightRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the directories to search to find files referenced by a CAD assembly" +
            ". If no search directories are set, the directory containing the CAD assembly wil" +
            "l be searched recursively.")]
        public string SearchDirectories {
            get {
                return ((string)(this["SearchDirectories"]));
            }
            set {
                this["SearchDirectories"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to recursively search provided directories" +
            " to find files referenced by a CAD assembly.")]
        public bool RecursiveDirectorySearch {
            get {
                return ((bool)(this["RecursiveDirectorySearch"]));
            }
            set {
                this["RecursiveDirectorySearch"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the precision to use for PMI which has no precision information in t" +
            "he CAD file.")]
        public int PMIPrecision {
            get {
                return ((int)(this["PMIPrecision"]));
            }
            set {
                this["PMIPrecision"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF000000")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the color to use for the PMI in the CAD file if none is specified.")]
        public global::System.Windows.Media.Color PMIColor {
            get {
                return ((global::System.Windows.Media.Color)(this["PMIColor"]));
            }
            set {
                this["PMIColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Arial Unicode MS, 12pt")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the font to use to replace those referenced by the CAD file but whic" +
            "h are not present on the system.")]
        public string PMIFont {
            get {
                return ((string)(this["PMIFont"]));
            }
            set {
                this["PMIFont"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the units to use for the PMI in the CAD file if it is not well de" +
            "fined.")]
        public string PMIUnits {
            get {
                return ((string)(this["PMIUnits"]));
            }
            set {
                this["PMIUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Both")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the type of documents to import.")]
        public string DocumentTypes {
            get {
                return ((string)(this["DocumentTypes"]));
            }
            set {
                this["DocumentTypes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to force all PMI to appear in the specifi" +
            "ed PMI color.")]
        public bool PMIOverrideColor {
            get {
                return ((bool)(this["PMIOverrideColor"]));
            }
            set {
                this["PMIOverrideColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to sew the model after import.")]
        public bool Sew {
            get {
                return ((bool)(this["Sew"]));
            }
            set {
                this["Sew"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.01")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the sewing tolerance.")]
        public double SewingTolerance {
            get {
                return ((double)(this["SewingTolerance"]));
            }
            set {
                this["SewingTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to force all PMI to use the specified PM" +
            "I font.")]
        public bool PMIOverrideFont {
            get {
                return ((bool)(this["PMIOverrideFont"]));
            }
            set {
                this["PMIOverrideFont"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to ignore all color information and use bl" +
            "ack on white background for drawings.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BlackAndWhite {
            get {
                return ((bool)(this["BlackAndWhite"]));
            }
            set {
                this["BlackAndWhite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use line thickness values for drawing" +
            "s.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LineThickness {
            get {
                return ((bool)(this["LineThickness"]));
            }
            set {
                this["LineThickness"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use curvature tessellation algorithm.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TessellationUseCurvature {
            get {
                return ((bool)(this["TessellationUseCurvature"]));
            }
            set {
                this["TessellationUseCurvature"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the unlocked option names.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UnlockedOptionNames {
            get {
                return ((string)(this["UnlockedOptionNames"]));
            }
            set {
                this["UnlockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the locked option names.")]
        public string LockedOptionNames {
            get {
                return ((string)(this["LockedOptionNames"]));
            }
            set {
                this["LockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import hidden entities from drawings.")]
        public bool HiddenEntities {
            get {
                return ((bool)(this["HiddenEntities"]));
            }
            set {
                this["HiddenEntities"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import construction entities from dr" +
            "awings.")]
        public bool ConstructionEntities {
            get {
                return ((bool)(this["ConstructionEntities"]));
            }
            set {
                this["ConstructionEntities"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to prevent the thumbnail creation.")]
        public bool PreventThumbnailCreation {
            get {
                return ((bool)(this["PreventThumbnailCreation"]));
            }
            set {
                this["PreventThumbnailCreation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to load surfaces in the assembly tree whe" +
            "n needed and not during file loading.")]
        public bool LoadSurfacesOnDemand {
            get {
                return ((bool)(this["LoadSurfacesOnDemand"]));
            }
            set {
                this["LoadSurfacesOnDemand"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the static model is enabled.")]
        public bool StaticModelEnabled {
            get {
                return ((bool)(this["StaticModelEnabled"]));
            }
            set {
                this["StaticModelEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to flip PMI when rotating, so that text/s" +
            "ymbols remain readable.")]
        public bool FrontFacingPMI {
            get {
                return ((bool)(this["FrontFacingPMI"]));
            }
            set {
                this["FrontFacingPMI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to render PMI in front of the other items" +
            ".")]
        public bool FrontRenderedPMI {
            get {
                return ((bool)(this["FrontRenderedPMI"]));
            }
            set {
                this["FrontRenderedPMI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to search for missing parts.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CheckForMissingParts {
            get {
                return ((bool)(this["CheckForMissingParts"]));
            }
            set {
                this["CheckForMissingParts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import Feature Trees.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FeatureTrees {
            get {
                return ((bool)(this["FeatureTrees"]));
            }
            set {
                this["FeatureTrees"] = value;
            }
        }        
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the units to use for a CAD file if it is not well defined.")]
        public string DefaultUnits {
            get {
                return ((string)(this["DefaultUnits"]));
            }
            set {
                this["DefaultUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the folder of the CATIA V5 cache.")]
        public string CachePath {
            get {
                return ((string)(this["CachePath"]));
            }
            set {
                this["CachePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to hide PMI on load.")]
        public bool HidePMIOnLoad {
            get {
                return ((bool)(this["HidePMIOnLoad"]));
            }
            set {
                this["HidePMIOnLoad"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import detail sheets.")]
        public bool DetailSheets {
            get {
                return ((bool)(this["DetailSheets"]));
            }
            set {
                this["DetailSheets"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import in parallel.")]
        public bool ParallelImportEnable {
            get {
                return ((bool)(this["ParallelImportEnable"]));
            }
            set {
                this["ParallelImportEnable"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the number of CPUs for a parallel import is chosen automatically.")]
        public bool ParallelImportAutoCPUs {
            get {
                return ((bool)(this["ParallelImportAutoCPUs"]));
            }
            set {
                this["ParallelImportAutoCPUs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the percentage of CPUs a parallel import uses.")]
        public int ParallelImportCPUPercentage {
            get {
                return ((int)(this["ParallelImportCPUPercentage"]));
            }
            set {
                this["ParallelImportCPUPercentage"] = value;
            }
        }
    }
}
