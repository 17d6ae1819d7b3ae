/*
 * Holds, for one sub-assembly root, the pool of layers and assembly entities that CAD filters can
 * refer to, and builds a filter model for each filter the CAD model reports. The constructor
 * starts both pools empty and InitializeCADFilters fills AllCADFilterModels. CAD entity and layer
 * filter item models read the pools when they are built, so an entity or layer added afterwards
 * gets no entry in an item model that already exists. ClearDescendantAssemblyEntities drops an
 * item and everything beneath it from the pools and from each filter's entity list.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class CADFiltersModel
    {
        private CADSubAssemblyRootItemModel cadAssemblyItemModel;
        private Dictionary<int, CADLayerModel> allFilterLayersByLayerIndex;
        private HashSet<AssemblyItemModel> allFilterEntities;
        private CADFilterModel[] allCADFilterModels;

        public CADSubAssemblyRootItemModel CADAssemblyItemModel
        {
            get { return cadAssemblyItemModel; }
            private set { cadAssemblyItemModel = value; }
        }

        public Dictionary<int, CADLayerModel> AllFilterLayersByLayerIndex
        {
            get { return allFilterLayersByLayerIndex; }
            private set { allFilterLayersByLayerIndex = value; }
        }

        public HashSet<AssemblyItemModel> AllFilterEntities
        {
            get { return allFilterEntities; }
            private set { allFilterEntities = value; }
        }

        public CADFilterModel[] AllCADFilterModels
        {
            get { return allCADFilterModels; }
            private set { allCADFilterModels = value; }
        }

        /// <summary>
        /// Walks up the Parent chain and reports whether any ancestor is in itemsChecked; the item
        /// itself is never tested. On a match every ancestor visited on the way is added to the
        /// set, so later calls from the same branch stop sooner. Example: set {A}, item C whose
        /// parent B has parent A: B is not in the set, recursion finds A, so B is added and true is
        /// returned.
        /// </summary>
        private static bool ItemIsInSet(AssemblyItemModel itemModel, HashSet<AssemblyItemModel> itemsChecked)
        {
            // A parent that is missing or not an AssemblyItemModel ends the walk with false.
            if (!(itemModel.Parent is AssemblyItemModel parent))
            {
                return false;
            }

            if (itemsChecked.Contains(parent))
            {
                return true;
            }

            var result = ItemIsInSet(parent, itemsChecked);
            if (result)
            {
                itemsChecked.Add(parent);
                return true;
            }

            return false;
        }

        public CADFilterModel[] GetAllCADFilterModels()
        {
            // One CADFilterModel is made per filter returned, in the same order, each given this
            // model as its owner.
            var cadFilters = CADAssemblyItemModel.CADModelItemModel.CADModel.GetAllFilters();
            var filterModels = new CADFilterModel[cadFilters.Length];
            for (int i = 0; i < cadFilters.Length; i++)
            {
                filterModels[i] = new CADFilterModel(cadFilters[i], this);
            }

            return filterModels;
        }
        
        public void InitializeCADFilters()
        {
            AllCADFilterModels = GetAllCADFilterModels();
        }

        public void ClearDescendantAssemblyEntities(AssemblyItemModel ancestor)
        {
            // One set, seeded with the ancestor, is shared by all three removals so ancestors
            // cached by earlier matches speed up later ones. The ancestor is compared directly
            // because ItemIsInSet only looks at parents.
            var itemsChecked = new HashSet<AssemblyItemModel>{ancestor};
            AllFilterEntities.RemoveWhere(a => a == ancestor || ItemIsInSet(a, itemsChecked));
            foreach (var cadLayerModelKvp in AllFilterLayersByLayerIndex)
            {
                cadLayerModelKvp.Value.AssemblyItemModels.RemoveWhere(a => a == ancestor || ItemIsInSet(a, itemsChecked));
            }

            // Filter models exist only after InitializeCADFilters; before that only the pools are
            // pruned.
            if (AllCADFilterModels == null) return;
            foreach (var cadFiltersModel in AllCADFilterModels)
            {
                // Filters without an entity part are skipped by the null-conditional.
                cadFiltersModel.CADEntityFilterItemModel?.CADFilterEntityModels.RemoveWhere(e => 
                    e.AssemblyItemModel == ancestor || ItemIsInSet(e.AssemblyItemModel, itemsChecked));
            }
        }

        public CADFiltersModel(CADSubAssemblyRootItemModel assemblyItemModel)
        {
            CADAssemblyItemModel = assemblyItemModel;
            AllFilterLayersByLayerIndex = new Dictionary<int, CADLayerModel>();
            AllFilterEntities = new HashSet<AssemblyItemModel>();
        }
    }
}
