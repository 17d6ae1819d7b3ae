using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Media;
using Caliburn.Micro;
using HPS;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.TreeListView;
using SpinFire.Geometry;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using static SpinFire.Graphics.Models.Views.AssemblyItemStates.SegmentStateStyle;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;
using SpinFire.LinearAlgebra.Primitives;
using ColorUtilities = SpinFire.Graphics.Utilities.ColorUtilities;
using StyleKey = HPS.StyleKey;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem, IDisposable,
        IRegisterChanges, ITreeItem<ITreeBranchItem<AssemblyItemModel>>
    {
        /// <summary>
        /// Convenience HPS.Component method for setting KeyPath.
        /// </summary>
        public static void GetKeyPath(ref KeyPath keyPath, Key key, HPS.Type? keyType, AssemblyBranchItemModel parent)
        {
            // Only builds a path once: an existing keyPath is left untouched, and a null key
            // leaves keyPath null.
            if (keyPath is not null || key is null)
            {
                return;
            }

            // The item's own key always comes first, so a parentless item still gets a one-entry
            // path.
            keyPath = new KeyPath();
            keyPath.PushBack(key);

            // If parent is null, return and just assign key.
            if (parent is null || parent.SegmentKey is null)
            {
                return;
            }

            // If key is of Type.SegmentKey, build a key path that goes all the way back to the top-level model.
            if (keyType == HPS.Type.SegmentKey)
            {
                // Get the SegmentKey.
                SegmentKey segmentKey = new(key);

                // Attempt to get the include key that references the parent segment.
                IncludeKey? includeKey = GraphicsModel.GetIncludeKey(segmentKey, parent.SegmentKey);

                // If include key is null, the segmentKey we're trying to reference is normally a sub-assembly...see ball bearing example.
                // Try getting the owner and check for a binding include key.
                if (includeKey is null)
                {
                    // Fallback for a segment not directly included under the parent: its owner is
                    // pushed after the key, and the include is looked up from the owner instead.
                    SegmentKey ownerSegmentKey = segmentKey.Owner();
                    keyPath.PushBack(ownerSegmentKey);

                    // Try getting the binding include key now.
                    includeKey = GraphicsModel.GetIncludeKey(ownerSegmentKey, parent.SegmentKey);
                }

                // If include key still null, makes things really difficult to gen a key path.
                // Otherwise, push the include key to the end of the array.
                if (includeKey is not null)
                {
                    // When neither lookup finds an include key, nothing is pushed here and the
                    // path goes straight from the segment keys to the parent's path.
                    keyPath.PushBack(includeKey);
                }
            }

            // Then, append the parent component's KeyPath.
            keyPath.PushBack(parent.GetKeyPath());
        }

        /// <summary>
        /// Gets the native Exchange entity for a <see cref="HPS.Component"/>.
        /// </summary>
        /// <param name="component">A <see cref="HPS.Component"/>.</param>
        /// <returns>A pointer to the Exchange entity that the <see cref="HPS.Component"/> represents.</returns>
        public static nint GetExchangeEntity(HPS.Component component)
        {
            // A null component yields IntPtr.Zero rather than throwing.
            if (component is not null)
            {
                switch (component.GetComponentType())
                {
                    case HPS.Component.ComponentType.ExchangeModelFile:
                        // Model files and views need their own Exchange wrappers; every other
                        // component type goes through the generic Exchange component.
                        return new HPS.Exchange.CADModel(component).GetExchangeEntity();

                    case HPS.Component.ComponentType.ExchangeView:
                        return new HPS.Exchange.Capture(component).GetExchangeEntity();

                    default:
                        return new HPS.Exchange.Component(component).GetExchangeEntity();
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Determines whether an <see cref="AssemblyItemType"/> is considered solid.  Actualy "solid" and
        /// "surface" are just markup assembly naming conventions for <see cref="AssemblyItemType"/>, and
        /// can change in the future.
        /// </summary>
        /// <param name="type">An <see cref="AssemblyItemType"/> to check.</param>
        /// <returns>True if the <paramref name="type"/> is considered solid.</returns>
        public static bool IsSolid(AssemblyItemType type)
        {
            // AssemblyItemType is used as a flag set, so any overlap with the Solid bits counts; a
            // value with both Solid and Surface bits passes both this and IsSurface.
            return (type & AssemblyItemType.Solid) != 0;
        }

        /// <summary>
        /// Determines whether an <see cref="AssemblyItemType"/> is considered a surface.  Actualy "solid" and
        /// "surface" are just markup assembly naming conventions for <see cref="AssemblyItemType"/>, and
        /// can change in the future.
        /// </summary>
        /// <param name="type">An <see cref="AssemblyItemType"/> to check.</param>
        /// <returns>True if the <paramref name="type"/> is considered a surface.</returns>
        public static bool IsSurface(AssemblyItemType type)
        {
            return (type & AssemblyItemType.Surface) != 0;
        }

        /// <summary>
        /// Determines whether an <see cref="AssemblyItemType"/> is considered solid or an open-shell.
        /// </summary>
        /// <param name="type">An <see cref="AssemblyItemType"/> to check.</param>
        /// <returns>True if the <paramref name="type"/> is considered solid or a surface.</returns>
        public static bool IsSolidOrOpenShell(AssemblyItemType type)
        {
            // True when any one of the four solid or open-shell B-rep flags is present.
            return (type & (AssemblyItemType.BRepSolid |
                            AssemblyItemType.PolyBRepSolid |
                            AssemblyItemType.BRepOpenShell |
                            AssemblyItemType.PolyBRepOpenShell)) != 0;
        }

        /// <summary>
        /// Gets the <see cref="Vector3D"/> representing the scale.
        /// </summary>
        /// <returns>The scale.</returns>
        public static Vector3D GetScale(AssemblyItemModel assemblyItem)
        {
            // Items without a segment key, or whose matrix cannot be read, report unit scale.
            if (assemblyItem.SegmentKey is not null &&
                assemblyItem.NetModellingMatrix.ShowElements(out float[] ime))
            {
                // Each axis scale is the length of one matrix column, read from the row-major
                // 16-element array; for example a column of 2, 0, 0 gives a scale of 2 on that
                // axis.
                double scaleX = new Vector3F(ime[0], ime[4], ime[8]).Length();
                double scaleY = new Vector3F(ime[1], ime[5], ime[9]).Length();
                double scaleZ = new Vector3F(ime[2], ime[6], ime[10]).Length();

                return new Vector3D(scaleX, scaleY, scaleZ);
            }

            return Vector3D.One;
        }

        /// <summary>
        /// Gets the parts of all child <see cref="AssemblyBranchItemModel"/>s.
        /// </summary>
        private static IEnumerable<AssemblyBranchItemModel> GetChildAssemblyItemParts(
            AssemblyBranchItemModel assemblyBranchItemModel)
        {
            // Only branch children are visited; leaf children contribute no parts.
            return assemblyBranchItemModel.Children.OfType<AssemblyBranchItemModel>()
                .SelectMany(GetAssemblyItemParts);
        }

        /// <summary>
        /// Returns true if the style type is set for the given view and layer.
        /// </summary>
        /// <param name="styleType">The style type.</param>
        /// <param name="viewIndex">The view index in question.</param>
        /// <param name="layer">The layer.</param>
        public bool IsStyleSet(StyleType styleType, int viewIndex, Layer layer)
        {
            // Check to see if segmentStateModel and segmentStateStyle exist at the view index requested.
            if (!SegmentStateModelExists() || !GetOrCreateSegmentStateModel(out SegmentStateModel segmentStateModel))
            {
                // Both checks must pass before any state is touched. The second call gets or
                // creates, so the existence test runs first to avoid creating a state model just
                // to answer a query.
                return false;
            }

            // Check to see whether style exists at view index.
            if (!segmentStateModel.SegmentStateStyleExistsAtView(viewIndex))
            {
                return false;
            }

            // This shouldn't be null...we just checked if it exists.
            SegmentStateStyle? segmentStateStyle = segmentStateModel.GetOrCreateSegmentStateStyle(viewIndex);
            // SegmentStateStyleExistsAtView was checked above, so get-or-create here returns the
            // existing style rather than making a new one.
            return segmentStateStyle.IsStyleApplied(styleType, layer);
        }

        /// <summary>
        /// Gets colors using hierarchical ownership.
        /// </summary>
        private Color? GetColor(Func<MaterialMappingKit, RGBAColor> getColor, Color rootColor)
        {
            // Walks up the segment owner chain, and the first valid material colour from any style
            // on the way wins, so nearer segments override their owners.
            SegmentKey? segmentKey = SegmentKey;
            while (segmentKey is not null)
            {
                segmentKey.GetStyleControl()
                    .ShowAllSegment(out StyleKey[] styleKeys);

                foreach (StyleKey styleKey in styleKeys)
                {
                    // The style source segment, not the styled segment, supplies the material
                    // mapping.
                    styleKey.ShowSource(out _, out SegmentKey? source, out _);
                    source.ShowMaterialMapping(out var materialMappingKit);
                    RGBAColor materialColor = getColor(materialMappingKit);

                    if (materialColor.IsValid())
                    {
                        return ColorUtilities.ColorFromRGBAColor(materialColor);
                    }
                }

                //If it is a root segment, return root color.
                if (!segmentKey.HasOwner())
                {
                    // A root segment with no valid colour in its styles falls back to the caller's
                    // root colour instead of null.
                    return rootColor;
                }

                segmentKey = segmentKey.Owner();
            }

            //If it is not a SegmentKey, then try to manually resolve the KeyPath.
            if (SegmentKey is null)
            {
                // Items without a segment key use the net material mapping of their key path, then
                // defer to the parent's resolution; a root with no parent gives null.
                if (GetKeyPath()?.ShowNetMaterialMapping(out MaterialMappingKit materialMappingKit) ?? false)
                {
                    RGBAColor routeColor = getColor(materialMappingKit);

                    if (routeColor.IsValid())
                    {
                        return ColorUtilities.ColorFromRGBAColor(routeColor);
                    }
                }

                return Parent?.GetColor(getColor, rootColor);
            }

            // Only reached when the segment loop ends without returning, which the root check
            // above normally prevents.
            return null;
        }

        /// <summary>
        /// Sets the color material, based on a <see cref="MaterialViewModel"/>, of all children color-able objects
        /// at all depths.  This is used for SetItemModels.
        /// </summary>
        private void SetAllChildColorMaterial(AssemblyItemModel parent, MaterialViewModel viewsFilter)
        {
            IEnumerable<AssemblyBranchItemModel> parts =
                GetChildAssemblyItemParts(parent.AssemblyBranchItemModel);

            // Every part under the parent gets the filter, and the parent keeps it in ViewsFilter as well.
            parts?.Apply(part => part.ViewsFilter = viewsFilter);

            parent.ViewsFilter = viewsFilter;

            // Only set color AssemblyItemModel if we have choosen a single child item.
            // Assembly item will take on the color of the filter.
            if (!parts.Any())
            {
                // Only a parent with no child parts is recorded in the per-item filter map, so it
                // takes on the filter's colour directly.
                Graphics3DModel.MaterialViewModelsByAssemblyItemModel[parent] =
                    parent.ViewsFilter;
            }
        }

        /// <summary>
        /// Gets the color for the provided material mapping kit. 
        /// </summary>
        /// <param name="materialMappingKit">The material usage as a <see cref="MaterialMappingKit"/>.</param>
        /// <returns>The color as a <see cref="Color"/>.</returns>
        private static Color? GetColor(MaterialMappingKit materialMappingKit, bool backColor = false)
        {
            // An empty kit yields null rather than a default colour.
            if (materialMappingKit.Empty())
            {
                return null;
            }

            if (!backColor)
            {
                materialMappingKit.ShowFrontFaceChannel(Material.Channel.DiffuseColor, out var _,
                    out var diffuseColor,
                    out var _, out var _);

                // Alpha is forced to 1, so any transparency on the diffuse channel is dropped.
                return ColorUtilities.ColorFromRGBAColor(diffuseColor, 1f);
            }
            else
            {
                materialMappingKit.ShowBackFaceChannel(Material.Channel.DiffuseColor,
                    out Material.Type _, out var diffuseColor,
                    out var _, out var _);

                return ColorUtilities.ColorFromRGBAColor(diffuseColor, 1f);
            }
        }

        private Color? GetChildColor(SetItemModel setItemModel, bool backColor = false)
        {
            if (setItemModel == null || setItemModel.Children.Count == 0)
            {
                return null;
            }

            // A set only gets a colour when it holds at least one polyline and exactly one other
            // child.
            int polylineCount = setItemModel.Children.Count(c => c.IsPolyline());

            if (polylineCount == 0)
            {
                return null;
            }

            int otherCount = setItemModel.Children.Count(c => !c.IsPolyline());

            if (otherCount != 1)
            {
                return null;
            }

            int polylineCountTnm = setItemModel.Children.Count - polylineCount;

            if (otherCount == 1 && polylineCountTnm + otherCount == setItemModel.Children.Count)
            {
                var setChild = (SetItemModel)setItemModel.Children.
                    FirstOrDefault(c => c.IsSet());

                // The recursive result is not used; the colour still comes from the first
                // non-polyline child below.
                GetChildColor(setChild, backColor);
            }

            // That child is non-null here, because the count check above leaves exactly one other
            // child.
            var assemblyItemModel = setItemModel.Children.FirstOrDefault(c => !c.IsPolyline());

            if (!assemblyItemModel.GetMaterialMapping(out var materialMappingKit))
            {
                return null;
            }

            return GetColor(materialMappingKit, backColor);
        }

        private Color? GetProductOccurenceColor(RootItemModel rootItemModel, bool backColor = false)
        {
            // Only a root with a single Part child is treated as a product occurrence with its own
            // colour.
            if (rootItemModel.Children.Count != 1)
            {
                return null;
            }

            if (rootItemModel.Children[0].Type != AssemblyItemType.Part)
            {
                return null;
            }

            var partItemModel = (PartItemModel)rootItemModel.Children[0];

            // A part made only of polylines takes its colour from the first one; a part with no
            // children gets none. Line types use the line colour; other polyline-like types use
            // the diffuse colour.
            if (partItemModel.Children.Count(c => c.IsPolyline()) == partItemModel.Children.Count)
            {
                AssemblyItemModel polyline = partItemModel.Children.FirstOrDefault(c => c.IsPolyline());

                if (polyline == null || !polyline.GetMaterialMapping(out MaterialMappingKit materialMappingKit))
                {
                    return null;
                }

                if (polyline.Type == AssemblyItemType.Polyline || polyline.Type == AssemblyItemType.Polywire)
                {
                    return GetLineColor(materialMappingKit);
                }

                return GetColor(materialMappingKit, backColor);
            }

            var partItemModelNonPolylineCount = partItemModel.Children.Count(c => !c.IsPolyline());
            var setItemModelCount = partItemModel.Children.Count(c => c.IsSet());

            // Otherwise the part must hold exactly one set and, besides it, only polylines; the
            // colour comes from that set.
            if (setItemModelCount == 1 && partItemModelNonPolylineCount == setItemModelCount)
            {
                var setChild = (SetItemModel)partItemModel.Children.
                    FirstOrDefault(c => c.IsSet());

                return GetChildColor(setChild, backColor);
            }

            return null;
        }

        private static Color? GetLineColor(MaterialMappingKit materialMappingKit)
        {
            if (materialMappingKit.ShowLineColor(out Material.Type _, out var materialColor, out _))
            {
                // Line colours are scaled from 0..1 to bytes and made fully opaque; for example,
                // red 0.5 becomes 127.
                return Color.FromArgb(255, (byte)(materialColor.red * 255f), (byte)(materialColor.green * 255f),
                    (byte)(materialColor.blue * 255f));
            }

            return null;
        }

        /// <summary>
        /// Gets the color for the AssemblyItemModel type based in its corresponding
        /// HPS Component.
        /// </summary>
        protected virtual void GetColors(out Color? backColor, out Color? frontColor,
            bool getBackColor, bool getFrontColor)
        {
            // The cached colours are the fallback when no material mapping is found; colours not
            // asked for stay null.
            backColor = getBackColor ? _itemBackColor : null;
            frontColor = getFrontColor ? _itemFrontColor : null;

            if (!GetMaterialMapping(out MaterialMappingKit materialMappingKit))
            {
                return;
            }

            // Polylines and polywires have no face material, so one line colour serves as both
            // front and back.
            if (Type == AssemblyItemType.Polyline || Type == AssemblyItemType.Polywire)
            {
                var lineColor = GetLineColor(materialMappingKit);

                if (getFrontColor)
                {
                    frontColor = lineColor;
                }

                if (getBackColor)
                {
                    backColor = lineColor;
                }
            }
            else
            {
                if (getFrontColor)
                {
                    frontColor = GetColor(materialMappingKit);

                    // If the object is not the root, but its color is the same
                    // as the root's color, check to see if it's a ProductOccurrence
                    // and get the color by checking each Part's child color.
                    if (this != Graphics3DModel.Scene && frontColor.Equals(Graphics3DModel.Scene.FrontColor))
                    {
                        if (this is RootItemModel rootItem)
                        {
                            var productOccurenceColor = GetProductOccurenceColor(rootItem);

                            if (productOccurenceColor.HasValue)
                            {
                                frontColor = productOccurenceColor;
                            }
                        }
                    }
                }

                if (getBackColor)
                {
                    backColor = GetColor(materialMappingKit, true);

                    // Same as front color methid above.
                    if (this != Graphics3DModel.Scene && backColor.Equals(Graphics3DModel.Scene.BackColor))
                    {
                        if (this is RootItemModel rootItem)
                        {
                            var productOccurenceColor = GetProductOccurenceColor(rootItem, true);

                            if (productOccurenceColor.HasValue)
                            {
                                backColor = productOccurenceColor;
                            }
                        }
                    }
                }
            }
        }

        public virtual void ResetID()
        {
            // Keeps the secondary key and rebases the primary on the parent id; this needs a
            // non-null Parent.
            PersistentKey = new AssemblyPersistentKey(Parent.Id, PersistentKey.SecondaryKey);
        }

        /// <summary>
        /// Sets all Children of this <see cref="AssemblyItemModel"/> to the opposite of themselves visibility.
        /// </summary>
        public void InvertVisibility()
        {
            // If this AssemblyItemModel is not a collection.  Set the visibility
            // to the opposite of itself, if it's not computed.
            if (IsVisible.HasValue)
            {
                // A set visibility is flipped and the children are left alone; only an item with
                // no visibility of its own passes the toggle down.
                IsVisible = !IsVisible;

                return;
            }

            // Otherwise, update the children.
            foreach (AssemblyItemModel child in AssemblyBranchItemModel?.Children)
            {
                // Throws if AssemblyBranchItemModel is null, because foreach does not accept a
                // null collection.
                child.InvertVisibility();
            }
        }

        /// <summary>
        /// Gets a <see cref="MatrixKit"/> which represents the NetModellingMatrix.
        /// </summary>
        /// <returns>A <see cref="MatrixKit"/> representing the NetModellingMatrix.</returns>
        public MatrixKit GetNetModellingMatrixKit(int viewIndex)
        {
            // viewIndex -1 passes a null view to GetKeyPath; any other value indexes
            // Graphics3DViews and must be in range. The bool result of ShowNetModellingMatrix is
            // discarded, so a failed query still returns whatever kit the out parameter holds.
            _ = GetKeyPath(viewIndex != -1 ? Graphics3DModel.Graphics3DViews[viewIndex] : null)
                .ShowNetModellingMatrix(out MatrixKit netModellingMatrix);

            return netModellingMatrix;
        }

        /// <summary>
        /// Gets the physical properties of the <see cref="AssemblyItemModel"/>.
        /// </summary>
        /// <param name="volume">The volume measurement to be set.</param>
        /// <param name="weight">The weight measurement to be set.</param>
        /// <param name="area">The area measurement to be set.</param>
        /// <param name="centerOfMass">The center of mass in model space.</param>
        public bool GetPhysicalProperties(out double volume, out double weight, out double area,
            out Point3D centerOfMass)
        {
            (PhysicalProperties AssemblyItemModel, PhysicalPropertiesCalculationData CalculatedPhysicalProperties,
                VolumeVerificationState VolumeVerificationState, bool? SkipChecksIfTrue)? getPhysicalPropertiesTuple =
                GetPhysicalPropertiesAndCalculatedPhysicalPropertiesData();

            if (!getPhysicalPropertiesTuple.HasValue)
            {
                // All outputs are zeroed and the centre set to the origin, so callers must check
                // the return value before using them.
                volume = 0;
                weight = 0;
                area = 0;
                centerOfMass = Point3D.Origin;

                return false;
            }

            PhysicalProperties returnVal = getPhysicalPropertiesTuple.Value.AssemblyItemModel;

            volume = returnVal.Volume;
            weight = returnVal.Weight;
            area = returnVal.Area;
            centerOfMass = returnVal.CenterOfMass;

            return true;
        }

        /// <summary>
        /// Gets all part items in the sub tree.
        /// </summary>
        /// <param name="partsList">An empty list of <see cref="AssemblyItemModel"/>s.</param>
        public void GetPartsForCharts(ref List<AssemblyItemModel> partsList)
        {
            // Leaf items contribute nothing.
            if (AssemblyBranchItemModel is null)
            {
                return;
            }

            // Check for a CADModel with just children - see CAB file structure with CADModel child only.
            if (AssemblyBranchItemModel.Children.All(c => c.Type == AssemblyItemType.ProductOccurrence ||
                                                          c.Type == AssemblyItemType.Part ||
                                                          c.Type == AssemblyItemType.Group ||
                                                          c.Type == AssemblyItemType.CADModel))
            {
                // This item counts as a part holder only when every child is a structural node; an
                // empty child list also passes, because All is true on an empty list.
                partsList.Add(this);
            }

            // Traverse the assembly branches to get additional children.
            foreach (AssemblyItemModel child in AssemblyBranchItemModel.Children)
            {
                // Only product occurrences and CAD models are walked further; parts and groups are
                // not descended.
                if (child.Type == AssemblyItemType.ProductOccurrence ||
                    child.Type == AssemblyItemType.CADModel)
                {
                    child.GetPartsForCharts(ref partsList);
                }
            }
        }

        /// <summary>
        /// Removes all assembly items of a certain base <see cref="AssemblyItemType"/> from a given
        /// <see cref="Dictionary{Guid, T}"/>.
        /// </summary>
        /// <typeparam name="T">The specialized type of the dictionary's values.</typeparam>
        /// <param name="dictionary">The <see cref="Dictionary{Guid,T}"/> with guids for keys and other
        /// specialized values.</param>
        /// <param name="type">The specified <see cref="AssemblyItemType"/> for which to remove from
        /// the provided <paramref name="dictionary"/>.</param>
        private void RemoveAssemblyItemsWithAssemblyItemBaseType<T>(Dictionary<Guid, T> dictionary,
            AssemblyItemType type)
            where T : AssemblyItemModel
        {
            foreach (var item in GetAllAssemblyItemsByBaseType<T>(type))
            {
                // Assumes every item Id parses as a GUID; the Guid constructor throws on any other
                // format.
                var guid = new Guid(item.Id);

                if (dictionary.ContainsKey(guid))
                {
                    dictionary.Remove(guid);
                }
            }
        }

        /// <summary>
        /// Checks if the current <see cref="AssemblyItemModel"/> is modified.  Modified items
        /// will prevent innapropriate transactions from being set.  For example, if the
        /// <see cref="AssemblyItemModel"/> is modified to transparent, then perhaps modifying
        /// the ColorMapping for the Transparent style is appropriate.  Type not null means
        /// that the <param name="onlyIfTypeIsNotNull"/> must apply to the <see cref="AssemblyItemModel"/>.
        /// </summary>
        /// <param name="isTypeNotNull">Callback to determine if the <see cref="AssemblyItemState"/> type is not null.</param>
        /// <param name="checkAncestor">Treats ancestors as modified.</param>
        /// <returns>true if the <see cref="AssemblyItemModel"/> is modified; otherwise, false.</returns>
        protected bool? IsModified(Func<AssemblyItemState, bool?> isTypeNotNull, bool checkAncestor = true)
        {
            // With no selected view nothing counts as modified.
            if (Graphics3DModel.SelectedGraphics3DView is null)
            {
                return false;
            }

            foreach (var assemblyItemStatePair in Graphics3DModel.SelectedGraphics3DView.AssemblyItemStatesByAssemblyItemModel)
            {
                var assemblyItemState = assemblyItemStatePair.Value;
                var key = assemblyItemStatePair.Key;

                var typeNotNull = isTypeNotNull(assemblyItemState);

                // Null counts as applying; only an explicit false skips a state.
                if (typeNotNull != false)
                {
                    // A state on this item or on a descendant always counts; a state on an
                    // ancestor counts only when checkAncestor is set.
                    if (key == this || IsAncestorOf(key) ||
                        (checkAncestor && key.IsAncestorOf(this)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the provided Color for the provided StyleType.
        /// </summary>
        /// <param name="styleType">The StyleType to set color for.</param>
        /// <param name="newColor">The new color figured from user input.</param>
        protected virtual void SetColor(StyleType styleType, Color newColor)
        {
            // Previous colours are captured for the parent product occurrence and its whole
            // subtree before any change, so undo can restore each of them.
            AssemblyItemModel parent = TryGetParentProductOccurrenceAndCheckSiblings();

            Dictionary<AssemblyItemModel, Color?> childrenToPreviousColors = new()
            {
                { parent, parent.GetColorFromStyle(Graphics3DModel.SelectedGraphics3DView, styleType) }
            };

            // Get the color for the styleType for our parents children.
            // e.g. say we want to set a solid face color.  Here,
            // the parent (Product Occurence) will be the original color
            // if we don't do the following.
            GetChildrenPreviousColor(
                parent.AssemblyBranchItemModel, childrenToPreviousColors, styleType);

            // This will trigger creation of HPS.Style, which will change the look of the object.
            // Push the transaction onto the GraphicsModel, unless undo/redo is already in operation.
            // We're not pushing an empty transaction.  So no need to test.
            Graphics3DModel.Push(new AssemblyItemColorTransaction(this, styleType, newColor,
                Graphics3DModel.SelectedGraphics3DView, childrenToPreviousColors));

            switch (styleType)
            {
                case StyleType.FrontColor:
                    _itemFrontColor = newColor;
                    Graphics3DModel.SetFrontColorForAssemblyItem(this, newColor);
                    break;

                case StyleType.BackColor:
                    _itemBackColor = newColor;
                    Graphics3DModel.SetBackColorForAssemblyItem(this, newColor);
                    break;
            }

            UpdateSectionProfileColor();

            // Reflect the color on the section hashing.
            Graphics3DModel.SetShowProfileFaces(Graphics3DModel.SectionCutModel.ShowProfileFaces);
        }

        private void RemovePMIAssemblyItems()
        {
            foreach (var assemblyItem in GetAllAssemblyItemsByType<PMIItemModel>(AssemblyItemType.PMI))
            {
                CADModelItemModel.RemovePMI(assemblyItem);
            }
        }

        private void ClearAnnotationsForAssemblyItem()
        {
            foreach (var item in GetAllAssemblyItems())
            {
                // Unlinks each item from every edge that references it, then drops its list so no
                // back-reference remains.
                if (item._connectedPMIItemModels is not null)
                {
                    foreach (var edgeItem in item._connectedPMIItemModels)
                    {
                        edgeItem.PMISubitemModels?.Remove(item);
                    }

                    item._connectedPMIItemModels = null;
                }
            }
        }

        private void ClearAssemblyItemViewStates()
        {
            CADModelItemModel.StartupGeometryData?.ClearDescendantStatesForAssemblyItem(this);

            // A nested CAD model also clears the root model's startup states, without clearing the
            // same model twice.
            if (CADModelItemModel != RootCADModelItemModel)
            {
                RootCADModelItemModel.StartupGeometryData.ClearDescendantStatesForAssemblyItem(this);
            }

            foreach (var viewItem in Graphics3DModel.Views3DModel.UserViewGroupModel.GetViewItemModels().
                OfType<UserViewItemModel>())
            {
                viewItem.ViewData.Geometry?.ClearDescendantStatesForAssemblyItem(this);
            }
        }

        private void ClearAssemblyItemCaches()
        {
            CADModelItemModel.CADFiltersModel?.ClearDescendantAssemblyEntities(this);

            // Same rule as the view states: the root model's filters are cleared too when it
            // differs from the owning model.
            if (CADModelItemModel != RootCADModelItemModel)
            {
                RootCADModelItemModel.CADFiltersModel?.ClearDescendantAssemblyEntities(this);
            }

            // Remove from any views as well.
            foreach (var viewItem in Graphics3DModel.Views3DModel.CADViewGroupModel.GetViewItemModels()
             .OfType<CADViewItemModel>())
            {
                viewItem.FiltersModel.ClearDescendantAssemblyEntities(this);
            }
        }

        /// <summary>
        /// Calculates the most common color used in the list and returns it as a color.
        /// </summary>
        /// <returns>Color of the most common color.</returns>
        private Color GetMostCommonColor()
        {
            // Disable highlighting because this could be a solid, and cause a query.
            Graphics3DModel.DisableHighlighting();

            // Get the first n children to be the sample size.
            Random random = new(10);
            Dictionary<Color, int> colorDistribution = new();

            // Is this a solid item?  Order by random because we don't know which are children
            // of the body this item belongs to, if any.  This is necessary so that we don't accidentally
            // double count a face (both the body and the face) or something else...create a false positive.
            // Is this a surface?  The case of a surface will be a body with no children.  In this case,
            // a sample list of it's descendant surface items is the best bet.  In all other cases,
            // there is nothing to gather a sample from.
            foreach (AssemblyItemModel assemblyItem in (
                IsSolidOrOpenShell() && AssemblyBranchItemModel is not null ?
                    AssemblyBranchItemModel.Children.Where(c => c.IsSurface()) :
                        GetAllAssemblyItemsByBaseType(AssemblyItemType.Surface)).OrderBy(
                            _ => random.Next()).Take(3))
            {
                Color color = assemblyItem.FrontColor;

                if (colorDistribution.ContainsKey(color))
                {
                    colorDistribution[color]++;
                }
                else
                {
                    colorDistribution.Add(color, 1);
                }
            }
            Graphics3DModel.EnableHighlighting();

            double bestNumberSeen = 0;
            // With no samples the item's own front colour is returned. A tie keeps the colour
            // counted first, because the comparison is strict.
            Color bestTotalColor = colorDistribution.Count != 0 ? default : FrontColor;

            foreach (var colorDistributionPair in colorDistribution)
            {
                if (bestNumberSeen < colorDistributionPair.Value)
                {
                    bestTotalColor = colorDistributionPair.Key;
                    bestNumberSeen = colorDistributionPair.Value;
                }
            }

            return bestTotalColor;
        }

        /// <summary>
        /// Gets the color of the children from the parent passed, and adds a record to the
        /// provided dictionary.
        /// </summary>
        /// <param name="parentBranchItem">Parent branch to get children to.</param>
        /// <param name="childrenToPreviousColors">Dictionary of child to color to be filled with parent children.</param>
        private void GetChildrenPreviousColor(AssemblyBranchItemModel parentBranchItem,
            Dictionary<AssemblyItemModel, Color?> childrenToPreviousColors, StyleType styleType)
        {
            if (parentBranchItem is null)
            {
                return;
            }

            foreach (AssemblyItemModel child in parentBranchItem.Children)
            {
                Color? color = child.GetColorFromStyle(Graphics3DModel.SelectedGraphics3DView,
                    styleType);

                // Only children with a colour set in this style are recorded; every descendant is
                // still walked.
                if (color.HasValue)
                {
                    // Dictionary.Add throws if an item appears twice in the tree walk.
                    childrenToPreviousColors.Add(child, color.Value);
                }

                GetChildrenPreviousColor(child.AssemblyBranchItemModel, childrenToPreviousColors, styleType);
            }
        }

        /// <summary>
        /// Gets the material mapping, usign current DetailLevel.  This method disables highlighting to prevent
        /// any unforseen geometry queries.
        /// </summary>
        /// <param name="materialMappingKit">The net material mapping of this item.</param>
        /// <returns>true if material mapping exist on model; otherwise, false.</returns>
        protected internal virtual bool GetMaterialMapping(out MaterialMappingKit materialMappingKit)
        {
            // Highlighting is disabled for the query and enabled again afterwards. An exception
            // from the query would leave it disabled.
            Graphics3DModel.DisableHighlighting();
            bool getSucceeded = GetKeyPath(Graphics3DModel.SelectedGraphics3DView).ShowNetMaterialMapping(
                out materialMappingKit);
            Graphics3DModel.EnableHighlighting();

            return getSucceeded;
        }

        /// <summary>
        /// Gets the physical properties of the AssemblyItemModel.
        /// </summary>
        /// <returns>The physical properties, or null if they can't be calculated.</returns>
        private (PhysicalProperties AssemblyItemModel, PhysicalPropertiesCalculationData CalculatedPhysicalProperties,
            VolumeVerificationState VolumeVerificationState, bool? SkipChecksIfTrue)?
            GetPhysicalPropertiesAndCalculatedPhysicalPropertiesData(bool? skipChecksIfTrue = null)
        {
            // Collects B-rep faces under this item. A surface item counts itself as well, and
            // Distinct stops it being counted twice.
            List<AssemblyItemModel> topoFaces = GetAllBRepTopoFaceItems(new List<AssemblyItemModel>() { this });

            if (IsSurface())
            {
                topoFaces.Add(this);
            }

            topoFaces = [.. topoFaces.Distinct()];

            // No faces means there is nothing to measure, so the result is null.
            if (topoFaces.Count == 0)
            {
                return null;
            }

            // Take note of whether all faces are closed.
            bool faceClosedCheckStopper = topoFaces.All(c => c.IsClosed);

            // Each time we get physical properties, check if we're a BRepOpenShell or PolyBRepOpenShell type.
            // If so, get all of our BRepSurface items and ensure the state has the topoFaceInShell value.
            if (!skipChecksIfTrue.HasValue && !faceClosedCheckStopper)
            {
                // Are any not closed.
                if (topoFaces.Any(c => !c.IsClosed))
                {
                    skipChecksIfTrue = false;
                }
            }

            // Open faces are dropped only when the caller asked for it explicitly.
            if (skipChecksIfTrue == true)
            {
                // Don't check isClosed, if we're an open shell. We'll get a false result every time.
                topoFaces.RemoveAll(c => !c.IsClosed);
            }

            // Only used to remove false positive progress checks.
            if (!Graphics3DModel.ForceHealing && !faceClosedCheckStopper)
            {
                // The per-face route is used only when some faces are open and healing is not
                // forced.
                GetProgressionPhysicalProperties(topoFaces,
                    out List<PhysicalProperties> totalProgressionPhysicalProperties,
                    out List<PhysicalPropertiesCalculationData> totalProgressionCalculationData);

                // Carefull. Going forward, topoFaces.Count != totalProgressionPhysicalProperties.Count.
                // If not equal, this means that there was a failure getting a physical property for a face.
                if (totalProgressionPhysicalProperties.Count == topoFaces.Count)
                {
                    if (CalculatePhysicalProperties(Graphics3DModel, totalProgressionPhysicalProperties, totalProgressionCalculationData,
                        default, out PhysicalProperties totalProgressionAssemblyItemModel, out PhysicalPropertiesCalculationData totalProgressionCalculatedData))
                    {
                        // The volume is reported Unknown when verification is off; otherwise it is
                        // Verified or Unverified by IsTrueVolume.
                        return (totalProgressionAssemblyItemModel, totalProgressionCalculatedData,
                            SpinFire.Common.Properties.Viewer3DSettings.Default.VerifyVolume ?
                            totalProgressionAssemblyItemModel.IsTrueVolume ? VolumeVerificationState.Verified : VolumeVerificationState.Unverified : VolumeVerificationState.Unknown, skipChecksIfTrue);
                    }
                }
            }

            return CalculatedTotalPhysicalProperties(Graphics3DModel, topoFaces, SpinFire.Common.Properties.Viewer3DSettings.Default.VerifyVolume, faceClosedCheckStopper, skipChecksIfTrue);
        }

        /// <summary>
        /// Calls are removed from non-DEBUG builds, arguments included.
        /// </summary>
        [Conditional("DEBUG")]
        private static void AppendDebugString(string str, ref string debugVar)
        {
            debugVar += $" ({str})";
        }
    }
}
