/*
 * Turns a CAD entity filter's check states into per-filter entity models and links each one to the
 * shared FiltersEntityModel for its assembly item. UpdateLayersIsChecked makes every linked shared
 * record recompute without a tree update, for use after this filter's own check state changes.
 */
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class EntityFilterItemModel : FilterItemModel
    {
        private List<EntityModel> entityModels;

        public List<EntityModel> EntityModels
        {
            get { return entityModels; }
            private set { entityModels = value; }
        }

        public void UpdateLayersIsChecked()
        {
            foreach (var entityModel in EntityModels)
            {
                entityModel.FiltersEntityModel.EntityIsCheckedChanged(false);
            }
        }

        public EntityFilterItemModel(FilterModel filterModel, CADEntityFilterItemModel cadEntityFilterItemModel) 
            : base(filterModel)
        {
            // The capacity comes from the layer count plus one and is only a sizing hint; the list
            // grows as entities are added.
            EntityModels = new List<EntityModel>(cadEntityFilterItemModel.CADFilterModel.CADFiltersModel.AllFilterLayersByLayerIndex.Count + 1);
            foreach (var cadFilterEntityModels in cadEntityFilterItemModel.CADFilterEntityModels)
            {
                var filtersEntityModel = 
                    filterModel.FiltersModel.FiltersEntityModelsByAssemblyItemModel[cadFilterEntityModels.AssemblyItemModel];
                var entityModel = new EntityModel(filtersEntityModel, this);
                // The entity is registered with the shared record before IsChecked is set. Setting
                // true therefore triggers a recompute that already counts this entity and, if the
                // shared value changes, a tree update.
                filtersEntityModel.EntityModels.Add(entityModel);
                entityModel.IsChecked = cadFilterEntityModels.IsChecked;
                EntityModels.Add(entityModel);
            }
        }
    }
}
