using System;
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Models.StandardViews.Layouts;
using System.Linq;
using Application = System.Windows.Application;

namespace SpinFire.Common.ViewModels.StandardViews.Layouts
{
	/// <summary>
	/// ViewModel for managing multiple SpinFire layouts and managing them in the UI.
	/// </summary>
	public class LayoutsViewModel : Screen
	{
		#region private fields

		private readonly StandardViewsViewModel _standardViewsViewModel;
		private LayoutsModel _layoutsModel;

		private bool _isFirstAngleModeActive;
		private LayoutViewModel _selectedLayoutViewModel;
		private BindableCollection<LayoutViewModel> _layoutViewModels;

		private bool _hasPendingChanges;

		#endregion

		#region properties

		/// <summary>
		/// Is true if the settings differ from the default settings.
		/// </summary>
		public bool SettingsDifferFromDefaults => CheckSettingsDifferFromDefaults();

		/// <summary>
		/// The state of the first angle mode.
		/// </summary>
		public bool IsFirstAngleModeActive
		{
			get => _isFirstAngleModeActive;
			set
			{
				if (_isFirstAngleModeActive != value)
				{
					_isFirstAngleModeActive = value;
					NotifyOfPropertyChange(() => IsFirstAngleModeActive);
					NotifyOfAngleModeChanged();
				}
			}
		}

		/// <summary>
		/// Checks if the settings differ from the default settings.
		/// </summary>
		public bool CheckSettingsDifferFromDefaults()
		{
			// Compares against a freshly loaded default on every read, so the result follows
			// _layoutsModel, including edits applied through the item viewmodels.
			return !LayoutsModel.AreEqual(LayoutsModel.LoadDefault(_standardViewsViewModel.StandardViewsModel), _layoutsModel);
		}

		/// <summary>
		/// The viewmodels for the individual layouts.
		/// </summary>
		public BindableCollection<LayoutViewModel> LayoutViewModels
		{
			get => _layoutViewModels;
			private set => _layoutViewModels = value;
		}

		/// <summary>
		/// The currently selected layout.
		/// </summary>
		public LayoutViewModel SelectedLayoutViewModel
		{
			get => _selectedLayoutViewModel;
			set
			{
				if (_selectedLayoutViewModel != value)
				{
					_selectedLayoutViewModel = value;
					NotifyOfPropertyChange(() => SelectedLayoutViewModel);
				}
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
					NotifyOfPropertyChange(() => HasPendingChanges);
				}
			}
		}

		/// <summary>
		/// No validation.
		/// </summary>
		public bool NoValidationErrors => true;

		/// <summary>
		/// Is true if there are pending changes.
		/// </summary>
		public bool IsCancel => HasPendingChanges;

		#endregion

		#region constructors

		/// <summary>
		///		Constructor.
		/// </summary>
		public LayoutsViewModel(StandardViewsViewModel standardViewsViewModel)
		{
			_standardViewsViewModel = standardViewsViewModel;

			string filePath = null;
			// On load failure the user is told and the defaults are used, so _layoutsModel is
			// never left null for UpdateLayouts.
			if (!LayoutsModel.Load(_standardViewsViewModel.StandardViewsModel, ref filePath, out _layoutsModel, out var errorMessageData))
			{
				errorMessageData = new ErrorData(string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), filePath), "");
				MessageBox.Show(errorMessageData);
				_layoutsModel = LayoutsModel.LoadDefault(_standardViewsViewModel.StandardViewsModel);
			}

			// Builds the layout viewmodels; until this runs LayoutViewModels is null and
			// NotifyOfAngleModeChanged would throw.
			UpdateLayouts();
		}

		#endregion

		#region private functions

		private void NotifyOfAngleModeChanged()
		{
			foreach (var layoutViewModel in LayoutViewModels)
			{
				layoutViewModel.NotifyOfAngleModeChanged();
			}
		}

		/// <summary>
		/// Checks all layout viewmodels for having some pending changes.
		/// </summary>
		private void CheckForPendingChanges()
		{
			HasPendingChanges = LayoutViewModels.Any(a => a.HasPendingChanges);
		}

		/// <summary>
		/// Base CanClose runs first; returning without calling the callback again keeps its answer.
		/// On Cancel the close is refused, on Yes the changes are saved, on No they are dropped.
		/// </summary>
		public override void CanClose(Action<bool> callback)
		{
			base.CanClose(callback);

			// nothing changed
			if (!HasPendingChanges)
			{
				return;
			}

			// there are pending changes
			var result = MessageBox.Show(Application.Current.TryFindResource("SaveChangesConfirmation").ToString(), Application.Current.TryFindResource("Close").ToString(),
				System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
			switch (result)
			{
				case System.Windows.MessageBoxResult.Cancel:
					callback(false);
					break;
				case System.Windows.MessageBoxResult.Yes:
					Apply();
					break;
			}
		}

		#endregion

		#region public functions

		/// <summary>
		/// Is called once the user clicks the OK button.
		/// </summary>
		public void Ok()
		{
			Apply();
			TryClose(true);
		}

		/// <summary>
		/// Closes the window.
		/// </summary>
		public void CloseWindow()
		{
			TryClose(false);
		}

		/// <summary>
		/// Applies the pending changes of all layouts.
		/// </summary>
		public void Apply()
		{
			// Layouts apply their edits into _layoutsModel before it is saved, otherwise the file
			// would miss them.
			foreach (var layout in LayoutViewModels)
			{
				layout.Apply();
			}

			var filePath = null as string;
			if (!_layoutsModel.Save(ref filePath, out var errorMessageData))
			{
				errorMessageData = new ErrorData(string.Format(Application.Current.TryFindResource("FailedToSaveFile").ToString(), filePath), "");
				MessageBox.Show(errorMessageData);
			}

			// Recomputed after applying because each item clears its own flag, and the flags
			// bubble up here.
			CheckForPendingChanges();
			NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
		}

		/// <summary>
		/// Resets the layout settings to the default settings.
		/// </summary>
		public void ResetToDefault()
		{
			_layoutsModel = LayoutsModel.LoadDefault(_standardViewsViewModel.StandardViewsModel);
			UpdateLayouts();
			NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			// Set after UpdateLayouts, because the rebuilt viewmodels start without pending
			// changes and the reset itself still has to be saved.
			HasPendingChanges = true;
		}

		/// <summary>
		/// Is to be called by the individual layout viewmodels, if they register changes
		/// or these chages are reverted.
		/// </summary>
		public void NotifyOfLayoutChanged(LayoutViewModel layoutViewModel)
		{
			// A single changed layout is enough to mark pending; only a revert needs the full scan
			// over all layouts.
			if (layoutViewModel.HasPendingChanges)
			{
				HasPendingChanges = true;
				return;
			}

			CheckForPendingChanges();
		}

		/// <summary>
		/// Updates all layout viewmodels with the currently loaded settings.
		/// </summary>
		public void UpdateLayouts()
		{
			// Every rebuild creates new viewmodels, so earlier pending flags and selection are
			// discarded.
			LayoutViewModels = new BindableCollection<LayoutViewModel>(_layoutsModel.LayoutModels.Select(a => new LayoutViewModel(this, a, _standardViewsViewModel)));
			NotifyOfPropertyChange(() => LayoutViewModels);
			SelectedLayoutViewModel = LayoutViewModels.FirstOrDefault();
		}

		#endregion

	}
}
