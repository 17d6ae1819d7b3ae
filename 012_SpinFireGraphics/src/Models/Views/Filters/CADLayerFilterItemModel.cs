/*
 * Builds a check state for each layer in the shared CAD filters layer pool, for one CAD filter,
 * keyed by layer index. A layer is checked when its presence in the given layers agrees with the
 * inclusive flag. With isInclusive false, listed layers start unchecked and all other pooled
 * layers start checked.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class CADLayerFilterItemModel : CADFilterItemModel
    {
        private Dictionary<int, CADFilterLayerModel> cadFilterLayerModelsByLayerIndex;

        public Dictionary<int, CADFilterLayerModel> CADFilterLayerModelsByLayerIndex
        {
            get { return cadFilterLayerModelsByLayerIndex; }
            private set { cadFilterLayerModelsByLayerIndex = value; }
        }

        public CADLayerFilterItemModel(CADFilterModel cadFilterModel, bool isInclusive, 
            IEnumerable<CADLayerModel> layerModels) : base(cadFilterModel)
        {
            CADFilterLayerModelsByLayerIndex = new Dictionary<int, CADFilterLayerModel>();
            // The input goes into a hash set for fast lookups; an array is used as the source
            // directly, any other sequence is first materialized.
            var layerModelsSet = new HashSet<CADLayerModel>(layerModels as CADLayerModel[] ?? layerModels.ToArray());
            foreach (var layer in cadFilterModel.CADFiltersModel.AllFilterLayersByLayerIndex.Values)
            {
                var containsLayer = layerModelsSet.Contains(layer);
                var cadFilterLayerModel = new CADFilterLayerModel(layer, isInclusive ? containsLayer : !containsLayer);
                // Add throws if two pooled layers report the same LayerIndex.
                CADFilterLayerModelsByLayerIndex.Add(layer.LayerIndex, cadFilterLayerModel);
            }
        }
    }
}
