/*
 * Manages an assembly tree item's teardown, style refreshes, tree queries and attribute lookups.
 * The style methods check SegmentStateModelExists before calling GetOrCreateSegmentStateModel, so
 * they act only on segment state models that already exist. The tree queries are lazy depth-first
 * walks over AssemblyBranchItemModel.Children (and upward over Parent), and most other methods are
 * built on them. Values resolved from Component, such as the cached Exchange entity pointer, are
 * cleared by ReloadComponent and Dispose, so they are looked up again on next use.
 * RemoveAssociatedItems removes the view model, markups, styles, views and per-item models in a
 * fixed order, then unloads any nested subassemblies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Caliburn.Micro;
using HPS;
using SpinFire.Controls.TreeListView;
using SpinFire.Core;
using SpinFire.Core.Linq;
using SpinFire.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Features;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Linear;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Analysis;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra;
using SpinFire.Visualize;
using Point = HPS.Point;
using Vector = HPS.Vector;


namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem
    {
        /// <summary>
        /// Bit mask ANDed with the integer value of Type in IsGeometryItem; it is consulted only
        /// when the item has no Component.
        /// </summary>
        private const int GeometryTypesMask = 32876;

        /// <summary>
        /// Dispose pattern: managed members are released only when disposing is true, while
        /// _isDisposed is set in both cases so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // The temporary copy is removed before the fields below are nulled, while this
                // item's branch model is still reachable.
                AssemblyBranchItemModel?.RemoveTemporaryCopy();
                // The flag holders are disposed first and then nulled, so any later use of them by
                // this item fails.
                _displaySurfacesAndSolids.Dispose();
                _displayCurveAndPolyWire.Dispose();
                _displayPoints.Dispose();
                _isSelected.Dispose();
                _isVisible.Dispose();
                _displaySurfacesAndSolids = null;
                _displayCurveAndPolyWire = null;
                _displayPoints = null;
                _isSelected = null;
                _isVisible = null;

                Parent = null;
                _annotationItemModel = null;
                CADLayerModel = null;
                CADModelItemModel = null;
                Name = null;
                Id = null;
                _userData = null;
                _connectedPMIItemModels = null;
                // Zero marks the cached Exchange entity as unresolved, the same marker
                // GetExchangeEntity checks.
                _exchangeEntity = IntPtr.Zero;

                if (_keyPath != null)
                {
                    _keyPath.Dispose();
                    _keyPath = null;
                }

                _associatedNetModellingMatrix?.Dispose();
                _associatedNetModellingMatrix = null;
                _key = null;
                _segmentKey = null;

                if (Component != null)
                {
                    Component = null;
                }
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Hook run at the end of ReloadComponent; the base version clears the cached entity so
        /// GetExchangeEntity resolves it again from the new Component.
        /// </summary>
        protected virtual void OnComponentReloaded()
        {
            _exchangeEntity = IntPtr.Zero;
        }


        /// <summary>
        /// Refreshes the key held by this item's own segment state model; a model that does not
        /// exist yet, or is already disposed, is left alone.
        /// </summary>
        protected internal virtual void RecursivelyReloadKeysInStyles()
        {
            // The existence check comes first so the GetOrCreate call below never creates a model
            // just to reload it.
            if (!SegmentStateModelExists())
                return;

            var childrenOfParentStateModelExists = GetOrCreateSegmentStateModel(out var segmentStateModel);
            if (!childrenOfParentStateModelExists || segmentStateModel.IsDisposed)
                return;
            segmentStateModel.ReloadKey();
        }

        /// <summary>
        /// Invalidates styles of this item's segment state model, but only when the model exists
        /// and no SegmentKey is set.
        /// </summary>
        protected internal virtual void RecursivelyInvalidateStylesForGeometry()
        {
            if (!SegmentStateModelExists() || SegmentKey != null)
                return;

            var childrenOfParentStateModelExists = GetOrCreateSegmentStateModel(out var segmentStateModel);
            if (!childrenOfParentStateModelExists)
                return;
            segmentStateModel.InvalidateStyles();
        }

        /// <summary>
        /// Invalidates styles of this item's existing segment state model; when no model exists
        /// nothing is created and nothing happens.
        /// </summary>
        private void RemoveOwningStyleReferenceAndInvalidate()
        {
            if (!SegmentStateModelExists())
                return;

            var segmentStateModelExists = GetOrCreateSegmentStateModel(out var segmentStateModel);
            if (!segmentStateModelExists)
                return;

            segmentStateModel.InvalidateStyles();
        }

        protected internal virtual void RecursivelyInvalidateStyles()
        {
            RemoveOwningStyleReferenceAndInvalidate();
        }

        /// <summary>
        /// Applies the styles of this item's existing segment state model; items without one are
        /// skipped.
        /// </summary>
        protected internal virtual void RecursivelyApplyStyles()
        {
            if (!SegmentStateModelExists())
                return;

            var childrenOfParentStateModelExists = GetOrCreateSegmentStateModel(out var segmentStateModel);
            if (!childrenOfParentStateModelExists)
                return;
            segmentStateModel.ApplyStyles();
        }

        /// <summary>
        /// Resolves each of the four tri-state display flags that is currently null by computing a
        /// value from the flag and its true and false child counters. A non-null result is written
        /// through the matching setter for the associated view; a null result leaves the flag
        /// unset. Flags that already hold a value are not recomputed.
        /// </summary>
        protected void UpdateNullableTreeFlags()
        {
            if (_isVisible.Value == null)
            {
                var isVisible = TreeListViewUtilities<AssemblyItemModel>.CalculateFlagValue(assemblyItemModel => assemblyItemModel._isVisible.Value,
                                                                                            assemblyItemModel => assemblyItemModel._isVisible.TrueChildrenCounter,
                                                                                            assemblyItemModel => assemblyItemModel._isVisible.FalseChildrenCounter,
                                                                                            this, null);
                if (isVisible != null)
                    SetIsVisible(isVisible.Value, Graphics3DModel.AssociatedViewIndex);
            }

            if (_displaySurfacesAndSolids.Value == null)
            {
                var displaySurfacesAndSolids = TreeListViewUtilities<AssemblyItemModel>.CalculateFlagValue(assemblyItemModel => assemblyItemModel._displaySurfacesAndSolids.Value,
                                                                                                           assemblyItemModel => assemblyItemModel._displaySurfacesAndSolids.TrueChildrenCounter,
                                                                                                           assemblyItemModel => assemblyItemModel._displaySurfacesAndSolids.FalseChildrenCounter,
                                                                                                           this, null);
                if (displaySurfacesAndSolids != null)
                    SetDisplaySurfacesAndSolids(displaySurfacesAndSolids.Value, Graphics3DModel.AssociatedViewIndex);
            }

            if (_displayCurveAndPolyWire.Value == null)
            {
                var displayCurveAndPolyWire = TreeListViewUtilities<AssemblyItemModel>.CalculateFlagValue(assemblyItemModel => assemblyItemModel._displayCurveAndPolyWire.Value,
                                                                                                           assemblyItemModel => assemblyItemModel._displayCurveAndPolyWire.TrueChildrenCounter,
                                                                                                           assemblyItemModel => assemblyItemModel._displayCurveAndPolyWire.FalseChildrenCounter,
                                                                                                           this, null);
                if (displayCurveAndPolyWire != null)
                    SetDisplayCurveAndPolyWire(displayCurveAndPolyWire.Value, Graphics3DModel.AssociatedViewIndex);
            }

            if (_displayPoints.Value == null)
            {
                var displayPoints = TreeListViewUtilities<AssemblyItemModel>.CalculateFlagValue(assemblyItemModel => assemblyItemModel._displayPoints.Value,
                                                                                                assemblyItemModel => assemblyItemModel._displayPoints.TrueChildrenCounter,
                                                                                                assemblyItemModel => assemblyItemModel._displayPoints.FalseChildrenCounter,
                                                                                                this, null);
                if (displayPoints != null)
                    SetDisplayPoints(displayPoints.Value, Graphics3DModel.AssociatedViewIndex);
            }
        }

        protected virtual void RemoveViews()
        {
            // Every View item in this subtree, this item included, is removed from the CAD model.
            foreach (ViewItemModel view in GetAllAssemblyItemsByType<ViewItemModel>(AssemblyItemType.View))
            {
                CADModelItemModel.RemoveView(view);
            }
        }

        /// <summary>
        /// Reloads the key first and then invalidates, so the invalidation acts on a segment state
        /// model holding the refreshed key.
        /// </summary>
        public void ReloadKeysInStyles()
        {
            RecursivelyReloadKeysInStyles();
            RemoveOwningStyleReferenceAndInvalidate();
        }

        ///<summary>
        ///   Verify if a component has the parent of the indicated type.
        ///</summary>
        ///<param name="childComponent">Component that will be verified for its parenting.</param>
        ///<param name="parentType">Type of the parent to find.</param>
        ///<param name="parentComponent">The parent if found, empty component if none found.</param>
        ///<returns>The parentComponent is an empty component if none was found.</returns>
        public static bool GetParentComponent(HPS.Component childComponent, HPS.Component.ComponentType parentType, out HPS.Exchange.Component parentComponent)
        {
            // Climbs only the first owner at each level. For example, with a face owned by a body
            // owned by a part, searching for the part's type breaks at the part; if no owner
            // matches, the loop runs until GetOwners returns an empty array.
            var parentComponents = childComponent.GetOwners();
            while (parentComponents.Length > 0)
            {
                if (parentComponents[0].GetComponentType() == parentType)
                {
                    break;
                }
                parentComponents = parentComponents[0].GetOwners();
            }

            // A non-empty array here means the loop broke on a match, so element zero is the
            // matching owner.
            if (parentComponents.Length > 0)
            {
                parentComponent = new HPS.Exchange.Component(parentComponents[0]);
                return true;
            }

            // When nothing matches, the out value wraps the child itself and false is returned.
            parentComponent = new HPS.Exchange.Component(childComponent);
            return false;
        }

        /// <summary>
        /// Returns the "Filename" metadata as a string, or null when that metadata is not of string
        /// type.
        /// </summary>
        public static string GetFileNameFromMetadata(HPS.Component component)
        {
            var metadata = component.GetMetadata("Filename");
            if (metadata.Type() == HPS.Type.StringMetadata)
            {
                var stringMetadata = new StringMetadata(metadata);
                return stringMetadata.GetValue();
            }

            return null;
        }

        /// <summary>
        /// Walks up from Parent, so this item itself is never returned; the nearest ancestor whose
        /// Type equals parentType wins, and null means none matched.
        /// </summary>
        public AssemblyBranchItemModel GetParentByType(AssemblyItemType parentType)
        {
            var p = Parent;
            while (p != null && p.Type != parentType)
                p = p.Parent;
            return p;
        }

        /// <summary>
        /// Surfaces in this subtree are grouped by front color and the color of the largest group
        /// is returned; for example, three red surfaces and one blue give red.
        /// </summary>
        public Color MostUsedSurfaceFrontColor()
        {
            return GetAllAssemblyItemsByBaseType(AssemblyItemType.Surface)
                   .GroupBy(x => x.FrontColor)
                   .ArgMax(x => x.Count()).Key;
        }

        public bool IsSolid()
        {
            return IsSolid(Type);
        }

        public bool IsSurface()
        {
            return IsSurface(Type);
        }

        public bool IsSolidOrOpenShell()
        {
            return IsSolidOrOpenShell(Type);
        }

        /// <summary>
        /// Same grouping as MostUsedSurfaceFrontColor, applied to back colors.
        /// </summary>
        public Color MostUsedSurfaceBackColor()
        {
            return GetAllAssemblyItemsByBaseType(AssemblyItemType.Surface)
                   .GroupBy(x => x.BackColor)
                   .ArgMax(x => x.Count()).Key;
        }

        /// <summary>
        ///   Check existence of Style State Model for an assembly item model.
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     Style segments are created for model items which are currently being displayed,
        ///     not found within a hidden instance-node hierarchy.
        ///   </para>
        ///   <para>
        ///     These models will generally exist for Parts, Instances, Subassemblies, CGM Files, Pellenix Files, XML Files, etc.
        ///   </para>
        /// </remarks>
        /// <returns>
        ///   <see langword="true" /> if the segment state model exists; otherwise <see langword="false" />.
        /// </returns>
        public bool SegmentStateModelExists()
        {
            return Graphics3DModel.SegmentStateModelExists(this);
        }

        /// <summary>
        /// Returns true when a model is available in segmentStateModel, creating it if needed;
        /// callers that must not create one check SegmentStateModelExists first.
        /// </summary>
        public bool GetOrCreateSegmentStateModel(out SegmentStateModel segmentStateModel)
        {
            return Graphics3DModel.GetOrCreateSegmentStateModel(this, out segmentStateModel);
        }

        /// <summary>
        /// Adds a <see cref="PMIItemModel"/> connected to this assembly item.
        /// </summary>
        /// <remarks>
        /// This adds the <see cref="PMIItemModel"/> passed only if it hasn't been added already.
        /// </remarks>
        public void AddConnectedPMIItemModel(PMIItemModel pmiItemModel)
        {
            // The set is created lazily on the first add; later adds rely on HashSet to ignore a
            // model that is already present.
            if (_connectedPMIItemModels == null)
                _connectedPMIItemModels = new HashSet<PMIItemModel>() { pmiItemModel };
            else
                _connectedPMIItemModels.Add(pmiItemModel);
        }


        /// <summary>
        /// Collects annotation models from root and all of its descendants using an explicit stack
        /// instead of recursion. Children are popped in reverse of their listed order, so results
        /// are not in pre-order.
        /// </summary>
        protected static List<AnnotationItemModel> GetAnnotationItemModels(AssemblyItemModel root)
        {
            List<AnnotationItemModel> results = new List<AnnotationItemModel>();
            Stack<AssemblyItemModel> stack = new Stack<AssemblyItemModel>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                var annotationItemModel = item.GetAnnotationItemModel();
                if (annotationItemModel != null)
                    results.Add(annotationItemModel);

                if (item.AssemblyBranchItemModel?.Children != null)
                {
                    foreach (var assemblyItemModel in item.AssemblyBranchItemModel.Children)
                    {
                        stack.Push(assemblyItemModel);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Order matters: the view model goes first, then markups, styles, part instances and
        /// views, then the per-item models. Legacy dictionaries are cleaned while children are
        /// still attached, and subassembly unloading comes last.
        /// </summary>
        public void RemoveAssociatedItems(bool unloadSubassembly = true)
        {
            if (AssemblyItemViewModel != null)
            {
                AssemblyItemViewModel.Remove();
                AssemblyItemViewModel = null;
                // The cross-sectioning message flag is reset together with the view model, so a
                // new view model can send the message again.
                _hasSentCrossSectioningMessage = false;
            }

            RecursivelyRemoveAssociatedMarkups();
            RecursivelyRemoveStyles();
            RecursivelyRemoveFromPartInstances();
            RemoveViews();

            RemoveLineItemModels();
            RemoveBoundaryRepresentationModels();
            RemoveEntitiesLegacyKeysOrComponents();
            RemoveCopiesModels();

            // Legacy dictionaries are reached through Parent.Graphics3DModel, so this branch
            // expects Parent to be set.
            if (Graphics3DModel.IsPellenixLegacyFile)
            {
                // The children are still present at this time so remove the items from the dictionary.
                RemoveChildrenAssemblyItemsFromLegacyDictionary(Parent.Graphics3DModel.SolidItemModelsByGuid, AssemblyItemType.Solid);
                RemoveChildrenAssemblyItemsFromLegacyDictionary(Parent.Graphics3DModel.OpenShellItemModelsByGuid, AssemblyItemType.OpenShell);
                RemoveChildrenAssemblyItemsFromLegacyDictionary(Parent.Graphics3DModel.SetItemModelsByGuid, AssemblyItemType.Set);
            }

            if (unloadSubassembly)
            {
                // ToArray takes a snapshot first, because removing from a parent's _children while
                // the lazy tree walk is running would change the collection being enumerated.
                var subassemblies = GetAllAssemblyItemsByType<SubassemblyItemModel>(AssemblyItemType.SubassemblyItem).ToArray();
                foreach (SubassemblyItemModel subassembly in subassemblies)
                {
                    // The subassembly is detached from its parent's child list before
                    // UnloadSubassembly is called for it.
                    subassembly!.Parent._children.Remove(subassembly);
                    Graphics3DModel.UnloadSubassembly(subassembly, false, false);
                }
            }
        }

        /// <summary>
        /// Lazily resolves and caches the Exchange entity for Component. Zero means unresolved, so
        /// a resolution that yields zero is retried on the next call.
        /// </summary>
        public IntPtr GetExchangeEntity()
        {
            if (_exchangeEntity == IntPtr.Zero)
                _exchangeEntity = GetExchangeEntity(Component);

            return _exchangeEntity;
        }

        /// <summary>
        /// Replaces the component and key and clears the segment key and key path, so everything
        /// derived from the old component is resolved again from the new one.
        /// </summary>
        public virtual void ReloadComponent(HPS.Component newComponent, Key newKey = null)
        {
            Component = newComponent;
            _key = newKey;
            _segmentKey = null;
            _keyPath = null;

            OnComponentReloaded();
        }

        /// <summary>
        /// Type is treated as flags: a sibling matches when it shares at least one bit with
        /// assemblyTypes. For example, passing Solid | OpenShell matches a sibling of either type.
        /// This item is excluded, and with no Parent the result is false.
        /// </summary>
        public bool AreSiblingsOfEqualType(AssemblyItemType assemblyTypes)
        {
            return Parent != null && Parent.Children.Any(item => item != this && (assemblyTypes & item.Type) != 0);
        }

        public bool AreThisAndSiblingsOfEqualType(AssemblyItemType assemblyTypes)
        {
            // True only when this item matches assemblyTypes and at least one sibling matches too.
            return (assemblyTypes & Type) != 0 && AreSiblingsOfEqualType(assemblyTypes);
        }

        /// <summary>
        /// Empty in the base class; subclasses override it to add their styled children and render
        /// modes to the dictionary.
        /// </summary>
        public virtual void GatherStyledChildModels(int viewIndex, ref Dictionary<AssemblyItemModel, RenderMode> renderModesByChildAssemblyItemModel)
        {

        }

        /// <summary>
        /// Gathers all sibling nodes for this item.
        /// </summary>
        public IEnumerable<AssemblyItemModel> GatherSiblingNodes(int viewIndex)
        {
            // Yields the parent's other children lazily in their listed order, comparing by
            // reference; viewIndex is not read.
            if (Parent == null)
                yield break;

            foreach (AssemblyItemModel picked in Parent.Children)
            {
                if (ReferenceEquals(picked, this))
                    continue;

                yield return picked;
            }
        }

        /// <summary>
        /// Returns the render mode set on this item's own segment style for viewIndex, or null when
        /// there is no model, no style at that view, or no render mode in the style. Ancestors are
        /// not consulted.
        /// </summary>
        public RenderMode? GetNetRenderMode(int viewIndex)
        {
            if (SegmentStateModelExists() &&
                GetOrCreateSegmentStateModel(out SegmentStateModel segmentStateModel) &&
                segmentStateModel.SegmentStateStyleExistsAtView(viewIndex))
            {
                var renderMode = segmentStateModel.GetOrCreateSegmentStateStyle(viewIndex).RenderMode;
                if (renderMode != null)
                    return renderMode;
            }

            return null;
        }

        /// <summary>
        /// Walks up from this item to the first item with its own render mode at viewIndex. That
        /// item is returned in styledAncestor together with the mode; when none is found both are
        /// null.
        /// </summary>
        public RenderMode? GetNetRenderMode(int viewIndex, out AssemblyItemModel styledAncestor)
        {
            styledAncestor = null;
            var af = GetNetRenderMode(viewIndex);
            if (af != null)
            {
                styledAncestor = this;
                return af;
            }

            if (Parent != null)
                return Parent.GetNetRenderMode(viewIndex, out styledAncestor);

            return null;
        }

        /// <summary>
        /// A Scene item returns its own AlphaValue even when it is null; any other item returns its
        /// own value when set, otherwise its parent's, so Parent must be present below the scene.
        /// </summary>
        public float? CheckParentAlpha()
        {
            if (Type == AssemblyItemType.Scene)
            {
                return AlphaValue;
            }

            if (AlphaValue != null)
            {
                return AlphaValue;
            }

            return Parent.CheckParentAlpha();

        }

        /// <summary>
        /// Resolves alpha from the nearest item, starting with this one, whose segment style at
        /// viewIndex has an alpha; for example, an unstyled part inside a styled subassembly gets
        /// the subassembly's alpha. Null means no item up the chain sets one.
        /// </summary>
        public float? GetNetAlpha(int viewIndex)
        {
            float? af = null;
            if (SegmentStateModelExists() &&
                GetOrCreateSegmentStateModel(out SegmentStateModel segmentStateModel) &&
                segmentStateModel.SegmentStateStyleExistsAtView(viewIndex))
            {
                af = segmentStateModel.GetOrCreateSegmentStateStyle(viewIndex).Alpha;
            }

            if (af != null)
                return af;

            if (Parent != null)
                return Parent.GetNetAlpha(viewIndex);

            return null;
        }

        /// <summary>
        /// Yields ancestors lazily, from the nearest parent up to the root.
        /// </summary>
        public IEnumerable<AssemblyItemModel> GetAllAncestorItems()
        {
            var p = Parent;
            while (p != null)
            {
                yield return p;
                p = p.Parent;
            }
        }

        /// <summary>
        /// Lazy pre-order walk that always yields this item first. A child for which breakCondition
        /// is true is skipped together with its whole subtree; the condition is never applied to
        /// the starting item.
        /// </summary>
        public IEnumerable<AssemblyItemModel> GetAllAssemblyItems(Func<AssemblyItemModel, bool> breakCondition = null)
        {
            yield return this;

            if (AssemblyBranchItemModel == null)
                yield break;

            foreach (var child in AssemblyBranchItemModel.Children)
            {
                if (breakCondition != null && breakCondition(child))
                    continue;

                foreach (var item in child.GetAllAssemblyItems(breakCondition))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Filters on the exact Type; Cast throws InvalidCastException during enumeration if a
        /// matching item is not a TAssemblyItemModel.
        /// </summary>
        public IEnumerable<TAssemblyItemModel> GetAllAssemblyItemsByType<TAssemblyItemModel>(AssemblyItemType type, Func<AssemblyItemModel, bool> breakCondition = null) where TAssemblyItemModel : AssemblyItemModel
        {
            return GetAllAssemblyItems(breakCondition).Where(x => x.Type == type).Cast<TAssemblyItemModel>();
        }

        /// <summary>
        /// Compares GetBaseType of each item's Type, so subtypes that map to the same base type
        /// match as well.
        /// </summary>
        public IEnumerable<TAssemblyItemModel> GetAllAssemblyItemsByBaseType<TAssemblyItemModel>(AssemblyItemType type, Func<AssemblyItemModel, bool> breakCondition = null) where TAssemblyItemModel : AssemblyItemModel
        {
            return GetAllAssemblyItems(breakCondition).Where(x => GetBaseType(x.Type) == type).Cast<TAssemblyItemModel>();
        }

        public IEnumerable<TAssemblyItemModel> GetAllAssemblyItemsByTwoTypes<TAssemblyItemModel>(AssemblyItemType firstType, AssemblyItemType secondType, Func<AssemblyItemModel, bool> breakCondition = null) where TAssemblyItemModel : AssemblyItemModel
        {
            return GetAllAssemblyItems(breakCondition).Where(x => x.Type == firstType || x.Type == secondType).Cast<TAssemblyItemModel>();
        }

        public IEnumerable<TAssemblyItemModel> GetAllAssemblyItemsByTwoBaseTypes<TAssemblyItemModel>(AssemblyItemType firstType, AssemblyItemType secondType, Func<AssemblyItemModel, bool> breakCondition = null) where TAssemblyItemModel : AssemblyItemModel
        {
            return GetAllAssemblyItems(breakCondition).Where(x => GetBaseType(x.Type) == firstType || GetBaseType(x.Type) == secondType).Cast<TAssemblyItemModel>();
        }

        public IEnumerable<AssemblyItemModel> GetAllAssemblyItemsByType(AssemblyItemType type)
        {
            return GetAllAssemblyItems().Where(x => x.Type == type);
        }

        public IEnumerable<AssemblyItemModel> GetAllAssemblyItemsByBaseType(AssemblyItemType type)
        {
            return GetAllAssemblyItems().Where(x => GetBaseType(x.Type) == type);
        }

        /// <summary>
        /// Unlike GatherSiblingNodes, reads the siblings from Parent.AssemblyBranchItemModel and
        /// yields nothing when that is null.
        /// </summary>
        IEnumerable<AssemblyItemModel> GetAllAssemblySiblings()
        {
            if (Parent?.AssemblyBranchItemModel == null)
                yield break;

            foreach (var child in Parent.AssemblyBranchItemModel.Children)
            {
                if (ReferenceEquals(child, this))
                    continue;

                yield return child;
            }
        }

        /// <summary>
        /// Returns the topmost geometry items: once an item qualifies, its descendants are not
        /// visited, and child subtrees for which ContainsGeometry is false are skipped without
        /// being walked.
        /// </summary>
        public IEnumerable<AssemblyItemModel> GetAllGeometryItems(bool includeAnnotations = false)
        {
            if (IsGeometryItem(includeAnnotations))
                yield return this;
            else if (AssemblyBranchItemModel != null)
            {
                foreach (var sub in AssemblyBranchItemModel.Children)
                {
                    if (sub.ContainsGeometry())
                    {
                        foreach (var item in sub.GetAllGeometryItems(includeAnnotations))
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns true at the first geometry item found in this subtree,
        /// this item included.
        /// </summary>
        public bool ContainsGeometry()
        {
            if (IsGeometryItem())
                return true;
            if (AssemblyBranchItemModel != null)
            {
                foreach (var sub in AssemblyBranchItemModel.Children)
                {
                    if (sub.ContainsGeometry())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When a Component is present, its type alone decides the result and the GeometryTypesMask
        /// check is never reached.
        /// </summary>
        public bool IsGeometryItem(bool includeAnnotations = false)
        {
            if (Component != null)
            {
                switch (Component.GetComponentType())
                {
                    case HPS.Component.ComponentType.ExchangeRIBRepModel:
                    case HPS.Component.ComponentType.ExchangeRIPolyBRepModel:
                    case HPS.Component.ComponentType.ExchangeTopoFace:
                    case HPS.Component.ComponentType.ExchangeRICurve:
                    case HPS.Component.ComponentType.ExchangeRIPolyWire:
                    case HPS.Component.ComponentType.ExchangeRIPointSet:
                        return true;
                    default:
                        // Among non-geometry component types, only a PMI item counts, and only
                        // when annotations were requested.
                        return includeAnnotations && Type == AssemblyItemType.PMI;
                }
            }
            if ((GeometryTypesMask & (int)Type) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Yields ancestors that are geometry items, nearest first.
        /// </summary>
        private IEnumerable<AssemblyItemModel> GetParentGeometryItemsInHierarchy()
        {
            var p = Parent;
            while (p != null)
            {
                if (p.IsGeometryItem())
                    yield return p;

                p = p.Parent;
            }
        }

        /// <summary>
        /// Grows boundingPoints by the min and max corners of the net bounding cuboid for this item
        /// in the given view. False means nothing was added: there is no Key, no net bounding, or
        /// no volume.
        /// </summary>
        internal bool AccumulateAxisAlignedBoundingBox(ref Point[] boundingPoints, Graphics3DView view)
        {
            if (Key == null)
                return false;

            if (!GetKeyPath(view).ShowNetBounding(out BoundingKit boundingKit))
                return false;

            if (!boundingKit.ShowVolume(out SimpleSphere sphere, out SimpleCuboid cuboid))
                return false;

            BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(new[] { cuboid.min, cuboid.max }, ref boundingPoints);
            return true;
        }

        /// <summary>
        /// With a changed front face color, the color is written to the entity and the result of
        /// that call is returned; otherwise the entity's B-rep flags are reset and false is
        /// returned. The setFlags argument is not read.
        /// </summary>
        public bool SetEntityColor(IntPtr entity, bool setFlags)
        {
            string message;
            
            // Compared with true because IsFrontFaceColorChanged is nullable, so a null value
            // takes the reset path.
            if (IsFrontFaceColorChanged == true)
            {
                return SpinFireExchange.SetEntityColorOnFaceInModel(entity, FrontColor, out message);
            }

            SpinFireExchange.ResetBRepModelFlags(entity, out message);
            return false;
        }

        /// <summary>
        /// Removes one kind of stored state and then runs the view-independent resets for that
        /// kind; items without a stored state are left untouched.
        /// </summary>
        public void ResetIndividualState(AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            if (!TryGetAssemblyItemState(out AssemblyItemState assemblyItemState))
                return;

            assemblyItemState.RemoveValue(typeToReset);
            HandleViewIndependentResets(typeToReset);
        }

        public static void ResetState(List<AssemblyItemModel> modelsToReset,
                                      AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            new ResetStateModel(modelsToReset, typeToReset).ResetStyles();
        }

        public static void ResetAllState(List<AssemblyItemModel> modelsToReset,
                                         AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            new ResetAllStateModel(modelsToReset, typeToReset).ResetStyles();
        }

        /// <summary>
        /// Items without a Component, or whose Exchange entity resolves to zero, are renamed only
        /// locally. Otherwise Name changes only when SetName succeeds, and a failed call leaves the
        /// old name in place.
        /// </summary>
        public void ChangeName(string newName)
        {
            var errorMessage = string.Empty;
            // A model file component is wrapped as a CADModel to get its entity; every other
            // component is wrapped as an Exchange component.
            var entity = HasComponent
                         ? (Component.GetComponentType() == HPS.Component.ComponentType.ExchangeModelFile
                            ? new HPS.Exchange.CADModel(Component).GetExchangeEntity()
                            : new HPS.Exchange.Component(Component).GetExchangeEntity())
                         : IntPtr.Zero;
            if (entity == IntPtr.Zero || SpinFireExchange.SetName(entity, newName, out errorMessage))
            {
                Name = newName;
            }
        }

        /// <summary>
        /// Collects attributes in this order: feature user data for Feature and FeatureBranch
        /// items, then the component's metadata, then material for product occurrences and
        /// representation items, and finally the first part definition of an occurrence.
        /// </summary>
        public List<AttributesModel> GetAttributes()
        {
            List<AttributesModel> attributeList = new List<AttributesModel>();

            if (Type == AssemblyItemType.Feature)
            {
                // The cast relies on Feature items always being FeatureModel instances.
                FeatureModel feature = (FeatureModel)this;
                if (feature.ExchangeEntity != IntPtr.Zero)
                {
                    if (SpinFireExchange.GetFeatureUserData(feature.ExchangeEntity, feature.Index, out List<SpinFireExchange.MetaDataKeyAndValue> metaData, out string errorMessage))
                    {
                        foreach (SpinFireExchange.MetaDataKeyAndValue m in metaData)
                        {
                            var type = GetMetadataType(m);
                            attributeList.Add(new AttributesModel(m.key, m.value, type));
                        }
                    }
                }
            }
            else if (Type == AssemblyItemType.FeatureBranch)
            {
                FeatureBranchModel featureBranch = (FeatureBranchModel)this;
                if (featureBranch.ExchangeEntity != IntPtr.Zero)
                {
                    if (SpinFireExchange.GetFeatureUserData(featureBranch.ExchangeEntity, featureBranch.Index, out List<SpinFireExchange.MetaDataKeyAndValue> metaData, out string errorMessage))
                    {
                        foreach (SpinFireExchange.MetaDataKeyAndValue m in metaData)
                        {
                            var type = GetMetadataType(m);
                            attributeList.Add(new AttributesModel(m.key, m.value, type));
                        }
                    }
                }
            }

            // Items without a component return only the feature attributes gathered above, if any.
            if (!HasComponent)
                return attributeList;

            attributeList.AddRange(TryGetMetadataAttributesAsList(Component, this));

            HPS.Component.ComponentType componentType = Component.GetComponentType();
            if (componentType == HPS.Component.ComponentType.ExchangeProductOccurrence || Component.HasComponentType(HPS.Component.ComponentType.ExchangeRepresentationItemMask))
                TryAddMaterialAsMetadata(Component, attributeList);

            if (componentType == HPS.Component.ComponentType.ExchangeProductOccurrence)
            {
                foreach (var subComponent in Component.GetSubcomponents())
                {
                    if (subComponent.GetComponentType() == HPS.Component.ComponentType.ExchangePartDefinition)
                    {
                        attributeList.AddRange(TryGetMetadataAttributesAsList(subComponent, this));
                        TryAddMaterialAsMetadata(subComponent, attributeList);
                        // Keeps the first entry for each Name, so values gathered earlier take
                        // precedence over those from the part definition. For example, a
                        // "Material" entry found on the occurrence hides the part definition's
                        // "Material". This deduplication happens only in this branch.
                        attributeList = attributeList.GroupBy(x => x.Name).Select(x => x.First()).ToList();
                        break;
                    }
                }
            }

            return attributeList;
        }

        /// <summary>
        /// Matrices are gathered separately for the axis-aligned set (geometry including
        /// annotations) and the oriented set (geometry only). The arrays are used only to check
        /// that at least one selected item has a modelling matrix; the box itself is built from the
        /// whole list.
        /// </summary>
        public static async Task<BoundingBoxModel> CreateBoundingBoxMarkupAsync(BoundingBoxType boxType, List<AssemblyItemModel> assemblyItemModels, IEventAggregator events)
        {
            // Gather the net modeling matrix for each item model
            float[] axisAlignedBoundingBoxModelElementsArray = GatherAssociatedNetModellingMatricesAsListOfElements(assemblyItemModels.Where(x => x.IsGeometryItem(true)).ToArray());
            float[] orientedBoundingBoxModelElementsArray = GatherAssociatedNetModellingMatricesAsListOfElements(assemblyItemModels.Where(x => x.IsGeometryItem()).ToArray());

            // When neither set has a matrix, an exception is recorded to telemetry rather than
            // thrown, and null is returned.
            if (axisAlignedBoundingBoxModelElementsArray.Length == 0 && orientedBoundingBoxModelElementsArray.Length == 0)
            {
                var ex = new Exception("No geometry found for the selected items.");
                SpinFire.Common.Managers.TelemetryManager.TrackException(ex);
                return null;
            }

            // The model and view are taken from the first item, so the list must not be empty and
            // all items are expected to share one Graphics3DModel.
            var boundingBoxModel = new BoundingBoxModel(assemblyItemModels[0].Graphics3DModel, boxType);

            boundingBoxModel.CreateBoundingBox(assemblyItemModels.First().Graphics3DModel.SelectedGraphics3DView, assemblyItemModels);
            return boundingBoxModel;
        }

        /// <summary>
        /// Concatenates the elements of every net modelling matrix into one flat array in input
        /// order; items without a modelling matrix add nothing, and an empty input gives an empty
        /// array.
        /// </summary>
        public static float[] GatherAssociatedNetModellingMatricesAsListOfElements(AssemblyItemModel[] assemblyItemModels)
        {
            List<float> modellingMatrices = new List<float>();
            foreach (var assemblyItem in assemblyItemModels.Where(x => x.HasModellingMatrix))
            {
                assemblyItem.NetModellingMatrix.ShowElements(out var elements);
                modellingMatrices.AddRange(elements);
            }

            return modellingMatrices.ToArray();
        }
    }
}
