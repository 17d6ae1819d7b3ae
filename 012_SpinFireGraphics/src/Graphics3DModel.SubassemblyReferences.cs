using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Models;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Import;
using SpinFire.Exchange;
using SpinFire.Graphics.Utilities;
using CADModel = HPS.Exchange.CADModel;

namespace SpinFire.Graphics
{
    /// <summary>A tree that shows the assembly and can select an item in it.</summary>
    public interface IAssemblyTreeView
    {
        void SelectItem(AssemblyItemModel assemblyItemModel);
    }

    public partial class Graphics3DModel
    {
        private readonly List<SubassemblyItemModel> _sharedSubassemblyItemModels = new List<SubassemblyItemModel>();

        /// <summary>The last position of the mouse in the view (pixels).</summary>
        private HPS.Point _mouseViewPoint;

        /// <summary>The main window's manager, as the application registered it.</summary>
        public ICustomMainWindowManager CustomMainWindowManager => IoC.Get<ICustomMainWindowManager>();

        /// <summary>The tree showing the document's assembly, when one is attached.</summary>
        public IAssemblyTreeView AssemblyTreeView { get; set; }

        /// <summary>The first CAD model of the scene (the one the document was opened with).</summary>
        public CADModelItemModel RootCADModelItemModel => CADModelItemModels.FirstOrDefault();

        /// <summary>The Exchange configuration the document was read with.</summary>
        public string ExchangeConfigurationSelection { get; set; }

        /// <summary>The Exchange configurations the document's file offers.</summary>
        public List<string> ExchangeConfigurationNamesList { get; set; }

        /// <summary>Placements are taken in world coordinates, under the model segment.</summary>
        private (bool, HPS.SegmentKey) GetWorld() => (true, ModelSegmentKey);

        /// <summary>
        /// Gathers the 3D references of the subassembly target: when its file is loaded in the document already,
        /// a copy of the loaded subassembly is put under the target, to be shared by ShareReferencesStyles.
        /// </summary>
        private void Get3DReferences(AssemblyBranchItemModel assemblyBranchItemModel, bool updateViews, ProgressNotifierModel progressNotifierModel)
        {
            var fileName = assemblyBranchItemModel.GetFileName();
            if (fileName != null && TryGetLoadedSubassembly(fileName, out var loadedSubassembly))
            {
                var subassemblyCopy = loadedSubassembly.Copy(assemblyBranchItemModel);
                LoadedSubassembliesByFilePath[fileName].Add(subassemblyCopy);
                assemblyBranchItemModel.Children.Add(subassemblyCopy);
                OnSubassemblyLoaded(subassemblyCopy, fileName, true);
                _sharedSubassemblyItemModels.Add(subassemblyCopy);
                progressNotifierModel?.StepCompleted();
            }
            if (updateViews)
            {
                UpdateCanvas();
            }
        }

        /// <summary>
        /// The subassemblies gathered by Get3DReferences, each set up with its startup styles; the gathered list
        /// is emptied. The files held open for the load stay open.
        /// </summary>
        private List<SubassemblyItemModel> ShareReferencesStyles(Dictionary<string, FileStream> lockedFiles)
        {
            var sharedSubassemblyItemModels = _sharedSubassemblyItemModels.ToList();
            _sharedSubassemblyItemModels.Clear();
            sharedSubassemblyItemModels.ForEach(subassemblyItemModel => subassemblyItemModel.SetupStartupStyleStates(false));
            return sharedSubassemblyItemModels;
        }

        /// <summary>
        /// Imports the subassembly file of the target under it (looked for next to the model, or asked for when
        /// missing if <paramref name="askForMissingFile"/>); gives the document imported into (null when nothing
        /// was imported), the result (null: skipped or shared from a loaded copy) and the subassembly made.
        /// </summary>
        private (Graphics3DModel, bool?) TryModelCorrectAndImport(CADModel cadModel, AssemblyBranchItemModel assemblyBranchItemModel, string filePath,
            string realFilePath, bool isIncrementalLoad, bool askForMissingFile, out SubassemblyItemModel subassemblyItemModel)
        {
            var progressNotifierModel = new ProgressNotifierModel(Events, 0, 1);
            var located = LocateSubassemblyFile(assemblyBranchItemModel, filePath, progressNotifierModel, askForMissingFile ? null : new StrongBox<bool?>(false), out _);
            subassemblyItemModel = assemblyBranchItemModel.Children.OfType<SubassemblyItemModel>().LastOrDefault();
            if (located != true)
            {
                return (null, located);
            }
            if (GetSubassemblyImportConfigurations(assemblyBranchItemModel, filePath, realFilePath, null, out var importModel, out var configurations, out _) != true
                || !importModel.ImportGraphicsModels(Events, filePath, true, progressNotifierModel, null, _visualization3DOptions, out _, out _, configurations, isIncrementalLoad))
            {
                return (null, false);
            }
            subassemblyItemModel = assemblyBranchItemModel.Children.OfType<SubassemblyItemModel>().LastOrDefault();
            return (configurations.Graphics3DModelForImport, subassemblyItemModel != null);
        }

