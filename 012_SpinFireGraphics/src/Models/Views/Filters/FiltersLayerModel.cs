/*
 * Combines, for one CAD layer, the LayerModels that each filter holds for it into one tri-state
 * value. That value is written to IsIncludedInLayerFilters on every assembly item on the layer.
 * Recompute runs when a layer's check state or its filter's enabled state changes, and the tree
 * updates only on request.
 */
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class FiltersLayerModel
    {
        private readonly FiltersModel filtersModel;

        private bool? value;
        private CADLayerModel cadLayerModel;
        private List<LayerModel> layerModels;

        public CADLayerModel CADLayerModel
        {
            get { return cadLayerModel; }
            private set { cadLayerModel = value; }
        }

        public List<LayerModel> LayerModels
        {
            get { return layerModels; }
            private set { layerModels = value; }
        }

        public void LayerIsCheckedChanged(bool updateTree)
        {
            var enabledLayerModels = LayerModels.Where(l => l.IsEnabled).ToList();
            // Null when no filter holding this layer is enabled, otherwise true if any enabled
            // filter checks it. Example: two enabled filters, one checking the layer, give true;
            // disabling that one leaves false.
            var newValue = enabledLayerModels.Count == 0 ? (bool?)null : enabledLayerModels.Any(l => l.IsChecked);
            if (this.value != newValue)
            {
                this.value = newValue;
                UpdateAssemblyItemModels();
                if (updateTree)
                {
                    // Callers that recompute many layers pass false and update the tree once
                    // themselves.
                    filtersModel.Update();
                }
            }
        }

        public void UpdateAssemblyItemModels()
        {
            // An item listed on several layers is written by each layer's record, so it ends with
            // the value from whichever record wrote last.
            foreach (var assemblyItemModel in CADLayerModel.AssemblyItemModels)
            {
                assemblyItemModel.IsIncludedInLayerFilters = value;
            }
        }

        public FiltersLayerModel(FiltersModel filtersModel, CADLayerModel cadLayerModel)
        {
            this.filtersModel = filtersModel;
            CADLayerModel = cadLayerModel;
            // The value starts null, so the items are first written only when a recompute yields
            // true or false.
            LayerModels = new List<LayerModel>();
        }
    }
}
