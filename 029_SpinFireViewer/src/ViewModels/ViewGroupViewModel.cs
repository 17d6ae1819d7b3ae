using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls;
using SpinFire.Controls.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// An abstract base view model class for a SpinFire Markups view group containing ViewItems.
    /// ViewItems are representation of SpinFire Markups view items inside a view group.
    /// </summary>
    public abstract class ViewGroupViewModel : Browser3DViewsTreeViewItemViewModel, IHandle<UpdateLanguageMessage>, ITreeItemEqualType
    {
        #region Fields

        private readonly ExchangeViewGroupModel _viewGroupModel;
        private readonly Browser3DViewsViewModel _browser3DViewsViewModel;
        protected readonly IWindowManager _windowManager;

        #endregion

        #region Properties

        public ExchangeViewGroupModel ViewGroupModel => _viewGroupModel;

        /// <summary>
        /// Both collections are null here and supplied by derived groups. Callers must treat null
        /// as empty.
        /// </summary>
        public virtual IEnumerable<ViewItemViewModel> ViewItemViewModels => null;
        public virtual IEnumerable<ViewGroupViewModel> ViewGroupViewModels => null;
        public Browser3DViewsViewModel Browser3DViewsViewModel => _browser3DViewsViewModel;

        public string Name => ViewGroupModel.Name;

        public string DisplayName => ViewGroupModel.DisplayName;

        /// <summary>
        /// Null and empty are both treated as having no views.
        /// </summary>
        public bool HasViews => ViewItemViewModels != null && ViewItemViewModels.Any();

        public override System.Collections.IList Children => null;

        /// <summary>
        /// Whether this view can be in multiselect mode.
        /// </summary>
        public bool CanBeInMultiselect => false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupViewModel" /> class.
        /// </summary>
        /// <param name="windowManager">The IWindowManager used to show settings windows.</param>
        /// <param name="events">The IEventAggregator used to handle events.</param>
        /// <param name="viewGroupModel">
        /// The SpinFire Graphics (Markups) view group model containing these view items.
        /// </param>
        /// <param name="browser3DViewsViewModel">
        /// The view model containing the collection of these view item view models.
        /// </param>
        protected ViewGroupViewModel(IWindowManager windowManager, IEventAggregator events, ExchangeViewGroupModel viewGroupModel, Browser3DViewsViewModel browser3DViewsViewModel) : base(events)
        {
            _windowManager = windowManager;

            // Subscribed here and released in Dispose. A group that is never disposed keeps
            // receiving messages.
            Events.Subscribe(this);

            _viewGroupModel = viewGroupModel;
            _browser3DViewsViewModel = browser3DViewsViewModel;
            // Groups start expanded in the tree.
            IsExpanded = true;
        }

        #endregion

        #region ITreeItemEqualType

        /// <summary>
        /// Always false, so a group is never treated as the same type as another tree item.
        /// </summary>
        public bool IsEqualType(Type type) => false;

        #endregion

        #region IHandle

        public void Handle(UpdateLanguageMessage message)
        {
            NotifyOfPropertyChange(() => DisplayName);
            // Created and UserName come from the base class and are text that depends on the
            // language.
            NotifyOfPropertyChange(() => Created);
            NotifyOfPropertyChange(() => UserName);
        }

        public virtual void Dispose()
        {
            Events.Unsubscribe(this);

            // Only the view items are disposed here; nested groups in ViewGroupViewModels are not
            // touched.
            if (ViewItemViewModels != null)
                foreach (var item in ViewItemViewModels)
                {
                    item.Dispose();
                }
        }

        #endregion
    }
}
