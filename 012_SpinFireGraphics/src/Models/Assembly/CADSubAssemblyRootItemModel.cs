/*
 * Holds the shared state of a CAD assembly root or subassembly: its PMI and view lists, part
 * instances grouped by persistent key, surface shells, capture-condition substitutions and the
 * startup item states that are applied later. Views and PMI flow in through the Add methods and
 * leave through RemoveView and RemovePMI, which also strip their states from every 3D view.
 * Capture conditions are read from HPS view key paths, passed through a substitution map, and then
 * used to pick a free condition for the default view. Both constructors call Initialize, so copies
 * start with empty lists and dictionaries; Dispose clears and drops them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Filters;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class CADSubAssemblyRootItemModel : AssemblyBranchItemModel
    {
        /// <summary>
        /// Maps each original id to the GUID string issued for it by GetUniqueId, so repeated
        /// requests return the same value.
        /// </summary>
        private Dictionary<string, string> _idSubstitutionsByOriginalId;
        /// <summary>
        /// Cached result of GetDefaultCaptureConditions; a copied instance shares the array of its
        /// source.
        /// </summary>
        private string[] _defaultViewConditions;
        /// <summary>
        /// Makes Dispose run once; later calls return at once.
        /// </summary>
        private bool _isDisposed;

        public abstract HPS.Exchange.CADModel CADModel { get; protected set; }

        public abstract bool IsSubassembly { get; }

        /// <summary>
        /// Gives this instance fresh collections; the copy constructor calls it too, so a copy does
        /// not inherit the source's PMI, views, part instances, shells or id substitutions.
        /// </summary>
        private void Initialize()
        {
            AssemblyPMIItemModels = new List<PMIItemModel>();
            AssemblyViewItemModels = new List<ViewItemModel>();
            NewAssemblyViewItemModels = new List<ViewItemModel>();
            PartInstancesByKey = new Dictionary<AssemblyPersistentKey, HashSet<AssemblyBranchItemModel>>();
            SurfaceShellModelsByShellKey = new Dictionary<AssemblyPersistentKey, SurfaceShellModel>();
            _idSubstitutionsByOriginalId = new Dictionary<string, string>();
        }

        /// <summary>
        /// The base cleanup runs first; then the group's default CAD view and view model are
        /// removed before the reference is dropped.
        /// </summary>
        protected override void RemoveViews()
        {
            base.RemoveViews();

            if (CADViewModelGroupModel != null)
            {
                CADViewModelGroupModel.RemoveDefaultCADView();
                CADViewModelGroupModel.RemoveViewModel();
            }

            CADViewModelGroupModel = null;
        }

        /// <summary>
        /// Managed collections are cleared and references dropped only when disposing is true; the
        /// flag is set before base.Dispose runs, whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                if (CaptureConditionSubstitutionsByConditionValue != null)
                {
                    CaptureConditionSubstitutionsByConditionValue.Clear();
                    CaptureConditionSubstitutionsByConditionValue = null;
                }

                TransformMatrix = null;
                StartupGeometryData = null;
                CADViewModelGroupModel = null;
                CADFiltersModel = null;

                if (AssemblyPMIItemModels != null)
                {
                    AssemblyPMIItemModels.Clear();
                    AssemblyPMIItemModels = null;
                }

                if (AssemblyViewItemModels != null)
                {
                    AssemblyViewItemModels.Clear();
                    AssemblyViewItemModels = null;
                }

                if (NewAssemblyViewItemModels != null)
                {
                    NewAssemblyViewItemModels.Clear();
                    NewAssemblyViewItemModels = null;
                }

                if (SurfaceShellModelsByShellKey != null)
                {
                    SurfaceShellModelsByShellKey.Clear();
                    SurfaceShellModelsByShellKey = null;
                }
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds an assembly item state.
        /// </summary>
        /// <param name="assemblyItemModel">The assembly item model whose state we wish to track.</param>
        /// <param name="assemblyItemState">The assembly item state of the assembly item model.</param>
        public void AddStartupAssemblyItemState(AssemblyItemModel assemblyItemModel, Views.AssemblyItemStates.AssemblyItemState assemblyItemState)
        {
            // StartupGeometryData must be set, as both constructors do; after Dispose it is null
            // and this call throws.
            Views.AssemblyItemStates.AssemblyItemState existingAssemblyItemState;

            if (StartupGeometryData.AssemblyItemStatesByAssemblyItemModel.TryGetValue(assemblyItemModel, out existingAssemblyItemState))
            {
                existingAssemblyItemState.Merge(assemblyItemState);
            }
            else
            {
                StartupGeometryData.AssemblyItemStatesByAssemblyItemModel[assemblyItemModel] = assemblyItemState;
            }
        }

        /// <summary>
        /// CommitChanges runs on each non-null view even when it held no state for the item.
        /// </summary>
        private void RemoveAssemblyItemStateFromGraphics3DViews(AssemblyItemModel assemblyItemModel)
        {
            foreach (var graphics3DView in Graphics3DModel.Graphics3DViews)
            {
                if (graphics3DView != null)
                {
                    if (graphics3DView.AssemblyItemStatesByAssemblyItemModel.ContainsKey(assemblyItemModel))
                    {
                        graphics3DView.AssemblyItemStatesByAssemblyItemModel.Remove(assemblyItemModel);
                    }
                    graphics3DView.AssemblyItemStatesByAssemblyItemModel.CommitChanges();
                }
            }
        }

        public void AddPMIItemModel(PMIItemModel pmiItemModel)
        {
            AssemblyPMIItemModels.Add(pmiItemModel);
        }

        /// <summary>
        /// Removes the annotation side only when it is the Annotations PMIItemModel type; the PMI
        /// then leaves the list and all 3D views.
        /// </summary>
        public void RemovePMI(PMIItemModel pmiItemModel)
        {
            (pmiItemModel.AnnotationPMIItemModel as SpinFire.Graphics.Models.Annotations.PMIItemModel)?.Remove();
            AssemblyPMIItemModels.Remove(pmiItemModel);
            RemoveAssemblyItemStateFromGraphics3DViews(pmiItemModel);
        }

        /// <summary>
        /// A new view goes into both the full list and the list of newly added views.
        /// </summary>
        public void AddViewItemModel(ViewItemModel viewItemModel)
        {
            AssemblyViewItemModels.Add(viewItemModel);
            NewAssemblyViewItemModels.Add(viewItemModel);
        }

        /// <overloads>
        /// Removes the view.
        /// </overloads>
        /// <param name="viewItemModel">The view item model.</param>
        public virtual void RemoveView(ViewItemModel viewItemModel)
        {
            // The view leaves the full list, its CAD view item leaves the group if a group exists,
            // and its states leave all 3D views.
            AssemblyViewItemModels.Remove(viewItemModel);
            CADViewModelGroupModel?.RemoveViewItemModel(viewItemModel.CADViewItemModel);
            RemoveAssemblyItemStateFromGraphics3DViews(viewItemModel);
        }

        /// <summary>
        /// Items that are not parts are ignored; the HashSet means adding the same branch item
        /// twice keeps one entry.
        /// </summary>
        public void TryAddToPartInstancesByKey(AssemblyItemModel assemblyItemModel)
        {
            if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Part)
            {
                HashSet<AssemblyBranchItemModel> assemblyBranchItemModels;

                if (PartInstancesByKey.TryGetValue(assemblyItemModel.PersistentKey, out assemblyBranchItemModels))
                {
                    assemblyBranchItemModels.Add(assemblyItemModel.AssemblyBranchItemModel);
                }
                else
                {
                    PartInstancesByKey.Add(assemblyItemModel.PersistentKey,
                        new HashSet<AssemblyBranchItemModel>() { assemblyItemModel.AssemblyBranchItemModel });
                }
            }
        }

        /// <summary>
        /// Assemblies, on creation, only contain the first instance of a part.  This call handles removing
        /// the second instance from the <see cref="PartInstancesByKey"/> dictionary, which will then execute
        /// the remaining instances when they're created at startup.  This way we only execute parts which
        /// actually require executing and we don't force suppressed parts to execute.
        /// </summary>
        public void RemoveSinglePartInstancesFromDictionary()
        {
            // Iterating a snapshot lets entries be removed from the live dictionary inside the
            // loop; keys whose set holds several branch items stay.
            foreach (var keyValuePair in PartInstancesByKey.ToList())
            {
                if (keyValuePair.Value.Count == 1)
                {
                    PartInstancesByKey.Remove(keyValuePair.Key);
                }
            }
        }

        /// <summary>
        /// Gets a unique id for the specified original value.
        /// </summary>
        /// <param name="originalId">The original id.</param>
        /// <returns>A unique id.</returns>
        /// <remarks>
        /// In some cases (e.g., Creo tube bodies), a faceted body has the same ID as the body level view.  This causes issues with other logic
        /// later on.  This busts that apart.
        /// </remarks>
        public string GetUniqueId(string originalId)
        {
            string uniqueId;

            // The first request for an id stores a new GUID; a later request for the same id
            // returns that GUID. A null id makes the dictionary throw.
            if (!_idSubstitutionsByOriginalId.TryGetValue(originalId, out uniqueId))
            {
                uniqueId = Guid.NewGuid().ToString();
                _idSubstitutionsByOriginalId.Add(originalId, uniqueId);
            }

            return uniqueId;
        }

        /// <summary>
        /// Walks down from this item: index 0 becomes this item's Id, and each later index becomes
        /// the Id of the child whose OriginalID matches. When no child matches, or an OriginalID is
        /// null, the loop stops and the remaining entries keep their input values. For example
        /// ["r","a","b"] with a child "a" but no grandchild "b" gives [this.Id, aChild.Id, "b"].
        /// </summary>
        public string[] GetUpdatedAssemblyPath(string[] assemblyPath)
        {
            // Works on a copy so the caller's array is left unchanged.
            string[] updatedAssemblyPath = assemblyPath.ToArray();

            AssemblyItemModel currentAssemblyItem = this;

            for (int i = 0; i < updatedAssemblyPath.Length; i++)
            {
                if (i != 0 && currentAssemblyItem.AssemblyBranchItemModel != null)
                {
                    currentAssemblyItem = currentAssemblyItem.AssemblyBranchItemModel.Children.FirstOrDefault(a => a.OriginalID == updatedAssemblyPath[i]);
                }

                if (currentAssemblyItem?.OriginalID == null) break;

                updatedAssemblyPath[i] = currentAssemblyItem.Id;
            }

            return updatedAssemblyPath;
        }

        public string[] GetDefaultCaptureConditions()
        {
            // Computed once: the default capture is activated on the CAD model, wrapped in a
            // temporary view, read, and the view is disposed.
            if (_defaultViewConditions == null)
            {
                HpsViewModel defaultView = HpsViewFactory.Create(CADModel.ActivateDefaultCapture());
                _defaultViewConditions = GetViewConditions(defaultView);
                defaultView.Dispose();
            }

            return _defaultViewConditions;
        }

        /// <summary>
        /// The key path runs from the view segment through the include link to the attached model
        /// segment, so ShowNetConditions returns the conditions in effect along that whole chain;
        /// each one is mapped through the CAD model item's substitution table.
        /// </summary>
        public string[] GetViewConditions(HpsViewModel view)
        {
            KeyPath keyPath = new KeyPath();
            keyPath.PushBack(view.GetSegmentKey()).PushBack(view.GetAttachedModelIncludeLink()).PushBack(view.GetAttachedModel().GetSegmentKey());

            string[] conditions;
            keyPath.ShowNetConditions(out conditions);

            return conditions.Select(CADModelItemModel.GetUniqueCaptureConditionValue).ToArray();
        }

        /// <summary>
        /// A value seen for the first time is stored mapping to itself and returned unchanged;
        /// later calls return whatever the map holds for it.
        /// </summary>
        public string GetUniqueCaptureConditionValue(string conditionValue)
        {
            if (CaptureConditionSubstitutionsByConditionValue.ContainsKey(conditionValue))
            {
                return CaptureConditionSubstitutionsByConditionValue[conditionValue];
            }

            CaptureConditionSubstitutionsByConditionValue.Add(conditionValue, conditionValue);
            return conditionValue;
        }

        /// <summary>
        /// The camera comes from the first view marked as default, or is null. The capture
        /// condition is any substitution value that no view uses as its capture name; for values
        /// {X, Y} and capture names {X} it is Y. When every value is used, the condition is null,
        /// and with several free values the one taken is not fixed by HashSet order.
        /// </summary>
        public DefaultCADViewItemModel CreateDefaultCADViewItemModel()
        {
            CameraKit camera = AssemblyViewItemModels.Find(a => a.IsDefaultView)?.GetCamera();
            var captureConditionValues = new HashSet<string>(CaptureConditionSubstitutionsByConditionValue.Values);
            var allViewCaptureNames = new HashSet<string>(AssemblyViewItemModels.Select(a => a.CaptureName));
            var unusedConditions = new HashSet<string>(captureConditionValues);

            unusedConditions.ExceptWith(allViewCaptureNames);

            return new DefaultCADViewItemModel(unusedConditions.FirstOrDefault(), this, camera);
        }

        public void InitializeCADFiltersModel()
        {
            CADFiltersModel = new CADFiltersModel(this);
        }

        public void InitializeCADFilters()
        {
            CADFiltersModel.InitializeCADFilters();
        }

        /// <summary>
        /// Null while the counter is zero, false once any draft angle analysis is counted.
        /// </summary>
        public bool? CompressTessellation => DraftAngleAnalysisCounter == 0 ? null : false;

        /// <summary>
        /// Styles are gathered for the whole assembly, each style control is flushed with its style
        /// name, and visibility states are reset before and after; each view is then set up in turn
        /// with its own reset. Passing false skips the views and leaves
        /// IsViewModelsStartupStylesInitialized false.
        /// </summary>
        public void SetupStartupStyleStates(bool setupViewItemModels = true)
        {
            ResetVisibilityTreeStates(-1, false);
            List<AssemblyItemDefaultStyleSettingsModel.StyleData> styleDatas = new List<AssemblyItemDefaultStyleSettingsModel.StyleData>();
            SetupStartupStyleStates(null, styleDatas);
            styleDatas.Apply(a => a.StyleControl.Flush(a.StyleName));
            ResetVisibilityTreeStates(-1, false);

            if (setupViewItemModels)
            {
                foreach (var viewItemModel in AssemblyViewItemModels)
                {
                    SetupStartupStyleStates(viewItemModel, null);
                    ResetVisibilityTreeStates(-1, false);
                }
            }

            IsViewModelsStartupStylesInitialized = setupViewItemModels;
        }

        #region Protected Constructors

        /// <summary>
        /// Copy constructor: the substitution map is copied into a new dictionary, so later
        /// additions don't reach the source, while the default condition array and transform matrix
        /// are the same references as the source's. Startup states are not copied; a new
        /// GeometryData is built from the source's state count.
        /// </summary>
        protected CADSubAssemblyRootItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, AssemblyBranchItemModel parent)
            : base(cadModelItemModel, assemblyItemModel, parent)
        {
            CaptureConditionSubstitutionsByConditionValue = assemblyItemModel.CaptureConditionSubstitutionsByConditionValue.ToDictionary(a => a.Key, a => a.Value);
            _defaultViewConditions = assemblyItemModel._defaultViewConditions;
            TransformMatrix = assemblyItemModel.TransformMatrix;
            StartupGeometryData = new GeometryData(assemblyItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel.Count);
            Initialize();
        }

        /// <summary>
        /// Starts with empty startup data and an empty substitution map before Initialize creates
        /// the other collections.
        /// </summary>
        protected CADSubAssemblyRootItemModel(
            AssemblyItemType type,
            Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel,
            string name,
            Component component,
            AssemblyBranchItemModel parent)
            : base(type, graphics3DModel, cadModelItemModel, name, component, parent)
        {
            StartupGeometryData = new GeometryData();
            CaptureConditionSubstitutionsByConditionValue = new Dictionary<string, string>();
            Initialize();
        }
        #endregion

        #region Public Properties

        public MatrixKit TransformMatrix { get; set; }

        public GeometryData StartupGeometryData { get; private set; }

        public List<PMIItemModel> AssemblyPMIItemModels { get; private set; }

        public List<ViewItemModel> AssemblyViewItemModels { get; private set; }

        public List<ViewItemModel> NewAssemblyViewItemModels { get; private set; }

        public CADViewModelGroupModel CADViewModelGroupModel { get; set; }

        public Dictionary<string, string> CaptureConditionSubstitutionsByConditionValue { get; private set; }

        public Dictionary<AssemblyPersistentKey, HashSet<AssemblyBranchItemModel>> PartInstancesByKey { get; private set; }

        public Dictionary<AssemblyPersistentKey, SurfaceShellModel> SurfaceShellModelsByShellKey { get; private set; }

        public CADFiltersModel CADFiltersModel { get; private set; }

        public int DraftAngleAnalysisCounter { get; set; }

        public bool IsViewModelsStartupStylesInitialized { get; private set; }

        #endregion
    }
}
