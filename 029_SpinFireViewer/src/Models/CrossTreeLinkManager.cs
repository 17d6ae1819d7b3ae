using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using System.Collections.Generic;
using System.Linq;
using PMIItemModel = SpinFire.Graphics.Models.Annotations.PMIItemModel;
using ViewItemModel = SpinFire.Graphics.Models.Views.ViewItemModel;

namespace SpinFire.Viewer.Models
{
    // Centralized Cross-Tree Link Manager (Singleton)
    // Maintains mappings between Assembly, PMI, and Views trees
    // Provides fast lookups without repeated tree traversals
    public class CrossTreeLinkManager
    {
        /// <summary>
        /// Created eagerly by the static initializer, so every caller shares one set of maps for
        /// the whole process.
        /// </summary>
        private static readonly CrossTreeLinkManager instance = new CrossTreeLinkManager();
        
        // Mappings
        private readonly Dictionary<AssemblyItemModel, List<AnnotationItemModel>> assemblyToAnnotationMap;
        private readonly Dictionary<AnnotationItemModel, List<ViewItemModel>> annotationToViewMap;
        private readonly Dictionary<AssemblyItemModel, List<CADViewPartGroupModel>> assemblyToViewMap;

        // Singleton instance
        public static CrossTreeLinkManager Instance => instance;

        /// <summary>
        /// These expose the live dictionaries, so a caller that changes them changes what every
        /// later lookup returns.
        /// </summary>
        public Dictionary<AssemblyItemModel, List<AnnotationItemModel>> AssemblyToAnnotationMap => assemblyToAnnotationMap;
        public Dictionary<AnnotationItemModel, List<ViewItemModel>> AnnotationToViewMap => annotationToViewMap;
        public Dictionary<AssemblyItemModel, List<CADViewPartGroupModel>> AssemblyToViewMap => assemblyToViewMap;

        /// <summary>
        /// Private so the only instance is the one held in the static field.
        /// </summary>
        private CrossTreeLinkManager()
        {
            assemblyToAnnotationMap = new Dictionary<AssemblyItemModel, List<AnnotationItemModel>>();
            annotationToViewMap = new Dictionary<AnnotationItemModel, List<ViewItemModel>>();
            assemblyToViewMap = new Dictionary<AssemblyItemModel, List<CADViewPartGroupModel>>();
        }

        // Clear all mappings (useful when loading new file)
        public void ClearMappings()
        {
            // All three maps are cleared together so no link from a previous model survives into
            // the next one.
            assemblyToAnnotationMap.Clear();
            annotationToViewMap.Clear();
            assemblyToViewMap.Clear();
        }

        /// <summary>
        /// Get all PMI items linked to a specific assembly item (part or subassembly)
        /// </summary>
        public List<AnnotationItemModel> GetAnnotationsForAssembly(AssemblyItemModel assemblyItem)
        {
            // An unknown item gives an empty list rather than null; a hit returns the stored list
            // itself, not a copy.
            if (assemblyToAnnotationMap.TryGetValue(assemblyItem, out var annotations))
            {
                return annotations;
            }
            return new List<AnnotationItemModel>();
        }

        /// <summary>
        /// Get all views that contain a specific PMI item
        /// </summary>
        public List<ViewItemModel> GetViewsForAnnotation(AnnotationItemModel annotationItem)
        {
            if (annotationToViewMap.TryGetValue(annotationItem, out var views))
            {
                return views;
            }
            return new List<ViewItemModel>();
        }

        /// <summary>
        /// Get all views that contain a specific assembly item
        /// </summary>
        public List<CADViewPartGroupModel> GetViewsForAssembly(AssemblyItemModel assemblyItem)
        {
            if (assemblyToViewMap.TryGetValue(assemblyItem, out var views))
            {
                return views;
            }
            return new List<CADViewPartGroupModel>();
        }

        /// <summary>
        /// Register assembly to PMI mapping
        /// </summary>
        public void RegisterAssemblyToAnnotationMapping(AssemblyItemModel assemblyItem, List<AnnotationItemModel> annotationItems)
        {
            // Null items and empty lists are ignored, so a registration can never store an empty
            // entry.
            if (assemblyItem == null || annotationItems == null || annotationItems.Count == 0)
                return;

            // Replaces any list already stored for this item instead of merging with it.
            assemblyToAnnotationMap[assemblyItem] = annotationItems;
        }

