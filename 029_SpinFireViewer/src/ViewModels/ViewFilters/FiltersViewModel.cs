using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Filters;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.ViewFilters
{
    /// <summary>
    /// Represents the view model for filters.
    /// </summary>
    public class FiltersViewModel : Screen, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Gets the event aggregator instance.
        /// </summary>
        private readonly IEventAggregator events;

        /// <summary>
        /// Gets the Browser3DViewsViewModel instance.
        /// </summary>
        private readonly Browser3DViewsViewModel browser3DViewsViewModel;

        /// <summary>
        /// Gets the recently selected view item.
        /// </summary>
        private ViewItemModel _viewItemModel;

        /// <summary>
        /// Represents a private field for storing the FilterViewModels.
        /// </summary>
        private BindableCollection<FilterViewModel> _filterViewModels;

        /// <summary>
        /// Gets or sets the collection of FilterViewModel instances.
        /// </summary>
        public BindableCollection<FilterViewModel> FilterViewModels
        {
            get => _filterViewModels;
            private set => _filterViewModels = value;
        }

        /// <summary>
        /// Represents a private field that stores the selected filter view model.
        /// </summary>
        private FilterViewModel _selectedFilterViewModel;

        /// <summary>
        /// Gets or sets the selected filter view model.
        /// </summary>
        public FilterViewModel SelectedFilterViewModel
        {
            get => _selectedFilterViewModel;
            set => _selectedFilterViewModel = value;
        }

        /// <summary>
        /// Opens the filters dialog window.
        /// </summary>
        /// <param name="events">The event aggregator for subscribing to and publishing events.</param>
        /// <param name="windowManager">The window manager used for displaying windows.</param>
        /// <param name="browser3DViewsViewModel">The 3D views browser view model.</param>
        /// <param name="viewItemModel">The view item model.</param>
        public static void OpenFiltersDialog(IEventAggregator events, IWindowManager windowManager, Browser3DViewsViewModel browser3DViewsViewModel, ViewItemModel viewItemModel)
        {
            // The constructor is private, so this is the only way to create the dialog. It is
            // shown modeless, so the browser can keep changing its target view.
            FiltersViewModel filtersViewModel = new FiltersViewModel(events, browser3DViewsViewModel, viewItemModel);
            filtersViewModel.DisplayName = Application.Current.TryFindResource("Filters").ToString();
            windowManager.ShowWindow(filtersViewModel);
        }

        /// <summary>
        /// Handles the click event of the OK button in the filter dialog.
        /// </summary>
        public void OK()
        {
            TryClose();
        }

        /// <summary>
        /// Handles the KeyDown event of the view model.
        /// </summary>
        /// <param name="e">The KeyEventArgs instance containing the event data.</param>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                TryClose();
            }
        }

        /// <summary>
        /// Handle the update language message.
        /// </summary>
        /// <param name="message">The update language message.</param>
        public void Handle(UpdateLanguageMessage message)
        {
            // Nothing to translate if the dialog never had a view with filters.
            if (FilterViewModels == null)
            {
                return;
            }

            foreach (var item in FilterViewModels)
            {
                item.UpdateTranslations();
            }
        }

        /// <summary>
        /// Invoked when the screen is activated.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            // The dialog registers itself with the browser only while active, so the browser can
            // push view changes into it through ChangeViewItemModel.
            browser3DViewsViewModel.IsFiltersDialogOpened = true;
            browser3DViewsViewModel.FiltersViewModel = this;

            // Subscribes on activation and unsubscribes on deactivation, so language updates reach
            // only the open dialog.
            events.Subscribe(this);
        }

        /// <summary>
        /// Handles the deactivation of the filters view model.
        /// </summary>
        /// <param name="close">Indicates whether the view model is being closed.</param>
        protected override void OnDeactivate(bool close)
        {
            events.Unsubscribe(this);

            // Detaches from the browser before the base deactivation, so the browser does not call
            // into a dialog that is closing.
            browser3DViewsViewModel.FiltersViewModel = null;
            browser3DViewsViewModel.IsFiltersDialogOpened = false;

            base.OnDeactivate(close);
        }

        /// <summary>
        /// Change the view item model for the filters view model.
        /// </summary>
        public void ChangeViewItemModel(ViewItemModel viewItemModel)
        {
            // do not rebuild the dialog when it was already built
            if (_viewItemModel == viewItemModel)
            {
                return;
            }

            _viewItemModel = viewItemModel;
            // Builds new view models over the new view's filter models; the old ones are dropped,
            // not reused.
            FilterViewModels = _viewItemModel.FiltersModel == null
                ? new BindableCollection<FilterViewModel>()
                : new BindableCollection<FilterViewModel>(_viewItemModel.FiltersModel.FilterModels.Select(filterModel => new FilterViewModel(filterModel)));
            NotifyOfPropertyChange(() => FilterViewModels);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FiltersViewModel"/> class.
        /// </summary>
        /// <param name="events">The event aggregator.</param>
        /// <param name="browser3DViewsViewModel">The 3D view browser view model.</param>
        /// <param name="viewItemModel">The view item model.</param>
        private FiltersViewModel(IEventAggregator events, Browser3DViewsViewModel browser3DViewsViewModel, ViewItemModel viewItemModel)
        {
            this.events = events;
            this.browser3DViewsViewModel = browser3DViewsViewModel;

            // Subscription waits for OnActivate, so no language message can arrive before the
            // filters are built.
            ChangeViewItemModel(viewItemModel);
        }
    }
}
