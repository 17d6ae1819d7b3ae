using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Messages;
using SpinFire.IO.Models.QuickAccessToolBar;
using SpinFire.Models.QuickAccessToolBar;

namespace SpinFire.ViewModels.QuickAccessToolBar
{
    /// <summary>
    /// View model for the Quick Access Toolbar customization dialog
    /// Supports Apply/OK/Close pattern
    /// </summary>
    public class QuickAccessToolBarCustomizationViewModel : ValidatingScreen<QuickAccessToolBarCustomizationViewModel>
    {
        /// <summary>
        /// Checked only in UpdateQuickAccessToolBar; lists loaded from settings or defaults are not
        /// capped.
        /// </summary>
        private const int MaxAllowed = 64;
        private readonly QuickAccessToolBarSettings defaultSettings;
        private readonly int originalDefaultValuesHashCode;
        private readonly IEventAggregator eventAggregator;

        // Lists
        private BindableCollection<QuickAccessToolBarItemViewModel> available;
        private BindableCollection<QuickAccessToolBarItemViewModel> items;

        // Pending changes tracking
        private int pendingChangesHash;

        // DialogResult for Apply/OK/Close pattern
        private bool dialogResult;

        private QuickAccessToolBarItemViewModel selected;

        public QuickAccessToolBarItemViewModel SelectedItem
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    // The Can* properties depend on the selection, so they are raised with it.
                    NotifyOfPropertyChange(() => SelectedItem);
                    NotifyOfPropertyChange(() => CanMoveUp);
                    NotifyOfPropertyChange(() => CanMoveDown);
                    NotifyOfPropertyChange(() => CanRemove);
                }
            }
        }

        public bool CanMoveUp
        {
            get
            {
                // An available action that is not on the toolbar can be the selected item too;
                // IsSelected excludes it, and IndexOf gives -1 for anything not in the list.
                if (SelectedItem == null || !SelectedItem.IsSelected)
                    return false;

                var selectableActions = QuickAccessToolBarItems;
                var index = selectableActions.IndexOf(SelectedItem);
                return index > 0;
            }
        }

        public bool CanMoveDown
        {
            get
            {
                if (SelectedItem == null || !SelectedItem.IsSelected)
                    return false;

                var selectableActions = QuickAccessToolBarItems;
                var index = selectableActions.IndexOf(SelectedItem);
                // index >= 0 rules out an item that is not in the toolbar list.
                return index >= 0 && index < selectableActions.Count - 1;
            }
        }

        public bool CanRemove
        {
            get
            {
                return SelectedItem != null && SelectedItem.IsSelected;
            }
        }

        /// <summary>
        /// Returns true if no validation errors exist and there's at least one selected action
        /// </summary>
        public bool NoValidationErrors
        {
            // An empty toolbar counts as invalid, so this is false when no action is on it.
            get { return !HasErrorsByGroup() && QuickAccessToolBarItems.Any(); }
        }

        /// <summary>
        /// All available actions that can be added to the toolbar
        /// </summary>
        public BindableCollection<QuickAccessToolBarItemViewModel> AvailableQuickAccessToolBarItems
        {
            get { return available; }
            set
            {
                if (available != value)
                {
                    available = value;
                    NotifyOfPropertyChange(() => AvailableQuickAccessToolBarItems);
                    NotifyOfPropertyChange(() => NoValidationErrors);
                    NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
                }
            }
        }

        /// <summary>
        /// Currently selected actions shown in the toolbar (in order)
        /// </summary>
        public BindableCollection<QuickAccessToolBarItemViewModel> QuickAccessToolBarItems
        {
            get { return items; }
            set
            {
                if (items != value)
                {
                    items = value;
                    // Replacing the collection changes the derived flags, so they are raised as
                    // well.
                    NotifyOfPropertyChange(() => QuickAccessToolBarItems);
                    NotifyOfPropertyChange(() => NoValidationErrors);
                    NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
                }
            }
        }

        /// <summary>
        /// Returns true if there are unsaved changes pending (button shows "Apply")
        /// </summary>
        public bool HasPendingChanges => pendingChangesHash != GetHashCodeByQuickAccessToolBarItems();

        /// <summary>
        /// Returns true if the window should show "Cancel" button instead of "Close"
        /// </summary>
        public bool IsCancel => HasPendingChanges;

        /// <summary>
        /// Indicates whether changes were applied (for Apply/OK/Close pattern)
        /// </summary>
        public bool DialogResult
        {
            get { return dialogResult; }
            private set { dialogResult = value; }
        }

        /// <summary>
        /// Returns true if current settings differ from defaults (for restore button)
        /// </summary>
        public bool SettingsDifferFromDefaults => originalDefaultValuesHashCode != GetHashCodeByQuickAccessToolBarItems();

        private void UpdateAllLists(QuickAccessToolBarSettings toolBarSettings, bool allowClearAll = false)
        {
            // Only the reset path clears every flag first; on load, actions missing from the
            // settings keep the IsSelected they were created with.
            if (allowClearAll)
                available.Apply(a => a.IsSelected = false);

            items.Clear();

            // The toolbar follows the saved order; saved Ids with no matching available action are
            // skipped.
            foreach (var savedItem in toolBarSettings.VisibleItems)
            {
                foreach (var item in available.Where(a => string.Equals(savedItem.Id, a.Id)))
                {
                    item.IsSelected = true;
                    items.Add(item);
                    // Only the first available action with that Id is taken for each saved entry.
                    break;
                }
            }

            NotifyOfPropertyChange(() => AvailableQuickAccessToolBarItems);
            NotifyOfPropertyChange(() => QuickAccessToolBarItems);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        /// <summary>
        /// Calculates a hash code for the defaults
        /// </summary>
        private int GetHashCodeByQuickAccessToolBarItems(List<QuickAccessToolBarItemViewModel> viewModelValues = null)
        {
            // The seed is 31, then the count, then each Id: [A, B] gives
            // Combine(Combine(Combine(31, 2), A), B). HashCode.Combine is seeded per process, so
            // these values are only compared within this dialog and never saved.
            var hash = 0b01_1111;
            // Null means the current toolbar; the constructor passes the full available list to
            // hash the defaults.
            var viewModels = viewModelValues ?? QuickAccessToolBarItems.ToList();

            hash = HashCode.Combine(hash, viewModels.Count);
            foreach (var viewModel in viewModels)
            {
                // Ids are combined in toolbar order, so [A, B] and [B, A] hash differently. A move
                // alone makes HasPendingChanges true, and moving back clears it.
                hash = HashCode.Combine(hash, viewModel.Id);
            }

            return hash;
        }

        private QuickAccessToolBarSettings GetQuickAccessToolBarSettingsByQuickAccessToolBarItemViewModels(BindableCollection<QuickAccessToolBarItemViewModel> toolBarItems)
        {
            var settings = new QuickAccessToolBarSettings();
            // An Id is written once even if repeated. VisibleItems keeps toolbar order, while
            // AvailableItems records every action with its current selection flag.
            foreach (var toolBarItem in toolBarItems)
            {
                // Add visible items
                if (!settings.VisibleItems.Any(a => a.Id == toolBarItem.Id))
                {
                    var visibleItem = new QuickAccessToolBarItemModel
                    {
                        Id = toolBarItem.Id,
                        IsVisible = true
                    };
                    settings.VisibleItems.Add(visibleItem);
                }
            }

            foreach (var availableItem in available)
            {
                // Add available items
                if (!settings.AvailableItems.Any(a => a.Id == availableItem.Id))
                {
                    var availItem = new QuickAccessToolBarItemModel
                    {
                        Id = availableItem.Id,
                        IsVisible = availableItem.IsSelected
                    };
                    settings.AvailableItems.Add(availItem);
                }
            }

            return settings;
        }

        /// <summary>
        /// Handles ESC key press to close the dialog
        /// </summary>
        public void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes through CloseWindow, passing the current DialogResult.
                CloseWindow();
            }
        }

        /// <summary>
        /// Handles window closing event with Apply/OK/Close pattern
        /// Shows Yes/No/Cancel dialog if there are pending changes
        /// </summary>
        public void OnClosing(CancelEventArgs args)
        {
            // With nothing pending the window closes without a prompt. Otherwise Cancel keeps it
            // open, Yes saves before closing, and No closes and drops the edits.
            if (!HasPendingChanges) return;

            // If there are unsaved changes, show Yes/No/Cancel
            var result = SpinFire.Controls.MessageBox.MessageBox.Show(
                Application.Current.TryFindResource("ApplyChangesConfirmation").ToString(),
                Application.Current.TryFindResource("Close").ToString(),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);

            if (result == MessageBoxResult.Cancel)
            {
                args.Cancel = true;
            }
            else if (result == MessageBoxResult.Yes)
            {
                Apply();
            }
        }

        /// <summary>
        /// Apply changes without closing
        /// </summary>
        public void Apply()
        {
            // Save the new settings
            var qatSettings = GetQuickAccessToolBarSettingsByQuickAccessToolBarItemViewModels(items);
            // The settings object is stored in its string form.
            Settings.Default.QuickAccessToolBar = qatSettings.ToString();
            Settings.Default.Save();

            // Update tracking state so Apply button returns to disabled
            pendingChangesHash = GetHashCodeByQuickAccessToolBarItems();
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            // Notify the main window to update the toolbar
            eventAggregator.PublishOnUIThread(new QuickAccessToolBarPanelMessage(QuickAccessToolBarPanelMessage.MessageType.SettingsUpdated));

            // Stays true for the rest of the dialog, so closing reports true even if edits made
            // after an Apply are discarded.
            DialogResult = true;
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        public void CloseWindow()
        {
            TryClose(DialogResult);
        }

        /// <summary>
        /// Accept changes and close dialog (OK button) - saves and closes
        /// </summary>
        public void Ok()
        {
            // Apply runs first so the pending hash matches the toolbar and OnClosing returns
            // without asking.
            Apply();
            TryClose(DialogResult);
        }

        /// <summary>
        /// Moves the selected item up in the toolbar
        /// </summary>
        public void MoveItemUp()
        {
            if (SelectedItem == null || !SelectedItem.IsSelected) return;

            var currentList = QuickAccessToolBarItems.ToList();
            var index = currentList.IndexOf(SelectedItem);

            if (index <= 0) return;

            // Move in the items collection so binding updates properly
            items.Move(index, index - 1);

            NotifyOfPropertyChange(() => QuickAccessToolBarItems);
            NotifyOfPropertyChange(() => CanMoveUp);
            NotifyOfPropertyChange(() => CanMoveDown);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        /// <summary>
        /// Moves the selected item down in the toolbar
        /// </summary>
        public void MoveItemDown()
        {
            if (SelectedItem == null || !SelectedItem.IsSelected) return;

            var currentList = QuickAccessToolBarItems.ToList();
            var index = currentList.IndexOf(SelectedItem);

            if (index >= currentList.Count - 1) return;

            // Move in the items collection so binding updates properly
            items.Move(index, index + 1);

            NotifyOfPropertyChange(() => QuickAccessToolBarItems);
            NotifyOfPropertyChange(() => CanMoveUp);
            NotifyOfPropertyChange(() => CanMoveDown);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        /// <summary>
        /// Removes the selected item from the toolbar (makes it visible again in available items)
        /// </summary>
        public void RemoveSelectedItem()
        {
            if (SelectedItem == null || !SelectedItem.IsSelected) return;

            // Update IsSelected on the available items (not the toolbar items)
            var availableItem = available.FirstOrDefault(a => a.Id == SelectedItem.Id);
            if (availableItem != null)
            {
                availableItem.IsSelected = false;
            }

            // Remove from toolbar
            QuickAccessToolBarItems.Remove(SelectedItem);

            // Cleared only after Remove, which still needed the old selection; this also turns
            // CanMoveUp, CanMoveDown and CanRemove false.
            SelectedItem = null;

            NotifyOfPropertyChange(() => AvailableQuickAccessToolBarItems);
            NotifyOfPropertyChange(() => QuickAccessToolBarItems);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        /// <summary>
        /// Resets toolbar to default selections
        /// </summary>
        public void ResetDefaults()
        {
            UpdateAllLists(defaultSettings, true);
            // The saved baseline is kept, so a reset counts as a pending change until Apply
            // writes it to settings.
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        /// <summary>
        /// Updates the toolbar when an item's selection state changes
        /// </summary>
        public void UpdateQuickAccessToolBar(QuickAccessToolBarItemViewModel item)
        {
            // Mouse navigation allows more items if chosen
            if (available.Count(a => a.IsSelected) > MaxAllowed)
            {
                // Unselect any other item if available
                var unselectThisItem = available.FirstOrDefault(a => a.IsSelected && a.Id != item.Id);
                // The count is one over the cap here. The first other selected action in available
                // order is unselected, so the item just toggled stays. Only when no other selected
                // action exists is the toggled item itself unselected. Example: with 64 selected,
                // choosing a 65th unselects the first earlier one, back to 64.
                if(unselectThisItem != null)
                    unselectThisItem.IsSelected = false;
                else
                    item.IsSelected = false;
            }

            if (item.IsSelected)
            {
                // Add to items if not already there
                if (!items.Contains(item))
                {
                    items.Add(item);
                }
            }
            else
            {
                // Remove from items
                items.Remove(item);
            }

            // Notify such that settings differ from defaults is activated
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => QuickAccessToolBarItems);
        }

        
        /// <summary>
        /// Constructor
        /// </summary>
        public QuickAccessToolBarCustomizationViewModel(IEventAggregator events, QuickAccessToolBarSettings settings)
        {
            ScreenViewModelUtilities.SetDisplayName(this, "QuickAccessToolBar");

            eventAggregator = events;

            // Load all available actions
            available = new BindableCollection<QuickAccessToolBarItemViewModel>();
            // Must exist before UpdateAllLists, which clears and refills it.
            items = new BindableCollection<QuickAccessToolBarItemViewModel>();

            var defaultQuickAccessToolBarItems = QuickAccessToolBarViewModel.GetDefaultToolBarActions();
            foreach (var item in defaultQuickAccessToolBarItems)
            {
                available.Add(new QuickAccessToolBarItemViewModel(events, item));
            }

            // Calculate the hash of the defaults BEFORE applying current settings
            // This ensures SettingsDifferFromDefaults = false when no user changes
            originalDefaultValuesHashCode = GetHashCodeByQuickAccessToolBarItems(available.ToList());
            // Built from every available action before the saved settings are applied. The
            // defaults therefore list every action as visible, in default order, and each
            // AvailableItems entry keeps the IsSelected the item view model started with.
            defaultSettings = GetQuickAccessToolBarSettingsByQuickAccessToolBarItemViewModels(available);

            // Update toolbar elements from settings
            UpdateAllLists(settings, false);

            // Mark initial state as "saved" - so HasPendingChanges shows "Close"
            pendingChangesHash = GetHashCodeByQuickAccessToolBarItems();

            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }
    }
}