        /// <summary>
        /// Makes sure the parts of the subassembly are there: one without parts is imported again from its file.
        /// Gives the document imported into (null when none was needed) and the result (null: skipped).
        /// </summary>
        private void ImportPartFromTopLevelFilePath(SubassemblyItemModel subassemblyItemModel, ProgressNotifierModel progressNotifierModel,
            out Graphics3DModel graphics3DModel, out bool? result, bool isIncrementalLoad)
        {
            graphics3DModel = null;
            result = subassemblyItemModel?.Parent == null ? false : true;
            if (result == true && subassemblyItemModel.Children.Count == 0)
            {
                var target = subassemblyItemModel.Parent;
                (graphics3DModel, result) = TryModelCorrectAndImport(_cadModel, target, target.GetFileName(), null, isIncrementalLoad, false, out _);
            }
            progressNotifierModel?.StepCompleted();
        }

        /// <summary>Applies the startup styles of the subassemblies loaded under the target; false when none is loaded.</summary>
        private bool TryApplyConfigurationStylesForLoadedSubassemblies(AssemblyBranchItemModel assemblyBranchItemModel, string filePath, bool outHighedFiles = false)
        {
            var loadedSubassemblies = assemblyBranchItemModel.Children.OfType<SubassemblyItemModel>().ToList();
            loadedSubassemblies.ForEach(subassemblyItemModel => subassemblyItemModel.SetupStartupStyleStates(false));
            return loadedSubassemblies.Count > 0;
        }

        /// <summary>
        /// Finishes a subassembly load: the loaded subassemblies get their views, annotations and capture
        /// conditions, the top import is refreshed when parts or segments were missing, and the change is
        /// counted. True when loaded without errors, false with errors, null when nothing was loaded.
        /// </summary>
        private bool? TrySetupAfterLazyLoading(AssemblyBranchItemModel assemblyBranchItemModel, CADModelItemModel rootCADModelItemModel,
            Graphics3DModel subassemblyGraphics3DModel, ExchangeImportModel rootExchangeImportModel, bool doAnyPartsNotExist,
            bool areModelSegmentKeysMissing, ImportAction importAction, bool hasErrors, IEventAggregator events)
        {
            var loadedSubassemblies = assemblyBranchItemModel.Children.OfType<SubassemblyItemModel>().ToList();
            if (loadedSubassemblies.Count == 0)
            {
                return hasErrors ? false : null;
            }
            loadedSubassemblies.ForEach(subassemblyItemModel => FinishSubassemblyLoad(subassemblyItemModel, true, AutoZoomFitEnabled));
            if (doAnyPartsNotExist || areModelSegmentKeysMissing)
            {
                rootExchangeImportModel?.Update(false);
            }
            events?.PublishOnUIThread(new IncreaseChangeCounterMessage());
            return !hasErrors;
        }

        /// <summary>True when every subassembly of the document holds its parts.</summary>
        private bool AreAllCADModelsCADModelsShared() => SubassemblyItemModels?.All(subassemblyItemModel => subassemblyItemModel.Children.Count > 0) ?? true;

        /// <summary>
        /// One Exchange component holding the parts of the CAD model (only the visible ones when asked), for
        /// export; false when no part qualifies or the component could not be made.
        /// </summary>
        private bool GetPartKeysFromCADModelItemModel(CADModelItemModel cadModelItemModel, bool onlyVisible, out IntPtr partsComponent)
        {
            partsComponent = IntPtr.Zero;
            var partEntities = cadModelItemModel.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType.Part)
                .Where(part => !onlyVisible || part.IsVisible == true).Select(part => part.GetExchangeEntity()).Where(entity => entity != IntPtr.Zero).ToArray();
            string errorMessage = null;
            if (partEntities.Length == 0 || !Interoperability.CreateComponent(cadModelItemModel.Name, ref partsComponent, ref errorMessage))
            {
                return false;
            }
            return Interoperability.InsertSubcomponentsIntoComponent(partsComponent, partEntities, ref errorMessage);
        }

        /// <summary>The faces of the shells in the segment's tree, each as its corner points.</summary>
        private void GenerateFacePoints(HPS.SegmentKey segmentKey, out List<HPS.Point[]> facePoints)
        {
            facePoints = new List<HPS.Point[]>();
            segmentKey.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentTree, out var searchResults);
            for (var iterator = searchResults.GetIterator(); iterator.IsValid(); iterator.Next())
            {
                var shellKey = new HPS.ShellKey(iterator.GetItem());
                if (!shellKey.ShowPoints(out var points) || !shellKey.ShowFacelist(out var facelist))
                {
                    continue;
                }
                // Each face is its point count followed by that many point indices.
                for (var i = 0; i < facelist.Length; i += Math.Abs(facelist[i]) + 1)
                {
                    facePoints.Add(facelist.Skip(i + 1).Take(Math.Abs(facelist[i])).Select(index => points[index]).ToArray());
                }
            }
        }

        /// <summary>Ends an import into the document: the section cut takes the new scene and the markups are drawn again in every view.</summary>
        private void DrawMarkupsAndFinishImport()
        {
            SectionCutModel.OnSceneUpdated();
            foreach (var markupModel in MarkupsModel.NotesModel.MarkupModels)
            {
                DrawMarkup(markupModel);
            }
            foreach (var markupModel in MarkupsModel.DimensionsModel.MarkupModels)
            {
                DrawMarkup(markupModel);
            }
        }
    }
}
