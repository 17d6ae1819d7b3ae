namespace SpinFire.Graphics.Models.Views.Filters
{
    using System.Collections.Generic;
    using SpinFire.Graphics.Models.Assembly;

    using HPS;

    /// <summary>
    /// A <see cref="LayerFilterItemModel"/> represents a filter based on native CAD layers
    /// </summary>
    public class LayerFilterItemModel : FilterItemModel
    {
        #region Properties
        
        /// <summary>
        /// Collection of models representing a filter model layer
        /// </summary>
        public List<LayerModel> LayerModels
        {
            // Each LayerModel is also registered in its FiltersLayerModel.LayerModels, so the two
            // lists refer to each other.
            get { return m_layerModels; }
            private set { m_layerModels = value; }
        }

        #endregion

        private List<LayerModel> m_layerModels;

        #region Public Methods

        /// <summary>
        /// Updates each library <see cref="Layer"/>'s isChecked property based on the layerModels collection
        /// </summary>
        public void UpdateLayersIsChecked()
        {
            foreach (LayerModel layerModel in LayerModels)
            {
                // Passes false, unlike LayerModel.IsChecked, which passes true when it raises the
                // change itself.
                layerModel.FiltersLayerModel.LayerIsCheckedChanged(false);
            }
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerFilterItemModel"/> class based on an existing
        /// CAD file's layer filters.
        /// </summary>
        /// <param name="filterModel"><see cref="FilterModel"/> whose LayerFilterItemModel collection this new <see cref="LayerFilterItemModel"/> belongs to</param>
        /// <param name="cadLayerFilterItemModel">CADLayerFilterItemModel whose related layer filtering user settings will be restored</param>
        public LayerFilterItemModel(FilterModel filterModel, CADLayerFilterItemModel cadLayerFilterItemModel) : base(filterModel)
        {
            // Capacity is the count of all filter layers plus one. Only layers stored in the CAD
            // filter are added here, so the list may hold fewer.
            LayerModels = new List<LayerModel>(cadLayerFilterItemModel.CADFilterModel.CADFiltersModel.AllFilterLayersByLayerIndex.Count + 1);

            foreach (CADFilterLayerModel cadFilterLayerModel in cadLayerFilterItemModel.CADFilterLayerModelsByLayerIndex.Values)
            {
                // Add layerModels to collection
                FiltersLayerModel filtersLayerModel = filterModel.FiltersModel.FiltersLayerModelsByCADLayerModel[cadFilterLayerModel.CADLayerModel];
                LayerModel layerModel = new LayerModel(filtersLayerModel, this);
                // Registered before IsChecked is set, so the change notification raised by the
                // setter reaches a FiltersLayerModel that already lists this layer.
                filtersLayerModel.LayerModels.Add(layerModel);
                
                // The setter returns early when the value is unchanged. A stored false on a new,
                // unchecked model raises no notification.
                layerModel.IsChecked = cadFilterLayerModel.IsChecked;
                
                LayerModels.Add(layerModel);
            }
        }
        
        /// <summary>
        /// Creates a default, new layer filter item model
        /// </summary>
        /// <param name="filterModel">The <see cref="FilterModel"/> whose LayerFilterItemModel collection this new LayerFilterItemModel belong to</param>
        public LayerFilterItemModel(FilterModel filterModel) : base(filterModel)
        {
            LayerModels = new List<LayerModel>(filterModel.FiltersModel.CADFiltersModel.AllFilterLayersByLayerIndex.Count + 1);

            // A new filter covers every known layer, and each one starts checked.
            foreach (FiltersLayerModel filterLayer in filterModel.FiltersModel.FiltersLayerModelsByCADLayerModel.Values)
            {
                LayerModel layerModel = new LayerModel(filterLayer, this);
                filterLayer.LayerModels.Add(layerModel);
                
                layerModel.IsChecked = true;
                LayerModels.Add(layerModel);
            }
        }
        
        #endregion
    }
}
