using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Views.Filters;
using System.Linq.Expressions;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.ViewFilters
{
    /// <summary>
    /// Represents the view model for a filter.
    /// </summary>
    public class FilterViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Represents the string counterpart to the "IsChecked" property in the FilterViewModel class.
        /// </summary>
        private static string _isChecked;

        /// <summary>
        /// Represents the filter model for a view.
        /// </summary>
        private readonly FilterModel _filterModel;

        /// <summary>
        /// The translated name of the filter.
        /// </summary>
        private string _translatedName;

        /// <summary>
        /// Gets the view model for the layer filter.
        /// </summary>
        public LayerFilterItemViewModel LayerFilterItemViewModel { get; }

        /// <summary>
        /// Gets the view model for an entity filter.
        /// </summary>
        public EntityFilterItemViewModel EntityFilterItemViewModel { get; }

        /// <summary>
        /// Gets the name of the filter.
        /// </summary>
        public string Name => !_filterModel.IsNameTranslated ? _filterModel.Name : _translatedName ?? (_translatedName = Application.Current.TryFindResource(_filterModel.Name).ToString());

        /// <summary>
        /// Gets or sets a value indicating whether the filter is checked.
        /// </summary>
        public bool IsChecked
        {
            get => _filterModel.IsChecked;
            set
            {
                // Writes straight into the filter model and always notifies, even if the value did
                // not change.
                _filterModel.IsChecked = value;
                NotifyOfIsCheckedChanged();
            }
        }

        /// <summary>
        /// Updates the state of the IsChecked property for FilterViewModel.
        /// </summary>
        private void NotifyOfIsCheckedChanged()
        {
            NotifyOfPropertyChange(_isChecked);
        }

        /// <summary>
        /// Updates the translations of the filter view model.
        /// </summary>
        public void UpdateTranslations()
        {
            // Untranslated names are never cached, so there is nothing to refresh for them.
            if (!_filterModel.IsNameTranslated)
            {
                return;
            }

            // Clearing the cache makes the next read of Name look up the resource in the current
            // language.
            _translatedName = null;
            NotifyOfPropertyChange(() => Name);
        }

        /// <summary>
        /// Initializes an instance of the FilterViewModel class with the provided filter model.
        /// </summary>
        /// <param name="filterModel">The filter model to initialize the view model with.</param>
        public FilterViewModel(FilterModel filterModel)
        {
            _filterModel = filterModel;

            // A filter may have a layer part, an entity part, both or neither; a missing part
            // leaves its property null for the view.
            if (_filterModel.LayerFilterItemModel != null)
            {
                LayerFilterItemViewModel = new LayerFilterItemViewModel(_filterModel.LayerFilterItemModel);
            }

            if (_filterModel.EntityFilterItemModel != null)
            {
                EntityFilterItemViewModel = new EntityFilterItemViewModel(_filterModel.EntityFilterItemModel);
            }

            if (_isChecked == null)
            {
                _isChecked = ExpressionUtilities.GetPropertyName(() => IsChecked);
            }
        }
    }
}
