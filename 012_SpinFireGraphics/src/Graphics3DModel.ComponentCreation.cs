/*
 * Builds the viewer's scene components for a loaded CAD assembly tree and handles the related view
 * settings: translated item-type names, PMI front rendering, static-state tracking and import
 * options. CreateComponent walks a CAD model's visible product occurrences. Each branch either
 * reuses the component its source entity already has, when nothing at or below it is hidden,
 * transformed or recoloured, or is rebuilt from its children through the CreateSegment methods and
 * then given its matrix and colour. The ContainedIn and ApplyFrontColor helpers search below a
 * node for front-colour changes, so that choice is made before anything is built. The remaining
 * helpers look up tree items by persistent key and keep the per-item state dictionary free of
 * default entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.LinearAlgebra.Primitives;
using static SpinFire.Graphics.Models.Assembly.AssemblyItemModel;
using GeometryData = SpinFire.Graphics.Models.Views.Serialization.GeometryData;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Loads the translated names from the resource files.
        /// </summary>
        static void LoadTranslatedStringNames()
        {
            // Each lookup falls back to the resource key itself when there is no running
            // application or no matching resource, so every name is set even outside the UI.
            AssemblyItemTypeName = Application.Current?.TryFindResource("Assembly")?.ToString() ?? "Assembly";
            PartItemType = Application.Current?.TryFindResource("Part")?.ToString() ?? "Part";
            // Solid and poly solid items share the same "Solid" resource, so both types show the
            // same label.
            BRepItemType = Application.Current?.TryFindResource("Solid")?.ToString() ?? "Solid";
            PolyBRepItemType = Application.Current?.TryFindResource("Solid")?.ToString() ?? "Solid";
            OpenShellItemType = Application.Current?.TryFindResource("OpenShell")?.ToString() ?? "OpenShell";
            SetItemType = Application.Current?.TryFindResource("Set")?.ToString() ?? "Set";
            SurfaceItemType = Application.Current?.TryFindResource("Surface")?.ToString() ?? "Surface";
            PointsetItemType = Application.Current?.TryFindResource("Pointset")?.ToString() ?? "Pointset";
            PolylineItemType = Application.Current?.TryFindResource("Polyline")?.ToString() ?? "Polyline";
            PlaneItemType = Application.Current?.TryFindResource("Plane")?.ToString() ?? "Plane";
            PolywireItemType = Application.Current?.TryFindResource("Polywire")?.ToString() ?? "Polywire";
            FeaturesTranslation = Application.Current?.TryFindResource("Features")?.ToString() ?? "Features";
            FeatureGroupTranslation = Application.Current?.TryFindResource("FeatureGroup")?.ToString() ?? "FeatureGroup";
            // FeatureName serves as both the resource key and the fallback text.
            FeatureTranslation = Application.Current?.TryFindResource(FeatureName)?.ToString() ?? FeatureName;
        }

        /// <summary>
        /// The only non-default value in the new state is the model's current default render mode.
        /// </summary>
        private AssemblyItemState CreateDefaultAssemblyItemState()
        {
            return new AssemblyItemState
            {
                RenderMode = DefaultRenderMode,
            };
        }

        /// <summary>
        /// Applies the pmi rendering setting to all CAD models when the layout is reset.
        /// </summary>
        private void SetAllPMIForCADModelItemModelsOnLayoutReset()
        {
            // When front PMI rendering is off, a layout reset changes nothing here.
            if (!_frontRenderedPMI)
            {
                return;
            }
            SetAllPMI();
        }

        /// <summary>
        /// Sets the pmi rendering in front or behind for every view of every CAD model.
        /// </summary>
        public void SetAllPMI()
        {
            // A custom layout has one canvas view per layout view, and any other layout counts as
            // a single view. For example, a custom layout with 3 views calls SetAllPMIInFront with
            // view indices 0, 1 and 2 for each CAD model.
            var viewCount = ActiveLayout is CustomLayout customLayout ? customLayout.GraphicsLayoutViews.Count : 1;
            foreach (var cadModel in CADModelItemModels)
            {
                for (ulong i = 0; i < (ulong)viewCount; i++)
                {
                    // A new CADModel wrapper is built around the same handle on each pass of the
                    // view loop.
                    var cm = new HPS.Exchange.CADModel(cadModel.CADModel);
                    cm.SetAllPMIInFront(_frontRenderedPMI, ViewControl.Canvas.Canvas, i);
                }
            }
        }

        /// <summary>
        /// Determine the static state
        /// </summary>
        private void UpdateStateStatic()
        {
            // The state is New when at least one static item has an overlay image path, and
            // Not_Changed otherwise, including when there are no static items.
            State = CADModelItemModels
            .Where(u => u.IsStaticItem)
            .Any(u => u.StaticStateCanvasToUse.OverlayImagePath is not null) ? RegisterChangesUtilities.State.New : RegisterChangesUtilities.State.Not_Changed;
        }

        /// <summary>
        /// Applies the options of the given import model.
        /// </summary>
        /// <param name="importModel"></param>
        void InitializeComponent(ImportModel importModel)
        {
            if (importModel is IExchangeImportModel exchImport)
            {
                PreventThumbnailCreation = exchImport.PreventThumbnailCreation;
                IsSurfacesOnDemandEnabled = exchImport.LoadSurfacesOnDemand;
                _isStaticModel = exchImport.StaticModelEnabled;
            }

            if (ImportModel is ExchangeImportWithBRepAndPMIModel exchangeImport3DModel)
            {
                FrontRenderedPMI = exchangeImport3DModel.FrontRenderedPMI;
            }
            if (ImportModel is PRCImportModel prcImport)
            {
                GenerateMissingEdgesForPRCandSTL = prcImport.GenerateMissingEdges;
            }
            if (ImportModel is STLImportModel stlImport)
            {
                GenerateMissingEdgesForPRCandSTL = stlImport.GenerateMissingEdges;
            }
        }

        /// <summary>
        /// Returns the key of a component that shows this product occurrence as it is now. The
        /// existing component is reused when possible; otherwise the visible children are rebuilt
        /// into a new instance. Returns false when the resulting key is zero.
        /// </summary>
        private static bool CreateComponentForProductOccurrence(AssemblyBranchItemModel productOccurrence, bool applyFrontColor, out nint cadKey)
        {
            // Checked with the caller's applyFrontColor before the reuse test, because a front
            // colour applied to geometry below this node also rules out reuse.
            bool isContainedInFrontFaceColorChanged = ContainedInProductOccurrenceFrontFaceColorChanged(productOccurrence, applyFrontColor);
            // Reuse needs a visible node with no loaded subassemblies, no transform and no colour
            // change at or below it, and no colour found below. It also needs the parent not to be
            // a transformed CAD model, since that transform is applied further down through this
            // node's matrix.
            if (!productOccurrence.HasLoadedSubassemblies &&
                productOccurrence.IsVisible == true &&
                productOccurrence.IsCurrentLevelOrBelowTransformed == false &&
                !(productOccurrence.Parent.Type == AssemblyItemType.CADModel && productOccurrence.Parent.IsCurrentLevelOrBelowTransformed == true) &&
                productOccurrence.IsCurrentItemOrBelowFrontFaceColorChanged == false && !isContainedInFrontFaceColorChanged)
            {
                cadKey = productOccurrence.GetExchangeEntity();
                // An entity key of zero means there is nothing to reuse, so false is returned.
                return cadKey != IntPtr.Zero;
            }
            // The flag passed to the children is true when this node or its descendants changed
            // colour, or when the caller already applied a colour and a coloured geometry item was
            // found below.
            applyFrontColor = productOccurrence.IsCurrentItemOrBelowFrontFaceColorChanged == true || (isContainedInFrontFaceColorChanged && applyFrontColor);

            // This holds the key of a Part child. The part is not added to the instance set; it is
            // inserted into the finished instance further down. With more than one Part child,
            // each one overwrites this key.
            nint partKey = IntPtr.Zero;
            var instanceSet = new List<nint>();
            foreach (var child in productOccurrence.Children)
            {
                if (child.IsVisible == false)
                {
                    continue;
                }
                var branchChild = child.AssemblyBranchItemModel;
                var childType = child.Type;
                // A subassembly item wraps a nested model, so the code descends to the node that
                // holds its content. If the wrapper's first child has the parent's unique assembly
                // name, the first non-Set child below it is used instead, and that node's first
                // child then supplies both the type and the branch to build.
                if ((childType == AssemblyItemType.SubassemblyItem) && (branchChild.Children.Count > 0))
                {
                    AssemblyItemModel subassemblyChild = branchChild.Children[0];
                    if (subassemblyChild.UniqueAssemblyName.Equals(productOccurrence.Parent.UniqueAssemblyName))
                    {
                        subassemblyChild = subassemblyChild.AssemblyBranchItemModel.Children.FirstOrDefault(u => u.Type != AssemblyItemType.Set);
                    }
                    if (subassemblyChild != null && (subassemblyChild.AssemblyBranchItemModel.Children.Count > 0))
                    {
                        var assemblyChild = subassemblyChild.AssemblyBranchItemModel.Children[0];
                        childType = assemblyChild.Type;
                        branchChild = assemblyChild.AssemblyBranchItemModel;
                    }
                }

                // Children of any other type add nothing to the instance.
                switch (childType)
                {
                    case AssemblyItemType.ProductOccurrence:
                        {
                            if (CreateComponentForProductOccurrence(branchChild, applyFrontColor, out nint componentKey))
                            {
                                instanceSet.Add(componentKey);
                            }
                            break;
                        }
                    case AssemblyItemType.Set:
                        {
                            if (CreateSegmentForAssemblyBranchItemModel(branchChild, applyFrontColor, out nint componentKey))
                            {
                                instanceSet.Add(componentKey);
                            }
                            break;
                        }
                    case AssemblyItemType.Part:
                        {
                            // The return value is ignored, so the part is inserted only when the
                            // out key is not zero.
                            CreateSegmentForAssemblyBranchItemModel_WithBelowFcc(branchChild, applyFrontColor, out partKey);
                            break;
                        }
                }
            }

            // The instance is built from this occurrence's source entity and the child keys
            // gathered above. The set id it returns is passed by reference to the matrix, colour
            // and insert calls that follow.
            ExchangeProductOccurrence.GetOrCreateInstance(productOccurrence.GetExchangeEntity(), instanceSet.ToArray(), out cadKey, out string setId);
            productOccurrence.TryGetAssemblyItemState(out var illustrationState);
            // When the parent CAD model carries a transform, this occurrence gets its net
            // modelling matrix and the parent is marked so the matrix is known to be set.
            if (productOccurrence.Parent.Type == AssemblyItemType.CADModel && productOccurrence.Parent.TryGetAssemblyItemState(out var parentIllustrationState) && parentIllustrationState.TransformMatrix != null)
            {
                ExchangeComponent.SetMatrix(cadKey, productOccurrence.NetModellingMatrix, ref setId);
                ((CADModelItemModel)productOccurrence.Parent).IsProductOccurrenceMatrixSet = true;
            }
            else if (illustrationState?.TransformMatrix != null)
            {
                // Otherwise the node's own transform is combined along the tree by
                // GetFullTransform.
                ExchangeComponent.SetMatrix(cadKey, GetFullTransform(productOccurrence), ref setId);
            }
            // The property pattern also covers a missing state: when TryGetAssemblyItemState
            // yields null, no colour is set.
            if (illustrationState is {FrontColor: not null})
            {
                productOccurrence.SetEntityColor(cadKey, applyFrontColor);
            }
            // The part is inserted after the matrix and colour are set, and only when a part key
            // was produced.
            if (partKey != IntPtr.Zero)
            {
                ExchangeComponent.InsertComponent(cadKey, partKey, ref setId);
            }
            return cadKey != IntPtr.Zero;
        }

        /// <summary>
        /// Returns the key of a component for a whole CAD model. Its existing entity is reused when
        /// it is unchanged, and otherwise an instance is rebuilt from its product occurrences.
        /// </summary>
        private static bool CreateComponent(CADModelItemModel cadModelItemModel, bool applyFrontColor, out nint cadKey)
        {
            var cadComponent = cadModelItemModel.GetExchangeEntity();
            cadKey = cadComponent;
            var hasSubassemblies = cadModelItemModel.HasLoadedSubassemblies;
            // If this is a CADModelItemModel Set, just return its component if it is already set and not a new import model such as a Product 0.
            if (cadModelItemModel.Type != AssemblyItemType.SubassemblyItem && !hasSubassemblies &&
                (cadModelItemModel.IsVisible == true || !applyFrontColor) &&
                cadModelItemModel.IsCurrentLevelOrBelowTransformed == false && cadModelItemModel.IsCurrentItemOrBelowFrontFaceColorChanged == false)
            {
                // The out key already holds the model's own entity, so returning true hands that
                // back unchanged.
                return true;
            }

            // A hidden model yields no component when the caller asks for front colour.
            if (cadModelItemModel.IsVisible == false && applyFrontColor){
                cadKey = IntPtr.Zero;
                return false;
            }
            // Never changed below, so every product occurrence starts with false and decides from
            // its own flags.
            bool applyChildFrontColor = false;

            // Build the Sets
            var instanceSet = new List<nint>();
            string setId = default;
            foreach (var child in cadModelItemModel.Children)
            {
                // Only visible or undetermined product occurrences are built, and the other child
                // types are skipped.
                if (child.IsVisible != false && child.Type == AssemblyItemType.ProductOccurrence &&
                    CreateComponentForProductOccurrence(child.AssemblyBranchItemModel, applyChildFrontColor, out nint componentKey))
                {
                    instanceSet.Add(componentKey);
                    // A child with no colour change of its own takes the CAD model's front colour.
                    // Each such call overwrites setId, so the id from the last coloured child
                    // reaches BuildInstance.
                    if (cadModelItemModel.IsCurrentItemOrBelowFrontFaceColorChanged == true &&
                        child.AssemblyBranchItemModel.IsCurrentItemOrBelowFrontFaceColorChanged != true)
                    {
                        ExchangeAppearance.SetFrontColor(componentKey, cadModelItemModel.FrontColor, out setId);
                    }
                }
            }

            // cadKey starts as the model's existing entity and is passed by reference so
            // BuildInstance can replace it with the rebuilt instance.
            return ExchangeCADModel.BuildInstance(cadModelItemModel.GetExchangeEntity(), instanceSet.ToArray(), ref cadKey, ref setId);
        }

        /// <summary>
        /// Collects the lines below <paramref name="segmentKey"/> as 2D point arrays, transformed by its modelling matrix. Returns false if the segment has no modelling matrix.
        /// </summary>
        private static bool TryGetPMIBorderLines(SegmentKey segmentKey, out Point2D[][] lines)
        {
            // Without a modelling matrix no points can be placed, so the method returns false and
            // a null array.
            if (!segmentKey.ShowModellingMatrix(out var modellingMatrix))
            {
                lines = null;
                return false;
            }

            var count = segmentKey.Find(Search.Type.Line, Search.Space.Subsegments, out var results);
            var iterator = results.GetIterator();
            // The array is sized by the search count. A result that is skipped leaves a null entry
            // at the end, so callers have to allow for nulls.
            lines = new Point2D[count][];
            var index = 0;
            while (iterator.IsValid())
            {
                var line = new LineKey(iterator.GetItem());
                // Results that are not lines with points, where Type returns 0 or ShowPoints
                // fails, are skipped.
                if (line != null && line.Type() != 0 && line.ShowPoints(out HPS.Point[] points))
                {
                    var points2D = new Point2D[points.Length];
                    for (var j = 0; j < points.Length; j++)
                    {
                        var transformed = modellingMatrix.Transform(points[j]);
                        // Each point is moved by the segment's matrix first, and then only x and y
                        // are kept.
                        points2D[j] = new Point2D(transformed.x, transformed.y);
                    }
                    lines[index++] = points2D;
                }
                iterator.Next();
            }
            // The iterator and the search results are disposed only after the whole walk.
            iterator.Dispose();
            results.Dispose();
            return true;
        }

        /// <summary>
        /// Get the <typeparamref name="TType" /> model of an assembly or part component from the children of <paramref name="assemblyBranchItemModel"/>.
        /// If it is found, its component is reloaded from <paramref name="component"/>.
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <param name="component">The component.</param>
        /// <param name="assemblyBranchItemModel">The owner whose children are searched.</param>
        /// <param name="item">The item.</param>
        /// <param name="volatileId">The volatile id, or null to use the id of the component.</param>
        /// <returns><c>true</c> if the node is found in the collection; otherwise false.</returns>
        private static bool GetBoundaryAssemblyItemModel<TType>(HPS.Component component, AssemblyBranchItemModel assemblyBranchItemModel, out TType item, string volatileId = null)
            where TType : AssemblyItemModel
        {
            // Without a volatile id the key is built from the component's own id and exchange
            // entity. With one, it is the owner's primary key paired with that id.
            var id = volatileId == null ? new AssemblyPersistentKey(AssemblyItemModel.GetComponentId(component, AssemblyItemModel.GetExchangeEntity(component))) : new AssemblyPersistentKey(assemblyBranchItemModel.PersistentKey.PrimaryKey, volatileId);
            // A match of some other model type turns into null under the as cast, so the method
            // returns false for it.
            item = assemblyBranchItemModel.Children.FirstOrDefault(u => u.PersistentKey.Equals(id)) as TType;
            if (item != null)
            {
                // Only a found item is reloaded, from the component alone with no key.
                item.ReloadComponent(component, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the <typeparamref name="TType" /> model of a cut from the children of <paramref name="assemblyBranchItemModel"/>.
        /// If it is found, it is reloaded from <paramref name="key"/>.
        /// </summary>
        /// <typeparam name="TType">The type of the type.</typeparam>
        /// <param name="key">The cut key.</param>
        /// <param name="assemblyBranchItemModel">The owner whose children are searched.</param>
        /// <param name="item">The item.</param>
        /// <param name="volatileID"/>
        /// <returns><c>true</c> if the node is found in the collection; otherwise false.</returns>
        private static bool GetBoundaryAssemblyItemModel<TType>(Key key, AssemblyBranchItemModel assemblyBranchItemModel, out TType item, string volatileID)
            where TType : AssemblyItemModel
        {
            // Cut items are always matched by the owner's primary key together with the given
            // volatile id.
            var id = new AssemblyPersistentKey(assemblyBranchItemModel.PersistentKey.PrimaryKey, volatileID);
            item = assemblyBranchItemModel.Children.FirstOrDefault(u => u.PersistentKey.Equals(id)) as TType;
            if (item != null)
            {
                // The item is reloaded from the key alone, with no component.
                item.ReloadComponent(null, key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the given <paramref name="mutationFunction" /> to the <see cref="AssemblyItemState" /> of <paramref name="item"/> in <paramref name="geometryData"/>.
        /// </summary>
        /// <typeparam name="TType">The type of the type.</typeparam>
        /// <param name="item">The <paramref name="item"/> that is being mutated.</param>
        /// <param name="geometryData">The geometry data.</param>
        /// <param name="mutationNewValue">The mutation value.</param>
        /// <param name="mutationFunction">The mutation function.</param>
        /// <returns><c>true</c> if the resulting state contains one of the allowed state types; otherwise false.</returns>
        private static bool MutateAssemblyItemState<TType>(
            AssemblyItemModel item,
            GeometryData geometryData,
            ref TType mutationNewValue,
            SetAssemblyItemStateSetterDelegate<TType> mutationFunction)
        {
            // The dictionary holds only states that differ from the default. An existing state
            // that returns to the default is removed instead of being stored.
            if (geometryData.AssemblyItemStatesByAssemblyItemModel.TryGetValue(item, out var assemblyItemState))
            {
                mutationFunction(ref assemblyItemState, ref mutationNewValue);
                if (assemblyItemState.EqualsToDefault())
                {
                    geometryData.AssemblyItemStatesByAssemblyItemModel.Remove(item);
                }
                else
                {
                    geometryData.AssemblyItemStatesByAssemblyItemModel[item] = assemblyItemState;
                }
            }
            else
            {
                // A new state is added only when the mutation leaves it different from the
                // default, so a change that has no effect adds no entry.
                assemblyItemState = new AssemblyItemState();
                mutationFunction(ref assemblyItemState, ref mutationNewValue);
                if (!assemblyItemState.EqualsToDefault())
                {
                    geometryData.AssemblyItemStatesByAssemblyItemModel.Add(item, assemblyItemState);
                }
            }

            // if the generated or updated model is not in the allowed AssemblyItemStateTypes, then we did not change the rendering of the models, and can disregard the change.
            return assemblyItemState.ContainsTypes(geometryData.AllowedAssemblyItemStateTypes);
        }
    }

    partial class Graphics3DModel
    {
        #region Child Model CreateSegment methods

        /// <summary>
        /// Creates the scene elements for the given <paramref name="assemblyBranchItemModel"/>, returning its <paramref name="component"/>.
        /// </summary>
        private static bool CreateSegmentForAssemblyBranchItemModel(AssemblyBranchItemModel assemblyBranchItemModel, bool applyFrontColor, out nint component)
        {
            // A visible branch with no transform and no colour change at or below it reuses its
            // existing entity, and returns false when that entity is zero.
            if (assemblyBranchItemModel.IsVisible == true && assemblyBranchItemModel.IsCurrentLevelOrBelowTransformed == false && assemblyBranchItemModel.IsCurrentItemOrBelowFrontFaceColorChanged == false)
            {
                component = assemblyBranchItemModel.GetExchangeEntity();
                return component != IntPtr.Zero;
            }
            // A new assembly component is created with the branch name, or an empty name when it
            // has none. Its volatile id is passed along to every later call on this segment.
            ExchangeComponent.CreateAssemblyComponent(assemblyBranchItemModel.Name ?? string.Empty, out nint segmentKey, out string volatileID);
            // The new segment is linked to the branch's source entity.
            ExchangeComponent.SetSourceEntity(new HPS.Exchange.Component(assemblyBranchItemModel.Component).GetExchangeEntity(), segmentKey, ref volatileID);

            // SetEntityColor returns the flag that is passed to the children, so a colour set on
            // this branch carries down to them.
            applyFrontColor = assemblyBranchItemModel.SetEntityColor(segmentKey, applyFrontColor);
            var graphicsItemModels = new List<nint>();
            foreach (var child in assemblyBranchItemModel.Children)
            {
                switch (child.Type)
                {
                    // Solid and open-shell children are rebuilt as graphics segments with the
                    // current colour flag.
                    case AssemblyItemType.BRepSolid:
                    case AssemblyItemType.PolyBRepSolid:
                    case AssemblyItemType.BRepOpenShell:
                    case AssemblyItemType.PolyBRepOpenShell:
                        {
                            if ((child.IsVisible != false) && CreateSegmentForAssemblyGraphicsItemModel(child, applyFrontColor, out nint graphicsItemModelSegmentKey))
                            {
                                graphicsItemModels.Add(graphicsItemModelSegmentKey);
                            }

                            break;
                        }
                    case AssemblyItemType.Set:
                        {
                            if ((child.IsVisible != false) && CreateSegmentForAssemblyBranchItemModel(child.AssemblyBranchItemModel, applyFrontColor, out nint assemblyBranchSegmentKey))
                            {
                                // A nested set gets its full transform through the tree as its net
                                // modelling matrix before it is added.
                                var fullTransform = GetFullTransform(child);
                                ExchangeComponent.SetNetModellingMatrix(assemblyBranchSegmentKey, fullTransform, ref volatileID);
                                graphicsItemModels.Add(assemblyBranchSegmentKey);
                            }
                            break;
                        }
                    case AssemblyItemType.Pointset:
                    case AssemblyItemType.Polyline:
                    case AssemblyItemType.Polywire:
                        {
                            if (child.IsVisible != false)
                            {
                                // Point, line and wire children are added with their existing
                                // entities, without being rebuilt or coloured.
                                graphicsItemModels.Add(child.GetExchangeEntity());
                            }
                            break;
                        }
                }
            }
            // Components are inserted only when at least one child produced a key. An empty branch
            // still returns its new, empty segment.
            if (graphicsItemModels.Count > 0)
            {
                ExchangeComponent.InsertComponents(segmentKey, graphicsItemModels.ToArray(), ref volatileID);
            }
            // The key of the new segment is returned whether or not anything was inserted.
            component = segmentKey;
            return component != IntPtr.Zero;
        }

        /// <summary>
        /// Builds a part branch. Unlike the set builder, it also declines reuse when a front colour
        /// was applied to geometry somewhere below.
        /// </summary>
        private static bool CreateSegmentForAssemblyBranchItemModel_WithBelowFcc(AssemblyBranchItemModel assemblyBranchItemModel, bool applyFrontColor, out nint component)
        {
            // The search uses the caller's flag, so with applyFrontColor false it always finds
            // nothing.
            bool isContainedInBelowFrontFaceColorChanged = ContainedInBelowFrontFaceColorChanged(assemblyBranchItemModel, applyFrontColor);
            if ((assemblyBranchItemModel.IsVisible == true)
                && (assemblyBranchItemModel.IsCurrentLevelOrBelowTransformed == false)
                && (assemblyBranchItemModel.IsCurrentItemOrBelowFrontFaceColorChanged == false) && (isContainedInBelowFrontFaceColorChanged == false))
            {
                component = assemblyBranchItemModel.GetExchangeEntity();
                return component != IntPtr.Zero;
            }
            // The incoming flag is replaced by this part's own colour-change flag, with null read
            // as false.
            applyFrontColor = assemblyBranchItemModel.IsFrontFaceColorChanged ?? false;
            var graphicsItemModels = new List<nint>();
            foreach (var child in assemblyBranchItemModel.Children)
            {
                switch (child.Type)
                {
                    // Here point, line and wire children are rebuilt as graphics segments like the
                    // solids, rather than being added as they are.
                    case AssemblyItemType.Pointset:
                    case AssemblyItemType.Polyline:
                    case AssemblyItemType.Polywire:
                    case AssemblyItemType.BRepSolid:
                    case AssemblyItemType.PolyBRepSolid:
                    case AssemblyItemType.BRepOpenShell:
                    case AssemblyItemType.PolyBRepOpenShell:
                        {
                            if (child.IsVisible != false && CreateSegmentForAssemblyGraphicsItemModel(child, applyFrontColor, out nint graphicsItemModelSegmentKey))
                            {
                                graphicsItemModels.Add(graphicsItemModelSegmentKey);
                            }
                            break;
                        }
                    case AssemblyItemType.Set:
                        {
                            // Nested sets are added without setting the full-transform matrix that
                            // the set builder applies.
                            if (child.IsVisible != false && CreateSegmentForAssemblyBranchItemModel(child.AssemblyBranchItemModel, applyFrontColor, out nint assemblyBranchSegmentKey))
                            {
                                graphicsItemModels.Add(assemblyBranchSegmentKey);
                            }
                            break;
                        }
                }
            }
            // The segment is built from the part's source entity and the child keys, and the id it
            // returns is discarded.
            ExchangeBranchBuilder.Build(assemblyBranchItemModel.GetExchangeEntity(), graphicsItemModels.ToArray(), out nint segmentKey, out string _);
            // The colour is applied after the build, and the returned flag is not used.
            assemblyBranchItemModel.SetEntityColor(segmentKey, applyFrontColor);
            component = segmentKey;
            return component != IntPtr.Zero;
        }

        /// <summary>
        /// Depth-first search for any geometry item below the branch, through Sets and nested
        /// Parts, that already has a front colour applied. It stops at the first hit.
        /// </summary>
        private static bool ContainedInBelowFrontFaceColorChanged(AssemblyBranchItemModel assemblyBranchItemModel, bool applyFrontColor)
        {
            foreach (var child in assemblyBranchItemModel.Children)
            {
                switch (child.Type)
                {
                    case AssemblyItemType.Pointset:
                    case AssemblyItemType.Polyline:
                    case AssemblyItemType.Polywire:
                    case AssemblyItemType.BRepSolid:
                    case AssemblyItemType.PolyBRepSolid:
                    case AssemblyItemType.BRepOpenShell:
                    case AssemblyItemType.PolyBRepOpenShell:
                        {
                            if (ApplyFrontColorToGraphicsItemModel(child, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                    case AssemblyItemType.Set:
                        {
                            if (ApplyFrontColorToAssemblyBranchItemModel(child as AssemblyBranchItemModel, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                    case AssemblyItemType.Part:
                        {
                            if (ContainedInBelowFrontFaceColorChanged(child as AssemblyBranchItemModel, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// The same search, started from a product occurrence. It also recurses into nested product
        /// occurrences, and Parts are checked with the part search.
        /// </summary>
        private static bool ContainedInProductOccurrenceFrontFaceColorChanged(AssemblyBranchItemModel productOccurrence, bool applyFrontColor)
        {
            foreach (var child in productOccurrence.Children)
            {
                switch (child.Type)
                {
                    case AssemblyItemType.ProductOccurrence:
                        {
                            if (ContainedInProductOccurrenceFrontFaceColorChanged(child as AssemblyBranchItemModel, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                    case AssemblyItemType.Set:
                        {
                            if (ApplyFrontColorToAssemblyBranchItemModel(child as AssemblyBranchItemModel, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                    case AssemblyItemType.Part:
                        {
                            if (ContainedInBelowFrontFaceColorChanged(child as AssemblyBranchItemModel, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the caller asks for front colour and the item's entity already has one.
        /// For example, with applyFrontColor false every search above returns false without
        /// querying any entity.
        /// </summary>
        private static bool ApplyFrontColorToGraphicsItemModel(AssemblyItemModel child, bool applyFrontColor)
        {
            if (applyFrontColor && ExchangeColor.FrontColorApplied(child.GetExchangeEntity()))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Searches a set and its nested sets for a geometry item with front colour applied,
        /// stopping at the first hit.
        /// </summary>
        private static bool ApplyFrontColorToAssemblyBranchItemModel(AssemblyBranchItemModel child, bool applyFrontColor)
        {
            foreach (var set in child.Children)
            {
                switch (set.Type)
                {
                    case AssemblyItemType.Pointset:
                    case AssemblyItemType.Polyline:
                    case AssemblyItemType.Polywire:
                    case AssemblyItemType.BRepSolid:
                    case AssemblyItemType.PolyBRepSolid:
                    case AssemblyItemType.BRepOpenShell:
                    case AssemblyItemType.PolyBRepOpenShell:
                        {
                            if (ApplyFrontColorToGraphicsItemModel(set, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                    case AssemblyItemType.Set:
                        {
                            if (ApplyFrontColorToAssemblyBranchItemModel(set as AssemblyBranchItemModel, applyFrontColor))
                            {
                                return true;
                            }
                            break;
                        }
                }
            }
            return false;
        }

        #endregion
    }
}
