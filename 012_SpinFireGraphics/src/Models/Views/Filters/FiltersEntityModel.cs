/*
 * Combines, for one assembly item, the EntityModels that each entity filter holds for it into one
 * tri-state value. The value is written to the item's IsIncludedInEntityFilters. Each filter's
 * EntityModel calls in on a check change, and the owning filter calls in on its own toggle.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class FiltersEntityModel
    {
        private readonly FiltersModel filtersModel;

        private bool? value;
        private AssemblyItemModel assemblyItemModel;
        private List<EntityModel> entityModels;

        public AssemblyItemModel AssemblyItemModel
        {
            get { return assemblyItemModel; }
            private set { assemblyItemModel = value; }
        }

        public List<EntityModel> EntityModels
        {
            get { return entityModels; }
            private set { entityModels = value; }
        }

        public void EntityIsCheckedChanged(bool updateTree)
        {
            var enabledEntityModels = EntityModels.Where(e => e.IsEnabled).ToList();
            // Null when no filter holding this entity is enabled, otherwise true if any enabled
            // filter checks it. Example: F1 enabled with the entity unchecked and F2 disabled with
            // it checked gives false; enabling F2 gives true.
            var newValue = enabledEntityModels.Count == 0 ? (bool?)null : enabledEntityModels.Any(e => e.IsChecked);
            // Only a real change writes the item and, when asked, updates the tree; batch callers
            // pass false and update once themselves.
            if (this.value != newValue)
            {
                this.value = newValue;
                UpdateAssemblyItemModel();
                if (updateTree)
                {
                    filtersModel.Update();
                }
            }
        }

        public void UpdateAssemblyItemModel()
        {
            AssemblyItemModel.IsIncludedInEntityFilters = value;
        }

        /// <summary>
        /// The value starts null, so a first recompute that also yields null never writes the
        /// item's flag.
        /// </summary>
        public FiltersEntityModel(FiltersModel filtersModel, AssemblyItemModel assemblyItemModel)
        {
            this.filtersModel = filtersModel;
            AssemblyItemModel = assemblyItemModel;
            EntityModels = new List<EntityModel>();
        }
    }
}
