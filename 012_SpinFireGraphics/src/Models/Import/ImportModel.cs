/*
 * Serves as the base for format-specific import models: it holds an options model, extension and
 * thread-safety metadata, copying of option values between models, and telemetry recording after a
 * load. Four static preset value lists line up index by index with OptionNames. GetPerformanceMode
 * compares a model's current options against these lists to tell which preset, if any, is in
 * effect, and TryUpdatePerformanceModeOptionValue edits the shared lists. Derived constructors set
 * extensions and thread safety after this base sets defaults. Derived models override Copy by
 * creating a fresh instance and passing it to the protected Copy, which transfers the option
 * values.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Models;
using SpinFire.Enums;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public abstract partial class ImportModel : ImportExportModel
    {
        /// <summary>
        /// These names are matched against OptionModel.OptionName in the telemetry switch of
        /// RecordLoadingForTelemetry, and a C# string switch is case-sensitive, so each one must
        /// equal the options model's name exactly.
        /// </summary>
        public const string ParallelImportOptionName = "ParallelImportEnable";
        public const string ConstructionAndReferencesOptionName = "ConstructionAndReferences";
        public const string WireframesOptionName = "Wireframes";
        public const string BrepOptionName = "BRepMode";
        public const string AttributesOptionName = "Attributes";
        public const string PMIOptionName = "PMI";
        public const string SurfacesOptionName = "Surfaces";
        public const string SolidsOptionName = "Solids";

        /// <summary>
        /// Preset values for the Highest performance mode. Each entry sits at the same index as its
        /// name in OptionNames, as the inline names show, so adding, removing or reordering an
        /// option must be done in OptionNames and in all four lists together. Values are later
        /// compared as strings, which is why enum-like options are stored by their names.
        /// </summary>
        internal static readonly List<object> DoNotImportValues = new List<object>()
        {
            /*"CheckForMissingParts*/ false,
            /*"DetailSheets*/ false,
            /*"Annotations*/ false,
            /*"ConstructionEntities*/ false,
            /*"HiddenEntities*/ true,

            /*"ShadedViews*/ false,
            /*"ActiveFilter*/ true,
            /*"Attributes*/ false,
            /*"BRepMode*/ "TessellationOnly",
            /*"FeatureTrees*/ false,
            /*"HiddenObjects*/ false,

            /*"Surfaces*/ true,
            /*"Sew*/ false,
            /*"Solids*/ true,
            /*"Wireframes*/ false,
            /*"Edges*/ false,
            /*"FaceOptimization*/ true,

            /*"PMI*/ false,
            /*"ConstructionEntitiesMode*/ "Off",
            /*"DimensionTolerance*/ false,
            /*"OrientationHealing*/ false,
            /*"TessellationLevel*/ "ExtraLow",
            /*"AccurateTessellation*/ false,

            /*"Smooth*/ false,
            /*"PreventThumbnailCreation*/ true,
            /*"LoadSurfacesOnDemand*/ true,
            /*"StaticModelEnabled*/ true,
            /*"ConstructionAndReferences*/ "DoNotImport",
            /*"ParallelImportEnable*/ false,
            /*"ParallelImportAutoCPUs*/ true,
            /*"ParallelImportCPUPercentage*/ 50,
        };

        /// <summary>
        /// Preset for the High performance mode. It differs from DoNotImportValues only by turning
        /// on Attributes, Wireframes, PMI and Smooth and by using Low tessellation.
        /// </summary>
        internal static readonly List<object> LowValues = new List<object>
        {
            /*"CheckForMissingParts*/ false,
            /*"DetailSheets*/ false,
            /*"Annotations*/ false,
            /*"ConstructionEntities*/ false,
            /*"HiddenEntities*/ true,

            /*"ShadedViews*/ false,
            /*"ActiveFilter*/ true,
            /*"Attributes*/ true,
            /*"BRepMode*/ "TessellationOnly",
            /*"FeatureTrees*/ false,
            /*"HiddenObjects*/ false,

            /*"Surfaces*/ true,
            /*"Sew*/ false,
            /*"Solids*/ true,
            /*"Wireframes*/ true,
            /*"Edges*/ false,
            /*"FaceOptimization*/ true,

            /*"PMI*/ true,
            /*"ConstructionEntitiesMode*/ "Off",
            /*"DimensionTolerance*/ false,
            /*"OrientationHealing*/ false,
            /*"TessellationLevel*/ "Low",
            /*"AccurateTessellation*/ false,

            /*"Smooth*/ true,
            /*"PreventThumbnailCreation*/ true,
            /*"LoadSurfacesOnDemand*/ true,
            /*"StaticModelEnabled*/ true,
            /*"ConstructionAndReferences*/ "DoNotImport",
            /*"ParallelImportEnable*/ false,
            /*"ParallelImportAutoCPUs*/ true,
            /*"ParallelImportCPUPercentage*/ 50,
        };

        /// <summary>
        /// Preset for the Balanced mode. It differs from LowValues by BRepAndTessellation mode and
        /// Medium tessellation, and by switching off PreventThumbnailCreation, LoadSurfacesOnDemand
        /// and StaticModelEnabled.
        /// </summary>
        internal static readonly List<object> MediumValues = new List<object>
        {
            /*"CheckForMissingParts*/ false,
            /*"DetailSheets*/ false,
            /*"Annotations*/ false,
            /*"ConstructionEntities*/ false,
            /*"HiddenEntities*/ true,

            /*"ShadedViews*/ false,
            /*"ActiveFilter*/ true,
            /*"Attributes*/ true,
            /*"BRepMode*/ "BRepAndTessellation",
            /*"FeatureTrees*/ false,
            /*"HiddenObjects*/ false,

            /*"Surfaces*/ true,
            /*"Sew*/ false,
            /*"Solids*/ true,
            /*"Wireframes*/ true,
            /*"Edges*/ false,
            /*"FaceOptimization*/ true,

            /*"PMI*/ true,
            /*"ConstructionEntitiesMode*/ "Off",
            /*"DimensionTolerance*/ false,
            /*"OrientationHealing*/ false,
            /*"TessellationLevel*/ "Medium",
            /*"AccurateTessellation*/ false,

            /*"Smooth*/ true,
            /*"PreventThumbnailCreation*/ false,
            /*"LoadSurfacesOnDemand*/ false,
            /*"StaticModelEnabled*/ false,
            /*"ConstructionAndReferences*/ "DoNotImport",
            /*"ParallelImportEnable*/ false,
            /*"ParallelImportAutoCPUs*/ true,
            /*"ParallelImportCPUPercentage*/ 50,
        };

        /// <summary>
        /// Preset for the Low performance mode. It differs from MediumValues by turning on
        /// DetailSheets, Annotations, ConstructionEntities, HiddenObjects, Edges and
        /// OrientationHealing, by turning off FaceOptimization, by using High tessellation and by
        /// choosing ImportHidden for construction and references.
        /// </summary>
        internal static readonly List<object> HighValues = new List<object>
        {
            /*"CheckForMissingParts*/ false,
            /*"DetailSheets*/ true,
            /*"Annotations*/ true,
            /*"ConstructionEntities*/ true,
            /*"HiddenEntities*/ true,

            /*"ShadedViews*/ false,
            /*"ActiveFilter*/ true,
            /*"Attributes*/ true,
            /*"BRepMode*/ "BRepAndTessellation",
            /*"FeatureTrees*/ false,
            /*"HiddenObjects*/ true,

            /*"Surfaces*/ true,
            /*"Sew*/ false,
            /*"Solids*/ true,
            /*"Wireframes*/ true,
            /*"Edges*/ true,
            /*"FaceOptimization*/ false,

            /*"PMI*/ true,
            /*"ConstructionEntitiesMode*/ "Off",
            /*"DimensionTolerance*/ false,
            /*"OrientationHealing*/ true,
            /*"TessellationLevel*/ "High",
            /*"AccurateTessellation*/ false,

            /*"Smooth*/ true,
            /*"PreventThumbnailCreation*/ false,
            /*"LoadSurfacesOnDemand*/ false,
            /*"StaticModelEnabled*/ false,
            /*"ConstructionAndReferences*/ "ImportHidden",
            /*"ParallelImportEnable*/ false,
            /*"ParallelImportAutoCPUs*/ true,
            /*"ParallelImportCPUPercentage*/ 50,
        };

        /// <summary>
        /// The index of a name in this list is the index of its value in each preset list. Options
        /// that a model exposes but that are not named here are compared with their own
        /// InitialValue in GetPerformanceMode instead.
        /// </summary>
        private static readonly List<string> OptionNames = new List<string>()
        {
            "CheckForMissingParts",
            "DetailSheets",
            "Annotations",
            "ConstructionEntities",
            "HiddenEntities",

            "ShadedViews",
            "ActiveFilter",
            "Attributes",
            "BRepMode",
            "FeatureTrees",
            "HiddenObjects",

            "Surfaces",
            "Sew",
            "Solids",
            "Wireframes",
            "Edges",
            "FaceOptimization",

            "PMI",
            "ConstructionEntitiesMode",
            "DimensionTolerance",
            "OrientationHealing",
            "TessellationLevel",
            "AccurateTessellation",

            "Smooth",
            "PreventThumbnailCreation",
            "LoadSurfacesOnDemand",
            "StaticModelEnabled",
            "ConstructionAndReferences",
            "ParallelImportEnable",
            "ParallelImportAutoCPUs",
            "ParallelImportCPUPercentage",
        };

        /// <summary>
        /// Performance modes map to the lists in inverse order: Low uses the fullest list,
        /// HighValues, and Highest uses DoNotImportValues. The lists are shared by reference, so an
        /// edit made through TryUpdatePerformanceModeOptionValue is seen by every import model.
        /// Custom has no entry; GetPerformanceMode returns it only when no preset matches.
        /// </summary>
        internal static readonly Dictionary<ImporterPerformancePresetOptionModel.PerformanceMode, List<object>> PerformanceModeImportSettingValues = new Dictionary<ImporterPerformancePresetOptionModel.PerformanceMode, List<object>>
        {
            { ImporterPerformancePresetOptionModel.PerformanceMode.Low, HighValues },
            { ImporterPerformancePresetOptionModel.PerformanceMode.Balanced, MediumValues },
            { ImporterPerformancePresetOptionModel.PerformanceMode.High, LowValues },
            { ImporterPerformancePresetOptionModel.PerformanceMode.Highest, DoNotImportValues },
        };

        /// <summary>
        /// Returns the same list instance, not a copy.
        /// </summary>
        internal static List<string> PerformanceModeOptionNames => OptionNames;

        /// <summary>
        /// Overwrites one value of a preset list in place, and the change is process-wide because
        /// the lists are static. The value is stored as given with no type check, and later
        /// comparisons use its ToString. For example, Balanced with "TessellationLevel" finds index
        /// 21 and writes into MediumValues at index 21. A mode without a preset, such as Custom, or
        /// an unknown name returns false and changes nothing.
        /// </summary>
        internal static bool TryUpdatePerformanceModeOptionValue(ImporterPerformancePresetOptionModel.PerformanceMode mode, string optionName, object value)
        {
            if (!PerformanceModeImportSettingValues.TryGetValue(mode, out List<object> optionValues))
            {
                return false;
            }

            int optionNameIndex = ImportModel.OptionNames.IndexOf(optionName);
            // The upper bound also guards against a preset list that is shorter than OptionNames.
            if (optionNameIndex < 0 || optionNameIndex >= optionValues.Count)
            {
                return false;
            }

            optionValues[optionNameIndex] = value;
            return true;
        }

        /// <summary>
        /// Works out which preset the model's current option values equal. Each preset starts as a
        /// candidate and is dropped at the first option that disagrees with it. Options named in
        /// OptionNames are compared with the preset value at their index. All other options must
        /// still equal their InitialValue, so changing any option outside the presets rules out
        /// every preset. The result is the single surviving preset, Custom when none survives, or
        /// null when more than one survives.
        /// </summary>
        internal ImporterPerformancePresetOptionModel.PerformanceMode? GetPerformanceMode()
        {
            // Candidates are removed from this copy, so the shared static map is never changed.
            var matchedPerformanceModes = new Dictionary<ImporterPerformancePresetOptionModel.PerformanceMode, List<object>>(PerformanceModeImportSettingValues);

            foreach (var performanceModeOption in PerformanceModeImportSettingValues)
            {
                bool matched = true;
                // When there are no options nothing can disagree, all four presets survive, and
                // the method returns null.
                foreach (OptionModel option in GetOptions() ?? new List<OptionModel>())
                {
                    int index = OptionNames?.IndexOf(option.OptionName) ?? -1;

                    if (index >= 0)
                    {
                        // The comparison uses strings and ignores case, so a bool true matches the
                        // stored true (both give "True") and 50 matches "50". Null on both sides
                        // also counts as equal.
                        matched &= string.Equals(option?.Value?.ToString(), performanceModeOption.Value[index]?.ToString(), StringComparison.OrdinalIgnoreCase);
                    }
                    else
                    {
                        matched &= string.Equals(option?.Value?.ToString(), option?.InitialValue?.ToString(), StringComparison.OrdinalIgnoreCase);
                    }

                    // After a mismatch no later option can change the outcome for this preset, so
                    // the scan stops.
                    if (!matched)
                    {
                        break;
                    }
                }

                if (!matched)
                {
                    matchedPerformanceModes.Remove(performanceModeOption.Key);
                }

                if (matchedPerformanceModes.Count == 0)
                {
                    break;
                }
            }

            // Several presets can survive when the model's options include none of the names on
            // which those presets differ. That result is ambiguous, and null makes the telemetry
            // leave the preset out.
            if (matchedPerformanceModes.Count > 1)
            {
                return null;
            }

            // Example: a model whose covered options all equal MediumValues, for instance
            // TessellationLevel "Medium" and BRepMode "BRepAndTessellation", and whose other
            // options are unchanged keeps only Balanced and returns it.
            return matchedPerformanceModes.Count > 0 ?
                matchedPerformanceModes.First().Key :
                ImporterPerformancePresetOptionModel.PerformanceMode.Custom;
        }

        private string _extensionRegexPattern;

        /// <summary>
        /// The pattern that recognises this format's file names; only derived classes can set it.
        /// </summary>
        public string ExtensionRegexPattern
        {
            get { return _extensionRegexPattern; }
            protected set { _extensionRegexPattern = value; }
        }

        /// <summary>
        /// The constructor defaults this to Unsafe, and derived constructors replace the list after
        /// the base constructor has run.
        /// </summary>
        internal List<ThreadSafetyMode> ThreadSafety { get; set; }

        /// <summary>
        /// Per-format entry points: each reports success as a bool and hands its results and error
        /// text back through out parameters.
        /// </summary>
        public abstract bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage);

        public abstract bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Fills a fresh instance with this model's option values. GetOptions is called on newModel
        /// first, then values are copied by name, and then the two OptionsModel lists are paired by
        /// position. Because of the pairing, both lists must be in the same order and newModel's
        /// list must be at least as long, which is why callers pass a new instance of their own
        /// type. Each paired option is marked not stored and its value refreshed, and the
        /// UpdateImportExportOptions hook runs last so it sees the final values.
        /// </summary>
        protected ImportModel Copy(ImportModel newModel)
        {
            newModel.GetOptions();
            newModel.CopyOptions(this);
            List<OptionModel> options1 = this.OptionsModel.GetOptions();
            List<OptionModel> options2 = newModel.OptionsModel.GetOptions();
            for (int index = 0; index < options1.Count; ++index)
            {
                OptionModel optionModel1 = options1[index];
                OptionModel optionModel2 = options2[index];
                optionModel2.CopyValues(optionModel1);
                optionModel2.IsStored = false;
                optionModel2.UpdateValue();
            }
            newModel.UpdateImportExportOptions();
            return newModel;
        }

        /// <summary>
        /// This is null when there is no options model.
        /// </summary>
        public override Common.Interfaces.ISettingsWrapper Settings => OptionsModel?.Settings;

        public abstract ImportModel Copy();

        /// <summary>
        /// Builds and sends one open-file telemetry event after a load. The type (2D only, 3D only
        /// or mixed) and the slash-joined operation string come first from the loaded models and
        /// then from the 2D and 3D models chosen for import. File size and count cover the nested
        /// and referenced files for the listed formats, and otherwise the opened file alone. The
        /// preset mode is added as a parameter, along with selected option values when the mode is
        /// Custom.
        /// </summary>
        public void RecordLoadingForTelemetry(Dictionary<string, GraphicsModel> graphicsModelsByName, ImportConfigurationsModel importConfigurationsModel, string filePath, Stopwatch stopwatch, bool loadOnlyAssemblyTree, bool loadSubAssembly = false)
        {
            // Without a configurations model nothing is recorded, even when telemetry is enabled.
            if (importConfigurationsModel == null)
            {
                return;
            }

            bool openAsImport = importConfigurationsModel.Configurations.Any(config => config.ImportAction == ImportAction.Import);

            // Mixed is the default; with an empty dictionary it stays Mixed until the chosen
            // import models below change it.
            string type = TelemetryManager.Mixed;
            if (graphicsModelsByName.Count > 0)
            {
                int graphics3DCount = graphicsModelsByName.Values.Count(gm => gm is Graphics3DModel);
                if (graphics3DCount == 0)
                {
                    type = TelemetryManager.TwoDOnly;
                }
                else if (graphics3DCount == graphicsModelsByName.Count)
                {
                    type = TelemetryManager.ThreeDOnly;
                }
            }

            // Example: a loaded 3D model A followed by an import 2D model B gives "A/B", and the
            // type moves from ThreeDOnly to Mixed. With no loaded models, a 2D model B and a 3D
            // model C give "B/C": the type is TwoDOnly after B and becomes Mixed after C.
            string operation = string.Join("/", graphicsModelsByName.Select(gm => gm.Value.TelemetryId));
            if (importConfigurationsModel.Graphics2DModelForImport != null)
            {
                if (!string.IsNullOrEmpty(operation))
                {
                    operation += "/";
                    if (type == TelemetryManager.ThreeDOnly)
                    {
                        type = TelemetryManager.Mixed;
                    }
                }
                else
                {
                    type = TelemetryManager.TwoDOnly;
                }

                operation += importConfigurationsModel.Graphics2DModelForImport.TelemetryId;
            }
            if (importConfigurationsModel.Graphics3DModelForImport != null)
            {
                if (!string.IsNullOrEmpty(operation))
                {
                    operation += "/";
                    if (type == TelemetryManager.TwoDOnly)
                    {
                        type = TelemetryManager.Mixed;
                    }
                }
                else
                {
                    type = TelemetryManager.ThreeDOnly;
                }

                operation += importConfigurationsModel.Graphics3DModelForImport.TelemetryId;
            }

            // The type and operation are computed before this check but are only used after it.
            if (!TelemetryManager.Enabled)
            {
                return;
            }

            double fileSize = 0;
            double fileCount = 1;
            // For these formats the nested and referenced files of the loaded assembly are
            // counted; any other format only has the opened file measured.
            bool flattenedAssemblies = this is CATIAV5ImportModel || this is NXImportModel || this is SolidWorksImportModel || this is STEPImportModel || this is ProEngineerCreoImportModel || this is InventorImportModel || this is JTImportModel || this is SolidEdgeImportModel;
            var hps_Exchange_CADModel = IntPtr.Zero;
            var gm3DModels = graphicsModelsByName.Values.OfType<Graphics3DModel>();

            if (gm3DModels.Any())
            {
                // This takes the first 3D model's first CAD model item, so that model must have at
                // least one item.
                hps_Exchange_CADModel = new HPS.Exchange.CADModel(gm3DModels.First().CADModelItemModels[0].Component).GetExchangeEntity();
            }

            string[] filenameArray = null;
            string[] referenceFileNameArray = null;
            string[] internalReferenceFileNameArray = null;
            string message = string.Empty;
            // When the native call returns true, the filled name arrays are used; otherwise, or
            // for other formats, only the file at filePath is measured and the count stays 1.
            if (flattenedAssemblies && hps_Exchange_CADModel != IntPtr.Zero && hps_exchange_cad_model.hps_exchange_cad_model_get_nested_filenames(hps_Exchange_CADModel, ref filenameArray, ref referenceFileNameArray, ref internalReferenceFileNameArray, ref message, false))
            {
                foreach (string fileName in filenameArray)
                {
                    fileSize += ZlpIOHelper.GetFileLength(fileName);
                }
                foreach (string fileName in referenceFileNameArray)
                {
                    fileSize += ZlpIOHelper.GetFileLength(fileName);
                }
                // Example: three nested files and two referenced files give a count of 5, and the
                // sizes of all five are summed.
                fileCount = filenameArray.Length + referenceFileNameArray.Length;
            }
            else
            {
                fileSize += ZlpIOHelper.GetFileLength(filePath);
            }

            var name = DisplayName;
            // The extension is upper-cased before the comparison, so ".3d" and ".3D" both report
            // the legacy name.
            if (name == PellenixName && ZlpPathHelper.GetExtension(filePath).ToUpper() == ".3D")
            {
                name = TelemetryManager.LegacySpinFirePro;
            }

            // Loading mode precedence is assembly tree only, then subassembly, then import when
            // any configuration's action is Import, and otherwise open.
            var parameters = new Dictionary<string, string>()
            {
                { TelemetryManager.LoadingMode, loadOnlyAssemblyTree ? TelemetryManager.AssemblyTreeOnly : loadSubAssembly ? TelemetryManager.SubassemblyImport : openAsImport? TelemetryManager.Import : TelemetryManager.Open },
                { TelemetryManager.Format, name },
                { TelemetryManager.Type, type },
            };

            // Timing is read from the stopwatch at this moment; it is not stopped here, so the
            // span depends on when the caller started it.
            var metrics = new Dictionary<string, double>()
            {
                { TelemetryManager.FileCount, fileCount },
                { TelemetryManager.FileSize, fileSize },
                { TelemetryManager.Timing, stopwatch.ElapsedMilliseconds },
            };

            // A null (ambiguous) mode leaves out the preset parameter. Custom also reports the
            // options listed below with their current values.
            var performanceMode = GetPerformanceMode();
            if (performanceMode.HasValue)
            {
                parameters[TelemetryManager.PresetMode] = performanceMode.ToString();
                if (performanceMode == ImporterPerformancePresetOptionModel.PerformanceMode.Custom)
                {
                    foreach (var option in GetOptions())
                    {
                        string optionName = option.OptionName;
                        object optionValue = option.Value;
                        switch (optionName)
                        {
                            case "TessellationLevel":
                                // These options need non-null values, because ToString is called
                                // on them directly.
                                parameters[TelemetryManager.TessellationLevel] = optionValue.ToString();
                                break;
                            case BrepOptionName:
                                parameters[TelemetryManager.BRep] = optionValue.ToString();
                                break;
                            case SolidsOptionName:
                                parameters[TelemetryManager.Solids] = optionValue.ToString();
                                break;
                            case SurfacesOptionName:
                                parameters[TelemetryManager.Surfaces] = optionValue.ToString();
                                break;
                            case WireframesOptionName:
                                parameters[TelemetryManager.Wireframes] = optionValue.ToString();
                                break;
                            case PMIOptionName:
                                parameters[TelemetryManager.PMI] = optionValue.ToString();
                                break;
                            case AttributesOptionName:
                                parameters[TelemetryManager.Attributes] = optionValue.ToString();
                                break;
                            case HiddenObjectsOptionName:
                                parameters[TelemetryManager.HiddenObjects] = optionValue.ToString();
                                break;
                            case ConstructionAndReferencesOptionName:
                                parameters[TelemetryManager.ConstructionAndReferences] = optionValue.ToString();
                                break;
                            case ParallelImportOptionName:
                                parameters[TelemetryManager.ParallelImport] = optionValue.ToString();
                                break;
                        }
                    }
                }
            }

            TelemetryManager.TrackEvent(TelemetryManager.OpenFile, operation, parameters, metrics);
        }

        /// <summary>
        /// Virtual so a format can add its own setup; the base only delegates to the options model.
        /// </summary>
        public virtual void InitializeOptions() => OptionsModel.InitializeOptions();

        public void ResortOptions() => OptionsModel.ResortOptions();

        /// <summary>
        /// Convenience overload: it passes no event aggregator, a new progress notifier, the
        /// default cancellation token and a non-incremental load.
        /// </summary>
        public bool ImportGraphicsModels(
           string filePath, bool loadOnlyAssemblyTree, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
           out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null) =>
           ImportGraphicsModels(null, filePath, loadOnlyAssemblyTree, new ProgressNotifierModel(null, 0, 1), visualization2DOptions, visualization3DOptions,
                               out graphicsModelsByName, out errorMessage, importConfigurationsModel);

        /// <summary>
        /// Empty hook that runs after option values are copied in, both by Copy and by the list
        /// form of CopyOptions; derived models can override it to act on the new values.
        /// </summary>
        internal virtual void UpdateImportExportOptions()
        {
        }

        /// <summary>
        /// Copies values by option name from another model. The result of GetOption is used without
        /// a check, so every option of importModel must exist here. Unlike the list overload, it
        /// leaves IsStored alone and does not run UpdateImportExportOptions.
        /// </summary>
        public void CopyOptions(ImportModel importModel)
        {
            foreach (OptionModel otherOption in importModel.OptionsModel.GetOptions())
            {
                var option = OptionsModel.GetOption(otherOption.OptionName);
                option.CopyValues(otherOption);
            }
        }

        /// <summary>
        /// Applies saved option data by name, and a null list is ignored. Each option it touches is
        /// marked not stored, and the hook runs once at the end, even for an empty list.
        /// </summary>
        public void CopyOptions(List<OptionModelData> options)
        {
            if (options == null)
            {
                return;
            }
            foreach (OptionModelData otherOption in options)
            {
                var option = OptionsModel.GetOption(otherOption.OptionName);
                option.CopyValues(otherOption);
                option.IsStored = false;
            }
            UpdateImportExportOptions();
        }

        /// <summary>
        /// Sets shared defaults. The derived constructors run after this one and replace
        /// ThreadSafety, and they also set DisplayName, Extensions and ExtensionRegexPattern.
        /// </summary>
        protected ImportModel(string name, ImportExportOptionsModel optionsModel) : base(optionsModel)
        {
            ThreadSafety = new List<ThreadSafetyMode>() { ThreadSafetyMode.Unsafe };
            Prefix = "Import";
            Name = name;
        }

        /// <summary>
        /// Human-readable, comma-separated list; ExtensionRegexPattern holds the same extensions as
        /// a pattern.
        /// </summary>
        public string Extensions { get; protected set; }

        /// <summary>The file content kinds the format reads.</summary>
        public List<ZlpContentType> ContentTypes { get; protected set; } = new List<ZlpContentType>();

        /// <summary>The licence features the format's import is sold under.</summary>
        public LicenseFeature[] RequiredLicenseFeatures { get; protected set; } = new LicenseFeature[0];

        public string Version => OptionsModel.ModelVersion;

        public string Description => OptionsModel.ModelDescription;

        /// <summary>
        /// Default for formats without this option: the getter always returns DoNotImport and the
        /// setter discards the value. Formats that support the option override both accessors.
        /// </summary>
        public virtual ConstructionAndReferences ImportConstructionAndReferences { get => ConstructionAndReferences.DoNotImport; set { } }
    }
}
