/*
 * Builds the Centro favorites tree once and then reselects an entry by key on each request.
 * SetFavoritesAsync loads only while the group list is empty and the busy indicator is idle. The
 * load runs the project, search and part loaders in that order inside a busy-indicator task. Each
 * loader reports its own Centro error and returns false, which stops the later loaders. The groups
 * and the busy indicator share a private event aggregator. The main aggregator only receives the
 * selection message. The cancellation source is replaced before each load and cancelled on
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Caliburn.Micro;

using SpinFire.Centro.Models.Search;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;

using SpinFire.IO.Centro.Interfaces;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Results;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;

namespace SpinFire.Library.ViewModels.Centro
{
	public class FavoritesViewModel : Screen, IDisposable
	{

		#region Constructor

		public FavoritesViewModel(EventAggregator events)
		{

			// Set local variables
			this.events = events;
			this.scrollSelectionsToViewEvents = new EventAggregator();
			this.cancellationToken = new CancellationTokenSource();
			this.busyIndicatorViewModel = new BusyIndicatorViewModel(this.scrollSelectionsToViewEvents, true);

			// Create Observable Collections	
			this.FavoriteGroupItemViewModels = new BindableCollection<FavoriteGroupItemViewModel>();

		}

		#endregion

		#region Destructor

		~FavoritesViewModel()
		{

			// Call Dispose
			this.Dispose(false);

		}

		#endregion

		#region Private Variables

		private readonly EventAggregator events;
		private readonly EventAggregator scrollSelectionsToViewEvents;

		private CancellationTokenSource cancellationToken;

		private bool alreadyDisposed;

		private CentroTreeViewItemViewModel selectedItem;
		private readonly BusyIndicatorViewModel busyIndicatorViewModel;

		private string reselectKey;

		private BindableCollection<FavoriteGroupItemViewModel> favoritesDocuments;

		#endregion

		#region Properties

		public BindableCollection<FavoriteGroupItemViewModel> FavoriteGroupItemViewModels
		{
			get { return this.favoritesDocuments; }
			set { this.favoritesDocuments = value; }
		}

		public CentroTreeViewItemViewModel SelectedItem
		{
			get { return this.selectedItem; }
			set
			{
				if (this.selectedItem == value) return;
				this.selectedItem = value;

				// Every real selection change, including a change to null, publishes the same
				// SelectedCentroMessage on the UI thread before the property notification.
				this.events.PublishOnUIThread(new SelectedCentroMessage(0, null, null, true));
				this.NotifyOfPropertyChange(() => this.SelectedItem);
			}
		}

		public BusyIndicatorViewModel InternalBusyIndicatorViewModel
		{
			get { return this.busyIndicatorViewModel; }
		}

		#endregion

		#region Methods

		private async Task<bool> GetFavoriteSearchesAsync()
		{
			OperationResult<List<SearchModel>> searchesResult =
				await LibraryViewModel.CentroManager.GetFavoriteSearchListAsync(this.cancellationToken);

			if (!searchesResult.IsSuccess)
			{
				LibraryViewModel.ShowCentroError(
					new CentroErrorModel(CentroOperationError.GetFavoriteSearches,
						searchesResult.ErrorData));
				return false;
			}

			FavoriteGroupItemViewModel favoriteSearchesItemViewModel = new FavoriteGroupItemViewModel(this.scrollSelectionsToViewEvents, FavoriteType.Search)
			{
				Name = Application.Current.TryFindResource("FavoriteSearches").ToString(),
				IsExpanded = true
			};

			// Individual-project searches without a SearchId are skipped. Other non-default
			// searches are skipped when hidden. Default searches are always added, even if hidden.
			searchesResult.ReturnValue.ForEach(search =>
			{
				if ((search.SearchType == SearchType.IndividualProject) && string.IsNullOrEmpty(search.SearchId))
					return;
                
				if ((search.SearchType != SearchType.Default) && search.Hidden)
					return;

				favoriteSearchesItemViewModel.AddFavorite(search);
			});

			this.FavoriteGroupItemViewModels.Add(favoriteSearchesItemViewModel);

			return true;
		}

		private async Task<bool> GetFavoriteProjectsAsync()
		{
			OperationResult<List<ProjectModel>> projectsResult =
				await LibraryViewModel.CentroManager.GetFavoriteProjectListAsync(this.cancellationToken);

			if (!projectsResult.IsSuccess)
			{
				LibraryViewModel.ShowCentroError(
					new CentroErrorModel(CentroOperationError.GetFavoriteProjects,
						projectsResult.ErrorData));
				return false;
			}

			OperationResult<List<ProjectModel>> allProject =
				await LibraryViewModel.CentroManager.GetProjects(this.cancellationToken);

			if (!allProject.IsSuccess)
			{
				LibraryViewModel.ShowCentroError(
					new CentroErrorModel(CentroOperationError.GetProjects,
						allProject.ErrorData));
				return false;
			}

			FavoriteGroupItemViewModel favoriteProjectsItemViewModel = new FavoriteGroupItemViewModel(this.scrollSelectionsToViewEvents, FavoriteType.Project)
			{
				Name = Application.Current.TryFindResource("FavoriteProjects").ToString(),
				IsExpanded = true
			};

			// Favorites whose Id is not among all projects are dropped, e.g. favorites with Ids 1,
			// 2, 3 and projects with Ids 1, 3 leave 1 and 3.
			projectsResult.ReturnValue.RemoveAll(project =>
				!allProject.ReturnValue.Any(docProject =>
					docProject.Id == project.Id));

			projectsResult.ReturnValue.ForEach(project =>
			{
				favoriteProjectsItemViewModel.AddFavorite(project);
			});

			this.FavoriteGroupItemViewModels.Add(favoriteProjectsItemViewModel);
			return true;
		}

		/// <summary>
		/// The parts group is added with no children; it is reselected by the literal key "Part"
		/// instead of by child.
		/// </summary>
		private void GetFavoriteParts()
		{
			FavoriteGroupItemViewModel favoritePartsItemViewModel = new FavoriteGroupItemViewModel(this.scrollSelectionsToViewEvents, FavoriteType.Part)
			{
				Name = Application.Current.TryFindResource("FavoriteParts").ToString()
			};

			this.FavoriteGroupItemViewModels.Add(favoritePartsItemViewModel);
		}

		/// <summary>
		/// Predicate for FirstOrDefault in the reselection loop. The static string.Equals also
		/// gives true when both keys are null.
		/// </summary>
		private bool CompareKeys(FavoriteItemViewModel f)
		{
			return string.Equals(f.FavoriteModel.Key, this.reselectKey);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// On the finalizer path (disposing false) only the flag is set; the token source is
		/// cancelled and released only through Dispose().
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.alreadyDisposed) return;

			if (disposing)
			{
				if (this.cancellationToken != null)
				{
					this.cancellationToken.Cancel();
					this.cancellationToken.Dispose();
					this.cancellationToken = null;
				}
			}

			this.alreadyDisposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Public Methods
		public async void SetFavoritesAsync(string selectKey)
		{
			this.reselectKey = selectKey;

			// The key is stored before this check, so a call made while loading only records the
			// key and performs no selection.
			if (this.InternalBusyIndicatorViewModel.IsBusy) return;

			// Once groups exist, later calls skip loading and only reselect.
			if (this.FavoriteGroupItemViewModels.Count == 0)
			{
				CentroErrorModel error = null;

				// Cancels any earlier source before replacing it, so the new token belongs to this
				// load only.
				this.cancellationToken?.Cancel();
				this.cancellationToken = new CancellationTokenSource();

				this.FavoriteGroupItemViewModels.Clear();

				await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(
					this.scrollSelectionsToViewEvents,
					async busyReset =>
					{
						try
						{
							this.cancellationToken.Token.ThrowIfCancellationRequested();

							// Short-circuiting means searches load only after projects succeed,
							// and parts only after both succeed.
							if (await this.GetFavoriteProjectsAsync() && await this.GetFavoriteSearchesAsync())
								this.GetFavoriteParts();
						}
						catch (OperationCanceledException)
						{
						}
						catch (Exception ex)
						{
							// Other exceptions are kept and shown after the busy task finishes
							// rather than thrown from this async void method.
							error = new CentroErrorModel(CentroOperationError.GetResources, (ErrorData)ex);
						}
						finally
						{
							// Signals the busy indicator to finish in every case, including
							// cancellation and failure.
							busyReset.Set();
						}
					},
					Application.Current.TryFindResource("RetrievingCentroResources").ToString(),
					cancellationTokenSource: this.cancellationToken);

				if (error != null)
				{
					LibraryViewModel.ShowCentroError(error);
				}
			}

			// A blank or whitespace key clears the selection instead of searching.
			if (string.IsNullOrWhiteSpace(this.reselectKey))
			{
				this.SelectedItem = null;
			}
			else
			{
				// Groups are checked in collection order, and the first match stops the search.
				foreach (FavoriteGroupItemViewModel model in this.FavoriteGroupItemViewModels)
				{
					CentroTreeViewItemViewModel childToSelect = null;
					switch (model.FavoriteType)
					{
						case FavoriteType.Part:
							// The Part group itself is selected only when the key is exactly
							// "Part".
							if (string.IsNullOrWhiteSpace(this.reselectKey) || !this.reselectKey.Equals("Part")) continue;
							childToSelect = model;
							break;
						case FavoriteType.Search:
							foreach (FavoriteItemViewModel f in model.FavoriteItemViewModels)
							{
								if (!(f.FavoriteModel is SearchModel s)) continue;

								if (s.SearchType == SearchType.IndividualProject)
								{
									// Individual-project searches match the key against SearchId,
									// and others against Name. For example, key "Recent" matches a
									// default search named "Recent".
									if (!s.SearchId.Equals(this.reselectKey)) continue;
									childToSelect = f;
								}
								else
								{
									if (!s.Name.Equals(this.reselectKey)) continue;
									childToSelect = f;
								}

								break;
							}
							break;
						default:
							// Groups of any other type, such as projects, match by
							// FavoriteModel.Key through CompareKeys.
							childToSelect = model.FavoriteItemViewModels.FirstOrDefault(this.CompareKeys);
							break;
					}

					if (childToSelect == null) continue;
					childToSelect.IsSelected = true;
					this.SelectedItem = childToSelect;
					break;
				}
			}
		}

		public void SelectedItemChanged(CentroTreeViewItemViewModel selectedItem)
		{
			// Clicking a search or project group header clears the selection, while the Part group
			// header and any favorite item stay selected.
			this.SelectedItem = ((selectedItem is FavoriteGroupItemViewModel) && (selectedItem.FavoriteType != FavoriteType.Part)) ? null : selectedItem;
		}

		#endregion
	}
}
