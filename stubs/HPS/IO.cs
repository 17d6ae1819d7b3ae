// Stand-in for the HOOPS Visualize renderer (HPS): file input/output through Exchange, Stream, Publish and
// Hardcopy. The stand-in reads no CAD, HSF or image file and writes none: an import reports failure through
// its notifier, and an export throws HPS.IOException (or returns IOResult.Failure) saying nothing was written.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public enum IOResult { Success, Failure, FileNotFound, UnableToOpenFile, InvalidOptions, InvalidSegment, InProgress, Canceled, UnableToLoadLibraries, VersionIncompatibility, InitializationFailed, UnsupportedFormat }

    public partial class IOException : Exception
    {
        public IOException(string in_info, IOResult in_result) : base(in_info) { }
    }

    /// <summary>Progress of a file operation; here every operation has already ended with its result.</summary>
    public partial class IONotifier : Object
    {
        private readonly IOResult status;
        internal IONotifier(IOResult in_status) : base(IntPtr.Zero, false) { status = in_status; }
        public void Wait() { }
        public void Cancel() { }
        public IOResult Status() => status;
        public IOResult Status(out float out_percent_complete) { out_percent_complete = 1f; return status; }
    }

    internal static class NoFiles
    {
        public static IOResult ReadResult(string file) => System.IO.File.Exists(file) ? IOResult.UnsupportedFormat : IOResult.FileNotFound;
        public static IOException WriteRefused(string what, string file) =>
            new IOException($"HPS stand-in: {what} export is not available, nothing was written to '{file}'.", IOResult.Failure);
    }

    public static partial class Exchange
    {
        public enum BRepMode { TessellationOnly, BRepOnly, BRepAndTessellation }
        public enum Units { Unknown, Point, Inch, Millimeter, Centimeter, Pica, Foot, Yard, Meter, Kilometer, Mile }
        public static partial class Tessellation
        {
            public enum Type { Standard, Custom }
            public enum Level { ExtraLow, Low, Medium, High, ExtraHigh }
            public enum Accuracy { Standard, Accurate, GridAccurate }
            public static partial class Chord { public enum Limit { None, Height, Ratio } }
        }
        public enum ImportMode { Complete, Incremental }
        public static partial class JT { public enum TessellationLevel { Low, Medium, High } }
        public static partial class ProE
        {
            public enum SessionColor { LastCreoVersion, ExchangeDefault, UserDefined }
            public enum FamilyTable { BRepOnly, BRepOrTessellated, BRepOrTessellatedOrGeneric }
            public enum ConstructionEntities { Visible, Hidden, Off }
        }
        public static partial class Revit { public enum PhysicalProperties { NotComputed, Computed } }

        /// <summary>A configuration of a multi-configuration CAD file; the stand-in reads none.</summary>
        public partial class CADConfiguration : Sprocket { }
        public static partial class STEP { public enum Field { ProductName, NextAssemblyUsageOccurrenceID, NextAssemblyUsageOccurrenceName, NextAssemblyUsageOccurrenceDescription } }

        public partial class ImportOptionsKit : Kit
        {
            public ImportOptionsKit() { }
            public static ImportOptionsKit GetDefault() => new ImportOptionsKit();
            public ImportOptionsKit SetBRepMode(BRepMode in_mode) { Put("BRepMode", in_mode); return this; }
            public ImportOptionsKit SetSolids(bool in_state) { Put("Solids", in_state); return this; }
            public ImportOptionsKit SetSurfaces(bool in_state) { Put("Surfaces", in_state); return this; }
            public ImportOptionsKit SetWireframes(bool in_state) { Put("Wireframes", in_state); return this; }
            public ImportOptionsKit SetPMI(bool in_state) { Put("PMI", in_state); return this; }
            public ImportOptionsKit SetAttributes(bool in_state) { Put("Attributes", in_state); return this; }
            public ImportOptionsKit SetHiddenObjects(bool in_state) { Put("HiddenObjects", in_state); return this; }
            public ImportOptionsKit SetConstructionAndReferences(bool in_state) { Put("ConstructionAndReferences", in_state); return this; }
            public ImportOptionsKit SetTessellationLevel(Tessellation.Level in_level) { Put("TessellationLevel", Tessellation.Type.Standard); Put("TessellationLevel1", in_level); return this; }
            public ImportOptionsKit SetTessellationAccuracy(Tessellation.Accuracy in_type) { Put("TessellationAccuracy", in_type); return this; }
            public ImportOptionsKit SetActiveFilter(bool in_state) { Put("ActiveFilter", in_state); return this; }
            public ImportOptionsKit SetFeatureTrees(bool in_state) { Put("FeatureTrees", in_state); return this; }
            public ImportOptionsKit SetIFCEdges(bool in_state) { Put("IFCEdges", in_state); return this; }
            public ImportOptionsKit SetInventorEmbeddedTessellation(bool in_state) { Put("InventorEmbeddedTessellation", in_state); return this; }
            public ImportOptionsKit SetRhinoForceRenderedModeColors(bool in_state) { Put("RhinoForceRenderedModeColors", in_state); return this; }
            public ImportOptionsKit SetSTEPFirstColorPreference(bool in_state) { Put("STEPFirstColorPreference", in_state); return this; }
            public ImportOptionsKit SetTrueColorMode(bool in_state) { Put("TrueColorMode", in_state); return this; }
            public ImportOptionsKit SetPMIPrecision(ulong in_precision) { Put("PMIPrecision", in_precision); return this; }
            public ImportOptionsKit SetSewingTolerance(double in_tolerance) { Put("SewingTolerance", in_tolerance); return this; }
            public ImportOptionsKit SetConfiguration(string[] in_configuration) { Put("Configuration", (string[])in_configuration.Clone()); return this; }
            public ImportOptionsKit SetSearchDirectories(string[] in_directories, bool[] in_recursive) { Put("SearchDirectories", (string[])in_directories.Clone()); Put("SearchDirectories1", new string[in_directories.Length]); Put("SearchDirectories2", (bool[])in_recursive.Clone()); return this; }
            /// <summary>Units and construction-entity modes given in a caller's own enum are taken by their number, which follows the renderer's order.</summary>
            public ImportOptionsKit SetDefaultUnits(Enum in_units) { Put("DefaultUnits", (Units)Convert.ToInt32(in_units)); return this; }
            public ImportOptionsKit SetProEConstructionEntities(Enum in_mode) { Put("ProEConstructionEntities", (ProE.ConstructionEntities)Convert.ToInt32(in_mode)); return this; }
            public bool ShowCatiaV4LogicalNameForRootDirectory(out string out_name) => Show("CatiaV4LogicalNameForRootDirectory", out out_name);
            public bool ShowCatiaV4LogicalNameSearching(out bool out_state) => Show("CatiaV4LogicalNameSearching", out out_state);
            public bool ShowCatiaV5Cache(out bool out_active, out string out_path) { Show("CatiaV5Cache1", out out_path); return Show("CatiaV5Cache", out out_active); }
            public bool ShowCatiaV5MaterialRendering(out bool out_state) => Show("CatiaV5MaterialRendering", out out_state);
            /// <summary>What was set shows back; an option never set shows false (the renderer's default applies).</summary>
            public bool ShowActiveFilter(out bool out_value0) => Show("ActiveFilter", out out_value0);
            public bool ShowAttributes(out bool out_value0) => Show("Attributes", out out_value0);
            public bool ShowBRepMode(out BRepMode out_brepMode) => Show("BRepMode", out out_brepMode);
            public bool ShowConfiguration(out string[] out_entries) => Show("Configuration", out out_entries);
            public bool ShowConstraintsInfo(out bool out_value0) => Show("ConstraintsInfo", out out_value0);
            public bool ShowConstructionAndReferences(out bool out_value0) => Show("ConstructionAndReferences", out out_value0);
            public bool ShowDefaultUnits(out Units out_defaultUnit) => Show("DefaultUnits", out out_defaultUnit);
            public bool ShowFeatureTrees(out bool out_value0) => Show("FeatureTrees", out out_value0);
            public bool ShowHiddenObjects(out bool out_value0) => Show("HiddenObjects", out out_value0);
            public bool ShowIFCAttributeXMLFile(out string out_xmlFilePathForAttributes) => Show("IFCAttributeXMLFile", out out_xmlFilePathForAttributes);
            public bool ShowIFCCodePageName(out string out_codePageName) => Show("IFCCodePageName", out out_codePageName);
            public bool ShowIFCEdges(out bool out_showEdges) => Show("IFCEdges", out out_showEdges);
            public bool ShowIFCFaceOptimization(out bool out_faceOptimized) => Show("IFCFaceOptimization", out out_faceOptimized);
            public bool ShowIFCMetadata(out bool out_showMetadata) => Show("IFCMetadata", out out_showMetadata);
            public bool ShowIFCOpenings(out bool out_showOpenings) => Show("IFCOpenings", out out_showOpenings);
            public bool ShowIFCOwnerHistoryOptimization(out bool out_ownerHistoryOptimized) => Show("IFCOwnerHistoryOptimization", out out_ownerHistoryOptimized);
            public bool ShowIFCRelationships(out bool out_showRelationships) => Show("IFCRelationships", out out_showRelationships);
            public bool ShowInventorEmbeddedTessellation(out bool out_useTessForFile) => Show("InventorEmbeddedTessellation", out out_useTessForFile);
            public bool ShowJTTessellationLevel(out JT.TessellationLevel out_tessellationLevel) => Show("JTTessellationLevel", out out_tessellationLevel);
            public bool ShowLongWireframeThreshold(out double out_value0) => Show("LongWireframeThreshold", out out_value0);
            public bool ShowMode(out ImportMode out_mode) => Show("Mode", out out_mode);
            public bool ShowPMI(out bool out_value0) => Show("PMI", out out_value0);
            public bool ShowPMIDefaultColor(out RGBColor out_defaultColor, out bool out_alwaysUseDefaultColor) { Show("PMIDefaultColor1", out out_alwaysUseDefaultColor); return Show("PMIDefaultColor", out out_defaultColor); }
            public bool ShowPMIDefaultUnits(out Units out_defaultUnit) => Show("PMIDefaultUnits", out out_defaultUnit);
            public bool ShowPMIPrecision(out ulong out_pmiPrecision) => Show("PMIPrecision", out out_pmiPrecision);
            public bool ShowPMISubstitutionFont(out string out_substitutionFont, out bool out_alwaysSubstituteFont) { Show("PMISubstitutionFont1", out out_alwaysSubstituteFont); return Show("PMISubstitutionFont", out out_substitutionFont); }
            public bool ShowProECodePageName(out string out_codePageName) => Show("ProECodePageName", out out_codePageName);
            public bool ShowProEConstructionEntities(out ProE.ConstructionEntities out_constructionEntities) => Show("ProEConstructionEntities", out out_constructionEntities);
            public bool ShowProEDatum(out bool out_displayVisibleDatum) => Show("ProEDatum", out out_displayVisibleDatum);
            public bool ShowProEDimensionTolerance(out bool out_displayTolerance) => Show("ProEDimensionTolerance", out out_displayTolerance);
            public bool ShowProEExplodedViews(out bool out_readExplodeStateAsView) => Show("ProEExplodedViews", out out_readExplodeStateAsView);
            public bool ShowProEFamilyTableSource(out ProE.FamilyTable out_familyTableSource) => Show("ProEFamilyTableSource", out out_familyTableSource);
            public bool ShowProEHomeView(out bool out_computeHomeView) => Show("ProEHomeView", out out_computeHomeView);
            public bool ShowProEMissingBoolean(out bool out_useGenericBooleanOperation) => Show("ProEMissingBoolean", out out_useGenericBooleanOperation);
            public bool ShowProEMissingFlexibleComponent(out bool out_useGenericFlexibleComponent) => Show("ProEMissingFlexibleComponent", out out_useGenericFlexibleComponent);
            public bool ShowProESessionColor(out ProE.SessionColor out_sessionColor) => Show("ProESessionColor", out out_sessionColor);
            public bool ShowProESkeletons(out bool out_hideSkeletons) => Show("ProESkeletons", out out_hideSkeletons);
            public bool ShowProESubpartPMI(out bool out_displaySubpartPmi) => Show("ProESubpartPMI", out out_displaySubpartPmi);
            public bool ShowRevitPhysicalProperties(out Revit.PhysicalProperties out_physicalProperties) => Show("RevitPhysicalProperties", out out_physicalProperties);
            public bool ShowRhinoForceRenderedModeColors(out bool out_forceRenderedModeColors) => Show("RhinoForceRenderedModeColors", out out_forceRenderedModeColors);
            public bool ShowSTEPCodePageName(out string out_codePageName) => Show("STEPCodePageName", out out_codePageName);
            public bool ShowSTEPFirstColorPreference(out bool out_preferFirstColor) => Show("STEPFirstColorPreference", out out_preferFirstColor);
            public bool ShowSTEPNamePreference(out STEP.Field out_namePreference) => Show("STEPNamePreference", out out_namePreference);
            public bool ShowSTEPOrientationHealing(out bool out_healOrientations) => Show("STEPOrientationHealing", out out_healOrientations);
            public bool ShowSTEPShellBasedSurfaceModelSplitting(out bool out_splitShellBasedSurfaceModel) => Show("STEPShellBasedSurfaceModelSplitting", out out_splitShellBasedSurfaceModel);
            public bool ShowSTEPValidationProperties(out bool out_readValidationProperties) => Show("STEPValidationProperties", out out_readValidationProperties);
            public bool ShowSearchDirectories(out string[] out_searchPathDirectories, out string[] out_searchPathLogical, out bool[] out_searchPathRecursive) { Show("SearchDirectories1", out out_searchPathLogical); Show("SearchDirectories2", out out_searchPathRecursive); return Show("SearchDirectories", out out_searchPathDirectories); }
            public bool ShowSearchDirectoriesByFile(out string[] out_searchMaterialLibraryFiles) => Show("SearchDirectoriesByFile", out out_searchMaterialLibraryFiles);
            public bool ShowSearchRootDirectory(out bool out_useRoot, out bool out_recursive) { Show("SearchRootDirectory1", out out_recursive); return Show("SearchRootDirectory", out out_useRoot); }
            public bool ShowSolids(out bool out_value0) => Show("Solids", out out_value0);
            public bool ShowSolidworksDisplayVisibleDatum(out bool out_displayVisibleDatum) => Show("SolidworksDisplayVisibleDatum", out out_displayVisibleDatum);
            public bool ShowSurfaces(out bool out_value0) => Show("Surfaces", out out_value0);
            public bool ShowTessellationAccuracy(out Tessellation.Accuracy out_tessellationAccuracy, out bool out_useNormalsInAccurateTessellation, out bool out_useCurvatureInAccurateTessellation, out double out_gridAccuracyTessellationMaximumStitchLength) { Show("TessellationAccuracy1", out out_useNormalsInAccurateTessellation); Show("TessellationAccuracy2", out out_useCurvatureInAccurateTessellation); Show("TessellationAccuracy3", out out_gridAccuracyTessellationMaximumStitchLength); return Show("TessellationAccuracy", out out_tessellationAccuracy); }
            public bool ShowTessellationLevel(out Tessellation.Type out_tessellationChordType, out Tessellation.Level out_tessellationLevel, out Tessellation.Chord.Limit out_tessellationChordLimit, out double out_chordHeightForRatio, out double out_angleDegreeTolerance) { Show("TessellationLevel1", out out_tessellationLevel); Show("TessellationLevel2", out out_tessellationChordLimit); Show("TessellationLevel3", out out_chordHeightForRatio); Show("TessellationLevel4", out out_angleDegreeTolerance); return Show("TessellationLevel", out out_tessellationChordType); }
            public bool ShowTessellationMaximumEdgeLength(out double out_maximalTriangleEdgeLength) => Show("TessellationMaximumEdgeLength", out out_maximalTriangleEdgeLength);
            public bool ShowTessellationPreservesUVPoints(out bool out_preserveUv) => Show("TessellationPreservesUVPoints", out out_preserveUv);
            public bool ShowTextureDirectories(out string[] out_searchTextureDirectories) => Show("TextureDirectories", out out_searchTextureDirectories);
            public bool ShowTreatLongWireframeAsConstructAndReferences(out bool out_value0) => Show("TreatLongWireframeAsConstructAndReferences", out out_value0);
            public bool ShowUnigraphicsFittedCamera(out bool out_fitted) => Show("UnigraphicsFittedCamera", out out_fitted);
            public bool ShowUnigraphicsPreferredReferenceSets(out string[] out_referenceSet, out bool out_applyToAll) { Show("UnigraphicsPreferredReferenceSets1", out out_applyToAll); return Show("UnigraphicsPreferredReferenceSets", out out_referenceSet); }
            public bool ShowWireframes(out bool out_value0) => Show("Wireframes", out out_value0);
        }

        public partial class ExportPRCOptionsKit : Kit
        {
            public static ExportPRCOptionsKit GetDefault() => new ExportPRCOptionsKit();
            public ExportPRCOptionsKit SetAttributeRemoval(bool in_state) { Put("AttributeRemoval", in_state); return this; }
            public ExportPRCOptionsKit SetBRepRemoval(bool in_state) { Put("BRepRemoval", in_state); return this; }
            public ExportPRCOptionsKit SetBRepCompression(Enum in_level) { Put("BRepCompression", in_level); return this; }
            public ExportPRCOptionsKit SetTessellationCompression(bool in_state) { Put("TessellationCompression", in_state); return this; }
        }
        public partial class ExportIGESOptionsKit : Kit { public static ExportIGESOptionsKit GetDefault() => new ExportIGESOptionsKit(); }
        public partial class ExportJTOptionsKit : Kit { public static ExportJTOptionsKit GetDefault() => new ExportJTOptionsKit(); }
        public partial class ExportParasolidOptionsKit : Kit { public static ExportParasolidOptionsKit GetDefault() => new ExportParasolidOptionsKit(); }
        public partial class ExportSTEPOptionsKit : Kit { public static ExportSTEPOptionsKit GetDefault() => new ExportSTEPOptionsKit(); }

        /// <summary>An Exchange CAD model; the stand-in loads none, so a model is only what callers build on it.</summary>
        public partial class CADModel : HPS.CADModel
        {
            private IntPtr entity;
            public CADModel() { }
            /// <summary>The CAD model of a model-file component (the component's Exchange model file).</summary>
            public CADModel(HPS.Component in_that) { item = in_that?.item; entity = Entity.Of(in_that); }
            public CADModel(HPS.CADModel in_that) { item = in_that?.item; entity = (in_that as CADModel)?.entity ?? IntPtr.Zero; }
            public IntPtr GetExchangeEntity() => entity;
            /// <summary>The components directly under the model file.</summary>
            public Component[] GetSubcomponents() => Entity.Get(entity)?.GetSubcomponents().Select(c => new Component(c)).ToArray() ?? new Component[0];
            /// <summary>The model file holds no state of its own in the stand-in; its tree is read through its entity.</summary>
            public ReloadNotifier Reload() => new ReloadNotifier(Entity.Get(entity) != null ? IOResult.Success : IOResult.Failure);
        }

        public partial class Component : HPS.Component
        {
            public Component() { }
            public Component(HPS.Component in_that) : base(in_that) { entity = Entity.Of(in_that); }
            public IntPtr GetExchangeEntity() => entity;
            /// <summary>Takes the entity's present subcomponents (after edits through Exchange.Entity).</summary>
            public ReloadNotifier Reload()
            {
                if (Entity.Get(entity) is HPS.Component source && source != this) CopyFrom(source);
                return new ReloadNotifier(IOResult.Success);
            }
        }

        /// <summary>An Exchange view (capture) of a model.</summary>
        public partial class Capture : Component
        {
            public Capture(HPS.Component in_that) : base(in_that) { }
        }

        /// <summary>An Exchange filter (a named show/hide rule) of a model.</summary>
        public partial class Filter : Component
        {
            public Filter(HPS.Component in_that) : base(in_that) { }
        }

        public partial class ReloadNotifier : IONotifier
        {
            internal ReloadNotifier(IOResult in_status) : base(in_status) { }
        }

        public partial class ImportNotifier : IONotifier
        {
            internal ImportNotifier(IOResult in_status) : base(in_status) { }
            public CADModel GetCADModel() => new CADModel();
        }

        public partial class ExportNotifier : IONotifier
        {
            internal ExportNotifier(IOResult in_status) : base(in_status) { }
        }

        public static partial class File
        {
            /// <summary>Reads nothing: the notifier reports FileNotFound, or UnsupportedFormat for a file that exists.</summary>
            public static ImportNotifier Import(string in_file_name, ImportOptionsKit in_options) => new ImportNotifier(NoFiles.ReadResult(in_file_name));
            public static ExportNotifier ExportPRC(CADModel in_cad_model, string in_file_name, ExportPRCOptionsKit in_options) => throw NoFiles.WriteRefused("PRC", in_file_name);
            public static void ExportIGES(CADModel in_cad_model, string in_file_name, ExportIGESOptionsKit in_options) => throw NoFiles.WriteRefused("IGES", in_file_name);
            public static void ExportJT(CADModel in_cad_model, string in_file_name, ExportJTOptionsKit in_options) => throw NoFiles.WriteRefused("JT", in_file_name);
            public static void ExportParasolid(CADModel in_cad_model, string in_file_name, ExportParasolidOptionsKit in_options) => throw NoFiles.WriteRefused("Parasolid", in_file_name);
            public static void ExportSTEP(CADModel in_cad_model, string in_file_name, ExportSTEPOptionsKit in_options) => throw NoFiles.WriteRefused("STEP", in_file_name);
        }
    }

    /// <summary>A piece of a CAD model's component tree with the keys it produced.</summary>
    public partial class Component : Sprocket
    {
        /// <summary>The Exchange entity handle the component stands for (see Exchange.Entity).</summary>
        internal IntPtr entity;
        /// <summary>The data stored for the entity (see Exchange.Entity.GetData).</summary>
        public enum ComponentType
        {
            None, ExchangeModelFile, ExchangeProductOccurrence, ExchangePartDefinition, ExchangeView, ExchangeRepresentationItemMask, ExchangeRIBRepModel,
            ExchangeRIPolyBRepModel, ExchangeRICurve, ExchangeRIPointSet, ExchangeRIPolyWire, ExchangeRIPlane, ExchangeRISet, ExchangeRICoordinateSystem,
            ExchangeTopoBody, ExchangeTopoConnex, ExchangeTopoShell, ExchangeTopoFace, ExchangePMIMask, ExchangePMI, ExchangePMIText, ExchangePMIRichText,
            ExchangePMIRoughness, ExchangePMIGDT, ExchangePMIDatum, ExchangePMILineWelding, ExchangePMISpotWelding, ExchangePMIDimension, ExchangePMIBalloon, ExchangePMIFastener
        }
        internal readonly List<Component> children = new List<Component>();
        internal readonly List<Key> keys = new List<Key>();
        internal ComponentType type;
        public Component() { }
        public Component(Component in_that) { CopyFrom(in_that); }
        internal override void CopyFrom(Object other) { if (other is Component c) { base.CopyFrom(c); type = c.type; entity = c.entity; metadata = c.metadata; children.Clear(); children.AddRange(c.children); keys.Clear(); keys.AddRange(c.keys); } }
        public ComponentType GetComponentType() => type;
        public Component[] GetSubcomponents() => children.ToArray();
        public Key[] GetKeys() => keys.ToArray();
        public bool HasComponentType(ComponentType in_mask) => type == in_mask;
        public Component[] GetOwners() => owners.ToArray();
        internal readonly List<Component> owners = new List<Component>();
        /// <summary>The component's metadata by name, as the model file gives it (shared by copies of the component).</summary>
        internal Dictionary<string, Metadata> metadata = new Dictionary<string, Metadata>();
        public Metadata GetMetadata(string in_name) => metadata.TryGetValue(in_name, out var m) ? m : new Metadata();
        public Metadata[] GetAllMetadata() => metadata.Values.ToArray();
    }

    /// <summary>A named show/hide rule of a CAD model (a component of its own).</summary>
    public partial class Filter : Component
    {
        public Filter() { }
        public Filter(Component in_that) : base(in_that) { }
    }

    public static partial class Stream
    {
        public partial class ImportOptionsKit : Kit
        {
            public ImportOptionsKit SetSegment(SegmentKey in_segment) { Put("Segment", new SegmentKey(in_segment)); return this; }
        }

        public partial class ExportOptionsKit : Kit
        {
            public ExportOptionsKit SetColorCompression(bool in_state) { Put("ColorCompression", in_state); return this; }
            public ExportOptionsKit SetConnectivityCompression(bool in_state) { Put("ConnectivityCompression", in_state); return this; }
            public ExportOptionsKit SetImageCompression(bool in_state) { Put("ImageCompression", in_state); return this; }
            public ExportOptionsKit SetIndexCompression(bool in_state) { Put("IndexCompression", in_state); return this; }
            public ExportOptionsKit SetNormalCompression(bool in_state) { Put("NormalCompression", in_state); return this; }
            public ExportOptionsKit SetParameterCompression(bool in_state) { Put("ParameterCompression", in_state); return this; }
            public ExportOptionsKit SetVertexCompression(bool in_state) { Put("VertexCompression", in_state); return this; }
        }

        public static partial class File
        {
            public static IONotifier Import(string in_file_name, ImportOptionsKit in_options) => new IONotifier(NoFiles.ReadResult(in_file_name));
            public static IONotifier Export(string in_file_name, SegmentKey in_segment, ExportOptionsKit in_options) => throw NoFiles.WriteRefused("HSF", in_file_name);
        }
    }

    public static partial class Publish
    {
        public partial class ExportOptionsKit : Kit { }

        public static partial class File
        {
            public static void ExportHTML(Exchange.CADModel in_cad_model, string in_file_name, string in_template_file, bool in_compress_strings) => throw NoFiles.WriteRefused("HTML", in_file_name);
        }
    }

    public static partial class Hardcopy
    {
        public enum BackgroundPreference { Default, Force, NoFill, Plain }
        public enum SizeUnits { Centimeters, Inches }
        public enum ResolutionUnits { DPCM, DPI }

        public partial class ExportOptionsKitBase<TSelf> : Kit where TSelf : ExportOptionsKitBase<TSelf>
        {
            public TSelf SetBackgroundPreference(BackgroundPreference in_preference) { Put("BackgroundPreference", in_preference); return (TSelf)this; }
            public TSelf SetSize(float in_width, float in_height, SizeUnits in_units) { Put("Width", in_width); Put("Height", in_height); Put("SizeUnits", in_units); return (TSelf)this; }
            public TSelf SetSize(float in_width, float in_height) => SetSize(in_width, in_height, SizeUnits.Inches);
            public TSelf SetResolution(float in_resolution, ResolutionUnits in_units) { Put("Resolution", in_resolution); Put("ResolutionUnits", in_units); return (TSelf)this; }
            public TSelf SetResolution(float in_resolution) => SetResolution(in_resolution, ResolutionUnits.DPI);
            public TSelf SetWYSIWYG(bool in_onoff) { Put("WYSIWYG", in_onoff); return (TSelf)this; }
        }

        public static partial class File
        {
            public enum Driver { PDF, PS }
            public partial class ExportOptionsKit : ExportOptionsKitBase<ExportOptionsKit> { }
            /// <summary>Writes nothing; the result says the export failed.</summary>
            public static IOResult Export(string in_filename, Driver in_driver, WindowKey in_window, ExportOptionsKit in_options) => IOResult.Failure;
        }

        public static partial class GDI
        {
            public partial class ExportOptionsKit : ExportOptionsKitBase<ExportOptionsKit> { }
            public static IOResult ExportClipboard(WindowKey in_window, ExportOptionsKit in_options) => IOResult.Failure;
            public static IOResult ExportEMF(string in_filename, WindowKey in_window, ExportOptionsKit in_options) => IOResult.Failure;
        }
    }
}
