using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Filters;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.ViewFilters
{
    /// <summary>
    /// Represents a view model for an entity.
    /// </summary>
    public class EntityViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Represents the string "IsChecked" in the EntityViewModel class.
        /// </summary>
        private static string _isChecked;

        /// <summary>
        /// Represents the EntityModel class.
        /// </summary>
        private readonly EntityModel _entityModel;

        /// <summary>
        /// Gets the assembly item model from the entity model.
        /// </summary>
        public AssemblyItemModel AssemblyItemModel => _entityModel.AssemblyItemModel;

        /// <summary>
        /// Gets the name of the entity view model.
        /// </summary>
        public string Name => (AssemblyItemModel == null) ? "All Other Entities" : AssemblyItemModel.Name;

        /// <summary>
        /// Gets or sets a value indicating whether the entity is checked.
        /// </summary>
        public bool IsChecked
        {
            get => _entityModel.IsChecked;
            set
            {
                // Notifies even when the value is unchanged, so bindings always refresh after a
                // write.
                _entityModel.IsChecked = value;
                NotifyOfIsCheckedChanged();
            }
        }

        /// <summary>
        /// Updates the checked state of the entity in the viewer.
        /// </summary>
        private void NotifyOfIsCheckedChanged()
        {
            NotifyOfPropertyChange(_isChecked);
        }

        /// <summary>
        /// Represents a view model for an entity in the Viewer application.
        /// </summary>
        public EntityViewModel(EntityModel entityModel)
        {
            _entityModel = entityModel;
            // The property name is cached in a static on first construction;
            // NotifyOfIsCheckedChanged relies on the cache already being filled.
            if (_isChecked == null)
            {
                _isChecked = ExpressionUtilities.GetPropertyName(() => IsChecked);
            }
        }
    }
}
