/*
 * Provides a tree node that groups favorites of one FavoriteType under a shared name, starting
 * expanded. Its children live in one bindable collection, which is exposed both as
 * FavoriteItemViewModels and, for the generic tree, as Children. AddFavorite wraps a favorite
 * model in a FavoriteItemViewModel that receives the group's event aggregator and the group itself
 * as parent, then appends it and raises a change notification for Children.
 */
using System.Collections;

using Caliburn.Micro;

using SpinFire.IO.Centro.Interfaces;

namespace SpinFire.Library.ViewModels.Centro
{
	public sealed class FavoriteGroupItemViewModel : CentroTreeViewItemViewModel
	{

		#region Constructor

		public FavoriteGroupItemViewModel(IEventAggregator events, FavoriteType favoriteType) : base(events)
		{

			// Set local variables
			this.events = events;
			this.isExpanded = true;

			this.FavoriteType = favoriteType;

			// Create Observable Collections
			this.favoritesItems = new BindableCollection<FavoriteItemViewModel>();

		}

		#endregion

		#region Private Variables

		private readonly IEventAggregator events;

		private bool isExpanded;
		private readonly BindableCollection<FavoriteItemViewModel> favoritesItems;

		private FavoriteType favoriteType;

		#endregion

		#region Properties

		public BindableCollection<FavoriteItemViewModel> FavoriteItemViewModels => this.favoritesItems;

		/// <summary>
		/// Children returns the same collection object as FavoriteItemViewModels, so anything added
		/// through either name appears in both.
		/// </summary>
		public override IList Children => this.FavoriteItemViewModels;

		public bool IsExpanded
		{
			get { return this.isExpanded; }
			set
			{
				// Returning early on an unchanged value keeps the tree from receiving redundant
				// PropertyChanged events.
				if (this.isExpanded == value) return;
				this.isExpanded = value;
				this.NotifyOfPropertyChange(() => this.IsExpanded);
			}
		}

		public string TreeToolTip => this.Name;

		public override FavoriteType FavoriteType
		{
			get { return this.favoriteType; }
			protected set { this.favoriteType = value; }
		}

		#endregion

		#region Methods

		public void AddFavorite(IFavoriteModel favoriteModel)
		{
			FavoriteItemViewModel favoriteViewModel = new FavoriteItemViewModel(this.events, this)
			{
				FavoriteModel = favoriteModel
			};
			// Adding through the IList view still goes into favoritesItems, since Children is that
			// collection.
			this.Children.Add(favoriteViewModel);

			//Notify Children has been changed.
			this.NotifyOfPropertyChange(() => this.Children);
		}

		#endregion
	}
}
