using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using HPS;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.IO.Utilities;
using UnitsNet;
using UnitsNet.Units;
using ZetaLongPaths;
using Application = System.Windows.Application;
using CADModel = HPS.Exchange.CADModel;
using Component = HPS.Component;
using IOExceptionHPS = HPS.IOException;
using IOUtilities = SpinFire.Controls.Utilities.IOUtilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using PathUtilities = ZetaLongPaths.ZlpPathHelper;
using Size = System.Drawing.Size;
using Type = HPS.Type;
using ImageUtilities = SpinFire.Graphics.Utilities.ImageUtilities;
using ViewItemModel = SpinFire.Graphics.Models.Assembly.ViewItemModel;

namespace SpinFire.Graphics
{
    /// <summary>
    /// Represents a HOOPS 3D Model
    /// </summary>
    public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Converts a volume of the scene to a weight in the specified WeightUnit
        /// </summary>
        /// <param name="value">Volume to be converted</param>
        /// <param name="weightUnit">WeightUnit to be converted to</param>
        /// <param name="material">The material providing the density</param>
        /// <returns>The weight in the specified unit</returns>
        public double ConvertVolumeToSpecifiedWeightUnit(double value, WeightUnitOptionModel.WeightUnit weightUnit, MaterialViewModel material)
        {
            // NaN and infinite volumes are passed back unchanged, so a volume that could not be
            // measured reaches the caller as is instead of being converted.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }

            var volume = Volume.From(value * SolidVolumeScalingFactor, VolumeUnit.CubicMillimeter);
            // Density is applied per cubic centimetre and the product is taken as kilograms. For
            // example, a scaled volume of 1000 mm³ (1 cm³) at a density of 7.85 gives 7.85 kg,
            // which is returned as 7850 for Grams or about 17.31 for Pounds.
            var weight = Mass.From(volume.As(UnitsNet.Units.VolumeUnit.CubicCentimeter) * material.Density,
                UnitsNet.Units.MassUnit.Kilogram);

            switch (weightUnit)
            {
                case WeightUnitOptionModel.WeightUnit.Tonnes:
                    return weight.As(MassUnit.Tonne);
                case WeightUnitOptionModel.WeightUnit.Kilograms:
                    return weight.As(MassUnit.Kilogram);
                case WeightUnitOptionModel.WeightUnit.Grams:
                    return weight.As(MassUnit.Gram);
                case WeightUnitOptionModel.WeightUnit.Milligrams:
                    return weight.As(MassUnit.Milligram);
                case WeightUnitOptionModel.WeightUnit.ShortTons:
                    return weight.As(MassUnit.ShortTon);
                case WeightUnitOptionModel.WeightUnit.Pounds:
                    return weight.As(MassUnit.Pound);
                case WeightUnitOptionModel.WeightUnit.Ounces:
                    return weight.As(MassUnit.Ounce);
                case WeightUnitOptionModel.WeightUnit.LongTons:
                    return weight.As(MassUnit.LongTon);
                default:
                    // Any WeightUnit value without a case here throws, so a new unit needs a case
                    // added to this switch.
                    throw new NotImplementedException(string.Format("fromUnit: {0}", weightUnit.ToString()));
            }
        }

        /// <summary>
        /// Gets the assemblyItemModel under the given assemblyPath
        /// </summary>
        /// <param name="assemblyPath">The CADAssembly location</param>
        /// <returns>The assemblyItemModel at the end of the CADAssembly path, else null.</returns>
        /// 
        public AssemblyItemModel GetAssemblyItemModel(string[] assemblyPath)
        {
            // The walk starts at the scene root. If Scene is not an AssemblyItemModel, the first
            // step yields null and the method returns null. An empty path returns the scene
            // itself.
            var currentAssemblyItemModel = Scene as AssemblyItemModel;
            foreach (var assemblyName in assemblyPath)
            {
                // Each path segment must match a child Id exactly, one level at a time. The first
                // segment that does not match ends the search with null.
                currentAssemblyItemModel =
                    currentAssemblyItemModel?.AssemblyBranchItemModel?.Children.FirstOrDefault(x => x.Id == assemblyName);
                if (currentAssemblyItemModel == null)
                {
                    return null;
                }
            }
            return currentAssemblyItemModel;
        }

        /// <summary>
        /// Gets the assembly path ending at assemblyItemModel
        /// </summary>
        /// <param name="assemblyItemModel">The assemblyItemModel whose assembly path is required</param>
        /// <returns>A string array path for the assembly ending</returns>
        /// 
        public string[] GetAssemblyPath(AssemblyItemModel assemblyItemModel)
        {
            List<AssemblyItemModel> assemblyPathList = new List<AssemblyItemModel>();
            var tempItem = assemblyItemModel;
            // A do-while is used so the item itself is always added, even when it is already the
            // root CAD model item.
            do
            {
                assemblyPathList.Add(tempItem);
                tempItem = tempItem.Parent;
            }
            while (tempItem != assemblyItemModel.RootCADModelItemModel?.Parent);
            int count = assemblyPathList.Count;
            string[] retPath = new string[count];

            for (int i = 0; i < count; i++)
            {
                // The list was built from the leaf upwards, so it is read backwards to put the
                // topmost item at index 0.
                var assemblyItem = assemblyPathList[count - i - 1];
                // A surface exported without BRep is addressed by its shell id, looked up in its
                // parent segment. Every other item, and any surface whose key is not found, uses
                // its own Id.
                if (assemblyItem.IsSurface() &&
                    assemblyItem.Component != null &&
                    !IncludeBRep && UpdateShellIdentitiesWithoutBRepByKey(assemblyItem.Parent.SegmentKey).TryGetValue(assemblyItem.Key, out var shellId))
                {
                    retPath[i] = shellId;
                }
                else
                {
                    retPath[i] = assemblyItem.Id;
                }
            }

            return retPath;
        }

