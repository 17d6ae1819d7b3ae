using System.Linq;
using HPS;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Views.Filters
{
    using SpinFire.Graphics.Models.Assembly;

    /// <summary>
    /// Represents a model of a CAD-derived filter, with associated <see cref="CADLayerModel"/> and <see cref="CADEntityModel"/> instances
    /// </summary>
    public class CADFilterModel
    {
        #region Fields
        
        /// <summary>
        /// The <see cref="CADFiltersModel"/> that own this <see cref="CADFilterModel"/> instance
        /// </summary>
        private CADFiltersModel m_cadFiltersModel;

        /// <summary>
        /// The model's Name
        /// </summary>
        private string m_name;

        /// <summary>
        /// Holds filter layer data
        /// </summary>
        private CADLayerFilterItemModel m_cadLayerFilterItemModel;
        
        /// <summary>
        /// Holds filter entity data
        /// </summary>
        private CADEntityFilterItemModel m_cadEntityFilterItemModel;
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// The <see cref="CADFiltersModel"/> that own this <see cref="CADFilterModel"/> instance
        /// </summary>
        public CADFiltersModel CADFiltersModel
        {
            get { return m_cadFiltersModel; }
            private set { m_cadFiltersModel = value; }
        }
        
        /// <summary>
        /// The model's Name
        /// </summary>
        public string Name
        {
            get { return m_name; }
            private set { m_name = value; }
        }
        
        /// <summary>
        /// Holds filter layer data
        /// </summary>
        public CADLayerFilterItemModel CADLayerFilterItemModel
        {
            get { return m_cadLayerFilterItemModel; }
            private set { m_cadLayerFilterItemModel = value; }
        }
        
        /// <summary>
        /// Holds filter entity data
        /// </summary>
        public CADEntityFilterItemModel CADEntityFilterItemModel
        {
            get { return m_cadEntityFilterItemModel; }
            private set { m_cadEntityFilterItemModel = value; }
        }
        
        #endregion

        #region Public Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CADFilterModel" /> class from an existing HPS filter
        /// </summary>
        /// <param name="filter">The HPS runtime filter</param>
        /// <param name="cadFiltersModel"></param>
        public CADFilterModel(Filter filter, CADFiltersModel cadFiltersModel)
        {
            CADFiltersModel = cadFiltersModel;
            
            StringMetadata nameMetadata = new StringMetadata(filter.GetMetadata("Name"));

            // A filter without "Name" metadata gets a null Name, not an empty one.
            Name = nameMetadata.Type() != HPS.Type.None ? nameMetadata.GetValue() : null;
            
            // When deserialization fails, both CADLayerFilterItemModel and
            // CADEntityFilterItemModel stay null and errorText is not used.
            if (FilterCADSerializeDeserialize.TryDeserializeFromExchangeEntity(new HPS.Exchange.Filter(filter).GetExchangeEntity(), out FilterCADSerializeDeserialize.FilterData filterData, out string errorText))
            {
                // Layer Filter data
                if (filterData.LayerContexts.Length > 0)
                {
                    List<CADLayerModel> cadLayerModels = new List<CADLayerModel>();
                    
                    for (int i = 0; i < filterData.LayerContexts.Length; ++i)
                    {
                        // Stored layer contexts are 1-based and the dictionary is 0-based, so a
                        // stored 1 maps to index 0 and a stored 0 maps to -1.
                        int layerIndex = filterData.LayerContexts[i] - 1;

                        // Layer indices unknown to this model are dropped, so the resulting list
                        // can be empty even though the stored contexts were not.
                        if (cadFiltersModel.AllFilterLayersByLayerIndex.ContainsKey(layerIndex))
                        {
                            cadLayerModels.Add(cadFiltersModel.AllFilterLayersByLayerIndex[layerIndex]);
                        }
                    }
                    
                    CADLayerFilterItemModel = new CADLayerFilterItemModel(this, filterData.IsLayerContextExclusionary, cadLayerModels);
                }

                // Entity Filter Data
                if (filterData.SourceModelPaths.Length > 0)
                {
                    // Converting to a HashSet removes items that more than one source path
                    // resolves to.
                    HashSet<AssemblyItemModel> assemblyItemModelCollection = cadFiltersModel.CADAssemblyItemModel.GetItemsByEntities(filterData.SourceModelPaths).ToHashSet();

                    CADEntityFilterItemModel = new CADEntityFilterItemModel(this, filterData.IsSourceModelPathExclusionary, assemblyItemModelCollection);
                    
                    // Register the filtered entities with the CADFiltersModel
                    foreach (AssemblyItemModel assemblyItemModel in assemblyItemModelCollection)
                    {
                        // Adds to the shared AllFilterEntities collection. FiltersModel builds one
                        // FiltersEntityModel per entry, so each key must appear only once.
                        cadFiltersModel.AllFilterEntities.Add(assemblyItemModel);
                    }
                }
            }
        }
        
        #endregion
        
    }
}
