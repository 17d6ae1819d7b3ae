/*
 * Holds one filter's check state for one assembly entity. Setting IsChecked to a new value makes
 * the shared FiltersEntityModel recompute across all filters and update the tree. IsEnabled
 * mirrors the owning filter's check state, and the shared record counts only enabled entries in
 * that recompute.
 */
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class EntityModel
    {
        private readonly EntityFilterItemModel entityFilterItemModel;

        private bool isChecked;
        private FiltersEntityModel filtersEntityModel;

        public FiltersEntityModel FiltersEntityModel
        {
            get { return filtersEntityModel; }
            private set { filtersEntityModel = value; }
        }

        public AssemblyItemModel AssemblyItemModel { get { return FiltersEntityModel.AssemblyItemModel; } }

        public bool IsChecked
        {
            get { return isChecked; }
            set 
            {
                // Assigning the current value returns without notifying, so repeated assignments
                // cause no recompute.
                if (isChecked != value)
                {
                    isChecked = value;
                    FiltersEntityModel.EntityIsCheckedChanged(true);
                }
            }
        }

        public bool IsEnabled { get { return entityFilterItemModel.FilterModel.IsChecked; } }

        public EntityModel(FiltersEntityModel filtersEntityModel, EntityFilterItemModel entityFilterItemModel)
        {
            FiltersEntityModel = filtersEntityModel;
            this.entityFilterItemModel = entityFilterItemModel;
        }
    }
}