        /// <summary>
        /// Gets an offscreen screenshot of 3D scene.
        /// </summary>
        /// <param name="returnedImageSize"></param>
        /// <param name="fullSize"></param>
        /// <param name="annotation">An annotation</param>
        /// <returns>An offscreen screenshot of 3D scene</returns>
        public MemoryStream GetOffScreenWindowAnnotationScreenshot(Size returnedImageSize, Size fullSize, AnnotationItemModel annotation)
        {
            CameraKit cameraKit = null;
            if (annotation.AssemblyItemModel != null)
            {
                // Only PMI and View annotations carry a camera. Any other type, or an annotation
                // with no assembly item, leaves cameraKit null.
                switch (annotation.AssemblyItemModel.Type)
                {
                    case AssemblyItemModel.AssemblyItemType.PMI:
                        cameraKit = ((Graphics3DView)SelectedGraphicsView).GetCameraToPMI(annotation);
                        break;

                    case AssemblyItemModel.AssemblyItemType.View:
                        cameraKit = ((ViewItemModel)annotation.AssemblyItemModel).GetCamera();
                        break;
                }
            }

            // Without a camera nothing is rendered and the caller gets null instead of a stream.
            if (cameraKit == null)
            {
                return null;
            }

            // The scene is rendered off screen at fullSize and then scaled to returnedImageSize.
            // This keeps the annotation framing of the full view.
            var image = ImageUtilities.ResizeBitmap(
                GetOffScreenWindowScreenshot(
                    (uint)fullSize.Width,
                    (uint)fullSize.Height,
                    cameraKit,
                    null),
                returnedImageSize);

            var imageStream = new MemoryStream();
            // After Save the stream position is at the end. A caller that reads the stream must
            // rewind it first. The caller owns the stream and disposes it.
            image.Save(imageStream, ImageFormat.Png);

            return imageStream;
        }

        /// <summary>
        /// Applies Optimization settings for STL and PRC export
        /// </summary>
        /// <param name="pellenixExportModel">The settings that need to be applied.</param>
        public override void ApplyExportSettings(PellenixExportModel pellenixExportModel)
        {
            // These four options are copied onto the model so that the next export reads them from
            // here.
            SavePreview3D = pellenixExportModel.Options.SavePreview3D;
            BRepCompression = pellenixExportModel.Options.BRepCompression;
            IncludeBRep = pellenixExportModel.Options.IncludeBRep;
            TessellationCompression = pellenixExportModel.Options.TessellationCompression;
        }

        public override string GetDisplayPoint(HPS.Point point, bool displayUnits = true)
        {
            // Each axis is converted from the default length unit to _lengthUnit and formatted
            // with PrecisionString. The axes are joined with the markup number separator and a
            // space, giving for example "1.00, 2.00, 3.00".
            var coordinate =
                $"{ConvertLengthFromDefaultToSpecifiedUnit(point.x, _lengthUnit).ToString(PrecisionString)}{MarkupUtilities.NumberSeparator} {ConvertLengthFromDefaultToSpecifiedUnit(point.y, _lengthUnit).ToString(PrecisionString)}" +
                $"{MarkupUtilities.NumberSeparator} {ConvertLengthFromDefaultToSpecifiedUnit(point.z, _lengthUnit).ToString(PrecisionString)}";

            if (displayUnits)
            {
                // The unit abbreviation is appended once after all three values, not after each
                // axis.
                coordinate += $" {MarkupUtilities.GetAbbreviation(_lengthUnit)}";
            }

            return coordinate;
        }

