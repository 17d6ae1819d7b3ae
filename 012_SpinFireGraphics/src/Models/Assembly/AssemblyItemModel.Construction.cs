/*
 * Builds and maintains the nodes of an assembly tree. The constructors link each item to its
 * graphics model, CAD model, component or segment key, CAD layer and parent, and give it an Id and
 * a persistent key. A nested snapshot struct copies per-view item states from one subtree and
 * replays them, matched by child position, onto another tree. Other members combine shell geometry
 * into one mesh, push filter visibility and section profile colors down the tree, test conditional
 * expressions against filter values, and forward update calls to the item's view model. Per-view
 * state is kept in each Graphics3DView's AssemblyItemStatesByAssemblyItemModel dictionary, which
 * several of these methods read and rewrite.
 */
namespace SpinFire.Graphics.Models.Assembly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using HPS;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
/// <summary>
/// The base assembly item model for all assembly tree entries.
/// </summary>
public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem, IDisposable, IRegisterChanges, ITreeItem<ITreeBranchItem<AssemblyItemModel>>
{
    /// <summary>
    /// Stores a dictionary of meta unit bounding boxes used for calculations.
    /// </summary>
    private static Dictionary<AssemblyItemModel, Point[]> _msBoundingBoxesByAssemblyItemModel = [];

    /// <summary>
    /// Main constructor. The two shorter overloads below call it with either the component or the
    /// key set to null. Id and PersistentKey are set only for non-feature items, and the item is
    /// attached to its parent and registered with the CAD model only after every field is set.
    /// </summary>
    protected AssemblyItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, Key key, AssemblyBranchItemModel parent, string id = null)
    {
        // Holds null when this instance is not a branch, so leaf items never recurse into
        // children.
        _assemblyBranchItemModel = this as AssemblyBranchItemModel;
        InitializeTreeFlags();
        State = RegisterChangesUtilities.State.Added;
        _type = type;
        _graphics3DModel = graphics3DModel;
        SetCADModelItemModel(cadModelItemModel);
        Name = name;
        Component = component;
        _key = key;
        Parent = parent;
        // The exchange entity is resolved from this item, so this lookup must come after the
        // fields above are assigned.
        var exchangeEntity = this.GetExchangeEntity();
        if (component != null)
        {
            if (!ExchangeEntityUtilities.TryGetLayerIndex(exchangeEntity, out var layerIndex, out _))
            {
                // When no layer is found, -1 is passed on as the layer index;
                // ApplyFilterVisibility later reads -1 as "no CAD layer".
                layerIndex = -1;
            }
            UpdateCADLayer(layerIndex);
        }

        // Feature, feature tree and feature branch items get no Id or PersistentKey here, so both
        // keep their default values.
        if (Type != AssemblyItemType.Feature && Type != AssemblyItemType.FeatureTree && Type != AssemblyItemType.FeatureBranch)
        {
            AssemblyPersistentKey persistentKey;
            if (id != null)
            {
                Id = id;
                // An explicit id is scoped under the parent's primary key, so parent must not be
                // null on this path. Example: a parent with primary key "A" and id "7" give the
                // key ("A", "7").
                persistentKey = new AssemblyPersistentKey(parent.PersistentKey.PrimaryKey, id);
            }
            else if (component != null)
            {
                Id = GetComponentId(component, exchangeEntity);
                RegisterExchangeEntity(this, exchangeEntity);
                // A component-derived Id becomes the primary key on its own, with a null secondary
                // key.
                persistentKey = new AssemblyPersistentKey(Id);
            }
            else
            {
                // A default key has both strings null, and it compares equal to new
                // AssemblyPersistentKey(null, null).
                persistentKey = default;
            }
            PersistentKey = persistentKey;
        }

        bw = null;
        IsSelectedForMeasurement = false;
        AlphaValue = null;
        // Attaching runs after Parent, State and the visibility fields are set, so the parent sees
        // a fully initialized child.
        AttachToParent(parent);
        _allKeysInSubtree = new List<SegmentKey>();
        // Registering with the CAD model's part instances comes last, once the key and Id are
        // final.
        cadModelItemModel?.TryAddToPartInstancesByKey(this);
    }

    /// <summary>
    /// Builds a copy of another item under a different CAD model and parent. It reuses that item's
    /// component, key, Id and bw, but PersistentKey is not assigned here.
    /// </summary>
    protected AssemblyItemModel(CADModelItemModel cadModelItemModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemModel parent)
    {
        _assemblyBranchItemModel = this as AssemblyBranchItemModel;
        InitializeTreeFlags();
        State = RegisterChangesUtilities.State.Added;
        _type = assemblyItemModel.Type;
        _graphics3DModel = assemblyItemModel.Graphics3DModel;
        SetCADModelItemModel(cadModelItemModel);
        Name = assemblyItemModel.Name;
        Component = assemblyItemModel.Component;
        _key = assemblyItemModel._key;
        Id = assemblyItemModel.Id;
        bw = assemblyItemModel.bw;
        Parent = parent;
        if (assemblyItemModel.CADLayerModel != null)
        {
            UpdateCADLayer(assemblyItemModel.CADLayerModel.LayerIndex);
        }

        // Carries the source item's startup state over to this item's CAD model. Dictionary.Add
        // throws if this item already has an entry there.
        if (assemblyItemModel.CADModelItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel.ContainsKey(assemblyItemModel))
        {
            CADModelItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel.Add(this, assemblyItemModel.CADModelItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel[assemblyItemModel]);
        }

        IsSelectedForMeasurement = false;
        AlphaValue = null;
        AttachToParent(parent);
        _allKeysInSubtree = new List<SegmentKey>();
        cadModelItemModel?.TryAddToPartInstancesByKey(this);
    }

    protected AssemblyItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent, string id = null)
        : this(type, graphics3DModel, cadModelItemModel, name, component, null, parent, id)
    {
    }

    protected AssemblyItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Key key, AssemblyBranchItemModel parent, string id = null)
        : this(type, graphics3DModel, cadModelItemModel, name, null, key, parent, id)
    {
    }

    /// <summary>
    /// Finalizer path: Dispose(false) runs here, and Dispose() suppresses it once an explicit
    /// dispose has run.
    /// </summary>
    ~AssemblyItemModel()
    {
        Dispose(false);
    }

    /// <summary>
    /// Empties the static bounding-box cache, which all instances share, so it holds no entries for
    /// any item afterwards.
    /// </summary>
    public static void ResetBoundingBoxesCache()
    {
        _msBoundingBoxesByAssemblyItemModel.Clear();
    }

    /// <summary>
    /// Simply returns true when this is not equal to another AssemblyItemModel. 
    /// False when equal.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    private bool IsNotEqual(AssemblyItemModel other)
    {
        return !ReferenceEquals(other, this);
    }

    /// <summary>
    /// Gives true only when a render mode is stored and it differs from the model default; it gives
    /// false when none is stored and never gives null.
    /// </summary>
    private bool? HasNonDefaultRenderMode(AssemblyItemState assemblyItemState)
    {
        return assemblyItemState.RenderMode.HasValue && assemblyItemState.RenderMode.Value != Graphics3DModel.DefaultRenderMode;
    }

    /// <summary>
    /// Snapshot of per-view item states for a whole subtree. Build it from one tree, then call
    /// ApplySegmentStateModelTree on a tree of the same shape to restore those states.
    /// </summary>
    protected struct SegmentStateModelTree
    {
        private readonly SegmentStateModelTree[] _children;

        /// <summary>
        /// Maps view index to a copied state. It stays null until some view yields a state, so
        /// HasSegmentStates tells whether any view had one.
        /// </summary>
        private readonly Dictionary<int, AssemblyItemState> _assemblyItemStatesByViewModelIndex;
        private bool HasSegmentStates => _assemblyItemStatesByViewModelIndex != null;

        public SegmentStateModelTree(AssemblyItemModel assemblyItemModel)
        {
            _assemblyItemStatesByViewModelIndex = null;
            for (var i = 0; i < assemblyItemModel.Graphics3DModel.Graphics3DViews.Length; i++)
            {
                if (!assemblyItemModel.Graphics3DModel.Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.TryGetValue(assemblyItemModel, out var assemblyItemState))
                {
                    // A View item that has an annotation model is recorded as visible even when
                    // the view stores no state for it; all other items without a state are
                    // skipped.
                    if (assemblyItemModel.Type != AssemblyItemType.View || assemblyItemModel.GetAnnotationItemModel() == null)
                    {
                        continue;
                    }
                    assemblyItemState = new AssemblyItemState { IsInvisible = false };
                }

                _assemblyItemStatesByViewModelIndex ??= new Dictionary<int, AssemblyItemState>();
                // Stores a copy so that later edits to the live view state do not change the
                // snapshot.
                _assemblyItemStatesByViewModelIndex[i] = new AssemblyItemState(assemblyItemState);
            }

            if (assemblyItemModel.AssemblyBranchItemModel != null)
            {
                // Children are captured in order so that apply can pair them with the target's
                // children by index.
                _children = new SegmentStateModelTree[assemblyItemModel.AssemblyBranchItemModel.Children.Count];
                for (var i = 0; i < _children.Length; i++)
                {
                    _children[i] = new SegmentStateModelTree(assemblyItemModel.AssemblyBranchItemModel.Children[i]);
                }
                return;
            }

            // Leaf items keep _children null, and apply tests for this before recursing.
            _children = null;
        }

        /// <summary>
        /// Applies the children first, then this node's states. Each entry in each view's
        /// dictionary is replaced, and render mode, style and, for PMI and View items, visibility
        /// are updated.
        /// </summary>
        public void ApplySegmentStateModelTree(AssemblyItemModel target)
        {
            if (target.AssemblyBranchItemModel != null && _children != null)
            {
                // Pairs children by position up to the shorter count. Example: a snapshot with 3
                // children applied to a target with 2 restores only the first two.
                for (var i = 0; i < _children.Length && i < target.AssemblyBranchItemModel.Children.Count; i++)
                {
                    _children[i].ApplySegmentStateModelTree(target.AssemblyBranchItemModel.Children[i]);
                }
            }

            if (!HasSegmentStates)
            {
                return;
            }

            // If no segment state model can be obtained for the target, its render mode, style and
            // visibility stay unchanged, though its children were already processed.
            if (!target.GetOrCreateSegmentStateModel(out var segmentState))
            {
                return;
            }

            for (var i = 0; i < target.Graphics3DModel.Graphics3DViews.Length; i++)
            {
                if (!_assemblyItemStatesByViewModelIndex.TryGetValue(i, out var assemblyItemState))
                {
                    continue;
                }
                var segmentStateStyle = segmentState.GetOrCreateSegmentStateStyle(i);

                // Finds an existing entry with the same Id, Type and Name, which can be the target
                // itself, and removes only that first match, so the Add below does not hit a
                // duplicate key for that item.
                var duplicateItemModel = target.Graphics3DModel.Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.Keys.FirstOrDefault(key => key.Id == target.Id && key.Type == target.Type && key.Name == target.Name);
                if (duplicateItemModel != null)
                {
                    target.Graphics3DModel.Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.Remove(duplicateItemModel);
                }
                
                // Each view gets its own copy, so the per-view dictionaries do not share one state
                // object.
                var state = new AssemblyItemState(assemblyItemState);

                target.Graphics3DModel.Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.Add(target, state);

                if (state.RenderMode != null)
                {
                    // Render mode is applied only when the snapshot stored one; otherwise the view
                    // keeps its current mode.
                    target.Graphics3DModel.SetRenderModeForAssemblyItem(target, state.RenderMode.Value, i, true);
                }

                segmentStateStyle.ApplyAssemblyItemState(state, SegmentStateStyle.Layer.Default);
                if (target.Type == AssemblyItemType.PMI || target.Type == AssemblyItemType.View)
                {
                    // PMI and View items also need their visibility set explicitly for view i.
                    target.SetPMIAndViewVisibility(!state.IsInvisible, i);
                }
            }
        }
    }

    /// <summary>
    /// Returns name unchanged unless it is blank or equals UnnamedKey. In that case the default
    /// name is used, with "-counter" appended when counter is not -1. Example: ("", "x", "Part", 3)
    /// gives "Part-3"; counter -1 gives "Part".
    /// </summary>
    public static string CreateAssemblyItemName(string name, string componentType, string defaultName = null, int counter = -1)
    {
        if (string.IsNullOrWhiteSpace(name) || name == UnnamedKey)
        {
            name = counter != -1 ? $"{defaultName}-{counter}" : defaultName;
        }

        return name;
    }

    public void AssociateWithMarkupModel(MarkupModel markupModel)
    {
        _markups ??= [markupModel];
        _markups.Add(markupModel);
    }

    public void DissociateFromMarkupModel(MarkupModel markupModel)
    {
        // Does nothing when no markup was ever associated.
        _markups?.Remove(markupModel);
    }

    /// <summary>
    /// Collects distinct surface items in this subtree. When skipHiddenItems is true only items
    /// whose IsVisible is true are kept, so a null visibility counts as hidden. If no surfaces
    /// remain, open shells and solids are used instead.
    /// </summary>
    public void CreateAggregateShell(out Point[] aggregatePointList, out int[] aggregateFaceList, bool skipHiddenItems = false)
    {
        var assemblyItems = GetAllAssemblyItemsByBaseType<AssemblyItemModel>(AssemblyItemType.Surface).Distinct();
        var list = skipHiddenItems ? assemblyItems.Where(assemblyItem => assemblyItem.IsVisible == true).ToList() : assemblyItems.ToList();
        if (list.Count == 0)
        {
            //no surfaces, but there is maybe an open shell instead
            list = [.. GetAllAssemblyItemsByTwoBaseTypes<AssemblyItemModel>(AssemblyItemType.OpenShell, AssemblyItemType.Solid).Distinct()];
        }

        CreateAggregateShell(list, out aggregatePointList, out aggregateFaceList);
    }

    /// <summary>
    /// Gathers one face list and one point list per shell, with points moved by each item's net
    /// modelling matrix, then merges them into a single point array and face array.
    /// </summary>
    public static void CreateAggregateShell(IEnumerable<AssemblyItemModel> assemblyItems,
        out Point[] aggregatePointList, out int[] aggregateFaceList)
    {
        var pointsList = new List<Point[]>();
        var faceList = new List<int[]>();

        foreach (var assemblyItem in assemblyItems)
        {
            var shellIterator = assemblyItem.ShellIterator;
            if (shellIterator.IsValid())
            {
                do
                {
                    // Each iterator item is wrapped as a shell key so its face list and points can
                    // be read.
                    var shellKey = new ShellKey(shellIterator.GetItem());

                    shellKey.ShowFacelist(out var faceListLocal);
                    shellKey.ShowPoints(out var pointListLocal);
                    // Points are transformed into the item's net placement so that shells from
                    // different items share one coordinate space before merging.
                    pointListLocal = assemblyItem.NetModellingMatrix.Transform(pointListLocal);

                    pointsList.Add(pointListLocal);
                    faceList.Add(faceListLocal);

                    // Iteration continues until the iterator becomes invalid, which may be after
                    // the first shell.
                    shellIterator.Next();
                } while (shellIterator.IsValid());
            }
            else if (assemblyItem.Key != null)
            {
                //Handle when the shell does not have an owning assembly item model,
                //but the assembly item model's key is a shell key.
                if (assemblyItem.KeyType == HPS.Type.ShellKey)
                {
                    // Fallback for items without iterated shells whose own key is a shell key; an
                    // item with a key of any other type adds nothing.
                    var shellKey = new ShellKey(assemblyItem.Key);
                    shellKey.ShowFacelist(out var faceListLocal);
                    shellKey.ShowPoints(out var pointListLocal);
                    pointListLocal = assemblyItem.NetModellingMatrix.Transform(pointListLocal);

                    pointsList.Add(pointListLocal);
                    faceList.Add(faceListLocal);
                }
            }

            // The iterator is disposed for every item, including when it was never valid.
            shellIterator.Dispose();
        }

        // The per-shell face and point arrays are passed in matching order, so index k of one
        // belongs with index k of the other.
        ShellUtilities.AggregateFaceAndPointLists(faceList.ToArray(), pointsList.ToArray(), out aggregatePointList, out aggregateFaceList);
    }

    /// <summary>
    /// Applies the assembly item model's filter visibility based on if this assembly item model is included in the active filters
    /// </summary>
    public void ApplyFilterVisibility(int viewIndex, bool applyStyle)
    {
        // When filter inclusion is known, and the item is neither a PMI nor a View with a captured
        // condition, visibility follows IsIncludedInFilters. Recursion stops at an item that has a
        // CAD layer (index not -1). Items without a layer, with unknown inclusion, or with
        // captured conditions pass the call on to their children.
        if (this.IsIncludedInFilters != null)
        {
            if (Type != AssemblyItemType.PMI || ((PMIItemModel)this).CaptureConditionalExpressions == null)
            {
                if (Type != AssemblyItemType.View || ((ViewItemModel)this).CaptureConditionalExpression == null)
                {
                    this.SetIsVisible((bool)this.IsIncludedInFilters, viewIndex, true, false, applyStyle);
                    if (CADLayerModel.LayerIndex != -1)
                    {
                        return;
                    }
                }
            }
        }

        if (this.AssemblyBranchItemModel != null)
        {
            foreach (var child in this.AssemblyBranchItemModel.Children)
            {
                child.ApplyFilterVisibility(viewIndex, applyStyle);
            }
        }
    }

    /// <summary>
    /// If this <see cref="AssemblyItemModel"/> does not have its own assembly view model
    /// it will ask its parent to get create children in order to create this view model.
    /// </summary>
    /// <returns></returns>
    public IAssemblyItemViewModel GetAssemblyItemViewModel()
    {
        // The first call sets the flag. Later calls return the current AssemblyItemViewModel,
        // which may still be null, without retrying.
        if (_isAssemblyItemViewModelSet)
        {
            return this.AssemblyItemViewModel;
        }

        _isAssemblyItemViewModelSet = true;
        // Only items other than View and PMI try to get a view model by making the parent's branch
        // view model build its children, which is expected to create this item's view model.
        if (this.AssemblyItemViewModel == null && Type != AssemblyItemType.View && Type != AssemblyItemType.PMI)
        {
            if (this.Parent != null)
            {
                this.Parent.GetAssemblyItemViewModel()?.AssemblyBranchItemViewModel?.ForceGetChildren();
            }
            else
            {
                // A root item with no view model returns null.
                return null;
            }
        }

        return this.AssemblyItemViewModel;
    }

    public void AddToHeldNotificationItems()
    {
        this.AssemblyItemViewModel?.AddToHeldNotificationItems();
    }

    public void BeginUpdate()
    {
        this.AssemblyItemViewModel?.BeginUpdate();
    }

    public void EndUpdate()
    {
        this.AssemblyItemViewModel?.EndUpdate();
    }

    /// <summary>
    /// Multiplies the per-view TransformMatrix of each ancestor, starting at the parent and ending
    /// with the Scene item. This item's own transform is not included, and ancestors with no state
    /// or a null matrix are skipped. Example: parent with T1, grandparent with no state, Scene with
    /// T3 gives identity × T1 × T3. A Scene item gets identity.
    /// </summary>
    public MatrixKit GetUserTransformation(Graphics3DView view) 
    {
        var userTransformation = new MatrixKit();
        var parentItemModel = this;
        while (parentItemModel.Type != AssemblyItemType.Scene)
        {
            parentItemModel = parentItemModel.Parent;
            if (!view.AssemblyItemStatesByAssemblyItemModel.ContainsKey(parentItemModel))
            {
                continue;
            }

            var itemTransformation = view.AssemblyItemStatesByAssemblyItemModel[parentItemModel].TransformMatrix;
            if (itemTransformation != null)
            {
                userTransformation = userTransformation.Multiply(itemTransformation);
            }
        }

        return userTransformation;
    }

    /// <summary>
    /// Checks if this condition evaluates to true against the given list of values.
    /// </summary>
    /// <remarks>
    /// This is used as a convenience method when checking if a condition expression evaluates to true when compared against the given values.<br/>
    /// This method is mainly used to compare captured filters against the filters of an assembly item.
    /// </remarks>
    public static bool MatchCondition(ConditionalExpression conditionalExpression, string[] values)
    {
        // Plain conditions count as matches unless their text contains "capture" or "filter" (a
        // case-sensitive check). In that case they match only if some value appears in the text,
        // ignoring case. Example: condition "filter_red" with values ["RED"] gives true.
        var type = conditionalExpression.Type();
        if (type == HPS.Type.ConditionalExpression)
        {
            if (conditionalExpression.ShowCondition(out var condition))
            {
                if (
                    condition.Contains("capture")
                    || condition.Contains("filter")
                    )
                {
                    // An empty values array makes this false for any capture or filter condition.
                    return values.Any(value => condition.IndexOf(value, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }

                return true;
            }

            return true;
        }
        else
        {
            // Compound expressions are evaluated recursively over their operands. Types not
            // handled below, or a failing ShowOperands, give false.
            if (conditionalExpression.ShowOperands(out var operands))
            {
                switch (type)
                {
                    case HPS.Type.ConditionalNot:
                        return !MatchCondition(operands[0], values);
                    case HPS.Type.ConditionalAnd:
                    {
                        var matchCondition = MatchCondition(operands[0], values);
                        for (var i = 1; i < operands.Length; i++)
                        {
                            // Short-circuiting skips the remaining operands once the result is
                            // false; the Or case likewise stops once it is true.
                            matchCondition = matchCondition && MatchCondition(operands[i], values);
                        }

                        return matchCondition;
                    }
                    case HPS.Type.ConditionalOr:
                    {
                        var matchCondition = MatchCondition(operands[0], values);
                        for (var i = 1; i < operands.Length; i++)
                        {
                            matchCondition = matchCondition || MatchCondition(operands[i], values);
                        }

                        return matchCondition;
                    }
                    case HPS.Type.ConditionalEqual:
                        return MatchCondition(operands[0], values) != MatchCondition(operands[1], values);
                }
            }
        }

        return false;
    }

    public virtual bool ContainsOnlySurfacesAndSolids()
    {
        // Every type except polylines, pointsets, plane items and polywires counts as surfaces and
        // solids, so this is the fallback for types not listed.
        return Type != AssemblyItemType.Polyline && Type != AssemblyItemType.Pointset &&
               Type != AssemblyItemType.PlaneItem && Type != AssemblyItemType.Polywire;
    }

    public virtual bool ContainsOnlyCurvesAndPolywires()
    {
        return Type is AssemblyItemType.Polyline or AssemblyItemType.Polywire;
    }

    public virtual bool ContainsOnlyPoints()
    {
        return Type == AssemblyItemType.Pointset;
    }

    public virtual void SetIsVisibleByCondition(bool value, Func<AssemblyItemModel, bool> condition, int viewIndex,
        bool applyState = true, bool updateStyle = true, bool applyStyle = true, GeometryData startupGeometryData = null)
    {
        // Exits early when the item already has the requested visibility; the condition is
        // evaluated only when a change would happen.
        if (_isVisible.Value == value)
        {
            return;
        }

        if (condition(this))
        {
            this.SetIsVisible(value, viewIndex, applyState, updateStyle, applyStyle, startupGeometryData);
        }
    }

    public void Dispose()
    {
        // Releases resources, then suppresses the finalizer so Dispose(false) does not run later.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public virtual void CollectSubassemblies(HashSet<SubassemblyItemModel> subassemblies)
    {
    }

    internal Key GetChildKeyFromChildIndex(int viewIndex)
    {
        // Uses the segment state model's child key only if that model already exists; the
        // existence check stops GetOrCreateSegmentStateModel from creating one just for this
        // lookup.
        if (SegmentStateModelExists() && GetOrCreateSegmentStateModel(out var dynamicSegment))
        {
            return dynamicSegment.GetChildKeyFromChildIndex(viewIndex);
        }
        return Key;
    }

    /// <summary>
    /// Value-type identity for an item: a primary key plus an optional secondary key scoped under
    /// it.
    /// </summary>
    public readonly struct AssemblyPersistentKey(string primaryKey, string secondaryKey = null) : IEquatable<AssemblyPersistentKey>
    {
        public static bool operator ==(in AssemblyPersistentKey first, in AssemblyPersistentKey second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(in AssemblyPersistentKey first, in AssemblyPersistentKey second)
        {
            return !first.Equals(second);
        }

        public readonly string PrimaryKey = primaryKey;
        public readonly string SecondaryKey = secondaryKey;

        public override int GetHashCode()
        {
            // The hash folds in both strings after a fixed seed, so keys that are equal under
            // Equals get equal hashes.
            return HashCode.Combine(HashCode.Combine(31, PrimaryKey), SecondaryKey);
        }

        public bool Equals(AssemblyPersistentKey assemblyPersistentKey)
        {
            // Ordinal, case-sensitive comparison of both parts; two null parts compare equal.
            return string.Equals(SecondaryKey, assemblyPersistentKey.SecondaryKey, StringComparison.Ordinal)
                   && string.Equals(PrimaryKey, assemblyPersistentKey.PrimaryKey, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            if (obj is AssemblyPersistentKey assemblyPersistentKey)
            {
                return this.Equals(assemblyPersistentKey);
            }

            return false;
        }
    }

    public AssemblyItemModel[] GetVisualChildren()
    {
        // Returns the models behind the children currently built in the view-model tree, or an
        // empty array when this item has no branch view model.
        return AssemblyItemViewModel?.AssemblyBranchItemViewModel == null ? [] 
            : AssemblyItemViewModel.AssemblyBranchItemViewModel.GetChildren().Select(viewModel => viewModel.AssemblyItemModel).ToArray();
    }

    public void SetFrontAndBackColors(Color newColor)
    {
        // Both color changes are grouped in one ChangeColor aggregate transaction, so they are
        // recorded as a single change.
        Graphics3DModel.TransactionManager.BeginAggregateTransaction(TransactionType.ChangeColor);

        this.FrontColor = newColor;
        this.BackColor = newColor;

        Graphics3DModel.TransactionManager.EndAggregateTransaction();
    }

    public void UpdateSectionProfileColor()
    {
        // Exits when section cutting is off and no view holds a state for this item, or (next
        // check) when profile faces are hidden or not using part colors.
        if (!Graphics3DModel.SectionCutModel.IsEnabled && !Graphics3DModel.Graphics3DViews.Any(graphics3DView => graphics3DView.AssemblyItemStatesByAssemblyItemModel.ContainsKey(this)))
        {
            return;
        }

        if (!Graphics3DModel.SectionCutModel.ShowProfileFaces || !Graphics3DModel.SectionCutModel.UsePartColorForProfileFacesColor)
        {
            return;
        }

        // Highlighting is disabled and cached states are refreshed before the colors are
        // recomputed, and highlighting is enabled again at the end.
        Graphics3DModel.DisableHighlighting();
        Graphics3DModel.UpdateCachedAssemblyItemStates();
        foreach (var part in this.GetAllAssemblyItemsByType(AssemblyItemType.Part))
        {
            var solids = part.GetAllAssemblyItemsByBaseType(AssemblyItemType.Solid).ToArray();
            var openShells = part.GetAllAssemblyItemsByBaseType(AssemblyItemType.OpenShell).ToArray();

            // A part with only open shells takes its profile color from the part itself. Otherwise
            // each solid uses its own color and open shells use the part's. Colors are written
            // only when they differ from the current value.
            if (solids.Length == 0 && openShells.Length != 0)
            {
                // Take the color from the part when it only has open shells
                var profileColor = part.GetFixedProfileColor();
                if (!part.SectionProfileColor.Equals(profileColor))
                {
                    part.SectionProfileColor = profileColor;
                }
            }
            else
            {
                foreach (var solid in solids)
                {
                    var profileColor = solid.GetFixedProfileColor();
                    if (!solid.SectionProfileColor.Equals(profileColor))
                    {
                        solid.SectionProfileColor = profileColor;
                    }
                }

                //Open shells take the color from the part
                if (openShells.Length != 0)
                {
                    var profileColor = part.GetFixedProfileColor();
                    foreach (var openShell in openShells)
                    {
                        if (!openShell.SectionProfileColor.Equals(profileColor))
                        {
                            openShell.SectionProfileColor = profileColor;
                        }
                    }
                }
            }
        }

        Graphics3DModel.EnableHighlighting();
    }

    /// <summary>
    /// Gets the physical properties of the <see cref="AssemblyItemModel"/>.
    /// </summary>
    /// <param name="volume"></param>
    /// <param name="area"></param>
    /// <returns></returns>
    public bool GetPartPhysicalPropertiesForDisplay(out double volume, out double area)
    {
        // Returns false when physical properties cannot be computed. Otherwise it converts volume
        // and area from default units to the model's length unit and rounds them to the model's
        // decimal places. Example: 2 decimal places turn 12.3468 into 12.35.
        if (!GetPhysicalProperties(out volume, out _, out area, out _))
        {
            return false;
        }

        var unit = Graphics3DModel.LengthUnit;
        var decimalPlaces = Graphics3DModel.DecimalPlaces;

        volume = Math.Round(Graphics3DModel.ConvertVolumeFromDefaultToSpecifiedUnit(volume, unit), decimalPlaces);
        area = Math.Round(Graphics3DModel.ConvertAreaFromDefaultToSpecifiedUnit(area, unit), decimalPlaces);
        return true;
    }

    public string GetUniqueID()
    {
        if (this.IsSurface() || Type == AssemblyItemType.Polywire || Type == AssemblyItemType.Pointset || Type == AssemblyItemType.Polyline)
        {
            // Surfaces, polywires, pointsets and polylines are prefixed with the parent's Id.
            // Example: parent "12" and Id "3" give "12-3".
            return Parent.Id + "-" + Id;
        }
        return Id;
    }

    public virtual void CommitChanges()
    {
        // Marks the item as deferred once its changes are committed.
        State = RegisterChangesUtilities.State.Deferred;
    }

    public void RevertChanges()
    {
    }

    public void UpdateColors(Color color, float alpha)
    {
        // Nothing changes, alpha included, when no material mapping can be read.
        if (!GetMaterialMapping(out var matKit))
        {
            return;
        }

        AlphaValue = alpha;
        Graphics3DModel.SetAlphaForAssemblyItem(this, alpha, Graphics3DModel.AssociatedViewIndex);

        // Writes the backing color fields and the graphics model directly, instead of using the
        // FrontColor and BackColor properties that SetFrontAndBackColors uses.
        _itemFrontColor = color;
        Graphics3DModel.SetFrontColorForAssemblyItem(this, color);
        _itemBackColor = color;
        Graphics3DModel.SetBackColorForAssemblyItem(this, color);

        // Profile colors and the show-profile-faces setting are refreshed after the new color, so
        // section faces pick it up.
        this.UpdateSectionProfileColor();
        Graphics3DModel.SetShowProfileFaces(Graphics3DModel.SectionCutModel.ShowProfileFaces, false);
    }

    /// <summary>
    /// Bundles the markup, calculation data, verification state and optional validity flag of one
    /// volume calculation.
    /// </summary>
    private struct VolumeCalculationResult
    {
        public MarkupModel Markup { readonly get; private set; }

        public PhysicalPropertiesData.PhysicalPropertiesCalculationData CalculationData { readonly get; private set; }

        public VolumeVerificationState VerificationState { readonly get; private set; }

        public bool? IsValid { readonly get; private set; }

        public VolumeCalculationResult(MarkupModel markup, PhysicalPropertiesData.PhysicalPropertiesCalculationData calculationData,
            VolumeVerificationState verificationState, bool? isValid = null)
        {
            // Clears every field before the properties are assigned, so the struct starts fully
            // set to default.
            this = default;
            Markup = markup;
            CalculationData = calculationData;
            VerificationState = verificationState;
            IsValid = isValid;
        }
    }
}
