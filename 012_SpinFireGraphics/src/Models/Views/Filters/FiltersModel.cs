using HPS;
using SpinFire.Graphics.Models.Assembly;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Models.Views.Filters
{
    /// <summary>
    /// Represents a user-generated model of a set of CAD filters for visibility, assocaited with a CADViewItemModel
    /// </summary>
    public class FiltersModel
    {
        #region Fields
        
        private readonly CADViewItemModel m_cadViewItemModel;

        /// <summary>
        /// When greater than 0, there are active filters
        /// </summary>
        private int m_filterActiveCount;

        private readonly CADFiltersModel m_cadFiltersModel;
        
        private readonly CADSubAssemblyRootItemModel m_cadSubAssemblyRootItemModel;
        private readonly Dictionary<CADLayerModel, FiltersLayerModel> m_filtersLayerModelsByCADLayerModel;
        private readonly Dictionary<AssemblyItemModel, FiltersEntityModel> m_filtersEntityModelsByAssemblyItemModel;

        private readonly List<FilterModel> m_filterModels;
        
        #endregion   

        #region Properties 
        
        /// <summary>
        /// The associated CAD filters model
        /// </summary>
        public CADFiltersModel CADFiltersModel
        {
            get { return m_cadFiltersModel; }
        }
        
        /// <summary>
        /// The associated CAD Assembly Item Model that the associated filters are applied to
        /// </summary>
        public CADSubAssemblyRootItemModel CADAssemblyItemModel
        {
            get { return m_cadSubAssemblyRootItemModel; }
        }

        /// <summary>
        /// Collection of <see cref="FiltersLayerModel"/> instances associated with this <see cref="FiltersModel"/>
        /// </summary>
        public Dictionary<CADLayerModel, FiltersLayerModel> FiltersLayerModelsByCADLayerModel
        {
            get { return m_filtersLayerModelsByCADLayerModel; }
        }
        
        /// <summary>
        /// Collection of <see cref="FiltersEntityModel"/> instances associated with this <see cref="FiltersModel"/>
        /// </summary>
        public Dictionary<AssemblyItemModel, FiltersEntityModel> FiltersEntityModelsByAssemblyItemModel
        {
            get { return m_filtersEntityModelsByAssemblyItemModel; }
        }

        /// <summary>
        /// Collection os <see cref="FilterModel"/> instances associated with this <see cref="FiltersModel"/>
        /// </summary>
        public List<FilterModel> FilterModels
        {
            get { return m_filterModels; }
        }

        /// <summary>
        /// True if any filters are active
        /// </summary>
        public bool IsAnyFilterActive
        {
            get { return m_filterActiveCount != 0; }
        }
        
        #endregion
        
        #region Public Methods
        
        /// <summary>
        /// Update all views connected to the assembly tree
        /// </summary>
        public void Update()
        {
            // Filters only change visibility while at least one is active, so with a zero count
            // there is nothing to reapply.
            if (m_cadViewItemModel != null && IsAnyFilterActive)
            {
                // The current view index is captured because updating each connected view switches
                // the assembly tree state to that view; it is switched back after the loop.
                int selectedGraphics3DViewIndex = CADAssemblyItemModel.Graphics3DModel.AssociatedViewIndex;
                
                foreach (Graphics3DView graphics3DView in m_cadViewItemModel.ConnectedViews)
                {
                    // The tree state has to point at this view before visibility is applied,
                    // because ApplyFilterVisibility and UpdateInvisibleStyle act on that state.
                    CADAssemblyItemModel.Graphics3DModel.UpdateAssemblyTreeState(graphics3DView);
                        
                    CADAssemblyItemModel.ApplyFilterVisibility(graphics3DView.Index, false);
                    CADAssemblyItemModel.UpdateInvisibleStyle(true, graphics3DView.Index);
                    
                    graphics3DView.Update();
                }
                
                // Puts the assembly tree back on the view that was selected before the loop, so
                // the UI keeps showing the user's view.
                CADAssemblyItemModel.Graphics3DModel.UpdateAssemblyTreeState(selectedGraphics3DViewIndex);
            }
        }

        /// <summary>
        /// Applies this filters model on the provided view
        /// </summary>
        /// <param name="graphics3DView"></param>
        public void Apply(Graphics3DView graphics3DView)
        {
            // With no active filter the model's own visibility is left untouched.
            if (!IsAnyFilterActive)
            {
                return;
            }

            // Layer and entity models recompute their assembly items first, so the visibility
            // applied below sees the current checked state.
            foreach (FiltersLayerModel filtersLayerModel in FiltersLayerModelsByCADLayerModel.Values)
            {
                filtersLayerModel.UpdateAssemblyItemModels();
            }

            foreach (FiltersEntityModel filtersEntityModel in FiltersEntityModelsByAssemblyItemModel.Values)
            {
                filtersEntityModel.UpdateAssemblyItemModel();
            }
            
            CADAssemblyItemModel.ApplyFilterVisibility(graphics3DView.Index, false);
            CADAssemblyItemModel.UpdateInvisibleStyle(true, graphics3DView.Index);
        }
        
        /// <summary>
        /// Handles the case where a filter in (but not necessarily this) <see cref="FiltersModel"/> is checked
        /// </summary>
        public void OnFilterChecked()
        {
            // Visibility is saved only on the change from zero to one active filter. A later check
            // must not overwrite the saved state with an already filtered one.
            if (m_cadViewItemModel != null && !IsAnyFilterActive)
            {
                m_cadViewItemModel.SaveAssemblyItemsVisibilityForConnectedViews();
            }
            
            // One increment per check. It must match one call to OnFilterUnchecked, or the restore
            // below never runs, or runs too early.
            ++m_filterActiveCount;
        }
        
        /// <summary>
        /// Handles the case where a filter in (but not necessarily this) <see cref="FiltersModel"/> is unchecked
        /// </summary>
        public void OnFilterUnchecked()
        {
            // The decrement comes before the test so the restore runs on the change from one to
            // zero. An extra uncheck would make the count negative, and IsAnyFilterActive would
            // then report true.
            --m_filterActiveCount;
            
            // Restoring needs at least one connected view; with none, the saved visibility is left
            // as it is.
            if (m_cadViewItemModel != null && !IsAnyFilterActive && m_cadViewItemModel.ConnectedViews.Count > 0)
            {
                m_cadViewItemModel.RestoreAssemblyItemsVisibilityForConnectedViews();
                CADAssemblyItemModel.Graphics3DModel.UpdateAssemblyTreeState(CADAssemblyItemModel.Graphics3DModel.SelectedGraphics3DView);
            }
        }

        /// <summary>
        /// Remove descendants below <paramref name="ancestor"/>, including the ancestor
        /// </summary>
        /// <param name="ancestor">Ancestor representing the root of a sub-tree to remove</param>
        public void ClearDescendantAssemblyEntities(AssemblyItemModel ancestor)
        {
            // Remove all descendants, including the ancestor
            
            foreach (AssemblyItemModel assemblyItemModel in m_filtersEntityModelsByAssemblyItemModel.Keys.ToArray())
            {
                // Keys are copied into an array before the loop because removing from a Dictionary
                // while enumerating it throws.
                if (assemblyItemModel == ancestor || ancestor.IsAncestorOf(assemblyItemModel))
                {
                    m_filtersEntityModelsByAssemblyItemModel.Remove(assemblyItemModel);
                }
            }
            
            foreach (FilterModel filterModel in FilterModels)
            {
                // Skip filters without entity filter data
                if (filterModel.EntityFilterItemModel == null)
                {
                    continue;
                }
                
                List<EntityModel> entityModels = filterModel.EntityFilterItemModel.EntityModels;
                
                // The loop runs backwards so RemoveAt does not shift the entries that are still to
                // be checked.
                for (int i = entityModels.Count - 1; i >= 0; --i)
                {   
                    if (entityModels[i].AssemblyItemModel == ancestor || ancestor.IsAncestorOf(entityModels[i].AssemblyItemModel))
                    {
                        entityModels.RemoveAt(i);
                    }
                }
            }
        }

        #endregion
        
        #region Public Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FiltersModel" /> class from an existing CADFiltersModel instance
        /// </summary>
        /// <param name="cadFiltersModel"><see cref="CADFiltersModel"/> whose filter data will be used to create the new <see cref="FiltersModel"/></param>
        /// <param name="cadViewItemModel">Associated <see cref="CADViewItemModel"/> whose Assembly Item Model uses this <see cref="FiltersModel"/></param>
        public FiltersModel(CADFiltersModel cadFiltersModel, CADViewItemModel cadViewItemModel)
        {
            m_cadFiltersModel = cadFiltersModel;
            // Layer and entity models are built before the filter models because FilterModel
            // construction looks them up in these dictionaries.
            m_cadSubAssemblyRootItemModel = cadFiltersModel.CADAssemblyItemModel;

            // Create associated layer models
            m_filtersLayerModelsByCADLayerModel = cadFiltersModel.AllFilterLayersByLayerIndex.Values.ToDictionary(a => a,CreateFiltersLayerModel);
            
            // Create associated entity models
            m_filtersEntityModelsByAssemblyItemModel = cadFiltersModel.AllFilterEntities.ToDictionary(a => a,CreateFiltersEntityModel);

            // Create associated CAD filter models
            m_filterModels = new List<FilterModel>(cadFiltersModel.AllCADFilterModels.Select(CreateFilterModel));

            // Create a default filter when none were loaded
            if (FilterModels.Count == 0)
            {
                // Every FiltersModel always holds at least one filter. When the CAD data supplied
                // none, a default one is added.
                FilterModels.Add(new FilterModel(this, "TemporaryFilter"));
            }
                
            // This is assigned last, so while the constructor runs m_cadViewItemModel is still
            // null. Any OnFilterChecked raised by building the child models only increments the
            // count and does not save visibility.
            m_cadViewItemModel = cadViewItemModel;
        }

        #endregion
        
        private FiltersLayerModel CreateFiltersLayerModel(CADLayerModel a)
        {
            return new FiltersLayerModel(this, a);
        }

        private FiltersEntityModel CreateFiltersEntityModel(AssemblyItemModel a)
        {
            return new FiltersEntityModel(this, a);
        }

        private FilterModel CreateFilterModel(CADFilterModel a)
        {
            return new FilterModel(this, a);
        }
    }
}