        /// <summary>
        /// Register PMI to View mapping
        /// </summary>
        public void RegisterAnnotationToViewMapping(AnnotationItemModel annotationItem, List<ViewItemModel> viewItems)
        {
            // Same guard as the assembly registration: nothing is stored for a null item or an
            // empty list.
            if (annotationItem == null || viewItems == null || viewItems.Count == 0)
                return;

            annotationToViewMap[annotationItem] = viewItems;
        }

        /// <summary>
        /// Get all PMI items for a given assembly item - helpers for readability
        /// </summary>
        public List<AnnotationItemModel> GetPMIForAssemblyItem(AssemblyItemModel assemblyItem)
        {
            return GetAnnotationsForAssembly(assemblyItem);
        }

        /// <summary>
        /// Get all assembly items that reference a specific PMI - reverse lookup
        /// </summary>
        public List<AssemblyItemModel> GetAssemblyItemsForPMI(AnnotationItemModel annotationItem)
        {
            // Linear scan over every entry, so the cost grows with the size of the whole map.
            var result = new List<AssemblyItemModel>();
            
            foreach (var kvp in assemblyToAnnotationMap)
            {
                if (kvp.Value.Contains(annotationItem))
                {
                    result.Add(kvp.Key);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Get all PMI items in a specific view
        /// </summary>
        public List<AnnotationItemModel> GetPMIForView(ViewItemModel viewItem)
        {
            // Scans the annotation to view map in reverse; an annotation appears once per matching
            // entry.
            var result = new List<AnnotationItemModel>();
            
            foreach (var kvp in annotationToViewMap)
            {
                if (kvp.Value.Contains(viewItem))
                {
                    result.Add(kvp.Key);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Get all views that contain a specific PMI - reverse lookup
        /// </summary>
        public List<ViewItemModel> GetViewsForPMI(AnnotationItemModel annotationItem)
        {
            return GetViewsForAnnotation(annotationItem);
        }

        /// <summary>
        /// Build complete Assembly→PMI, PMI→View, and Assembly→View mappings
        /// </summary>
        public void BuildRelationships(Graphics.Graphics3DModel graphics3DModel)
        {
            // A null model leaves the existing mappings untouched, because the return happens
            // before they are cleared.
            if (graphics3DModel == null)
                return;

            // Clears before rebuilding because the builders below only ever append to the maps.
            ClearMappings();

            // Build Assembly → PMI mappings
            if (graphics3DModel.AnnotationSceneItemModel != null)
            {
                BuildAssemblyToAnnotationMappings(graphics3DModel.AnnotationSceneItemModel);
            }

            // Build PMI → View and Assembly → View mappings
            BuildAnnotationToViewMappings(graphics3DModel);
        }

        // Build Assembly → PMI mapping by walking PMI tree once
        private void BuildAssemblyToAnnotationMappings(AnnotationItemModel annotationItem)
        {
            // Walks the annotation tree depth first, starting from the scene root.
            if (annotationItem == null)
                return;

            // If this PMI item has an assembly reference, add mapping
            if (annotationItem.AssemblyItemModel != null)
            {
                // Only PMI items add links; other annotation nodes are only walked for their
                // children.
                var pmiItem = annotationItem as PMIItemModel;
                if (pmiItem != null)
                {
                    var part = pmiItem.ParentPartModel;
                    // A PMI item without a parent part returns here, so its own branch children
                    // are never visited.
                    if (part == null)
                        return;

                    // Add mapping: PMI's assembly item → parent part item of the PMI
                    if (!assemblyToAnnotationMap.TryGetValue(pmiItem.AssemblyItemModel, out var pmiGroupItems))
                    {
                        pmiGroupItems = new List<AnnotationItemModel>();
                        assemblyToAnnotationMap.Add(pmiItem.AssemblyItemModel, pmiGroupItems);
                    }

                    // Stores the parent part, not the PMI item, so one part is added once for each
                    // PMI under it.
                    pmiGroupItems.Add(part);

                    // Add reverse lookup chain so selected assembly parents (e.g. subassemblies) can resolve the same PMI parent.
                    var assemblyParent = annotationItem.AssemblyItemModel.Parent;
                    // Every ancestor up to and including the first product occurrence gets the
                    // same part, so selecting a subassembly finds it too.
                    while (assemblyParent != null)
                    {
                        if (!assemblyToAnnotationMap.TryGetValue(assemblyParent, out var parentPmiGroupItems))
                        {
                            parentPmiGroupItems = new List<AnnotationItemModel>();
                            assemblyToAnnotationMap.Add(assemblyParent, parentPmiGroupItems);
                        }
                        parentPmiGroupItems.Add(part);

                        // Stops after adding the occurrence so the links do not climb above it.
                        if (assemblyParent is ProductOccurrenceItemModel)
                            break;

                        assemblyParent = assemblyParent.Parent;
                    }
                }
            }

            // Recursively process children
            if (annotationItem.AnnotationBranchItemModel != null)
            {
                foreach (var child in annotationItem.AnnotationBranchItemModel.Children)
                {
                    // Children are reached only through the branch model; nodes without one are
                    // leaves here.
                    BuildAssemblyToAnnotationMappings(child);
                }
            }
        }

        // Build PMI → View and Assembly → View mappings
        private void BuildAnnotationToViewMappings(Graphics.Graphics3DModel graphics3DModel)
        {
            // Get root view from CAD views (CADViewGroupModel is ExchangeViewGroupModel)
            var rootView = graphics3DModel.Views3DModel.CADViewGroupModel as ExchangeViewGroupModel;
            // Without a root CAD view group no view links are built, though the assembly to PMI
            // links already exist.
            if (rootView == null)
                return;

            // Get all views recursively
            var allViews = new List<ViewItemModel>();
            CollectAllViews(rootView, allViews);

            // For each view, find PMI and Assembly items it contains
            foreach (var view in allViews)
            {
                // Only CAD views that have an assembly item add links; other views are skipped.
                if (view is CADViewItemModel cadView && cadView.AssemblyItemModel != null)
                {
                    // Extract PMI from this view - traverse CADViewItemModel → PlaneItemModel (via AssemblyViewItemModel → AnnotationPMIItemModel)
                    ExtractPMIFromView(view);

                    // Map assembly → view
                    // A part node is skipped so that its parent maps to the view's part group
                    var parent = (cadView.AssemblyViewItemModel as AssemblyItemModel)?.Parent;
                    // A part node is stepped over once, so a part under a part maps to its
                    // grandparent.
                    if (parent is SpinFire.Graphics.Models.Assembly.PartItemModel)
                        parent = (parent as AssemblyItemModel)?.Parent;
                    var parentView = cadView.Parent;
                    // The key is the computed parent; a view whose parent comes out null adds no
                    // link.
                    if (parent == null)
                        continue;
                    if (!assemblyToViewMap.TryGetValue(parent, out var viewList))
                    {
                        viewList = new List<CADViewPartGroupModel> { parentView };
                        assemblyToViewMap.Add(parent, viewList);
                    }
                    else if (!viewList.Contains(parentView))
                    {
                        // Contains keeps each part group at most once per assembly item.
                        viewList.Add(parentView);
                    }
                }
            }
        }

        // Helper to collect all views
        private static void CollectAllViews(ExchangeViewGroupModel viewGroup, List<ViewItemModel> allViews)
        {
            // Collects only the items GetViewItemModels returns; nested groups are not walked
            // here.
            if (viewGroup == null)
                return;

            foreach (var viewItem in viewGroup.GetViewItemModels())
            {
                allViews.Add(viewItem);
            }
        }

        // Extract PMI from CADViewItemModel → PlaneItemModel (via AssemblyViewItemModel)
        private void ExtractPMIFromView(ViewItemModel viewItem)
        {
            // Only CAD views can carry a plane with PMI.
            if (!(viewItem is CADViewItemModel cadView))
                return;

            // Check if this CAD view has an associated PMI/Plane
            var plane = cadView.AssemblyViewItemModel?.AnnotationPMIItemModel as PlaneItemModel;
            if (plane == null)
                return;

            // Extract PMI from PlaneItemModel's PMIItemModels
            foreach (var pmi in plane.PMIItemModels)
            {
                // Creates the list on first sight; a view reached twice is added twice.
                if (!annotationToViewMap.ContainsKey(pmi))
                {
                    annotationToViewMap[pmi] = new List<ViewItemModel>();
                }
                annotationToViewMap[pmi].Add(viewItem);
            }
        }
    }
}
