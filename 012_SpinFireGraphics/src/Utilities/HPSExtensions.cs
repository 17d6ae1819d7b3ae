/*
 * Translates an HPS Exchange import options kit into an ExchangeOptions object from the
 * Multiprocessing namespace. ToExchangeOptions creates a new ExchangeOptions and passes it through
 * a chain of private extension methods. Each method reads one group of settings from the kit and
 * writes them into one sub-block: general, PMI, tessellation, assembly, multi-entry, then one
 * block per file format. Each method returns the options so the next one can continue. Settings
 * read inside an if on their Show call are copied only when that call returns true; the rest are
 * read unconditionally through out parameters.
 */
namespace SpinFire.Graphics.Utilities
{
    using HPS;
    using SpinFire.Exchange.Multiprocessing;
    using Exchange = HPS.Exchange;

    internal static class HPSExtensions
    {
        /// <summary>
        /// Copies the general read settings. The eight flag reads below, plus feature trees,
        /// constraints and the two long-wireframe settings, ignore the Show return value. Their
        /// fields are therefore overwritten on every call that returns normally, because C#
        /// requires a method to assign its out argument before returning.
        /// </summary>
        private static ExchangeOptions ApplyGeneralData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            // Passing options.GeneralData members as out arguments only compiles while they are
            // fields; changing any of them into a property breaks these lines.
            importOptions.ShowSolids(out options.GeneralData.ReadSolids);
            importOptions.ShowSurfaces(out options.GeneralData.ReadSurfaces);
            importOptions.ShowWireframes(out options.GeneralData.ReadWireframes);
            importOptions.ShowPMI(out options.GeneralData.ReadPMIs);
            importOptions.ShowAttributes(out options.GeneralData.ReadAttributes);
            importOptions.ShowHiddenObjects(out options.GeneralData.ReadHiddenObjects);
            importOptions.ShowConstructionAndReferences(out options.GeneralData.ReadConstructionAndReferences);
            importOptions.ShowActiveFilter(out options.GeneralData.ReadActiveFilter);

            // The import mode is stored as the enum's underlying integer, not as the enum type.
            if (importOptions.ShowMode(out Exchange.ImportMode mode))
            {
                options.GeneralData.ReadingMode2D3D = (int)mode;
            }

            if (importOptions.ShowBRepMode(out Exchange.BRepMode brepMode))
            {
                // The switch has no default case, so a BRepMode value other than these three
                // leaves ReadGeomTessMode as it was.
                switch (brepMode)
                {
                    case Exchange.BRepMode.TessellationOnly:
                        options.GeneralData.ReadGeomTessMode = 2;
                        break;
                    case Exchange.BRepMode.BRepOnly:
                        options.GeneralData.ReadGeomTessMode = 0;
                        break;
                    case Exchange.BRepMode.BRepAndTessellation:
                        options.GeneralData.ReadGeomTessMode = 1;
                        break;
                }
            }

            if (importOptions.ShowDefaultUnits(out Exchange.Units defaultUnit))
            {
                options.GeneralData.DefaultUnit = (int)defaultUnit;
            }

            importOptions.ShowFeatureTrees(out options.GeneralData.ReadFeature);
            importOptions.ShowConstraintsInfo(out options.GeneralData.ReadConstraints);

            // The array and its count are set together. A null array from the kit gives a count of
            // 0 instead of throwing, so the pair stays consistent.
            if (importOptions.ShowTextureDirectories(out string[] searchTextureDirectories))
            {
                options.GeneralData.SearchTextureDirectories = searchTextureDirectories;
                options.GeneralData.SearchTextureDirectoriesSize = (uint)(searchTextureDirectories?.Length ?? 0);
            }

            // The same ShowSearchDirectoriesByFile result is read again in ApplyAssemblyData and
            // stored there as PathDefinitions; here it fills the material library file list.
            if (importOptions.ShowSearchDirectoriesByFile(out string[] searchMaterialLibraryFiles))
            {
                options.GeneralData.SearchMaterialLibraryFiles = searchMaterialLibraryFiles;
                options.GeneralData.SearchMaterialLibraryFilesSize = (uint)(searchMaterialLibraryFiles?.Length ?? 0);
            }

            importOptions.ShowTreatLongWireframeAsConstructAndReferences(out options.GeneralData.TreatLongWireframeAsConstructionAndReferences);
            importOptions.ShowLongWireframeThreshold(out options.GeneralData.LongWireframeThreshold);

            return options;
        }

