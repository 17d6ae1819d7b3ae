using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using HPS;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;
using BoundingBox = SpinFire.Graphics.Utilities.BoundingBox;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The members that the item subclasses override and that callers across the graphics part
    /// use: the tree flags and their view states, highlight styles, and the tree queries.
    /// </summary>
    public abstract partial class AssemblyItemModel
    {
        #region Tree flags

        /// <summary>
        /// The tri-state flags count their children's values, so a branch reads mixed (null) when
        /// its children differ.
        /// </summary>
        private void InitializeTreeFlags()
        {
            _isVisible = new NullableTreeFlag<AssemblyItemModel>(this, item => item._isVisible);
            _displaySurfacesAndSolids = new NullableTreeFlag<AssemblyItemModel>(this, item => item._displaySurfacesAndSolids);
            _displayCurveAndPolyWire = new NullableTreeFlag<AssemblyItemModel>(this, item => item._displayCurveAndPolyWire);
            _displayPoints = new NullableTreeFlag<AssemblyItemModel>(this, item => item._displayPoints);
            _hideCutMaterial = new NullableTreeFlag<AssemblyItemModel>(this, item => item._hideCutMaterial);
            _isSelected = new NullableTreeFlag<AssemblyItemModel>(this, item => item._isSelected);
        }

        /// <summary>
        /// The tree shows the associated view, so only a change in that view moves the flag.
        /// </summary>
        private void SetTreeFlag(NullableTreeFlag<AssemblyItemModel> flag, bool value, int viewIndex)
        {
            if (flag != null && (viewIndex == Graphics3DModel.AssociatedViewIndex || Graphics3DModel.AssociatedViewIndex == -1))
                flag.Value = value;
        }

        /// <summary>
        /// Shows or hides the item in a view: the tree flag, the item's state in the view and
        /// its invisible style. Branch items pass the value on to their children.
        /// </summary>
        public virtual void SetIsVisible(bool value, int viewIndex, bool applyState = true, bool updateStyle = true, bool applyStyle = true, GeometryData startupGeometryData = null, bool suppressVisibilityChangedEvent = false)
        {
            if (AssemblyBranchItemModel != null)
            {
                foreach (var child in AssemblyBranchItemModel.Children)
                    child.SetIsVisible(value, viewIndex, applyState, updateStyle, applyStyle, startupGeometryData, true);
            }

            SetTreeFlag(_isVisible, value, viewIndex);
            if (applyState && startupGeometryData == null && viewIndex >= 0)
                Graphics3DModel.SetInvisibleStateForAssemblyItemInView(this, !value, viewIndex);
            if (updateStyle)
                Graphics3DModel.SetInvisibleStyleForAssemblyItem(this, !value, viewIndex);
            if (!suppressVisibilityChangedEvent)
                Graphics3DModel.OnVisibilityChanged(this);
        }

        public virtual void SetDisplaySurfacesAndSolids(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
        {
            SetTreeFlag(_displaySurfacesAndSolids, value, viewIndex);
            if (applyState && viewIndex >= 0)
                Graphics3DModel.Graphics3DViews[viewIndex].SetHideSurfacesAndSolidsForAssemblyItem(this, !value);
            UpdateSurfacesAndSolidsInvisibleStyle(!value, viewIndex, applyStyle);
        }

        public virtual void SetDisplayCurveAndPolyWire(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
        {
            SetTreeFlag(_displayCurveAndPolyWire, value, viewIndex);
            if (applyState && viewIndex >= 0)
                Graphics3DModel.Graphics3DViews[viewIndex].SetHideCurvesAndPolywiresForAssemblyItem(this, !value);
            UpdateCurvesAndPolywiresInvisibleStyle(!value, viewIndex, applyStyle);
        }

        public virtual void SetDisplayPoints(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
        {
            SetTreeFlag(_displayPoints, value, viewIndex);
            if (applyState && viewIndex >= 0)
                Graphics3DModel.Graphics3DViews[viewIndex].SetHidePointsForAssemblyItem(this, !value);
            UpdatePointsInvisibleStyle(!value, viewIndex, applyStyle);
        }

        /// <summary>
        /// Hides or shows the material of the cut faces when the item is sectioned.
        /// </summary>
        public virtual void SetWhetherCutMaterialIsHidden(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
        {
            SetTreeFlag(_hideCutMaterial, value, viewIndex);
            Graphics3DModel.SetSectionCutMaterialForAssemblyItem(this, value, viewIndex, value, applyState, applyStyle);
        }

        public virtual void SetRenderMode(RenderMode renderMode)
        {
            Graphics3DModel.SetRenderModeForAssemblyItem(this, renderMode);
        }

        /// <summary>
        /// Puts the item's flags back to the defaults of a view without states: visible (when
        /// asked) and all geometry displayed; with applyStyles the view's styles follow.
        /// </summary>
        public virtual void ResetTreeStates(int viewIndex, bool applyStyles, bool resetVisibility)
        {
            if (resetVisibility)
                SetIsVisible(true, viewIndex, false, applyStyles, applyStyles, null, true);
            SetDisplaySurfacesAndSolids(true, viewIndex, false, applyStyles);
            SetDisplayCurveAndPolyWire(true, viewIndex, false, applyStyles);
            SetDisplayPoints(true, viewIndex, false, applyStyles);
        }

        /// <summary>
        /// Takes the item's own flags from its state in a view (the view's states stay as they
        /// are, and other items keep theirs).
        /// </summary>
        public void UpdateTreeStates(AssemblyItemState assemblyItemState, int viewIndex, bool applyStyles)
        {
            SetTreeFlag(_isVisible, !assemblyItemState.IsInvisible, viewIndex);
            if (applyStyles)
                Graphics3DModel.SetInvisibleStyleForAssemblyItem(this, assemblyItemState.IsInvisible, viewIndex);
            SetDisplaySurfacesAndSolids(!assemblyItemState.HideSurfacesAndSolids, viewIndex, false, applyStyles);
            SetDisplayCurveAndPolyWire(!assemblyItemState.HideCurvesAndPolywires, viewIndex, false, applyStyles);
            SetDisplayPoints(!assemblyItemState.HidePoints, viewIndex, false, applyStyles);
            if (assemblyItemState.RenderMode.HasValue && applyStyles)
                Graphics3DModel.SetRenderModeForAssemblyItem(this, assemblyItemState.RenderMode.Value, viewIndex, false);
        }

        /// <summary>
        /// The item's state in the selected view, if the view keeps one.
        /// </summary>
        public bool TryGetAssemblyItemState(out AssemblyItemState assemblyItemState)
        {
            assemblyItemState = Graphics3DModel.SelectedGraphics3DView?.GetAssemblyItemState(this);
            return assemblyItemState != null;
        }

        /// <summary>
        /// Only annotation items (PMIs, views) restore their visibility after a reload.
        /// </summary>
        public virtual void FixVisibility()
        {
        }

        #endregion

        #region Highlight

        public virtual void SetHighlightStyle(bool enable)
        {
            Graphics3DModel.SetHighlightForAssemblyItem(this, enable);
            IsHighlighted = enable;
        }

        public virtual void SetHighlightForAnnotationStyle(bool enable)
        {
            _isHighlightedForAnnotation = enable;
            Graphics3DModel.SetAnnotationPlaneHighlightForAssemblyItem(this, enable);
        }

        public void SetHighlightForMeasurementStyle(bool isHighlighted)
        {
            Graphics3DModel.SetHighlightForAssemblyItem(this, isHighlighted);
        }

        #endregion

        #region Tree queries

        public bool IsAncestorOf(AssemblyItemModel assemblyItemModel)
        {
            for (var parent = assemblyItemModel?.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == this)
                    return true;
            }
            return false;
        }

        public bool IsPolyline() => Type == AssemblyItemType.Polyline;

        public bool IsSet() => Type == AssemblyItemType.Set;

        public bool IsGeometric() => (Type & AssemblyItemType.Geometry) != 0 || (Type & AssemblyItemType.Surface) != 0;

        /// <summary>
        /// The nearest product occurrence above the item (or the item itself).
        /// </summary>
        public AssemblyItemModel TryGetParentProductOccurrence()
        {
            return GetParentOfTypeOrSelf(AssemblyItemType.ProductOccurrence);
        }

        /// <summary>
        /// The nearest part above the item (or the item itself).
        /// </summary>
        public AssemblyItemModel TryGetParentPart()
        {
            return GetParentOfTypeOrSelf(AssemblyItemType.Part);
        }

        /// <summary>
        /// The nearest product occurrence, climbing further while it is its parent's only child.
        /// </summary>
        public AssemblyItemModel TryGetParentProductOccurrenceAndCheckSiblings()
        {
            var productOccurrence = TryGetParentProductOccurrence();
            while (productOccurrence?.Parent != null && productOccurrence.Parent.Type == AssemblyItemType.ProductOccurrence &&
                   productOccurrence.Parent.Children.Count == 1)
            {
                productOccurrence = productOccurrence.Parent;
            }
            return productOccurrence;
        }

        private AssemblyItemModel GetParentOfTypeOrSelf(AssemblyItemType type)
        {
            AssemblyItemModel current = this;
            while (current != null && current.Type != type)
                current = current.Parent;
            return current;
        }

        public bool IsThisOrDescendantOf(AssemblyItemModel assemblyItemModel)
        {
            return this == assemblyItemModel || assemblyItemModel.IsAncestorOf(this);
        }

        /// <summary>
        /// The items of the type on the way from the top of the tree down to this item (itself
        /// included).
        /// </summary>
        public IEnumerable<TAssemblyItemModel> GetParentsUntilSelf<TAssemblyItemModel>() where TAssemblyItemModel : AssemblyItemModel
        {
            var path = new List<AssemblyItemModel>();
            for (AssemblyItemModel item = this; item != null; item = item.Parent)
                path.Insert(0, item);
            return path.OfType<TAssemblyItemModel>();
        }

        /// <summary>
        /// Builds the key path again, from the item's key up through its parents.
        /// </summary>
        public void UpdateKeyPath()
        {
            _keyPath?.Dispose();
            _keyPath = null;
            GetKeyPath(ref _keyPath, Key, KeyType, Parent);
        }

        #endregion

        #region External metadata

        /// <summary>
        /// A value the product keeps for itself in the item's external metadata; null when none.
        /// </summary>
        public string GetPrivateExternalMetadataValue(string name)
        {
            var externalMetadata = ExternalMetadataAssemblyData;
            return externalMetadata != null && externalMetadata.PrivateExternalMetadataByName.TryGetValue(name, out var item) ? item.Value : null;
        }

        public void SetPrivateExternalMetadataValue(string name, string value)
        {
            var externalMetadata = ExternalMetadataAssemblyData;
            if (externalMetadata == null)
                return;
            if (externalMetadata.PrivateExternalMetadataByName.TryGetValue(name, out var item))
                item.Value = value;
            else
                externalMetadata.PrivateExternalMetadataByName[name] = new Serialization.ExternalMetadataItemData { Name = name, Value = value };
        }

        /// <summary>
        /// Each item's net modelling matrix, in the order of the items.
        /// </summary>
        public static MatrixKit[] GatherAssociatedNetModellingMatrices(AssemblyItemModel[] assemblyItemModels)
        {
            return assemblyItemModels.Select(item => item.NetModellingMatrix).ToArray();
        }

        #endregion

        #region Bounds

        /// <summary>
        /// The item's axis-aligned bounds in the view (in the coordinate system's axes when one is
        /// given); isValid is false when it has none. With includeMarkups the markups on the item
        /// count too. Cached bounds (world axes) are kept until ResetBoundingBoxesCache.
        /// </summary>
        public Point[] GetAxisAlignedBoundingBox(out bool isValid, Graphics3DView graphics3DView = null, Markups.CoordinateSystemModel relativeTo = null,
            bool includeMarkups = false, bool cachedAxisAlignedBoundingBox = false)
        {
            var useCache = cachedAxisAlignedBoundingBox && relativeTo == null && !includeMarkups;
            if (useCache && _msBoundingBoxesByAssemblyItemModel.TryGetValue(this, out var cached))
            {
                isValid = true;
                return cached;
            }

            var boundingBox = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            isValid = GetBounds(ref boundingBox, graphics3DView);
            if (includeMarkups && _markups != null)
            {
                foreach (var markupModel in _markups)
                    isValid |= AccumulateMarkupBounds(markupModel, ref boundingBox);
            }
            if (isValid && relativeTo != null)
            {
                var corners = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
                AccumulateClippedBounding(BoxCorners(boundingBox), relativeTo, ref corners);
                boundingBox = corners;
            }
            if (isValid && useCache)
                _msBoundingBoxesByAssemblyItemModel[this] = boundingBox;
            return boundingBox;
        }

        private static bool AccumulateMarkupBounds(MarkupModel markupModel, ref Point[] boundingBox)
        {
            var found = false;
            foreach (var markupGraphicsModel in markupModel.MarkupGraphicsModels)
            {
                if (markupGraphicsModel.MarkupSegment == null ||
                    !new KeyPath(new Key[] { markupGraphicsModel.MarkupSegment }).ShowNetBounding(out BoundingKit boundingKit) ||
                    !boundingKit.ShowVolume(out SimpleSphere _, out SimpleCuboid cuboid))
                    continue;
                BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(new[] { cuboid.min, cuboid.max }, ref boundingBox);
                found = true;
            }
            return found;
        }

        private static Point[] BoxCorners(Point[] box)
        {
            var corners = new Point[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Point((i & 1) == 0 ? box[0].x : box[1].x, (i & 2) == 0 ? box[0].y : box[1].y, (i & 4) == 0 ? box[0].z : box[1].z);
            return corners;
        }

        public BoundingBox GetBoundingBox()
        {
            return GetAxisAlignedBoundingBox(out _, Graphics3DModel.SelectedGraphics3DView).ToBoundingBox();
        }

        /// <summary>
        /// The bounds around all the items in the selected view.
        /// </summary>
        public static Point[] CalculateAxisAlignedBoundingBox(Graphics3DModel graphics3DModel, IEnumerable<AssemblyItemModel> assemblyItemModels, out bool isValid)
        {
            var boundingBox = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            isValid = false;
            foreach (var assemblyItemModel in assemblyItemModels)
                isValid |= assemblyItemModel.GetBounds(ref boundingBox, graphics3DModel.SelectedGraphics3DView);
            return boundingBox;
        }

        #endregion

        #region Fields

        private HashSet<PMIItemModel> _connectedPMIItemModels;
        private Annotations.AnnotationItemModel _annotationItemModel;
        private object _userData;
        private MatrixKit _associatedNetModellingMatrix;
        private bool _hasSentCrossSectioningMessage;

        /// <summary>
        /// Set by the constructors (null, or the source item's when copying); nothing in this
        /// design reads it.
        /// </summary>
        private object bw;

        #endregion

        #region Construction

        private void SetCADModelItemModel(CADModelItemModel cadModelItemModel)
        {
            // A CAD model is the CAD model of its own items.
            CADModelItemModel = cadModelItemModel ?? this as CADModelItemModel;
        }

        /// <summary>
        /// A new item starts with its parent's flags (visible and all geometry displayed under a
        /// root); the parent counts them once the item is added to its children.
        /// </summary>
        private void AttachToParent(AssemblyBranchItemModel parent)
        {
            _isVisible.Value = parent?._isVisible.Value ?? true;
            _displaySurfacesAndSolids.Value = parent?._displaySurfacesAndSolids.Value ?? true;
            _displayCurveAndPolyWire.Value = parent?._displayCurveAndPolyWire.Value ?? true;
            _displayPoints.Value = parent?._displayPoints.Value ?? true;
        }

        /// <summary>
        /// The id kept in the entity's GUID attribute; an entity without one gets a new GUID there,
        /// so it keeps its id when the model is saved.
        /// </summary>
        public static string GetComponentId(Component component, IntPtr exchangeEntity)
        {
            var attributeName = KeepIfExternalAttributeName + "_Pellenix_GUID";
            if (HPS.Exchange.Entity.GetAttribute(exchangeEntity, attributeName, out var id) && !string.IsNullOrEmpty(id))
                return id;

            id = Guid.NewGuid().ToString();
            HPS.Exchange.Entity.SetAttribute(exchangeEntity, attributeName, id);
            return id;
        }

        /// <summary>
        /// The item keeps the entity it was made from, so GetExchangeEntity needs no lookup.
        /// </summary>
        private static void RegisterExchangeEntity(AssemblyItemModel assemblyItemModel, IntPtr exchangeEntity)
        {
            assemblyItemModel._exchangeEntity = exchangeEntity;
        }

        /// <summary>
        /// The component's name, or its kind when it has none.
        /// </summary>
        public static string GetAssemblyItemName(Component component)
        {
            HPS.Exchange.Entity.GetName(GetExchangeEntity(component), out var name);
            var componentType = component?.GetComponentType().ToString();
            return CreateAssemblyItemName(name, componentType, componentType);
        }

        #endregion

        #region Parts and materials

        /// <summary>
        /// The parts in the branch's subtree.
        /// </summary>
        public static IEnumerable<AssemblyBranchItemModel> GetAssemblyItemParts(AssemblyBranchItemModel assemblyBranchItemModel)
        {
            return assemblyBranchItemModel.GetAllAssemblyItemsByType<AssemblyBranchItemModel>(AssemblyItemType.Part);
        }

        private void SetMaterial(AssemblyItemModel target, Common.ViewModels.MaterialViewModel material)
        {
            target = target ?? this;
            _selectedMaterial = material;
            target._selectedMaterial = material;
            if (material == null)
                Graphics3DModel.MaterialViewModelsByAssemblyItemModel.Remove(target);
            else
                Graphics3DModel.MaterialViewModelsByAssemblyItemModel[target] = material;
        }

        /// <summary>
        /// Faces of a solid body close a volume.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                for (AssemblyItemModel item = this; item != null; item = item.Parent)
                {
                    if ((item.Type & AssemblyItemType.Solid) != 0)
                        return true;
                }
                return false;
            }
        }

        public bool HasModellingMatrix => SegmentKey != null && SegmentKey.ShowModellingMatrix(out MatrixKit _);

        /// <summary>
        /// The type family an item type belongs to (BRepSolid and PolyBRepSolid are solids, ...).
        /// </summary>
        public static AssemblyItemType GetBaseType(AssemblyItemType type)
        {
            foreach (var baseType in new[] { AssemblyItemType.Solid, AssemblyItemType.OpenShell, AssemblyItemType.Surface })
            {
                if (type != 0 && (baseType & type) == type)
                    return baseType;
            }
            return type;
        }

        /// <summary>
        /// Feature user data keeps text only; numbers are told by their value.
        /// </summary>
        private static IO.Data.Analysis.RuleBasedColoring.MetadataType GetMetadataType(Exchange.SpinFireExchange.MetaDataKeyAndValue metaData)
        {
            if (long.TryParse(metaData.value, out _))
                return IO.Data.Analysis.RuleBasedColoring.MetadataType.Integer;
            if (double.TryParse(metaData.value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _))
                return IO.Data.Analysis.RuleBasedColoring.MetadataType.Double;
            return IO.Data.Analysis.RuleBasedColoring.MetadataType.String;
        }

        #endregion

        #region Colors

        public Color? GetNetColor(SegmentStateStyle.StyleType colorType, int viewIndex)
        {
            return GetColorForSegmentStateModelStyle(this, colorType, viewIndex, SegmentStateStyle.Layer.Default);
        }

        /// <summary>
        /// The color set on the item itself, null when it takes its color from above.
        /// </summary>
        public Color? GetIndividualSetting(SegmentStateStyle.StyleType colorType, int viewIndex)
        {
            return IsStyleSet(colorType, viewIndex, SegmentStateStyle.Layer.Default) ? GetNetColor(colorType, viewIndex) : null;
        }

        /// <summary>
        /// The color the item's style sets in the view, if any.
        /// </summary>
        public Color? GetColorFromStyle(Graphics3DView graphics3DView, SegmentStateStyle.StyleType styleType)
        {
            if (graphics3DView == null || !SegmentStateModelExists() || !GetOrCreateSegmentStateModel(out var segmentStateModel) ||
                !segmentStateModel.TryGetSegmentStateStyle(graphics3DView.Index, out var segmentStateStyle))
                return null;
            return segmentStateStyle.GetColor(styleType);
        }

        /// <summary>
        /// Drops the front or back color of the item and its subtree in the view (style and state).
        /// </summary>
        public void ResetColorRecursively(SegmentStateStyle.StyleType colorType, int viewIndex)
        {
            foreach (var item in GetAllAssemblyItems())
            {
                var isFront = colorType == SegmentStateStyle.StyleType.FrontColor;
                Graphics3DModel.Graphics3DViews[viewIndex].GetAssemblyItemState(item)?.RemoveValue(
                    isFront ? AssemblyItemState.AssemblyItemStateType.FrontColor : AssemblyItemState.AssemblyItemStateType.BackColor);
                if (!item.SegmentStateModelExists() || !item.GetOrCreateSegmentStateModel(out var segmentStateModel) ||
                    !segmentStateModel.TryGetSegmentStateStyle(viewIndex, out var segmentStateStyle))
                    continue;
                if (isFront)
                    segmentStateStyle.UnsetFrontColor();
                else
                    segmentStateStyle.UnsetBackColor();
            }
        }

        /// <summary>
        /// With part colors for the profile faces, a cut face shows the item's front color.
        /// </summary>
        public Color? GetFixedProfileColor()
        {
            return FrontColor;
        }

        #endregion

        #region PMI and view items

        /// <summary>
        /// PMI and view items keep their own visibility next to the segment style.
        /// </summary>
        public void SetPMIAndViewVisibility(bool isVisible, int viewIndex)
        {
            SetTreeFlag(_isVisible, isVisible, viewIndex);
            Graphics3DModel.SetInvisibleStyleForAssemblyItem(this, !isVisible, viewIndex);
        }

        /// <summary>
        /// The item's flag follows its state in the associated view (visible when it has none).
        /// </summary>
        protected void UpdatePMIVisibility()
        {
            var viewIndex = Graphics3DModel.AssociatedViewIndex;
            var state = viewIndex < 0 ? null : Graphics3DModel.Graphics3DViews[viewIndex].GetAssemblyItemState(this);
            _isPMIVisible = state == null || !state.IsInvisible;
            _isVisible.Value = _isPMIVisible;
        }

        /// <summary>
        /// Draws the item (and with includeChildren its subtree) hidden or shown in the view as
        /// its state there says.
        /// </summary>
        public void UpdateInvisibleStyle(bool includeChildren, int viewIndex)
        {
            var graphics3DView = Graphics3DModel.Graphics3DViews[viewIndex];
            foreach (var item in includeChildren ? GetAllAssemblyItems() : new[] { this })
                Graphics3DModel.SetInvisibleStyleForAssemblyItem(item, graphics3DView.GetAssemblyItemState(item)?.IsInvisible ?? false, viewIndex);
        }

        /// <summary>
        /// Every item of the subtree shows as visible again; with a view index the view's invisible
        /// styles and states are dropped too.
        /// </summary>
        public void ResetVisibilityTreeStates(int viewIndex, bool applyStyles)
        {
            foreach (var item in GetAllAssemblyItems())
            {
                if (viewIndex < 0)
                    item._isVisible.Value = true;
                else
                    item.SetIsVisible(true, viewIndex, true, applyStyles, applyStyles, null, true);
            }
        }

        #endregion

        #region Tree maintenance

        /// <summary>
        /// Whether the item is hidden in the selected view.
        /// </summary>
        public bool CurrentViewIsInvisible()
        {
            return Graphics3DModel.SelectedGraphics3DView?.GetAssemblyItemState(this)?.IsInvisible ?? false;
        }

        public IEnumerable<TAssemblyItemModel> RecursivelyGetAssemblyItemsByType<TAssemblyItemModel>() where TAssemblyItemModel : AssemblyItemModel
        {
            return GetAllAssemblyItems().OfType<TAssemblyItemModel>();
        }

        /// <summary>
        /// The styles of the subtree name keys of the reloaded components, so they are built again.
        /// </summary>
        public void InvalidateStateModelStylesAffectedByKeyPath()
        {
            foreach (var item in GetAllAssemblyItems())
            {
                if (item.SegmentStateModelExists() && item.GetOrCreateSegmentStateModel(out var segmentStateModel))
                    segmentStateModel.InvalidateStyles();
            }
        }

        /// <summary>
        /// Markups measuring items of the subtree go with them.
        /// </summary>
        private void RecursivelyRemoveAssociatedMarkups()
        {
            foreach (var item in GetAllAssemblyItems())
            {
                if (item._markups == null)
                    continue;
                foreach (var markupModel in item._markups.ToArray())
                    markupModel.MarkupGroupModel?.DeleteMarkupModel(markupModel);
                item._markups = null;
            }
        }

        /// <summary>
        /// Items drawn from keys with no component behind them are tracked by their keys; the
        /// subtree's keys leave that set.
        /// </summary>
        private void RemoveEntitiesLegacyKeysOrComponents()
        {
            foreach (var item in GetAllAssemblyItems())
            {
                if (item.Component == null && item.Key != null)
                    Graphics3DModel.KeysWithoutComponents.Remove(item.Key);
            }
        }

        /// <summary>
        /// Drops the entries of the subtree's items of the type from a legacy file's lookup.
        /// </summary>
        private void RemoveChildrenAssemblyItemsFromLegacyDictionary<TAssemblyItemModel>(Dictionary<Guid, TAssemblyItemModel> assemblyItemModelsByGuid, AssemblyItemType type)
            where TAssemblyItemModel : AssemblyItemModel
        {
            foreach (var entry in assemblyItemModelsByGuid.Where(e => GetBaseType(e.Value.Type) == type && (e.Value == this || IsAncestorOf(e.Value))).ToList())
                assemblyItemModelsByGuid.Remove(entry.Key);
        }

        /// <summary>
        /// After a state value is removed the item is drawn and shown in the tree as its remaining
        /// state says.
        /// </summary>
        private void HandleViewIndependentResets(AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            var graphics3DView = Graphics3DModel.SelectedGraphics3DView;
            graphics3DView.ApplyAssemblyItemStateStyle(this);
            UpdateTreeStates(graphics3DView.GetAssemblyItemState(this) ?? new AssemblyItemState(), graphics3DView.Index, false);
        }

        /// <summary>
        /// Reloads the components of the edited subtrees and puts the items' view states back on
        /// the new items.
        /// </summary>
        protected static void ReloadTreeAfterEditUsingParent(Graphics3DModel graphics3DModel, List<AssemblyBranchItemModel> componentTopAncestors,
            List<AssemblyBranchItemModel> cadModelTopAncestors, ProgressNotifierModel notifier,
            IDictionary<AssemblyBranchItemModel, IntPtr> cadModelEntitiesByItem = null)
        {
            var topAncestors = componentTopAncestors.Concat(cadModelTopAncestors)
                .Concat(cadModelEntitiesByItem?.Keys ?? Enumerable.Empty<AssemblyBranchItemModel>()).Distinct().ToList();
            var segmentStateModelTrees = topAncestors.Select(item => (SegmentStateModelTree?)new SegmentStateModelTree(item)).ToArray();
            ReloadComponents(graphics3DModel, topAncestors, segmentStateModelTrees, notifier);
        }

        /// <summary>
        /// Reloads the parent the copied items were added to.
        /// </summary>
        protected static void ReloadTreeAfterEdit(Graphics3DModel graphics3DModel, AssemblyBranchItemModel parent, IEnumerable<AssemblyItemModel> copiedAssemblyItems,
            ProgressNotifierModel notifier)
        {
            var parents = new List<AssemblyBranchItemModel> { parent };
            ReloadTreeAfterEditUsingParent(graphics3DModel, parents, parents, notifier);
        }

        #endregion

        #region Physical properties

        /// <summary>
        /// The B-rep faces (surface items) under the items.
        /// </summary>
        private static List<AssemblyItemModel> GetAllBRepTopoFaceItems(List<AssemblyItemModel> assemblyItemModels)
        {
            return assemblyItemModels.SelectMany(item => item.GetAllAssemblyItemsByBaseType(AssemblyItemType.Surface)).ToList();
        }

        private static PhysicalPropertiesCalculationData TessellationCalculationData => new PhysicalPropertiesCalculationData
        {
            CenterOfMassCalculationType = IO.Data.Markups.CalculationType.Tessellation,
            VolumeCalculationType = IO.Data.Markups.CalculationType.Tessellation,
            SurfaceCalculationType = IO.Data.Markups.CalculationType.Tessellation
        };

        /// <summary>
        /// Each face measured on its own; a face without tessellation is left out.
        /// </summary>
        private static void GetProgressionPhysicalProperties(List<AssemblyItemModel> topoFaces, out List<PhysicalProperties> physicalProperties,
            out List<PhysicalPropertiesCalculationData> calculationData)
        {
            physicalProperties = new List<PhysicalProperties>();
            calculationData = new List<PhysicalPropertiesCalculationData>();
            foreach (var topoFace in topoFaces)
            {
                if (!TryMeasureTessellation(topoFace, out var faceProperties))
                    continue;
                physicalProperties.Add(faceProperties);
                calculationData.Add(TessellationCalculationData);
            }
        }

        /// <summary>
        /// The sum of the measured parts: volumes and areas add up, the centre of mass is their
        /// volume-weighted mean and the weight follows from the material's density.
        /// </summary>
        private static bool CalculatePhysicalProperties(Graphics3DModel graphics3DModel, List<PhysicalProperties> physicalProperties,
            List<PhysicalPropertiesCalculationData> calculationData, Common.ViewModels.MaterialViewModel material,
            out PhysicalProperties total, out PhysicalPropertiesCalculationData totalCalculationData)
        {
            total = new PhysicalProperties { CenterOfMass = Point3D.Origin };
            totalCalculationData = calculationData.Count > 0 ? calculationData[0] : TessellationCalculationData;
            if (physicalProperties.Count == 0)
                return false;

            double x = 0, y = 0, z = 0;
            foreach (var part in physicalProperties)
            {
                total.Volume += part.Volume;
                total.Area += part.Area;
                x += part.CenterOfMass.X * part.Volume;
                y += part.CenterOfMass.Y * part.Volume;
                z += part.CenterOfMass.Z * part.Volume;
            }
            if (total.Volume != 0)
                total.CenterOfMass = new Point3D(x / total.Volume, y / total.Volume, z / total.Volume);
            total.Weight = total.Volume * (material?.Density ?? 0);
            total.IsTrueVolume = total.Volume > 0 && physicalProperties.All(part => part.IsTrueVolume);
            return true;
        }

        /// <summary>
        /// All the faces measured together; the volume counts as verified only where every face
        /// closes it (Closed), Open otherwise, and Unknown when verification is off.
        /// </summary>
        private static (PhysicalProperties AssemblyItemModel, PhysicalPropertiesCalculationData CalculatedPhysicalProperties,
            VolumeVerificationState VolumeVerificationState, bool? SkipChecksIfTrue)?
            CalculatedTotalPhysicalProperties(Graphics3DModel graphics3DModel, List<AssemblyItemModel> topoFaces, bool verifyVolume,
                bool areAllFacesClosed, bool? skipChecksIfTrue)
        {
            GetProgressionPhysicalProperties(topoFaces, out var physicalProperties, out var calculationData);
            if (!CalculatePhysicalProperties(graphics3DModel, physicalProperties, calculationData, null, out var total, out var totalCalculationData))
                return null;

            var verificationState = !verifyVolume ? VolumeVerificationState.Unknown
                : areAllFacesClosed ? VolumeVerificationState.Closed : VolumeVerificationState.Open;
            return (total, totalCalculationData, verificationState, skipChecksIfTrue);
        }

        /// <summary>
        /// Area, volume and centre of the item's tessellation in world space. The volume is the
        /// sum of the signed tetrahedra from the origin to each triangle, so faces that close a
        /// solid add up to its volume.
        /// </summary>
        private static bool TryMeasureTessellation(AssemblyItemModel assemblyItemModel, out PhysicalProperties properties)
        {
            properties = null;
            List<Point[]> pointLists;
            List<int[]> faceLists;
            if (assemblyItemModel.KeyType == HPS.Type.ShellKey)
            {
                var shellKey = new ShellKey(assemblyItemModel.Key);
                if (!shellKey.ShowPoints(out Point[] points) || !shellKey.ShowFacelist(out int[] faceList))
                    return false;
                pointLists = new List<Point[]> { assemblyItemModel.NetModellingMatrix.Transform(points) };
                faceLists = new List<int[]> { faceList };
            }
            else
            {
                Math3DUtilities.GetPointAndFaceLists(assemblyItemModel, out pointLists, out faceLists);
            }
            if (pointLists.Count == 0)
                return false;

            double area = 0, volume = 0, x = 0, y = 0, z = 0;
            for (int shell = 0; shell < pointLists.Count; shell++)
            {
                var points = pointLists[shell];
                var faceList = faceLists[shell];
                area += Math3DUtilities.SurfaceArea(points, faceList);
                for (int i = 0; i < faceList.Length; i += Math.Abs(faceList[i]) + 1)
                {
                    // Each polygon is split into a fan of triangles around its first point.
                    for (int j = 2; j < Math.Abs(faceList[i]); j++)
                    {
                        Point a = points[faceList[i + 1]], b = points[faceList[i + j]], c = points[faceList[i + j + 1]];
                        double tetrahedron = (a.x * ((double)b.y * c.z - (double)b.z * c.y) - a.y * ((double)b.x * c.z - (double)b.z * c.x) +
                                              a.z * ((double)b.x * c.y - (double)b.y * c.x)) / 6;
                        volume += tetrahedron;
                        x += tetrahedron * (a.x + b.x + c.x) / 4;
                        y += tetrahedron * (a.y + b.y + c.y) / 4;
                        z += tetrahedron * (a.z + b.z + c.z) / 4;
                    }
                }
            }

            properties = new PhysicalProperties
            {
                Area = area,
                Volume = volume,
                CenterOfMass = volume != 0 ? new Point3D(x / volume, y / volume, z / volume) : Point3D.Origin,
                IsTrueVolume = assemblyItemModel.IsClosed
            };
            return true;
        }

        #endregion
    }
}
