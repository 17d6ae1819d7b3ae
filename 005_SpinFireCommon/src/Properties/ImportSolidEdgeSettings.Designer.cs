namespace SpinFire.Common.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
	public sealed partial class ImportSolidEdgeSettings : global::System.Configuration.ApplicationSettingsBase
	{
		
		private static ImportSolidEdgeSettings defaultInstance = ((ImportSolidEdgeSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ImportSolidEdgeSettings())));
		
		public static ImportSolidEdgeSettings Default {
			get {
				return defaultInstance;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the import mode for B-rep data in the CAD file.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("BRepAndTessellation")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import construction and references, su" +
			"ch as planes and axes from the CAD file.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("DoNotImport")]
		public string ConstructionAndReferences {
			get {
				return ((string)(this["ConstructionAndReferences"]));
			}
			set {
				this["ConstructionAndReferences"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import hidden objects from the CAD file" +
			".")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool HiddenObjects {
			get {
				return ((bool)(this["HiddenObjects"]));
			}
			set {
				this["HiddenObjects"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import attributes (or metadata) from the" +
			" CAD file.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import solids from the CAD file.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool Solids {
			get {
				return ((bool)(this["Solids"]));
			}
			set {
				this["Solids"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import surfaces from the CAD file.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool Surfaces {
			get {
				return ((bool)(this["Surfaces"]));
			}
			set {
				this["Surfaces"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to read all wireframe entities in the CAD f" +
			"ile.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool Wireframes {
			get {
				return ((bool)(this["Wireframes"]));
			}
			set {
				this["Wireframes"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the accurate tessellation should have faces inn" +
			"er points on a grid.")]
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
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the predefined quality of the tessellation that will be generated for B-" +
			"rep data.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Medium")]
		public string TessellationLevel {
			get {
				return ((string)(this["TessellationLevel"]));
			}
			set {
				this["TessellationLevel"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum length of stitches in the tessellation generated for B-rep " +
			"data.")]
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
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum angle in degrees between two consecutive wire elements in" +
			" the generated tessellation which should be in the range [10, 40].")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("40")]
		public double TessellationAngleTolerance {
			get {
				return ((double)(this["TessellationAngleTolerance"]));
			}
			set {
				this["TessellationAngleTolerance"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use accurate tessellation.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool AccurateTessellation {
			get {
				return ((bool)(this["AccurateTessellation"]));
			}
			set {
				this["AccurateTessellation"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum distance between the surface definition and the tessellat" +
			"ion approximation.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("10")]
		public double TessellationChordHeightLimit {
			get {
				return ((double)(this["TessellationChordHeightLimit"]));
			}
			set {
				this["TessellationChordHeightLimit"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the type of chord limit that will be used to generate tessellation.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ratio")]
		public string TessellationChordLimitType {
			get {
				return ((string)(this["TessellationChordLimitType"]));
			}
			set {
				this["TessellationChordLimitType"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ratio of the tessellation chord height to the bounding box height" +
			" which should be in the range [50, 10000].")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("2000")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Sets the directories to search to find files referenced by a CAD assembly. If no s" +
			"earch directories are set, the directory containing the CAD assembly will be sea" +
			"rched recursively.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to recursively search provided directories t" +
			"o find files referenced by a CAD assembly.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to sew the model after import.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the sewing tolerance.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0.01")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to ignore all color information and use bla" +
			"ck on white background for drawings.")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to use line thickness values for drawings.")]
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
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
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
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the locked option names.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import hidden entities from drawings.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to import construction entities from drawing" +
			"s.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool ConstructionEntities {
			get {
				return ((bool)(this["ConstructionEntities"]));
			}
			set {
				this["ConstructionEntities"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to prevent the thumbnail creation.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool PreventThumbnailCreation {
			get {
				return ((bool)(this["PreventThumbnailCreation"]));
			}
			set {
				this["PreventThumbnailCreation"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to load surfaces in the assembly tree when" +
			" needed and not during file loading.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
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
		[global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the static model is enabled.")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool StaticModelEnabled {
			get {
				return ((bool)(this["StaticModelEnabled"]));
			}
			set {
				this["StaticModelEnabled"] = value;
			}
		}
    }
}
