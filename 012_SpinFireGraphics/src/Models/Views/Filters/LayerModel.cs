using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views.Filters
{
    /// <summary>
    /// Represents a model of HPS layers that includes additional data for the hoops explorer GUI
    /// </summary>
    public class LayerModel
    {
        #region Fields

        private readonly LayerFilterItemModel m_layerFilterItemModel;
        
        /// <summary>
        /// True if the layer should be included by filters, otherwise false
        /// </summary>
        private bool m_isChecked;
        
        /// <summary>
        /// The library FiltersLayerModel used in layer filtering
        /// </summary>
        private FiltersLayerModel m_filtersLayerModel;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// The library layer used in layer filtering
        /// </summary>
        public FiltersLayerModel FiltersLayerModel
        {
            get { return m_filtersLayerModel; }
            private set { m_filtersLayerModel = value; }
        }

        /// <summary>
        /// Layer's index
        /// </summary>
        public int LayerIndex
        {
            // Read through FiltersLayerModel, so it throws if that model is null.
            get { return FiltersLayerModel.CADLayerModel.LayerIndex; }
        }

        /// <summary>
        /// Collection of <see cref="AssemblyItemModel"/> instances that match this <see cref="LayerModel"/>'s <see cref="LayerIndex"/>
        /// </summary>
        public IEnumerable<AssemblyItemModel> AssemblyItemModels
        {
            get { return FiltersLayerModel.CADLayerModel.AssemblyItemModels; }
        }
        
        /// <summary>
        /// True if the layer should be included, otherwise false
        /// </summary>
        public bool IsChecked
        {
            get { return m_isChecked; }
            set
            {
                // Setting the same value again does nothing, so FiltersLayerModel is not told
                // about changes that did not happen.
                if (m_isChecked == value) 
                    return;

                m_isChecked = value;
                FiltersLayerModel.LayerIsCheckedChanged(true);
            }
        }

        /// <summary>
        /// True if <see cref="FilterModel"/> <see cref="FilterModel.IsChecked"/> is also true
        /// </summary>
        public bool IsEnabled
        {
            // A layer can be toggled only while its owning filter is checked.
            get { return m_layerFilterItemModel.FilterModel.IsChecked; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of a <see cref="LayerModel"/>
        /// </summary>
        /// <param name="filtersLayerModel">The library FiltersLayerModel</param>
        /// <param name="layerFilterItemModel">The LayerFilterItemModel</param>
        public LayerModel(FiltersLayerModel filtersLayerModel, LayerFilterItemModel layerFilterItemModel)
        {
            FiltersLayerModel = filtersLayerModel;
            m_layerFilterItemModel = layerFilterItemModel;
        }
        
        #endregion
    }
}
