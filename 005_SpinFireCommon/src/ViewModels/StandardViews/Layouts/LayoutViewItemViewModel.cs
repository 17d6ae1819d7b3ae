using Caliburn.Micro;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Models.StandardViews.Layouts;

namespace SpinFire.Common.ViewModels.StandardViews.Layouts
{
	/// <summary>
	/// ViewModel for a single layout view.
	/// </summary>
	public class LayoutViewItemViewModel : PropertyChangedBase
	{
		#region private fields

		private readonly LayoutsViewModel _layoutsViewModel;
		private readonly LayoutViewModel _layoutViewModel;
		private bool _hasPendingChanges;
		private LayoutViewItemModel _layoutViewItemModel;
		private BindableCollection<StandardViewItemViewModel> _standardViewItemViewModels;

		#endregion

		#region properties

		/// <summary>
		/// Viewdata for this layout view.
		/// </summary>
		public LayoutViewItemModel LayoutViewItemModel
		{
			get => _layoutViewItemModel;
			private set => _layoutViewItemModel = value;
		}

		/// <summary>
		/// Viewmodels for the available standard views to select for the layout.
		/// </summary>
		public BindableCollection<StandardViewItemViewModel> StandardViewItemViewModels
		{
			get { return _standardViewItemViewModels; }
			private set { _standardViewItemViewModels = value; }
		}
		public StandardViewItemModel CurrentAngleViewItemModel
		{
			get
			{
				// Reads and writes go to the projection of the current angle mode, so each cell
				// keeps separate first- and third-angle views.
				return _layoutsViewModel.IsFirstAngleModeActive ? LayoutViewItemModel.FirstAngleProjectionView : LayoutViewItemModel.ThirdAngleProjectionView;
			}
			set
			{
				if (_layoutsViewModel.IsFirstAngleModeActive)
				{
					LayoutViewItemModel.FirstAngleProjectionView = value;
				}
				else
				{
					LayoutViewItemModel.ThirdAngleProjectionView = value;
				}

				// Recomputed from the model after each set, so choosing the original view again
				// clears the pending flag.
				CheckForPendingChanges();
			}
		}

		/// <summary>
		/// Flag to store if there are any pending changes.
		/// </summary>
		public bool HasPendingChanges
		{
			get => _hasPendingChanges;
			private set
			{
				if (_hasPendingChanges != value)
				{
					_hasPendingChanges = value;

					// The parent is notified after the field is updated, because it reads
					// HasPendingChanges back from this item.
					_layoutViewModel.NotifyOfLayoutViewChanged(this);

					NotifyOfPropertyChange(() => HasPendingChanges);
				}
			}
		}

		#endregion

		#region private functions

		private void CheckForPendingChanges()
		{
			HasPendingChanges = LayoutViewItemModel.HasPendingChanges();
		}

		#endregion

		#region public functions

		/// <summary>
		/// Is to be called if the angle mode is changed.
		/// </summary>
		public void NotifyOfAngleModeChanged()
		{
			NotifyOfPropertyChange(() => CurrentAngleViewItemModel);
		}

		/// <summary>
		/// Is called if the changes shall be applied.
		/// </summary>
		public void Apply()
		{
			LayoutViewItemModel.ApplyPendingChanges();
			CheckForPendingChanges();
		}

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public LayoutViewItemViewModel(LayoutsViewModel layoutsViewModel, LayoutViewModel layoutViewModel, LayoutViewItemModel layoutViewItemModel, StandardViewsViewModel standardViewsViewModel)
		{
			_layoutsViewModel = layoutsViewModel;
			_layoutViewModel = layoutViewModel;
			// The collection is shared with the standard views viewmodel, not copied, so every
			// cell lists the same items.
			_standardViewItemViewModels = standardViewsViewModel.StandardViews;
			LayoutViewItemModel = layoutViewItemModel;
		}
	}
}
