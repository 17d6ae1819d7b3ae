/*
 * Wraps one view item model as a tree item inside a view group of the 3D views browser. It exposes
 * the item's name and type, links the model back to this view model, refreshes its displayed text
 * when the language changes, and opens the filters dialog. The constructor subscribes to the event
 * aggregator, and `Dispose` unsubscribes.
 */
using System;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.ViewFilters;
using SpinFire.Viewer.Views;

namespace SpinFire.Viewer.ViewModels
{
    public class ViewItemViewModel : Browser3DViewsTreeViewItemViewModel, IHandle<UpdateLanguageMessage>, ITreeItemEqualType, IViewItemViewModel
    {
        #region Fields
        
        /// <summary>
        /// Exposed to derived classes through `WindowManager`, and passed to the filters dialog.
        /// </summary>
        private readonly IWindowManager _windowManager;
        
        private readonly ViewItemModel _viewItemModel;
        
        private readonly ViewGroupViewModel _viewGroupViewModel;

        #endregion
        
        #region Properties

        protected internal IWindowManager WindowManager => _windowManager;

        public virtual bool IsCrossSectionEnabled => false;

        public ViewItemModel ViewItemModel => _viewItemModel;
        public ViewGroupViewModel ViewGroupViewModel => _viewGroupViewModel;

        /// <summary>
        /// The getter returns `DisplayName`, but the setter compares and writes `ViewData.Name`. An
        /// assignment equal to the raw name returns without notifying.
        /// </summary>
        public virtual string Name
        {
            get => ViewItemModel.DisplayName;
            set
            {
                if (ViewItemModel.ViewData.Name == value) return;
                ViewItemModel.ViewData.Name = value; 
                NotifyOfPropertyChange(() => Name);
            } 
        }

        public ViewItemModel.ViewType Type => ViewItemModel.Type;

        /// <summary>
        /// Whether this view can be in multiselect mode.
        /// </summary>
        public bool CanBeInMultiselect => false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewItemViewModel" /> class.
        /// </summary>
        /// <param name="windowManager">The <see cref="IWindowManager" /> used to show dialogs.</param>
        /// <param name="events">The <see cref="IEventAggregator" /> used to subscribe for events.</param>
        /// <param name="viewItemModel">The <see cref="ViewItemModel" /> containing markup GraphicsModel data.</param>
        /// <param name="viewGroupViewModel">The view item's ViewGroupViewModel parent.</param>
        public ViewItemViewModel(IWindowManager windowManager, IEventAggregator events, ViewItemModel viewItemModel, ViewGroupViewModel viewGroupViewModel) : base(events)
        {
            _windowManager = windowManager;

            Events.Subscribe(this);

            _viewItemModel = viewItemModel;

            this._viewGroupViewModel = viewGroupViewModel;
            // Stores this instance on the model's `ViewItemViewModel` property. A later view model
            // built for the same model replaces it.
            viewItemModel.ViewItemViewModel = this;
        }

        #endregion

        #region ITreeListViewItemViewModel

        /// <summary>
        /// Returns false for every type.
        /// </summary>
        public bool IsEqualType(Type type) => false;

        #endregion

        #region IHandle

        /// <summary>
        /// Updates the property values.
        /// </summary>
        /// <param name="message">The message about changing the application language.</param>
        public void Handle(UpdateLanguageMessage message)
        {
            NotifyOfPropertyChange(() => Name);
            // `Name` is always re-notified. `Created` and `UserName` are re-notified only for
            // read-only views.
            if (ViewItemModel.Type == ViewItemModel.ViewType.ReadOnlyView)
            {
                NotifyOfPropertyChange(() => Created);
                NotifyOfPropertyChange(() => UserName);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Works in a fixed order: it first selects this item in the browser, passing two true
        /// flags, then publishes a message carrying the model, and finally opens the filters dialog
        /// for that model.
        /// </summary>
        public void Filters()
        {
            ViewGroupViewModel.Browser3DViewsViewModel.SetIsSelected(this, true, true);

            Events.PublishOnUIThread(new ViewItemModelMessage(ViewItemModel));
            FiltersViewModel.OpenFiltersDialog(Events, WindowManager, ViewGroupViewModel.Browser3DViewsViewModel, ViewItemModel);
        }

        /// <summary>
        /// Virtual. Overrides such as the transaction item call the base so the aggregator
        /// subscription is removed.
        /// </summary>
        public virtual void Dispose()
        {
            Events.Unsubscribe(this);
        }

        #endregion
    }
}
