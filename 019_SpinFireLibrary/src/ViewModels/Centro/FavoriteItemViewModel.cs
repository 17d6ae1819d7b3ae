/*
 * Tree node for a single favorite. Its Name and FavoriteType are read from the assigned
 * FavoriteModel rather than the base fields. The constructor does not set that model, so it must
 * be assigned before Name, TreeToolTip or FavoriteType is read. The node also keeps a reference to
 * the group node passed in.
 */
using System;
using System.Linq.Expressions;
using Caliburn.Micro;
using SpinFire.IO.Centro.Interfaces;

namespace SpinFire.Library.ViewModels.Centro
{
    public class FavoriteItemViewModel : CentroTreeViewItemViewModel
    {
        #region Fields

        private IFavoriteModel _favoriteModel;
        private readonly FavoriteGroupItemViewModel _favoriteGroupItemViewModel;

        #endregion Fields

        #region Properties

        public IFavoriteModel FavoriteModel
        {
            get => _favoriteModel;
            set => _favoriteModel = value;
        }
        public FavoriteGroupItemViewModel FavoriteGroupItemViewModel => _favoriteGroupItemViewModel;
        public string TreeToolTip => Name;
        /// <summary>
        /// Read-only override that takes the type from the model and ignores the base backing
        /// field.
        /// </summary>
        public override FavoriteType FavoriteType => FavoriteModel.Type;

        public override string Name
        {
            get => FavoriteModel.Name;
            set
            {
                // The comparison stops an unchanged name from rewriting the model or raising
                // notifications.
                if (FavoriteModel.Name != value)
                {
                    FavoriteModel.Name = value;
                    NotifyOfNameChange();
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// TreeToolTip returns Name, so both notifications are raised to keep the tooltip in step.
        /// </summary>
        public void NotifyOfNameChange()
        {
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => TreeToolTip);
        }

        /// <summary>
        /// Raises the same pair of notifications for subclasses.
        /// </summary>
        protected void OnNameChanged()
        {
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => TreeToolTip);
        }

        #endregion Methods

        #region Constructors

        public FavoriteItemViewModel(IEventAggregator events, FavoriteGroupItemViewModel favoriteGroupItemViewModel)
            : base(events)
        {
            _favoriteGroupItemViewModel = favoriteGroupItemViewModel;
        }

        #endregion Constructors
    }
}
