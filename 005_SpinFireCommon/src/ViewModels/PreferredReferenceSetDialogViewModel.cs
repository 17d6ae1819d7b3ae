/*
 * Edits an ordered list of reference set names in a dialog. The constructor builds the list from
 * two semicolon-separated strings: the current sets and the defaults. The list starts with the
 * defaults that are missing from the current sets, followed by the current sets with duplicates
 * removed. A hash of the list's count and names is stored at construction and again on Apply, and
 * HasPendingChanges compares it with a fresh one. The view's list box drives the move buttons and
 * the Up/Down moves, and OnClosing asks about saving when there are unapplied changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Common.Views;
using SpinFire.Controls.Comparers;
using SpinFire.Controls.MessageBox;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    public class PreferredReferenceSetDialogViewModel : ValidatingScreen<PreferredReferenceSetDialogViewModel>
    {
		private readonly IWindowManager _windowManager;
		private readonly List<PreferredReferenceSetViewModel> _defaultReferenceSets;
        private PreferredReferenceSetViewModel _activeReferenceSet;
		/// <summary>
		/// Snapshot from CalculateHash, taken in the constructor and in Apply; HasPendingChanges
		/// compares against it.
		/// </summary>
		private int _hash;
		/// <summary>
		/// Comes from the view in OnViewLoaded and stays null before that, so SetMoveButtonsState
		/// keeps both move buttons off.
		/// </summary>
		private ListBox _listBox;
        /// <summary>
        /// Set by Apply, Ok, CloseWindow or a Yes answer so that OnClosing closes without asking
        /// again.
        /// </summary>
        private bool _savePending;
		private bool _isUpButtonEnabled;
		private bool _isDownButtonEnabled;
		private BindableCollection<PreferredReferenceSetViewModel> _referenceSets;
		private readonly string _description;

		public bool NoValidationErrors
		{
			get
			{
				// True only when the screen has no grouped errors and every set's Error text is
				// null or whitespace.
				return !HasErrorsByGroup() && _referenceSets.All(a => string.IsNullOrWhiteSpace(a.Error));
			}
		}

		/// <summary>
		/// The hash covers the count and each name in list order, so adding, removing or renaming
		/// sets changes it unless the combined value happens to match.
		/// </summary>
		public bool HasPendingChanges => _hash != CalculateHash();

        public BindableCollection<PreferredReferenceSetViewModel> ReferenceSets
        {
            get { return _referenceSets; }
            private set
            {
                if (_referenceSets == value)
                    return;
                _referenceSets = value;

				// Replacing the collection selects its first item, or null when it is empty.
				ActiveReferenceSet = ReferenceSets.FirstOrDefault();
                RefreshVisualState();
            }
        }
        public PreferredReferenceSetViewModel ActiveReferenceSet
        {
            get { return _activeReferenceSet; }
            set
            {
                // Equals on these objects avoids raising notifications when the same set is
                // assigned again.
                if (Equals(_activeReferenceSet, value)) return;
                _activeReferenceSet = value;
                NotifyOfPropertyChange(() => ActiveReferenceSet);
                NotifyOfPropertyChange(() => CanRemoveReferenceSet);
            }
        }

        /// <summary>
        /// Default names cannot be removed. The string Equals used here is case-sensitive, so with
        /// a default "A" an entry named "a" can still be removed.
        /// </summary>
        public bool CanRemoveReferenceSet => _referenceSets.Count > 0 && _activeReferenceSet != null && !_defaultReferenceSets.Any(a => a.Name.Equals(_activeReferenceSet.Name));

		/// <summary>
		/// SequenceEqual compares element by element with NameComparer, so a different count or
		/// order counts as differing from the defaults.
		/// </summary>
		public bool SettingsDifferFromDefaults => !_defaultReferenceSets.SequenceEqual(_referenceSets, NameComparer<PreferredReferenceSetViewModel>.Default);

		public bool IsUpButtonEnabled
		{
			get { return _isUpButtonEnabled; }
			set
			{
				if (Equals(_isUpButtonEnabled, value)) return;
				_isUpButtonEnabled = value;
				NotifyOfPropertyChange(() => IsUpButtonEnabled);
			}
		}

		public bool IsDownButtonEnabled
		{
			get { return _isDownButtonEnabled; }
			set
			{
				if (Equals(_isDownButtonEnabled, value)) return;
				_isDownButtonEnabled = value;
				NotifyOfPropertyChange(() => IsDownButtonEnabled);
			}
		}

		public string Description => _description;

		private int CalculateHash()
		{
			// A null collection yields the seed 31. Otherwise the count and then each name are
			// combined in list order.
			var hash = 31;

			if (_referenceSets == null)
				return hash;

			// Hash the collection so we can detect changes when saving
			hash = HashCodeUtilities.Combine(hash, this._referenceSets.Count);

			foreach (var referenceSet in this._referenceSets)
				hash = HashCodeUtilities.CombineObject(hash, referenceSet.Name);

			return hash;
		}

		private void RefreshVisualState()
		{
            NotifyOfPropertyChange(() => ReferenceSets);
			NotifyOfPropertyChange(() => HasPendingChanges);
			NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			NotifyOfPropertyChange(() => CanRemoveReferenceSet);
		}

		/// <summary>
		/// Example: with 3 sets and index 2 selected, Up is on and Down is off. With no selection
		/// (index -1), both are off.
		/// </summary>
		private void SetMoveButtonsState()
		{
			if (_listBox == null)
			{
				IsUpButtonEnabled = false;
				IsDownButtonEnabled = false;
				return;
			}

			var index = _listBox.SelectedIndex;
			IsUpButtonEnabled = index > 0;
			IsDownButtonEnabled = index >= 0 && index < ReferenceSets.Count - 1;
		}

		protected override void OnViewLoaded(object view)
		{
			base.OnViewLoaded(view);
			// Only this view type supplies the list box. With any other view, _listBox stays null.
			if (!(view is PreferredReferenceSetDialogView dialogView))
				return;

			_listBox = dialogView.ReferenceSetsListBox;
			// This handler is removed in OnClosing.
			_listBox.SelectionChanged += ListBoxSelectionChanged;
		}

		private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.SetMoveButtonsState();
		}

		/// <summary>
		/// The lists are not rehashed here, so after a reset HasPendingChanges compares against the
		/// last Apply or the constructor.
		/// </summary>
		public void ResetToDefaults()
		{
			this.ReferenceSets.Clear();
			this.ReferenceSets.AddRange(this._defaultReferenceSets);
			
			RefreshVisualState();
		}

		public void AddReferenceSet()
		{
			// The dialog receives the trimmed names already in the list.
			var vm = new NewReferenceSetViewModel(ReferenceSets.Select(model => model.Name.Trim()).ToArray())
				{DisplayName = Application.Current.TryFindResource("AddReference").ToString()};

			// A false or null dialog result leaves the list unchanged.
			if (!_windowManager.ShowDialog(vm, null).GetValueOrDefault())
				return;

			var referenceSet = new PreferredReferenceSetViewModel(vm.RefeferenceName);
			this.ReferenceSets.Add(referenceSet);

			ActiveReferenceSet = referenceSet;

			RefreshVisualState();
		}

		public void RemoveReferenceSet()
		{
			PreferredReferenceSetViewModel newActiveReferenceSet = null;
			if (ReferenceSets.Count > 1)
			{
				// Picks a neighbour to select next: the previous set when the active one is last,
				// otherwise the next one. Example: with [A,B,C], removing C selects B and removing
				// A selects B. With a single set, nothing is selected afterwards.
				newActiveReferenceSet = ActiveReferenceSet == ReferenceSets.Last()
					? ReferenceSets.ElementAt(ReferenceSets.IndexOf(ActiveReferenceSet) - 1)
					: ReferenceSets.ElementAt(ReferenceSets.IndexOf(ActiveReferenceSet) + 1);
			}

            ReferenceSets.Remove(ActiveReferenceSet);
			ActiveReferenceSet = newActiveReferenceSet;

			RefreshVisualState();
		}

		public void MoveUp()
		{
			// Uses the list box selection, not ActiveReferenceSet, to choose the item to move.
			var index = _listBox.SelectedIndex;
			if (index <= 0)
				return;

			ReferenceSets.Move(index, index - 1);
			_listBox.ScrollIntoView(_listBox.SelectedItem);
			// Recalculated because the moved item's index changed.
			SetMoveButtonsState();
		}

		public void MoveDown()
		{
			var index = _listBox.SelectedIndex;
			if (index < 0 || index >= ReferenceSets.Count - 1)
				return;

			ReferenceSets.Move(index, index + 1);
			_listBox.ScrollIntoView(_listBox.SelectedItem);
			SetMoveButtonsState();
		}

		public void Apply()
		{
			this._savePending = true;
			// Re-snapshotting makes HasPendingChanges false until the next edit.
			this._hash = this.CalculateHash();
			RefreshVisualState();
		}

		public void Ok()
		{
			this._savePending = true;
			TryClose(true);
		}

		public void CloseWindow()
		{
			this._savePending = true;
			TryClose(true);
		}

		public void OnClosing(CancelEventArgs args)
		{
            if (_listBox != null)
			    this._listBox.SelectionChanged -= ListBoxSelectionChanged;

			// Prompt the user to save changes
			if (this._savePending || !HasPendingChanges || this.ReferenceSets.Any(a => a.Error.Length > 0))
				return;

			var result = MessageBox.Show(Application.Current.TryFindResource("SaveChangesConfirmation").ToString(),
				Application.Current.TryFindResource("Close").ToString(), MessageBoxButton.YesNoCancel,
				MessageBoxImage.Question);

			// Yes marks a save and closes with true. No closes with false. Cancel stops the close.
			// Any other result lets the close continue.
			switch (result)
			{
				case MessageBoxResult.Yes:
					this._savePending = true;
					TryClose(true);
					break;

				case MessageBoxResult.No:
					TryClose(false);
					break;

				case MessageBoxResult.Cancel:
					args.Cancel = true;
					break;
			}
		}

		public PreferredReferenceSetDialogViewModel(IWindowManager windowManager, string description, string referenceSets, string defaultReferenceSets)
		{
            this._description = description;
			this._windowManager = windowManager;

			_defaultReferenceSets = new List<PreferredReferenceSetViewModel>();
			if (!string.IsNullOrEmpty(defaultReferenceSets))
			{
				// The defaults are split without trimming or dropping empty entries.
				var defaultRefsets = defaultReferenceSets.Split(';');
				foreach (var defaultRefset in defaultRefsets)
				{
					_defaultReferenceSets.Add(new PreferredReferenceSetViewModel(defaultRefset));
				}
			}

			_referenceSets = new BindableCollection<PreferredReferenceSetViewModel>();
			// Keys are lowercased, and the set also ignores case, so "Foo" and "foo" count as one
			// entry and the first spelling wins.
			var previouslyDefinedForKey = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			var unknownReferenceSets = new List<PreferredReferenceSetViewModel>();

			if (!string.IsNullOrEmpty(referenceSets))
			{
				foreach (var set in referenceSets.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
							.Select(a => a.Trim()).Where(a => a.Length > 0))
				{
					var trimmedSet = (set ?? string.Empty).Trim();
					if (string.IsNullOrWhiteSpace(trimmedSet))
						continue;

					var key = trimmedSet.ToLowerInvariant();
					if (previouslyDefinedForKey.Add(key))
						unknownReferenceSets.Add(new PreferredReferenceSetViewModel(trimmedSet));
				}
			}


			// Example: defaults "A;B" with current sets "b; C ;c" give the current list [b, C]. A
			// is missing, so the final list is [A, b, C].
			foreach (var credential in _defaultReferenceSets)
			{
				if (!previouslyDefinedForKey.Contains(credential.Name.ToLowerInvariant()))
					_referenceSets.Add(new PreferredReferenceSetViewModel(credential.Name));
			}

			_referenceSets.AddRange(unknownReferenceSets);

			// This snapshot is the baseline for HasPendingChanges. SetMoveButtonsState turns both
			// move buttons off because no list box exists yet.
			_hash = CalculateHash();
			SetMoveButtonsState();
		}
	}
}
