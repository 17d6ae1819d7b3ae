namespace SpinFire.Exchange.Multiprocessing
{
    /// <summary>
    /// The import settings of the Exchange reader in plain fields, section by section, so that
    /// they can be handed to a conversion process. A new instance holds the reader's defaults:
    /// solids, surfaces, PMI and attributes are read, the default configuration is loaded.
    /// </summary>
    public class ExchangeOptions
    {
        public class General
        {
            public bool ReadSolids = true;
            public bool ReadSurfaces = true;
            public bool ReadWireframes = true;
            public bool ReadPMIs = true;
            public bool ReadAttributes = true;
            public bool ReadHiddenObjects;
            public bool ReadConstructionAndReferences;
            public bool ReadActiveFilter = true;
            /// <summary>0 reads 3D only, 1 2D only, 2 both (the reader's import mode).</summary>
            public int ReadingMode2D3D;
            /// <summary>0 reads B-rep only, 1 B-rep and tessellation, 2 tessellation only.</summary>
            public int ReadGeomTessMode = 1;
            public int DefaultUnit;
            public bool ReadFeature;
            public bool ReadConstraints;
            public string[] SearchTextureDirectories;
            public uint SearchTextureDirectoriesSize;
            public string[] SearchMaterialLibraryFiles;
            public uint SearchMaterialLibraryFilesSize;
            public bool TreatLongWireframeAsConstructionAndReferences;
            public double LongWireframeThreshold;
        }

        public class PMI
        {
            public string SubstitutionFont;
            public bool AlwaysSubstituteFont;
            public ulong NumberOfDigitsAfterDot;
            public int DefaultUnit;
            public float DefaultColorR;
            public float DefaultColorG;
            public float DefaultColorB;
            public bool AlwaysUseDefaultColor;
        }

        public class Tessellation
        {
            public int TessellationLevelOfDetail;
            public double AngleToleranceDeg;
            public bool UseHeightInsteadOfRatio;
            public double ChordHeightRatio;
            public double MaxChordHeight;
            public bool AccurateTessellation;
            public bool AccurateTessellationWithGrid;
            public double AccurateTessellationWithGridMaximumStitchLength;
            public bool AccurateSurfaceCurvatures;
            public bool DoNotComputeNormalsInAccurateTessellation;
            public bool KeepUVPoints;
            public double MaximalTriangleEdgeLength;
        }

        public class Assembly
        {
            /// <summary>A folder the reader looks in for the parts of an assembly.</summary>
            public class SearchDir
            {
                public string PhysicalPath;
                public string LogicalName;
                public bool Recursive;
            }

            public bool UseRootDirectory = true;
            public bool RootDirRecursive = true;
            public SearchDir[] SearchDirectories;
            public uint SearchDirectoriesSize;
            public string[] PathDefinitions;
            public uint PathDefinitionsSize;
        }

        public class MultiEntries
        {
            public string[] Entries;
            public uint EntriesSize;
            public bool LoadDefault = true;
        }

        public class CatiaV4
        {
            public string RootDirLogicalName;
            public bool AllowSearchInOtherLogicalNames;
        }

        public class CatiaV5
        {
            public bool CacheActivation;
            public string CachePath;
            public bool UseMaterialRendering;
        }

        public class Unigraphics
        {
            public string[] PreferredReferenceSets;
            public uint PreferredReferenceSetsSize;
            public bool ApplyToAllLevels;
            public bool FitAllToUpdateViewCameras;
        }

        public class ProE
        {
            public string CodePageName;
            public bool DisplayTolerance;
            public bool DisplaySubpartAnnotations;
            public int SessionColorType;
            public int FamilyTables;
            public bool BoolOpUseGenericIfNoTess;
            public bool FlexCompUseGenericIfNoTess;
            public bool HideSkeletons;
            public bool ReadExplodeStateAsView;
            public bool DisplayVisibleDatum;
            public int ReadConstructEntities;
            public bool ComputeHomeView;
        }

        public class Step
        {
            public bool PreferProductName;
            public int NameFromNAUO;
            public bool PreferFirstColor;
            public string CodePageName;
            public bool SplitSHELL_BASED_SURFACE_MODEL;
            public bool HealOrientations;
            public bool ReadValidationProperties;
        }

        public class IFC
        {
            public string CodePageName;
            public string XMLFilePathForAttributes;
            public bool IFCOWNERHISTORYOptimized;
            public bool FACETED_BREPAsOneFace;
            public bool AttributesOnlyGlobalId;
            public bool HideWireframes;
            public bool ReadRelationships;
            public bool ReadOpeningElements;
        }

        public class JT
        {
            public int ReadTessellationLevelOfDetail;
        }

        public class Solidworks
        {
            public ushort DisplayVisibleDatum;
        }

        public class Inventor
        {
            public bool UseTessForFile;
        }

        public class Rhino
        {
            public bool ForceRenderedModeColors;
        }

        public class Revit
        {
            public int PhysicalProperties;
        }

        /// <summary>The settings that apply to one source format only.</summary>
        public class Specifics
        {
            public CatiaV4 CatiaV4Data = new CatiaV4();
            public CatiaV5 CatiaV5Data = new CatiaV5();
            public Unigraphics UnigraphicsData = new Unigraphics();
            public ProE ProEData = new ProE();
            public Step StepData = new Step();
            public IFC IFCData = new IFC();
            public JT JTData = new JT();
            public Solidworks SolidworksData = new Solidworks();
            public Inventor InventorData = new Inventor();
            public Rhino RhinoData = new Rhino();
            public Revit RevitData = new Revit();
        }

        public General GeneralData = new General();
        public PMI PMIData = new PMI();
        public Tessellation TessellationData = new Tessellation();
        public Assembly AssemblyData = new Assembly();
        public MultiEntries MultiEntriesData = new MultiEntries();
        public Specifics SpecificsData = new Specifics();
    }
}
