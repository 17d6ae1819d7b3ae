/*
 * Base view model for the nodes of the Centro tree. Each node subscribes itself to the injected
 * event aggregator when it is constructed. Subclasses override Children, Name, FavoriteType and
 * the context-menu hook to supply their own data. Of the members here, only IsSelected raises a
 * property-change notification.
 */
using Caliburn.Micro;
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Windows.Controls;
using SpinFire.IO.Centro.Interfaces;

namespace SpinFire.Library.ViewModels.Centro
{
    public abstract class CentroTreeViewItemViewModel : PropertyChangedBase
    {
        #region Private members

        private readonly IEventAggregator _events;
        private bool _isSelected;
        private FavoriteType _favoriteType;
        private string _name;

        #endregion Private members

        #region Static properties

        /// <summary>
        /// Static and fixed at true, so every node binds as expanded whatever its instance state.
        /// </summary>
        public static bool IsExpanded
        {
            get => true;
        }

        #endregion Static properties

        #region Properties

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual IList Children
        {
            get => null;
        }

        public virtual FavoriteType FavoriteType
        {
            get => _favoriteType;
            protected set => _favoriteType = value;
        }

        public virtual string Name
        {
            get => _name;
            // Unlike IsSelected, this setter raises no change notification, so a subclass that
            // needs one must override Name.
            set => _name = value;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        #endregion Properties

        #region Methods

        public virtual void ContextMenuOpening(ContextMenuEventArgs e)
        {
        }

        #endregion Methods

        #region Constructors

        protected CentroTreeViewItemViewModel(IEventAggregator events)
        {
            _events = events;
            // Subscription happens inside the base constructor, before any subclass constructor
            // body runs; a null aggregator throws here.
            _events.Subscribe(this);
        }

        #endregion Constructors
    }
}