        /// <summary>
        /// Loads an assemblyItemModel for the subassembly occurrence linked to the assemblyBranchItemModel in memory and initialises all required properties.
        /// </summary>
        /// <param name="customMainWindowManager">The custom main window's manager</param>
        /// <param name="events">The event aggregator</param>
        /// <param name="assemblyBranchItemModel">The subassembly's assemblyBranchItemModel</param>
        /// <param name="updateAction">The update action</param>
        /// <param name="progressNotifierModel">The progress notifier</param>
        /// <param name="isLoadingMultipleSubassemblies">Signifies if multiple subassemblies were selected to load simultaenously</param>
        /// <param name="loadAllInaccessibleFilesFromAnotherLocation">Boolean stating if all inaccessible files should be loaded from alternate location. If specified, another message will not be displayed listing all inaccessible files.</param>
        /// <returns>The loaded subassembly</returns>
        /// 
        public async Task LoadSubassemblyCADModel(ICustomMainWindowManager customMainWindowManager, IEventAggregator events,
            AssemblyBranchItemModel assemblyBranchItemModel, Action<bool?> updateAction,
            ProgressNotifierModel progressNotifierModel, bool isLoadingMultipleSubassemblies = false, StrongBox<bool?> loadAllInaccessibleFilesFromAnotherLocation = null)
        {
            // Only an unresolved subassembly is loaded. A resolved one just triggers the update
            // callback.
            if (assemblyBranchItemModel.CheckIfAssemblyIsUnresolvedAndDisplayMessage(out var fileName, out var filePath, out string _))
            {
                // The file is loaded only if it is found next to the model. Otherwise the user is
                // warned, and the warning is skipped when loading several subassemblies so that
                // one prompt per file is avoided.
                if (DoesFileExistInModelFolder(filePath))
                {
                    LoadSubassemblyCADModelTask(events, assemblyBranchItemModel, filePath, progressNotifierModel, loadAllInaccessibleFilesFromAnotherLocation);
                    //no need to update even if cancelled because unloaded subassemblies will be displayed in the UI as "Missing"
                    updateAction?.Invoke(null);
                }
                //if multiple subassemblies are opened, we don't want to be prompted for each subassembly missing file
                else if (!isLoadingMultipleSubassemblies)
                {
                    customMainWindowManager.Show(string.Format(Application.Current.TryFindResource("SubassemblyFileNotFound").ToString(), fileName) +
                                                              Environment.NewLine, Application.Current.TryFindResource("UnresolvedReference").ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    //no need to update even if cancelled because unloaded subassemblies will be displayed in the UI as "Missing"
                    updateAction?.Invoke(null);
                }
            }
            else
            {
                //no need to update even if cancelled because unloaded subassemblies will be displayed in the UI as "Missing"
                updateAction?.Invoke(null);
            }
        }

        /// <summary>
        /// Loads the missing subassemblies
        /// </summary>
        /// <param name="events"></param>
        /// <param name="assemblyBranchItemModels">List of ProductOccurrenceItemModels that have not been loaded</param>
        /// <param name="updateAction">The update action</param>
        /// <param name="progressNotifierModel"></param>
        /// <param name="loadAllInaccessibleFilesFromAnotherLocation"></param>
        /// <returns></returns>
        /// 
        public async Task LoadSubassemblyCADModels(IEventAggregator events, List<AssemblyBranchItemModel> assemblyBranchItemModels, Action<bool?> updateAction, ProgressNotifierModel progressNotifierModel, StrongBox<bool?> loadAllInaccessibleFilesFromAnotherLocation = null)
        {
            foreach (var subassembly in assemblyBranchItemModels)
            {
                await LoadSubassemblyCADModel(CustomMainWindowManager, events, subassembly, null, progressNotifierModel, loadAllInaccessibleFilesFromAnotherLocation: loadAllInaccessibleFilesFromAnotherLocation);
            }
        }

        /// <summary>
        /// The subassembly which is required loaded and displayed in the treeview via the <see cref="LoadSubassemblyCADModel"/>.
        /// </summary>
        /// <param name="assemblyBranchItemModel">The subassembly model</param>
        /// <param name="filePath">The target file path that needs to be loaded</param>
        /// <returns>True if loaded successfully, else false.</returns>
        /// 
        public bool? LoadSubassemblyCADModelTask(AssemblyBranchItemModel assemblyBranchItemModel, string filePath)
        {
            // This overload has no events, no progress target and no locked files, and it always
            // loads incrementally. The progress notifier is a one-step placeholder.
            return LoadSubassemblyCADModelTask(null, assemblyBranchItemModel, filePath, new ProgressNotifierModel(null, 0, 1),
                null, null, null, true);
        }

        /// <summary>
        /// The subassembly which is required loaded and displayed in the treeview via the <see cref="LoadSubassemblyCADModel"/>.
        /// </summary>
        /// <param name="events">The event aggregator</param>
        /// <param name="assemblyBranchItemModel">The subassembly model</param>
        /// <param name="filePath">The target file path that needs to be loaded</param>
        /// <param name="progressNotifierModel">The progress notitifer model</param>
        /// <param name="loadAllInaccessibleFilesFromAnotherLocation">Boolean stating if all inaccessible files should be loaded from alternate location. If specified, another message will not be displayed listing all inaccessible files.</param>
        /// <param name="lockedFiles"><see cref="Dictionary{TKey,TValue}"/> of locked assemblies and files with a key set to the filename and the <see cref="FileStream"/> which is the pointer to the locked file.</param>
        /// <param name="realFilePath">The corrected file path</param>
        /// <param name="isIncrementalLoad">Whether the subassembly is loaded incrementally</param>
        /// <returns>True if loaded successfully, else false.</returns>
        /// 
        public bool? LoadSubassemblyCADModelTask(IEventAggregator events, AssemblyBranchItemModel assemblyBranchItemModel,
            string filePath, ProgressNotifierModel progressNotifierModel,
            StrongBox<bool?> loadAllInaccessibleFilesFromAnotherLocation = null,
            Dictionary<string, FileStream> lockedFiles = null, string realFilePath = null, bool isIncrementalLoad = false)
        {
            // The whole load runs inside one visibility transaction, so visibility updates are
            // grouped until it completes. The lambda's return value becomes the method result.
            return VisibilityChanged.Transaction<bool?>(() =>
            {
                // References are gathered before sharing styles, so the shared list below reflects
                // this subassembly.
                Get3DReferences(assemblyBranchItemModel, false, progressNotifierModel);
                var rootAssemblyBranchItemModel = assemblyBranchItemModel.RootCADModelItemModel;
                var subassemblyItemModels = ShareReferencesStyles(lockedFiles);
                var hasErrors = false;
                var importAction = ImportAction.AddToScene;
                // The top-level exchange import is refreshed and the centre of rotation recomputed
                // before the subassembly is placed.
                if (ImportModel is ExchangeImportModel exchangeImportModel)
                {
                    exchangeImportModel.Update(true);
                    Scene.UpdateCenterOfRotation(true);
                }

                var subAssemblyGraphics3DModel = new Graphics3DModel();
                // When references could be shared, the first shared subassembly supplies the
                // import model and configuration data. Otherwise the file is imported directly and
                // the load is marked as having errors.
                if (subassemblyItemModels.Any())
                {
                    // The root transform and the subassembly's placement matrix are set only in
                    // Augmented and Normal display modes.
                    if (DisplaySettingsOptionsModeManager.DisplayOptionsMode == DisplayOptionsMode.Augmented || DisplaySettingsOptionsModeManager.DisplayOptionsMode == DisplayOptionsMode.Normal)
                    {
                        RootCADModelItemModel.RootCADModelItemTransform = subassemblyItemModels[0].RootCADModelItemModel.ModelSegmentKey.ShowLocalMatrix();
                        subassemblyItemModels[0].SegmentTransform =
                            new SegmentStateModel(new HPS.MatrixKit(assemblyBranchItemModel.Occurrence.GetModellingMatrix(GetWorld().Item1), new HPS.Point(), new HPS.Vector(1, 1, 1)));
                    }
                    AssemblyTreeView?.SelectItem(subassemblyItemModels[0]);

                    subAssemblyGraphics3DModel.ImportModel = subassemblyItemModels[0].RootCADModelItemModel.Graphics3DModel.ImportModel;
                    subAssemblyGraphics3DModel.ExchangeConfigurationSelection = subassemblyItemModels[0].RootCADModelItemModel.Graphics3DModel.ExchangeConfigurationSelection;
                    subAssemblyGraphics3DModel.ExchangeConfigurationNamesList = subassemblyItemModels[0].RootCADModelItemModel.Graphics3DModel.ExchangeConfigurationNamesList;
                }
                else
                {
                    hasErrors = true;
                    // The fallback import can fail, producing no model, no item, or both. Each
                    // outcome is handled separately below.
                    var (ie, _) = TryModelCorrectAndImport(_cadModel, assemblyBranchItemModel, filePath, realFilePath, false, true, out SubassemblyItemModel subassemblyItemModel);
                    if (ie != null)
                    {
                        importAction = ImportAction.AddToScene;
                        subAssemblyGraphics3DModel = ie;
                        subassemblyItemModels.Add(subassemblyItemModel);
                    }
                    if (subassemblyItemModel != null)
                    {
                        _assemblyItemStateSegments.Add(subassemblyItemModel, new SegmentStateModel(new HPS.MatrixKit(assemblyBranchItemModel.Occurrence.GetModellingMatrix(GetWorld().Item1), new HPS.Point(), new HPS.Vector(1, 1, 1))));
                    }
                }
                var cadAssembly = new CADAssembly(assemblyBranchItemModel.GetPathFromTopLevelProductOccurrenceItemModel());
                // The path search runs on the first shared subassembly when there is one,
                // otherwise on the fallback model's scene. With no shared items and a failed
                // fallback import, subAssemblyGraphics3DModel is the empty model created above.
                bool doAnyPartsNotExist = (subassemblyItemModels.Any() ? subassemblyItemModels[0].CADModelItemModel : subAssemblyGraphics3DModel.Scene.CADModelItemModel).ProductOccurrenceItemModel.ProductOccurrence.SearchAssemblyPath(cadAssembly);
                bool areModelSegmentKeysMissing = Scene.AreAnyModelSegmentKeysMissing();
                // Any missing part, any missing segment key, or an earlier error forces each part
                // to be imported from the top-level file path.
                if (doAnyPartsNotExist | areModelSegmentKeysMissing | hasErrors)
                {
                    int counter = 0;
                    int totalParts = subassemblyItemModels.Count;
                    while (counter < totalParts)
                    {
                        var subassemblyItemModel = subassemblyItemModels[counter];
                        ImportPartFromTopLevelFilePath(subassemblyItemModel, progressNotifierModel, out var ie, out var result, isIncrementalLoad);
                        if (ie != null)
                        {
                            importAction = ImportAction.AddToScene;
                            subAssemblyGraphics3DModel = ie;
                            hasErrors = true;
                        }
                        else
                        {
                            // A part that fails (false) or is cancelled (null) ends the whole load
                            // immediately with that result. Only true continues to the next part.
                            switch (result)
                            {
                                case false:
                                    return false;
                                case null:
                                    return null;
                            }
                        }

                        counter++;
                    }
                }

                // Configuration styles are applied only when no import is running. The subassembly
                // becomes the target only if they were applied.
                if (!IsImporting())
                {

                    if (TryApplyConfigurationStylesForLoadedSubassemblies(assemblyBranchItemModel, filePath, outHighedFiles: isIncrementalLoad))
                    {
                        subAssemblyGraphics3DModel.SubassemblyTargetModel = assemblyBranchItemModel;
                    }
                }

                // Post-load setup always receives the root exchange import model together with the
                // accumulated flags.
                return TrySetupAfterLazyLoading(assemblyBranchItemModel, rootAssemblyBranchItemModel, subAssemblyGraphics3DModel, rootAssemblyBranchItemModel.CADModelItemModel.Graphics3DModel.ImportModel as ExchangeImportModel, doAnyPartsNotExist, areModelSegmentKeysMissing, importAction, hasErrors, progressNotifierModel.Events);
            });
        }


        /// <summary>
        /// Loads the missing subassemblies. Adds the missing parts to the referenced database file so that when needed for external references, it shares the 3D data.
        /// </summary>
        /// <param name="events"></param>
        /// <param name="assemblyBranchItemModels">List of ProductOccurrenceItemModels that have not been loaded</param>
        /// <param name="progressNotifierModel"></param>
        /// <param name="loadAllInaccessibleFilesFromAnotherLocation"></param>
        /// <param name="lockedFiles"></param>
        /// <returns></returns>
        /// 
        public bool? LoadSubassemblyCADModelsTask(IEventAggregator events, List<AssemblyBranchItemModel> assemblyBranchItemModels,
            ProgressNotifierModel progressNotifierModel, StrongBox<bool?> loadAllInaccessibleFilesFromAnotherLocation = null,
            Dictionary<string, FileStream> lockedFiles = null)
        {
            return VisibilityChanged.Transaction<bool?>(() =>
            {
                // First() throws on an empty list, so callers must pass at least one subassembly.
                var subassemblyRootAssemblyBranchItemModel = assemblyBranchItemModels.First();
                var rootAssemblyBranchItemModel = subassemblyRootAssemblyBranchItemModel.RootCADModelItemModel;
                progressNotifierModel.ResetProgressBarWithMessage(Application.Current.TryFindResource("ReadingModels").ToString());
                // The shallowest item's ancestor chain, cut to its Level, bounds how deep a common
                // parent can be.
                var smallestParentImportModelHierarchy = assemblyBranchItemModels.OrderBy(_ => _.Level).Select(_ => _.GetParentsUntilSelf<ProductOccurrenceItemModel>().Take(_.Level).ToList()).First();
                var sharedRootCADModelItemModel = (AssemblyBranchItemModel)assemblyBranchItemModels.First().RootCADModelItemModel;
                ProductOccurrenceItemModel commonRootCADModelItemModel = null;
                // This looks for the deepest run of consecutive ancestors shared by every item,
                // compared by file path. A read failure or the first mismatch ends the search, and
                // a null path skips that level.
                for (int i = 0; i < smallestParentImportModelHierarchy.Count; i++)
                {
                    string sharedCADFilePath;
                    try
                    {
                        sharedCADFilePath = smallestParentImportModelHierarchy[i].GetFileName();
                    }
                    catch
                    {
                        break;
                    }
                    //Match all the consecutive parents. Checking FilePath as the CADModel IDs are the same 
                    if (sharedCADFilePath != null)
                    {
                        // Skip(i).First() assumes every item has at least i+1 ancestors. This
                        // holds because the bound comes from the shallowest item.
                        if (assemblyBranchItemModels.All(_ => _.GetParentsUntilSelf<ProductOccurrenceItemModel>().Skip(i).First().GetFileName() ==
                                                              sharedCADFilePath))
                        {
                            commonRootCADModelItemModel = smallestParentImportModelHierarchy[i];
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                progressNotifierModel.StepCompleted();
                // With no common ancestor found, references are shared from the first item's root
                // CAD model.
                if (commonRootCADModelItemModel != null)
                {
                    sharedRootCADModelItemModel = commonRootCADModelItemModel;
                }

                var aggregateCADModel = sharedRootCADModelItemModel?.AggregateCADModel;
                aggregateCADModel?.ShareReferences(lockedFiles);
                // This blocks the calling thread, polling every 200 ms, until the top-level
                // exchange update finishes. Sharing must settle before the scene is read.
                while (ImportModel is ExchangeImportModel exchangeImportModel && exchangeImportModel.IsUpdating())
                {
                    Thread.Sleep(200);
                }

                var subAssemblyGraphics3DModel = new Graphics3DModel();
                // The top-level product occurrence comes from the root exchange model when there
                // is one, otherwise from the first CAD model in the scene.
                var topLevelProductOccurrence = (
                        ((ExchangeImportModel)Scene.CADModelItemModels[0].Graphics3DModel.ImportModel)?.RootCADModelExchange ??
                        Scene.CADModelItemModels[0].CADModel).GetModel().GetProductOccurrence();
                bool allPartsExist = true;
                foreach (var assemblyItemModel in assemblyBranchItemModels)
                {
                    var cadAssembly = new CADAssembly(assemblyItemModel.GetPathFromTopLevelProductOccurrenceItemModel());
                    // allPartsExist is true only if every subassembly path is found.
                    allPartsExist &= topLevelProductOccurrence.SearchAssemblyPath(cadAssembly);
                }
                bool areModelSegmentKeysMissing = Scene.AreAnyModelSegmentKeysMissing();
                if (allPartsExist | areModelSegmentKeysMissing)
                {
                    // Each listed subassembly is unloaded without refreshing the views, and then
                    // reloaded below.
                    foreach (var assemblyBranchItemModel in assemblyBranchItemModels)
                    {
                        //need to only remove the single instances that are in the assemblyBranchItemModels as part of the subassembly. Not remove all the singleparts from the hashtable as there might be instances in the scene which need to stay.
                        UnloadSubassembly((SubassemblyItemModel)assemblyBranchItemModel, false);
                    }

                    // The root occurrence is first reloaded as a whole. If that fails, or not
                    // every CAD model ends up shared, each subassembly is imported on its own.
                    if (ImportModel.InitializeProductOccurrence(subassemblyRootAssemblyBranchItemModel.RootCADModelItemModel, false) && AreAllCADModelsCADModelsShared())
                    {
                        subAssemblyGraphics3DModel = ImportModel.Graphics3DModel;
                        subAssemblyGraphics3DModel.SubassemblyTargetModel = subassemblyRootAssemblyBranchItemModel;
                    }
                    else
                    {
                        //unable to load all parts with the root subassembly. Now separately loading each part
                        SubassemblyItemModel subassemblyItemModel = null;
                        foreach (var assemblyBranchItemModel in assemblyBranchItemModels)
                        {
                            var (ie, _) = TryModelCorrectAndImport(aggregateCADModel, assemblyBranchItemModel, assemblyBranchItemModel.FilePathOfLoadedCADModel ?? assemblyBranchItemModel.FilePath, null, false, false, out subassemblyItemModel);
                            if (ie != null)
                            {
                                subAssemblyGraphics3DModel = ie;
                            }
                            // Each separately imported part is placed with the root subassembly's
                            // modelling matrix.
                            _assemblyItemStateSegments.Add(subassemblyItemModel, new SegmentStateModel(subassemblyRootAssemblyBranchItemModel.Occurrence.GetModellingMatrix(true, out _, out _, out _)));
                        }
                    }
                }

                if (!IsImporting())
                {
                    var applyStylesResult = TryApplyConfigurationStylesForLoadedSubassemblies(subassemblyRootAssemblyBranchItemModel,
                        subassemblyRootAssemblyBranchItemModel.FilePath);
                    if (applyStylesResult)
                    {
                        subAssemblyGraphics3DModel.SubassemblyTargetModel = subassemblyRootAssemblyBranchItemModel;
                    }
                }


                // The multi-load always reports AddToScene with no missing parts and no errors.
                // Failures of single imports are not reported through this result.
                return TrySetupAfterLazyLoading(subassemblyRootAssemblyBranchItemModel, rootAssemblyBranchItemModel, subAssemblyGraphics3DModel, rootAssemblyBranchItemModel.CADModelItemModel.Graphics3DModel.ImportModel as ExchangeImportModel, false, areModelSegmentKeysMissing, ImportAction.AddToScene, false, progressNotifierModel.Events);
            });
        }

        /// <summary>
        /// Removes Styles from the Scene
        /// </summary>
        /// <param name="assemblyItemModel">The subassemblyItemModel to be removed</param>
        /// 
        public void RemoveStyles(AssemblyItemModel assemblyItemModel)
        {
            if (Graphics3DViews != null)
            {
                // Every view slot up to MaxNumberOfGraphicsViews is checked. Empty slots are
                // skipped, and state changes are committed per view.
                for (var i = 0; i < MaxNumberOfGraphicsViews; i++)
                {
                    if (Graphics3DViews[i]?.AssemblyItemStatesByAssemblyItemModel.ContainsKey(assemblyItemModel) == true)
                    {
                        Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.Remove(assemblyItemModel);
                        Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.CommitChanges();
                    }
                }
            }

            if (_assemblyItemStateSegments.TryGetValue(assemblyItemModel, out var segment))
            {
                segment.RemoveStyles();
                // The segment entry is disposed and dropped only once no style remains on it.
                // Otherwise it stays for its remaining styles.
                if (!segment.IsAnyStyleSet())
                {
                    segment.Dispose();
                    _assemblyItemStateSegments.Remove(assemblyItemModel);
                }
            }
        }

        /// <summary>
        /// Unloads the subassembly occurrence linked to the assemblyBranchItemModel from memory and clears the linked CADMOdel.
        /// </summary>
        /// <param name="subassemblyItemModel">The subassemblyItemModel requiring unload</param>
        /// <param name="updateViews">Whether the view need to be updated</param>
        /// <param name="removeStyles">Whether the styles need to be removed</param>
        public void UnloadSubassembly(SubassemblyItemModel subassemblyItemModel, bool updateViews = true, bool removeStyles = true)
        {
            // Listeners are notified before any teardown, so they still see the subassembly
            // intact.
            SubassemblyUnloading?.Invoke(this, new SubassemblyEventArgs(subassemblyItemModel));
            var parentProductOccurrenceItemModel = (ProductOccurrenceItemModel)subassemblyItemModel.Parent;
            parentProductOccurrenceItemModel?.ClearMetadata();
            if (removeStyles)
            {
                subassemblyItemModel.RecursivelyRemoveStyles();
            }

            // Deleting the include key detaches the subassembly segment from its parent segment.
            var includeKey = GetIncludeKey(subassemblyItemModel.SegmentKey, subassemblyItemModel.Parent.SegmentKey);
            if (includeKey != null)
            {
                includeKey.Delete();
                includeKey.Dispose();
            }
            // The file path is read before the model is torn down, because it keys the
            // loaded-subassembly map.
            var subassemblyFilePath = subassemblyItemModel.Parent.GetFileName();
            CADViewGroupModel.RemoveSubassemblyCADViews(subassemblyItemModel);
            AnnotationSceneItemModel.RemoveCADSubAssemblyRootModelAnnotations(subassemblyItemModel);
            SubassemblyItemModels.Remove(subassemblyItemModel);
            subassemblyItemModel.RootCADModelItemModel.SubassemblyItemModels.Remove(subassemblyItemModel);
            subassemblyItemModel.RemoveAssociatedItems(false);
            if (LoadedSubassembliesByFilePath.TryGetValue(subassemblyFilePath, out var subassemblies))
            {
                subassemblies.Remove(subassemblyItemModel);
                // The file entry is removed only when the last subassembly loaded from that file
                // is gone. Other instances of the same file keep it.
                if (subassemblies.Count == 0)
                {
                    LoadedSubassembliesByFilePath.Remove(subassemblyFilePath);
                    subassemblyItemModel.RemoveAssociatedItems(false);
                }
            }

            // The product occurrence is unloaded after every model-side reference has been
            // removed, and the item is disposed last.
            new ProductOccurrence(subassemblyItemModel.Parent.Component).Unload();

            subassemblyItemModel.Dispose();
            if (removeStyles)
            {
                UpdateAssemblyTreeState(SelectedGraphics3DView);
            }

            if (updateViews)
            {
                UpdateCanvas();
            }

            // A full collection is forced to release memory held by the unloaded geometry right
            // away.
            GC.Collect();
        }

        /// <summary>
        /// Gets whether the file exists in the same folder as the file that was last imported
        /// </summary>
        /// <param name="filePath">The filepath</param>
        /// <returns>True if file exists</returns>

        public bool DoesFileExistInModelFolder(string filePath)
        {
            GetFileNameFrom(ref filePath, out var filepath);
            return _modelFolder != null && ZlpIOHelper.FileExists(filePath);
        }

        #region CADModel Methods

        /// <summary>
        /// Gets the active component in scene given the CADModel key.
        /// </summary>
        /// <param name="key">Key to search for match.</param>
        /// <returns>Component in scene with key or null if it wasn't found. </returns>
        public override Component GetComponentFromKey(Key key)
        {
            // ignore empty or bad keys, and also user geometry keys
            if (key.Type() == HPS.Type.None || OperatorUtilities.IsUserGeometry(key))
            {
                return null;
            }

            // Subassemblies are searched before the top-level CAD models, so a key found in both
            // resolves to the subassembly component.
            if (SubassemblyItemModels != null)
            {
                foreach (var subassemblyItemModel in SubassemblyItemModels)
                {
                    var subassemblyComponent = subassemblyItemModel.CADModelItemModel.CADModel.GetComponentFromKey(key);
                    if (subassemblyComponent.Type() != HPS.Type.None)
                    {
                        return subassemblyComponent;
                    }
                }
            }

            // If no CAD model recognises the key, FirstOrDefault yields null.
            var cadModelComponent = CADModelItemModels.Select(cadModelItem => cadModelItem.CADModel.GetComponentFromKey(key)).FirstOrDefault(component => component.Type() != HPS.Type.None);

            return cadModelComponent;
        }

        /// <summary>
        /// Gets the CADModel combinePartInstances relative to the current scene state, based on style properties
        /// (e.g. visibility,transform) applied to the CADModel and its children.
        /// Commits any pending CADModel items style changes.
        /// 
        /// NOTE:  this doesn't include annotations
        /// </summary>
        /// <param name="onlyVisible">Whether or not to limit the 3D exported objects to just the ones that are visible</param>
        /// <param name="isCADModelCreated">Whether the CADModel is a new CADModel that was created for export.</param>
        /// <returns>The CADModel combinePartInstances</returns>
        ///
        public CADModel GetCADModel(bool onlyVisible, out bool isCADModelCreated)
        {
            // Exporting from an empty scene throws a localised IO failure instead of returning
            // null.
            if (CADModelItemModels.Count == 0)
            {
                throw new IOExceptionHPS(Application.Current.TryFindResource("NoItemsSelectedForExport").ToString(),
                    IOResult.Failure);
            }

            bool aggregateKeysUsed = false;

            //if there are no changes or no visible edits, return the exchange CADModel
            bool isUnchanged = !IsLoadedPartially &&
                CADModelItemModels.Count <= 1 &&
                (!onlyVisible || CADModelItemModels[0].IsVisible == true) &&
                Scene.IsCurrentLevelOrBelowTransformed == false &&
                Scene.IsCurrentItemOrBelowFrontFaceColorChanged == false;

            if (!isUnchanged)
            {
                var partKeysByCADModelItemModels = new Dictionary<CADModelItemModel, IntPtr>(CADModelItemModels.Count);
                foreach (var cADModelItemModel in CADModelItemModels)
                {
                    if (GetPartKeysFromCADModelItemModel(cADModelItemModel, onlyVisible, out var pointerArrayVar))
                    {
                        partKeysByCADModelItemModels[cADModelItemModel] = pointerArrayVar;
                    }
                }
                // An edited scene with no collectable part keys, for example everything hidden
                // with onlyVisible set, is treated as an empty export.
                if (partKeysByCADModelItemModels.Count == 0)
                {
                    throw new IOExceptionHPS(Application.Current.TryFindResource("NoItemsSelectedForExport").ToString(),
                        IOResult.Failure);
                }

                isCADModelCreated = true;
                // A single CAD model's parts are imported directly from its key array. Several are
                // aggregated first. If aggregation fails, the code falls through to the first
                // original CAD model and reports isCADModelCreated as false.
                if (partKeysByCADModelItemModels.Keys.Count == 1)
                {
                    _cadModel = ImportCADModelFromPointer(partKeysByCADModelItemModels[partKeysByCADModelItemModels.Keys.First()]);
                    aggregateKeysUsed = true;
                }
                else if (AggregateModels(partKeysByCADModelItemModels, out IntPtr aggregate))
                {
                    _cadModel = ImportCADModelFromPointer(aggregate);
                    aggregateKeysUsed = true;
                }
            }

            // Pending item changes are committed on every path before returning.
            CADModelItemModels.ForEach(c => c.CommitChanges());
            if (aggregateKeysUsed)
            {
                isCADModelCreated = true;
                return _cadModel;
            }

            isCADModelCreated = false;
            return CADModelItemModels[0].CADModel;
        }

        /// <summary>
        /// Gets whether there are any selected parts to export
        /// </summary>
        /// <param name="onlyVisible"></param>
        /// <returns></returns>
        public bool AreThereAnySelectedPartsToExport(bool onlyVisible)
        {
            if (onlyVisible)
            {
                // The result is true as soon as any CAD model is visible. Without onlyVisible it
                // is always true.
                return !CADModelItemModels.All((_) => _.IsVisible != true);
            }

            return true;
        }

        /// <summary>
        /// Loads a missing component file at the same level as the selected assembly item model.
        /// </summary>
        /// <param name="missingAssemblyBranchItemModel">An assembly item model which was missing.</param>
        /// <param name="filePath">The path of the missing file</param>
        /// 
        public void LoadMissingPartToPRC(AssemblyBranchItemModel missingAssemblyBranchItemModel, string filePath)
        {
            var resultString = string.Empty;
            string tempDirPath = null, modelDirPath = null;
            try
            {
                if (Events != null)
                {
                    Events.PublishOnUIThreadAsync(
                        new ProcessingMessageMessage(string.Format("{0} {1}...", Application.Current.TryFindResource("Loading").ToString(), filePath)));
                }

                // Long paths are copied into a temporary folder so that the importer gets a short
                // path. The folder is removed in finally.
                if (ZlpIOHelper.IsPathLong(IOUtilities.GetLongPathName(filePath)))
                {
                    tempDirPath = DirectoryUtilities.CreateTempDirectory("Import", true);
                    modelDirPath = IOUtilities.CopyFileWithLongPathToTempFolder(tempDirPath, filePath);
                }
                
                if (!ImportManager.TryGetImportModel(modelDirPath??filePath, out var importModel, out resultString))
                {
                    Execute.OnUIThread(() => MessageBox.Show(resultString + Environment.NewLine + Application.Current.TryFindResource("NonConstructiveGeometry").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand, resultString, false));
                    return;
                }

                if (!importModel.GetConfigurations(modelDirPath ?? filePath, null, _visualization3DOptions, out var configurations, out resultString))
                {
                    MessageBox.Show(string.Format(Application.Current.TryFindResource("FailedToFindFileConfigurations").ToString(), filePath),
                        Application.Current.TryFindResource("Error").ToString(),
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        resultString,
                        false);

                    return;
                }
                var importConfigurations = new List<ImportConfigurationModel>();
                // Only 3D configurations are kept and marked as LoadMissingPart. Others are
                // disposed here, because they are dropped from the list.
                foreach (var importConfigurationModel in configurations.Configurations)
                {
                    if (importConfigurationModel.DocumentType == DocumentType.Document3D)
                    {
                        importConfigurationModel.ImportAction = ImportAction.LoadMissingPart;
                        importConfigurations.Add(importConfigurationModel);
                    }
                    else
                    {
                        importConfigurationModel.Dispose();
                    }
                }

                configurations.Configurations.Clear();
                configurations.Configurations.AddRange(importConfigurations);
                // The import is directed at this model and at the missing branch, and keeps the
                // real file name even when a temporary copy is read.
                configurations.Graphics3DModelForImport = this;
                configurations.SubassemblyTargetModel = missingAssemblyBranchItemModel;
                configurations.RealFileName = PathUtilities.GetFileNameFromFilePath(filePath);
                var progressNotifierModel = new ProgressNotifierModel(Events, 0, 1);
                if (!importModel.ImportGraphicsModels(Events, modelDirPath ?? filePath, false, progressNotifierModel,
                        null, _visualization3DOptions, out var graphicsModels, out resultString, configurations, false, default(CancellationToken)))
                {
                    MessageBox.Show(string.Format(Application.Current.TryFindResource("FailedToImportFile").ToString(), filePath) + Environment.NewLine + resultString,
                        Application.Current.TryFindResource("Error").ToString(),
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        null,
                        false);

                    return;
                }
                DrawMarkups();
                if (graphicsModels != null)
                {
                    Events.PublishOnUIThread(new AddGraphicsModelsAsNewDocumentsMessage(graphicsModels));
                }

                SectionCutModel.OnSceneUpdated();
                progressNotifierModel.StepCompleted(1);
                UpdateCanvas();
            }
            catch (Exception ex)
            {
                resultString = ex.Message + ". " + ex.InnerException?.Message;

                MessageBox.Show(string.Format(Application.Current.TryFindResource("FailedToImportFile").ToString(), filePath) + Environment.NewLine + resultString,
                    Application.Current.TryFindResource("Error").ToString(),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand,
                    ex.ToString(),
                    false);
            }
            finally
            {
                // The temporary copy is deleted on success, failure and early return alike.
                if (tempDirPath != null) DirectoryUtilities.Delete(tempDirPath);
            }
            
        }
        #endregion CADModel Methods

        #region Methods
        /// <summary>
        /// Gets an exchange CADModel from the scene based on CADModelItemModels
        /// </summary>
        /// <param name="onlyVisible">Whether to export only visible models</param>
        /// <returns>A HPS.exchange.CADModel</returns>

        public CADModel GetExchangeCADModel(bool onlyVisible)
        {
            var cadModel = GetCADModel(onlyVisible, out _);
            // The result is wrapped in a new CADModel object, so the caller holds its own wrapper.
            return new CADModel(cadModel);
        }

        /// <summary>
        /// Gets the CADModel exchange associated with the keyPointer
        /// </summary>
        /// <param name="model">The keyPointer which needs to be transformed to CADModel</param>
        /// <returns>CADModel object of the keypointer that was provided</returns>

        public CADModel ImportCADModelFromPointer(IntPtr model)
        {
            var progressNotifierModel = new ProgressNotifierModel(Events, 0, 1);
            // Import options come from the current exchange import when there is one, otherwise
            // defaults are used.
            var importOptionsKit = ImportModel == null ? new ImportOptionsKit() : ((ExchangeImportModel)ImportModel).GetImportOptionsKit();

            if (ImportManager.ImportCADModel(Events, null, importOptionsKit, progressNotifierModel, out var cadModel, out _, model, default(CancellationToken)))
            {
                return cadModel;
            }
            else
            {
                return null;
            }
        }

        public void DeleteAggregateExchangeCADModel()
        {
            if (_cadModel == null)
            {
                return;
            }

            IntPtr exchangeEntity = IntPtr.Zero;
            // An entity the model does not own is captured before Delete, then freed afterwards.
            // This order is needed because Delete and Dispose invalidate the model.
            if (!_cadModel.GetEntityOwnership())
            {
                exchangeEntity = _cadModel.GetExchangeEntity();
            }

            _cadModel.Delete();
            _cadModel.Dispose();
            _cadModel = null;
            if (exchangeEntity != IntPtr.Zero)
            {
                ExchangeEntityUtilities.DeleteEntity(exchangeEntity, out _);
            }
        }

        /// <summary>
        /// Imports a file into the Scene and create a CADModel
        /// </summary>
        /// <param name="filePath">The filepath to import from</param>
        /// <param name="modellingMatrix">The array of float providing the transform of the scene</param>
        /// <param name="events">The Caliburn.Micro.IEventAggregator to record the the events</param>
        /// <param name="progressNotifierModel">A progress notifier for the import progress</param>
        /// <param name="visualization2DOptions">Visualization 2D Options</param>
        /// <param name="importModels">Import model</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>True if imported successfully</returns>

        public bool ImportFile(string filePath,
            float[] modellingMatrix,
            IEventAggregator events,
            ProgressNotifierModel progressNotifierModel,
            Visualization2DOptions visualization2DOptions,
            List<ImportModel> importModels = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var importConfigurationsModel = ImportFile(filePath, modellingMatrix, events,
                progressNotifierModel, this, visualization2DOptions, _visualization3DOptions, out var importModel,
                out var graphicsModels, cancellationToken, importModels);
            // A cancelled import returns false before any import model is stored or markups are
            // drawn.
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            // Only the first import sets ImportModel and its construction settings. Later imports
            // keep the original.
            if (ImportModel == null)
            {
                ImportModel = importModel;
                ConstructionAndReferences = ImportModel.ImportConstructionAndReferences;
            }

            DrawMarkupsAndFinishImport();
            DrawMarkups();
            UpdateCanvas();
            if (graphicsModels != null)
            {
                events.PublishOnUIThread(new AddGraphicsModelsAsNewDocumentsMessage(graphicsModels));
            }

            if (ApplicationSettings.Default.OptimizeMemoryEnabled)
            {
                MemoryOptimizer.Optimize();
            }

            ImportConfigurationsModel = null;
            // Success means a configurations model was produced. The stored configurations are
            // cleared either way.
            return importConfigurationsModel != null;
        }

        /// <summary>
        /// Adds the passed cadModel  and updates the scene modelling matrix with the passed matrix
        /// </summary>
        /// <param name="cadModel">The CADModel to attach</param>
        /// <param name="defaultCADModelName">The name of the CADModel</param>
        /// <param name="modellingMatrix">The transform matrix</param>
        /// <param name="fixScale">Whether the scale is to be fixed</param>
        /// <param name="counter">The counter</param>
        /// <param name="copy">Whether to copy the CADModel</param>
        /// <returns>CADModelItemModel object of the attached CADModel</returns>

        public CADModelItemModel AttachCADModelToScene(CADModel cadModel, string defaultCADModelName, float[] modellingMatrix = null, bool fixScale = true, int counter = 0, bool copy = false)
        {

            // IsAttachingCADModel stays true while the model is being attached and is reset just
            // before returning.
            IsAttachingCADModel = true;
            if (_isStaticModel)
            {
                cadModel.GetModel().GetSegmentKey().GetPerformanceControl().SetStaticModel(HPS.Performance.StaticModel.Attribute);
            }
            // The first CAD model attached to an empty scene becomes the root exchange model.
            if (Scene.Children.Count == 0)
            {
                SetRootCADModelExchange(cadModel);
            }

            // Copies keep the given name. Other models get a name built from the model, its
            // component type and the counter.
            string name = copy ? defaultCADModelName : AssemblyItemModel.CreateAssemblyItemName(cadModel, cadModel.GetComponentType().ToString(), defaultCADModelName, counter);
            ModelSegmentKey.IncludeSegment(cadModel.GetModel().GetSegmentKey());
            var cadModelItemModel = new CADModelItemModel(this, name, cadModel, Scene);
            SetCADModelParameters(cadModelItemModel, modellingMatrix, fixScale);

            Scene.Children.Add(cadModelItemModel);

            ExchangeEntityUtilities.GetModelUnit(cadModelItemModel.GetExchangeEntity(), out double modelUnit);
            // This is the ratio between the original unit and this model's unit. For example,
            // OriginalUnit 1 with a modelUnit of 25.4 gives about 0.03937.
            CADModelUnitsRatio = (float)(OriginalUnit / modelUnit);

            var graphics3DModel = cadModelItemModel.Graphics3DModel;
            bool generateMissingEdges = graphics3DModel?.GenerateMissingEdgesForPRCandSTL == true &&
                (graphics3DModel.ImportModel is PRCImportModel || graphics3DModel.ImportModel is STLImportModel);

            // The full tree is attached when surfaces-on-demand is off, or when missing edges must
            // be generated for PRC or STL.
            AttachCADModel(cadModelItemModel, cadModelItemModel, cadModel, null, null, false, !IsSurfacesOnDemandEnabled | generateMissingEdges);
            cadModelItemModel.RemoveSinglePartInstancesFromDictionary();
            cadModelItemModel.SetupStartupStyleStates(false);
            
            cadModelItemModel.InitializeCADFilters();
            cadModelItemModel.AddStartupAssemblyItemState(cadModelItemModel, CreateDefaultAssemblyItemState());

            AddView(cadModelItemModel, true, AutoZoomFitEnabled && !copy);

            cadModelItemModel.AddToHeldNotificationItems();

            // Missing edges are generated only after the item is attached and its view added.
            if (generateMissingEdges)
            {
                Math3DUtilities.GenerateMissingEdges(cadModelItemModel, true);
            }

            cadModelItemModel.HideCutMaterial = Scene.HideCutMaterial;
            AddCADModelItemModelToCADModelsList(cadModelItemModel);

            // An active section cut is rebuilt so that it includes the new model.
            if (SectionCutModel.IsEnabled)
            {
                SectionCutModel.UpdateSectionCutGraphics(true, true);
                SetCutEdgeColor(true);
            }

            IsAttachingCADModel = false;
            return cadModelItemModel;
        }

        #endregion Methods
    }
}
