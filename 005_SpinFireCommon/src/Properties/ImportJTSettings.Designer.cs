namespace SpinFire.Common.Properties
{
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
    public sealed partial class ImportJTSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ImportJTSettings defaultInstance = ((ImportJTSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportJTSettings())));
        
        public static ImportJTSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the import mode for B-rep data in the CAD file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("BRepAndTessellation")]
        public string BRepMode {
            get {
                return ((string)(this["BRepMode"]));
            }
            set {
                this["BRepMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to import attributes (or metadata) from the CAD file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool Attributes {
            get {
                return ((bool)(this["Attributes"]));
            }
            set {
                this["Attributes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to read PMI markups and notes.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool PMI {
            get {
                return ((bool)(this["PMI"]));
            }
            set {
                this["PMI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to import solids from the CAD file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool Solids {
            get {
                return ((bool)(this["Solids"]));
            }
            set {
                this["Solids"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to import surfaces from the CAD file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool Surfaces {
            get {
                return ((bool)(this["Surfaces"]));
            }
            set {
                this["Surfaces"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to read all wireframe entities in the CAD file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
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
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether the accurate tessellation should have faces inner" +
            " points on a grid.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool TessellationGridAligned {
            get {
                return ((bool)(this["TessellationGridAligned"]));
            }
            set {
                this["TessellationGridAligned"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the predefined quality of the tessellation that will be generated for B" +
            "-rep data.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("Medium")]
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
        [global::System.Configuration.SettingsDescription("Gets or sets the maximum length of stitches in the tessellation generated for B-rep da" +
            "ta.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double TessellationMaximumStitchLength {
            get {
                return ((double)(this["TessellationMaximumStitchLength"]));
            }
            set {
                this["TessellationMaximumStitchLength"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the maximum angle in degrees between two consecutive wire elements in the" +
            " generated tessellation which should be in the range [10, 40].")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("40")]
        public double TessellationAngleTolerance {
            get {
                return ((double)(this["TessellationAngleTolerance"]));
            }
            set {
                this["TessellationAngleTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to use accurate tessellation.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool AccurateTessellation {
            get {
                return ((bool)(this["AccurateTessellation"]));
            }
            set {
                this["AccurateTessellation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the maximum distance between the surface definition and the tessellation " +
            "approximation.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("10")]
        public double TessellationChordHeightLimit {
            get {
                return ((double)(this["TessellationChordHeightLimit"]));
            }
            set {
                this["TessellationChordHeightLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the type of chord limit that will be used to generate tessellation.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("Ratio")]
        public string TessellationChordLimitType {
            get {
                return ((string)(this["TessellationChordLimitType"]));
            }
            set {
                this["TessellationChordLimitType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the ratio of the tessellation chord height to the bounding box height whic" +
            "h should be in the range [50, 10000].")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("2000")]
        public double TessellationChordHeightRatio {
            get {
                return ((double)(this["TessellationChordHeightRatio"]));
            }
            set {
                this["TessellationChordHeightRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the precision to use for PMI which has no precision information in the CA" +
            "D file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("2")]
        public int PMIPrecision {
            get {
                return ((int)(this["PMIPrecision"]));
            }
            set {
                this["PMIPrecision"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the color to use for the PMI in the CAD file if none is specified.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("#FF000000")]
        public global::System.Windows.Media.Color PMIColor {
            get {
                return ((global::System.Windows.Media.Color)(this["PMIColor"]));
            }
            set {
                this["PMIColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the font to use to replace those referenced by the CAD file but which are" +
            " not present on the system.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("Arial Unicode MS, 12pt")]
        public string PMIFont {
            get {
                return ((string)(this["PMIFont"]));
            }
            set {
                this["PMIFont"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the units to use for the PMI in the CAD file if it is not well defined.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("Unknown")]
        public string PMIUnits {
            get {
                return ((string)(this["PMIUnits"]));
            }
            set {
                this["PMIUnits"] = value;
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
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to force all PMI to appear in the specified PMI" +
            " color.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool PMIOverrideColor {
            get {
                return ((bool)(this["PMIOverrideColor"]));
            }
            set {
                this["PMIOverrideColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to sew the model after import.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool Sew {
            get {
                return ((bool)(this["Sew"]));
            }
            set {
                this["Sew"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the sewing tolerance.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("0.01")]
        public double SewingTolerance {
            get {
                return ((double)(this["SewingTolerance"]));
            }
            set {
                this["SewingTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to force all PMI to use the specified PMI font.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool PMIOverrideFont {
            get {
                return ((bool)(this["PMIOverrideFont"]));
            }
            set {
                this["PMIOverrideFont"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to use curvature tessellation algorithm.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool TessellationUseCurvature {
            get {
                return ((bool)(this["TessellationUseCurvature"]));
            }
            set {
                this["TessellationUseCurvature"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the unlocked option names.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string UnlockedOptionNames {
            get {
                return ((string)(this["UnlockedOptionNames"]));
            }
            set {
                this["UnlockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets the locked option names.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string LockedOptionNames {
            get {
                return ((string)(this["LockedOptionNames"]));
            }
            set {
                this["LockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to import construction and references, such as" +
            " planes and axes from the CAD file.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("DoNotImport")]
        public string ConstructionAndReferences {
            get {
                return ((string)(this["ConstructionAndReferences"]));
            }
            set {
                this["ConstructionAndReferences"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to prevent the thumbnail creation.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool PreventThumbnailCreation {
            get {
                return ((bool)(this["PreventThumbnailCreation"]));
            }
            set {
                this["PreventThumbnailCreation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to load surfaces in the assembly tree when need" +
            "ed and not during file loading.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool LoadSurfacesOnDemand {
            get {
                return ((bool)(this["LoadSurfacesOnDemand"]));
            }
            set {
                this["LoadSurfacesOnDemand"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether the static model is enabled.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool StaticModelEnabled {
            get {
                return ((bool)(this["StaticModelEnabled"]));
            }
            set {
                this["StaticModelEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to flip PMI when rotating, so that text/symbols " +
            "remain readable.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool FrontFacingPMI {
            get {
                return ((bool)(this["FrontFacingPMI"]));
            }
            set {
                this["FrontFacingPMI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to render PMI in front of the other items.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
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
        [global::System.Configuration.SettingsDescription("Gets or sets a value indicating whether to hide PMI on load.")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool HidePMIOnLoad {
            get {
                return ((bool)(this["HidePMIOnLoad"]));
            }
            set {
                this["HidePMIOnLoad"] = value;
            }
        }
    }
}
