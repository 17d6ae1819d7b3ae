using Caliburn.Micro;
using SpinFire.Graphics.Models.Views.Filters;
using System.Linq;

namespace SpinFire.Viewer.ViewModels.ViewFilters
{
    /// <summary>
    /// Represents a view model for entity filter items.
    /// </summary>
    public class EntityFilterItemViewModel : FilterItemViewModel
    {
        /// <summary>
        /// The filter item model representing the configuration for an entity.
        /// </summary>
        private EntityFilterItemModel _entityFilterItemModel;

        /// <summary>
        /// Represents a private readonly field of type BindableCollection<EntityViewModel> named _entityViewModels.
        /// </summary>
        private readonly BindableCollection<EntityViewModel> _entityViewModels;

        /// <summary>
        /// Gets a collection of EntityViewModels.
        /// </summary>
        public BindableCollection<EntityViewModel> EntityViewModels => _entityViewModels;

        /// <summary>
        /// Represents the view model for an entity filter item.
        /// </summary>
        public EntityFilterItemViewModel(EntityFilterItemModel entityFilterItemModel) : base()
        {
            // The entity view models are built once here; entities added to the model later do not
            // appear in this list.
            _entityFilterItemModel = entityFilterItemModel;
            // Each entity view model wraps the shared entity model, so checking one writes
            // straight into the filter model.
            _entityViewModels = new BindableCollection<EntityViewModel>(_entityFilterItemModel.EntityModels.Select(entityModel => new EntityViewModel(entityModel)));
        }
    }
}
