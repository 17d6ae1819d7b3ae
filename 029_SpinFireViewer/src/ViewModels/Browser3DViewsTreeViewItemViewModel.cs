/*
 * Base view model for nodes in the 3D views browser tree. It keeps the event aggregator and
 * subscribes itself when constructed. It tracks a secondary highlight flag with change
 * notification. It gives the tree control parent, children and sort values through ITreeSort,
 * ISelectable and IParent: the parent comes from checking the runtime subclass, and sort values
 * come from reading a public property by name through reflection. Its two commands publish delete
 * and markup-removal messages on the UI thread to whatever handlers are subscribed.
 */
using System;
using System.Collections;

using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Viewer.ViewModels.UserViews;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels
{
    public abstract class Browser3DViewsTreeViewItemViewModel : TreeListViewItemViewModel, ITreeSort, ISelectable, IParent
    {
        #region Fields

        private readonly IEventAggregator _events;

        private bool _isSecondarilyHighlighted;

        #endregion
        
        #region Public Properties

        public IEventAggregator Events => _events;

        public bool IsSecondarilyHighlighted
        {
            get => _isSecondarilyHighlighted;
            set
            {
                // The change guard means repeated sets raise no PropertyChanged, for example
                // ClearSecondaryHighlight on a node that is already clear.
                if (_isSecondarilyHighlighted != value)
                {
                    _isSecondarilyHighlighted = value;
                    NotifyOfPropertyChange(() => IsSecondarilyHighlighted);
                }
            }
        }

        public void ClearSecondaryHighlight()
        {
            IsSecondarilyHighlighted = false;
        }

        #endregion

        #region Overridden Properties

        public virtual DateTime? Created => null;

        public virtual string UserName => null;

        /// <summary>
        /// Null by default, so a node reports no children unless a subclass overrides this with a
        /// list.
        /// </summary>
        public virtual IList Children => null;

        public Browser3DViewsTreeViewItemViewModel Parent
        {
            get
            {
                // A view item returns its group. A user-view sub-item skips its own user view and
                // returns that view's group. Every other node, groups included, is treated as a
                // root and gets null.
                if (this is ViewItemViewModel viewItemViewModel)
                {
                    return viewItemViewModel.ViewGroupViewModel;
                }
                else if (this is UserViewSubItemViewModel subItemViewModel)
                {
                    return subItemViewModel.UserViewItemViewModel.ViewGroupViewModel;
                }

                return null;
            }
        }

        #endregion

        #region Explicit Interface Members

        ISelectable ISelectable.Parent => Parent;

        public IList SelectingChildren => Children;

        IList IParent.Children => Children;

        object ITreeSort.GetSortingValue(string a)
        {
            return GetSortingValue(a);
        }

        #endregion

        #region Commands

        public void DeleteSelectedUserViews()
        {
            _events.PublishOnUIThread(new DeleteSelectedUserViewsMessage());
        }

        public virtual void RemoveSelectedMarkups()
        {
            _events.PublishOnUIThread(new RemoveSelectedUserViewMarkupsMessage());
        }
        #endregion

        protected object GetSortingValue(string propertyName)
        {
            // Looks up a public property on the runtime type by column name, so properties added
            // by derived classes can be sorted on. An unknown name sorts as null instead of
            // raising an error.
            var property = GetType().GetProperty(propertyName);
            if (property != null)
            {
                return property.GetValue(this, null);
            }
            return null;
        }
               
        protected Browser3DViewsTreeViewItemViewModel(IEventAggregator events)
        {
            _events = events;
            // The base constructor runs before any derived constructor body, so every derived node
            // is registered with the aggregator before its own setup code runs.
            Events.Subscribe(this);            
        }
    }
}