        /// <summary>
        /// Copies PMI settings. The font and color calls each return a value together with its
        /// "always" flag, so each pair is set together or not at all.
        /// </summary>
        private static ExchangeOptions ApplyPMIData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowPMISubstitutionFont(out string substitutionFont, out bool alwaysSubstituteFont))
            {
                options.PMIData.SubstitutionFont = substitutionFont;
                options.PMIData.AlwaysSubstituteFont = alwaysSubstituteFont;
            }

            if (importOptions.ShowPMIPrecision(out ulong pmiPrecision))
            {
                options.PMIData.NumberOfDigitsAfterDot = pmiPrecision;
            }

            if (importOptions.ShowPMIDefaultUnits(out Exchange.Units defaultUnit))
            {
                options.PMIData.DefaultUnit = (int)defaultUnit;
            }

            if (importOptions.ShowPMIDefaultColor(out RGBColor defaultColor, out bool alwaysUseDefaultColor))
            {
                options.PMIData.DefaultColorR = defaultColor.red;
                options.PMIData.DefaultColorG = defaultColor.green;
                options.PMIData.DefaultColorB = defaultColor.blue;
                options.PMIData.AlwaysUseDefaultColor = alwaysUseDefaultColor;
            }

            return options;
        }

        /// <summary>
        /// Copies tessellation settings. Each group is applied only when its Show call returns
        /// true, so a group the kit does not report keeps its defaults.
        /// </summary>
        private static ExchangeOptions ApplyTessellationData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            // The kit returns one chord value whose meaning depends on the chord limit.
            // UseHeightInsteadOfRatio is true only for the Height limit. The level is stored as
            // its integer value.
            if (importOptions.ShowTessellationLevel(out Exchange.Tessellation.Type tessellationChordType, out Exchange.Tessellation.Level tessellationLevel, out Exchange.Tessellation.Chord.Limit tessellationChordLimit, out double chordHeightForRatio, out double angleDegreeTolerance))
            {
                options.TessellationData.TessellationLevelOfDetail = (int)tessellationLevel;
                options.TessellationData.AngleToleranceDeg = angleDegreeTolerance;
                options.TessellationData.UseHeightInsteadOfRatio = tessellationChordLimit == Exchange.Tessellation.Chord.Limit.Height;

                // Only the Ratio limit fills ChordHeightRatio; every other limit fills
                // MaxChordHeight. Example: Ratio with 0.5 sets ChordHeightRatio to 0.5 and
                // UseHeightInsteadOfRatio to false, and leaves MaxChordHeight untouched.
                if (tessellationChordLimit == Exchange.Tessellation.Chord.Limit.Ratio)
                {
                    options.TessellationData.ChordHeightRatio = chordHeightForRatio;
                }
                else
                {
                    options.TessellationData.MaxChordHeight = chordHeightForRatio;
                }
            }

            if (importOptions.ShowTessellationAccuracy(out Exchange.Tessellation.Accuracy tessellationAccuracy, out bool useNormalsInAccurateTessellation, out bool useCurvatureInAccurateTessellation, out double gridAccuracyTessellationMaximumStitchLength))
            {
                options.TessellationData.AccurateTessellation = tessellationAccuracy == Exchange.Tessellation.Accuracy.Accurate;
                options.TessellationData.AccurateTessellationWithGrid = tessellationAccuracy == Exchange.Tessellation.Accuracy.GridAccurate;
                options.TessellationData.AccurateTessellationWithGridMaximumStitchLength = gridAccuracyTessellationMaximumStitchLength;
                // This line reads the two accuracy flags set just above, so it must stay after
                // them. Example: Accurate with curvature requested gives true, while any accuracy
                // other than Accurate or GridAccurate gives false even when curvature was
                // requested.
                options.TessellationData.AccurateSurfaceCurvatures = useCurvatureInAccurateTessellation && (options.TessellationData.AccurateTessellation || options.TessellationData.AccurateTessellationWithGrid);
                // The kit reports whether to use normals, but the target field is the negation, so
                // true becomes DoNotComputeNormalsInAccurateTessellation false.
                options.TessellationData.DoNotComputeNormalsInAccurateTessellation = !useNormalsInAccurateTessellation;
            }

            if (importOptions.ShowTessellationPreservesUVPoints(out bool preserveUv))
            {
                options.TessellationData.KeepUVPoints = preserveUv;
            }

            if (importOptions.ShowTessellationMaximumEdgeLength(out double maximalTriangleEdgeLength))
            {
                options.TessellationData.MaximalTriangleEdgeLength = maximalTriangleEdgeLength;
            }

            return options;
        }

        /// <summary>
        /// Copies assembly search settings. The root-directory flags are set as a pair from one
        /// call.
        /// </summary>
        private static ExchangeOptions ApplyAssemblyData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowSearchRootDirectory(out bool useRoot, out bool recursive))
            {
                options.AssemblyData.UseRootDirectory = useRoot;
                options.AssemblyData.RootDirRecursive = recursive;
            }

            // Directories are copied only when the call returns true and yields a non-null,
            // non-empty array. Otherwise SearchDirectories and SearchDirectoriesSize keep their
            // defaults.
            if (importOptions.ShowSearchDirectories(out string[] searchPathDirectories, out string[] searchPathLogical, out bool[] searchPathRecursive) && searchPathDirectories != null && searchPathDirectories.Length > 0)
            {
                options.AssemblyData.SearchDirectoriesSize = (uint)searchPathDirectories.Length;
                options.AssemblyData.SearchDirectories = new ExchangeOptions.Assembly.SearchDir[searchPathDirectories.Length];
                for (int i = 0; i < searchPathDirectories.Length; i++)
                {
                    // Logical names and recursion flags are matched to directories by index and
                    // may be null or shorter than the directory list; missing entries become null
                    // and false. Example: three directories, two logical names and a null flag
                    // array give a third entry with a null LogicalName, and Recursive false on all
                    // three.
                    options.AssemblyData.SearchDirectories[i] = new ExchangeOptions.Assembly.SearchDir
                    {
                        PhysicalPath = searchPathDirectories[i],
                        LogicalName = searchPathLogical != null && i < searchPathLogical.Length ? searchPathLogical[i] : null,
                        Recursive = searchPathRecursive != null && i < searchPathRecursive.Length ? searchPathRecursive[i] : false
                    };
                }
            }

            // PathDefinitions receives the same array that ApplyGeneralData stored as
            // SearchMaterialLibraryFiles, with a count of 0 when the array is null.
            if (importOptions.ShowSearchDirectoriesByFile(out string[] searchMaterialLibraryFiles))
            {
                options.AssemblyData.PathDefinitions = searchMaterialLibraryFiles;
                options.AssemblyData.PathDefinitionsSize = (uint)(searchMaterialLibraryFiles?.Length ?? 0);
            }

            return options;
        }

        /// <summary>
        /// LoadDefault ends up false only when the kit reports a configuration with at least one
        /// entry. A false return, a null array or an empty array all set it to true and leave
        /// Entries and EntriesSize untouched.
        /// </summary>
        private static ExchangeOptions ApplyMultiEntriesData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowConfiguration(out string[] entries))
            {
                if (entries != null && entries.Length > 0)
                {
                    options.MultiEntriesData.Entries = entries;
                    options.MultiEntriesData.EntriesSize = (uint)entries.Length;
                    options.MultiEntriesData.LoadDefault = false;
                }
                else
                {
                    options.MultiEntriesData.LoadDefault = true;
                }
            }
            else
            {
                options.MultiEntriesData.LoadDefault = true;
            }

            return options;
        }

        /// <summary>
        /// From here on, each format method writes only to its own member of SpecificsData and
        /// copies a setting only when its Show call returns true.
        /// </summary>
        private static ExchangeOptions ApplyCatiaV4Data(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowCatiaV4LogicalNameForRootDirectory(out string logicalName))
            {
                options.SpecificsData.CatiaV4Data.RootDirLogicalName = logicalName;
            }

            if (importOptions.ShowCatiaV4LogicalNameSearching(out bool searchInOtherLogicalNames))
            {
                options.SpecificsData.CatiaV4Data.AllowSearchInOtherLogicalNames = searchInOtherLogicalNames;
            }

            return options;
        }

        private static ExchangeOptions ApplyCatiaV5Data(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            // The cache flag and cache path come from one call, so they are always set together.
            if (importOptions.ShowCatiaV5Cache(out bool cacheEnabled, out string cachePath))
            {
                options.SpecificsData.CatiaV5Data.CacheActivation = cacheEnabled;
                options.SpecificsData.CatiaV5Data.CachePath = cachePath;
            }

            if (importOptions.ShowCatiaV5MaterialRendering(out bool useMaterialRendering))
            {
                options.SpecificsData.CatiaV5Data.UseMaterialRendering = useMaterialRendering;
            }

            return options;
        }

        private static ExchangeOptions ApplyUnigraphicsData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            // The reference sets, their count (0 for a null array) and the apply-to-all flag are
            // all set from one call.
            if (importOptions.ShowUnigraphicsPreferredReferenceSets(out string[] referenceSet, out bool applyToAll))
            {
                options.SpecificsData.UnigraphicsData.PreferredReferenceSets = referenceSet;
                options.SpecificsData.UnigraphicsData.PreferredReferenceSetsSize = (uint)(referenceSet?.Length ?? 0);
                options.SpecificsData.UnigraphicsData.ApplyToAllLevels = applyToAll;
            }

            if (importOptions.ShowUnigraphicsFittedCamera(out bool fitted))
            {
                options.SpecificsData.UnigraphicsData.FitAllToUpdateViewCameras = fitted;
            }

            return options;
        }

        /// <summary>
        /// Copies twelve independent settings. The three enum-valued ones, session color, family
        /// table source and construction entities, are stored as their integer values.
        /// </summary>
        private static ExchangeOptions ApplyProEData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowProECodePageName(out string codePageName))
            {
                options.SpecificsData.ProEData.CodePageName = codePageName;
            }

            if (importOptions.ShowProEDimensionTolerance(out bool displayTolerance))
            {
                options.SpecificsData.ProEData.DisplayTolerance = displayTolerance;
            }

            if (importOptions.ShowProESubpartPMI(out bool displaySubpartPmi))
            {
                options.SpecificsData.ProEData.DisplaySubpartAnnotations = displaySubpartPmi;
            }

            if (importOptions.ShowProESessionColor(out Exchange.ProE.SessionColor sessionColor))
            {
                options.SpecificsData.ProEData.SessionColorType = (int)sessionColor;
            }

            if (importOptions.ShowProEFamilyTableSource(out Exchange.ProE.FamilyTable familyTableSource))
            {
                options.SpecificsData.ProEData.FamilyTables = (int)familyTableSource;
            }

            if (importOptions.ShowProEMissingBoolean(out bool useGenericBooleanOperation))
            {
                options.SpecificsData.ProEData.BoolOpUseGenericIfNoTess = useGenericBooleanOperation;
            }

            if (importOptions.ShowProEMissingFlexibleComponent(out bool useGenericFlexibleComponent))
            {
                options.SpecificsData.ProEData.FlexCompUseGenericIfNoTess = useGenericFlexibleComponent;
            }

            if (importOptions.ShowProESkeletons(out bool hideSkeletons))
            {
                options.SpecificsData.ProEData.HideSkeletons = hideSkeletons;
            }

            if (importOptions.ShowProEExplodedViews(out bool readExplodeStateAsView))
            {
                options.SpecificsData.ProEData.ReadExplodeStateAsView = readExplodeStateAsView;
            }

            if (importOptions.ShowProEDatum(out bool displayVisibleDatum))
            {
                options.SpecificsData.ProEData.DisplayVisibleDatum = displayVisibleDatum;
            }

            if (importOptions.ShowProEConstructionEntities(out Exchange.ProE.ConstructionEntities constructionEntities))
            {
                options.SpecificsData.ProEData.ReadConstructEntities = (int)constructionEntities;
            }

            if (importOptions.ShowProEHomeView(out bool computeHomeView))
            {
                options.SpecificsData.ProEData.ComputeHomeView = computeHomeView;
            }

            return options;
        }

        private static ExchangeOptions ApplyStepData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            // One field choice feeds two outputs. PreferProductName is true only for ProductName,
            // while NameFromNAUO receives the enum's integer value for every choice.
            if (importOptions.ShowSTEPNamePreference(out Exchange.STEP.Field namePreference))
            {
                options.SpecificsData.StepData.PreferProductName = namePreference == Exchange.STEP.Field.ProductName;
                options.SpecificsData.StepData.NameFromNAUO = (int)namePreference;
            }

            if (importOptions.ShowSTEPFirstColorPreference(out bool preferFirstColor))
            {
                options.SpecificsData.StepData.PreferFirstColor = preferFirstColor;
            }

            if (importOptions.ShowSTEPCodePageName(out string codePageName))
            {
                options.SpecificsData.StepData.CodePageName = codePageName;
            }

            if (importOptions.ShowSTEPShellBasedSurfaceModelSplitting(out bool splitShellBasedSurfaceModel))
            {
                options.SpecificsData.StepData.SplitSHELL_BASED_SURFACE_MODEL = splitShellBasedSurfaceModel;
            }

            if (importOptions.ShowSTEPOrientationHealing(out bool healOrientations))
            {
                options.SpecificsData.StepData.HealOrientations = healOrientations;
            }

            if (importOptions.ShowSTEPValidationProperties(out bool readValidationProperties))
            {
                options.SpecificsData.StepData.ReadValidationProperties = readValidationProperties;
            }

            return options;
        }

        /// <summary>
        /// Copies the IFC settings, one field per Show call.
        /// </summary>
        private static ExchangeOptions ApplyIfcData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowIFCCodePageName(out string codePageName))
            {
                options.SpecificsData.IFCData.CodePageName = codePageName;
            }

            if (importOptions.ShowIFCAttributeXMLFile(out string xmlFilePathForAttributes))
            {
                options.SpecificsData.IFCData.XMLFilePathForAttributes = xmlFilePathForAttributes;
            }

            if (importOptions.ShowIFCOwnerHistoryOptimization(out bool ownerHistoryOptimized))
            {
                options.SpecificsData.IFCData.IFCOWNERHISTORYOptimized = ownerHistoryOptimized;
            }

            if (importOptions.ShowIFCFaceOptimization(out bool faceOptimized))
            {
                options.SpecificsData.IFCData.FACETED_BREPAsOneFace = faceOptimized;
            }

            // Metadata and edge display are stored inverted. Showing metadata sets
            // AttributesOnlyGlobalId to false, and hiding edges sets HideWireframes to true.
            if (importOptions.ShowIFCMetadata(out bool showMetadata))
            {
                options.SpecificsData.IFCData.AttributesOnlyGlobalId = !showMetadata;
            }

            if (importOptions.ShowIFCEdges(out bool showEdges))
            {
                options.SpecificsData.IFCData.HideWireframes = !showEdges;
            }

            if (importOptions.ShowIFCRelationships(out bool showRelationships))
            {
                options.SpecificsData.IFCData.ReadRelationships = showRelationships;
            }

            if (importOptions.ShowIFCOpenings(out bool showOpenings))
            {
                options.SpecificsData.IFCData.ReadOpeningElements = showOpenings;
            }

            return options;
        }

        private static ExchangeOptions ApplyJtData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            // The JT level of detail is stored as the enum's integer value.
            if (importOptions.ShowJTTessellationLevel(out Exchange.JT.TessellationLevel tessellationLevel))
            {
                options.SpecificsData.JTData.ReadTessellationLevelOfDetail = (int)tessellationLevel;
            }

            return options;
        }

        private static ExchangeOptions ApplySolidWorksData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowSolidworksDisplayVisibleDatum(out bool displayVisibleDatum))
            {
                // The target field is a ushort, so the flag is encoded as 1 for true and 0 for
                // false.
                options.SpecificsData.SolidworksData.DisplayVisibleDatum = (ushort)(displayVisibleDatum ? 1 : 0);
            }

            return options;
        }

        private static ExchangeOptions ApplyInventorData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowInventorEmbeddedTessellation(out bool useTessForFile))
            {
                options.SpecificsData.InventorData.UseTessForFile = useTessForFile;
            }
            return options;
        }

        private static ExchangeOptions ApplyRhinoData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowRhinoForceRenderedModeColors(out bool forceRenderedModeColors))
            {
                options.SpecificsData.RhinoData.ForceRenderedModeColors = forceRenderedModeColors;
            }
            return options;
        }

        private static ExchangeOptions ApplyRevitData(this ExchangeOptions options, Exchange.ImportOptionsKit importOptions)
        {
            if (importOptions.ShowRevitPhysicalProperties(out Exchange.Revit.PhysicalProperties physicalProperties))
            {
                options.SpecificsData.RevitData.PhysicalProperties = (int)physicalProperties;
            }
            return options;
        }

        /// <summary>
        /// Each Apply step writes a separate sub-block, so their order does not change the result.
        /// Any field that no step writes keeps the value from new ExchangeOptions(). A new step
        /// must return its options argument, or the chain drops its changes.
        /// </summary>
        public static ExchangeOptions ToExchangeOptions(Exchange.ImportOptionsKit importOptions)
        {
            var options = new ExchangeOptions().ApplyGeneralData(importOptions).ApplyPMIData(importOptions).ApplyTessellationData(importOptions).ApplyAssemblyData(importOptions)
                .ApplyMultiEntriesData(importOptions).ApplyCatiaV4Data(importOptions).ApplyCatiaV5Data(importOptions)
                .ApplyUnigraphicsData(importOptions).ApplyProEData(importOptions).ApplyStepData(importOptions)
                .ApplyIfcData(importOptions).ApplyJtData(importOptions).ApplySolidWorksData(importOptions)
                .ApplyInventorData(importOptions).ApplyRhinoData(importOptions).ApplyRevitData(importOptions);
            return options;
        }
    }
}
