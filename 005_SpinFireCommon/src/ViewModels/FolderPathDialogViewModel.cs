using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using Caliburn.Micro;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using SpinFire.Controls.Utilities;
using Application = System.Windows.Application;
using UIElement = System.Windows.UIElement;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// Dialog view model for editing a semicolon-separated list of folder paths. Pending changes
    /// are detected by comparing a hash of the current rows against the hash taken at construction.
    /// </summary>
    public class FolderPathDialogViewModel : ValidatingScreen<FolderPathDialogViewModel>
    {
        private readonly int baselineHash;  // Hash value to determine if things have changed.
        private readonly string[] paths;    // Baseline set of paths.
        private BindableCollection<PathOptionViewModel> pathOptions;    // Set of mutable paths.
        private bool bypassExitConfirmation = false; // For when the OK or Cancel buttons are pressed, don't show exit dialog.
        private DataGrid DataGrid;

        public FolderPathDialogViewModel(string description, string paths)
        {
            Description = string.Format("{0}{1}{2}", description, Environment.NewLine, 
                Application.Current.TryFindResource("AddNewPathHelp"));
            PathViewModels = new BindableCollection<PathOptionViewModel>();

            // If there were any initial paths, add them to the collection.
            if (!string.IsNullOrEmpty(paths))
            {
                // Splitting keeps empty entries, so an input such as "a;;b" yields three rows, one
                // of them blank, and validation then reports on it.
                this.paths = paths.Split(';');
                foreach (var path in this.paths)
                {
                    PathViewModels.Add(new PathOptionViewModel(path, this));
                }
            }

            // The baseline has to be taken after the initial rows are added, otherwise the dialog
            // would report pending changes as soon as it opens.
            baselineHash = CalculateHash();
            ForceValidation();
            NotifyOfPropertyChange(() => IsCancel);
        }

        #region Public properties
        public string Description { get; }

        /// <summary>
        /// These three properties use the same comparison, so they are always equal. Callers bind
        /// to different names, and each one needs its own change notification.
        /// </summary>
        public bool HasPendingChanges => baselineHash != CalculateHash();

        public bool IsCancel => baselineHash != CalculateHash();

        public bool SettingsDifferFromDefaults => baselineHash != CalculateHash();

        // Checks to see if any of the PathOptions contains validation.
        public bool NoValidationErrors => !this.HasErrorsByGroup() && PathViewModels.All(p => string.IsNullOrWhiteSpace(p.Error));

        public BindableCollection<PathOptionViewModel> PathViewModels
        {
            get => pathOptions;
            set
            {
                pathOptions = value;
                NotifyOfPropertyChange(() => PathViewModels);
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }
        #endregion

        #region Utility methods

        /// <summary>
        /// Puts focus on the first cell of the given row. Nothing happens if the row has no
        /// generated cells presenter yet.
        /// </summary>
        private static void ActivateLastRow(DataGridRow dgr)
        {
            var insidePresenter = dgr.FindVisualChildren<DataGridCellsPresenter>().FirstOrDefault();
            if (insidePresenter == null)
                return;

            var insideCell = insidePresenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
            insideCell?.Focus();
        }

        /// <summary>
        /// This method manually calculates a hash value for the properties of the FolderPathDialogViewModel.
        /// This approach is used to determine if any pending changes exist.
        /// </summary>
        /// <returns>The hash value of the viewmodel.</returns>
        private int CalculateHash()
        {
            // Seeds with 31 and folds with 17. Rows are combined in order, so reordering paths
            // counts as a change. Integer overflow wraps silently because the code is unchecked by
            // default. For example, an empty list gives 31*17+0 = 527.
            int hash = 31;

            if (pathOptions == null)
                return hash;

            // Get a hash value for the number of paths.
            hash = hash * 17 + pathOptions.Count;

            // Then iterate through each of the paths and get their hash values.
            foreach (var path in pathOptions)
                hash = hash * 17 + path.CalculateHash();

            return hash;
        }

        private void ForceValidation()
        {
            foreach (var pathViewModel in PathViewModels)
            {
                // Rows created by the DataGrid for new input have no parent yet. They need one
                // before validation can reach the dialog.
                if (pathViewModel.Parent == null)
                    pathViewModel.Parent = this;
                pathViewModel.RefreshValidation();
            }

            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (!(view is Views.FolderPathDialogView folderPathView))
                return;

            // The grid reference stays null until the view loads. The row, selection and mouse
            // handlers below dereference it without a null check.
            DataGrid = folderPathView.DataGrid;
        }

        private DataGridRow GetDataGridRow(int index)
        {
            // Returns null when the row is virtualized or not yet generated.
            var rowContainer = DataGrid.ItemContainerGenerator.ContainerFromIndex(index);

            return rowContainer as DataGridRow;
        }

        // Checks to see if the last input row is visible.
        private bool IsLastInputRowVisible(DataGridRow row)
        {
            if (row == null)
                return false;

            // The last visible row is taken to be the grid's new-item input row. Any row that is
            // not that one counts as a real entry.
            if (row != DataGrid.FindVisualChildren<DataGridRow>().LastOrDefault(p => p.IsVisible))
                return false;
            return true;
        }
        #endregion

        #region Event methods
        public void OnClosing(CancelEventArgs args)
        {
            // The prompt is skipped when there is nothing to save or when the data is invalid.
            // Invalid edits are therefore discarded without asking.
            if (bypassExitConfirmation || !HasPendingChanges || !NoValidationErrors)
                return;

            var result = MessageBox.Show(
                Application.Current.TryFindResource("SaveChangesConfirmation").ToString(),
                Application.Current.TryFindResource("Close").ToString(),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);

            // If the answer is cancel, don't close the dialog.
            if (result == MessageBoxResult.Cancel)
            {
                args.Cancel = true;
            }
            else if (result == MessageBoxResult.Yes)
            {
                // Yes saves through Ok, which sets the bypass flag and closes. No falls through
                // and lets the close go ahead, discarding the edits.
                Ok();
            }
        }

        // Handles the loading and unloading of the details for each row of the DataGrid.
        public void OnLoadingRowDetails(object sender, DataGridRowEventArgs eventArgs)
        {
            if (eventArgs?.Row.Item.GetType() == typeof(PathOptionViewModel))
            {
                // Only exact PathOptionViewModel items are reparented. The GetType check excludes
                // subclasses and the new-item placeholder.
                if (eventArgs.Row.Item is PathOptionViewModel row && row.Parent == null)
                    row.Parent = this;
            }
            ForceValidation();
        }


        // This method is called when the cell edit ends.
        public void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The cast throws if the edited row is the placeholder rather than a
            // PathOptionViewModel.
            var pathViewModel = (PathOptionViewModel)e.Row.DataContext;

            // Make sure everything is cleaned up.
            pathViewModel.Path = pathViewModel.Path?.Trim() ?? string.Empty;
            ForceValidation();
            NotifyOfPropertyChange(() => IsCancel);
        }

        public void OnCurrentCellChanged(EventArgs e)
        {
            ForceValidation();
        }

        public void OnMainControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            // If the mouse was clicked outside of the DataGrid, set the focus to the sender.
            DataGrid.CommitEdit(DataGridEditingUnit.Row, true);
            (sender as UIElement)?.Focus();
        }

        public void OnDataGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            //Set the Handled value to true so the mouse click activity does not propagate through.
            e.Handled = true;
        }

        #endregion

        #region Action methods

        /// <summary>
        /// Solidifies the changes to the options collection and returns a success result to the calling method.
        /// </summary>
        public void Ok()
        {
            // The flag has to be set before TryClose, because closing raises OnClosing, which
            // reads it.
            bypassExitConfirmation = true;
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            TryClose(true);
        }

        /// <summary>
        /// Shows the folder browser dialog and adds the returned path to current path options.
        /// </summary>
        /// <param name="optionViewModel">The path option viewmodel to add the returned path to.</param>
        public void ShowFolderBrowserDialog(PathOptionViewModel optionViewModel)
        {
            var paths = FileFolderPicker.OpenFolder(false);
            if (paths == null)
                return;

            // Each path that is not already used by another row overwrites the target row. With
            // several picks the last unique one wins, and a duplicate leaves the row as it was.
            foreach(var path in paths)
            {
                // If the path is not already in the list then add it.
                if (!PathViewModels.Any(p => p != optionViewModel && p.Path.Equals(path)))
                    optionViewModel.Path = path;
            }

            // Re-validate
            ForceValidation();
            NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// This method removes the current selected row.
        /// If the input row is selected then it clears the selections and reset the cursor.
        /// </summary>
        public void Delete()
        {
            // If the selected index is not valid then just escape
            int selIndex = DataGrid.SelectedIndex;
            if (selIndex < 0) 
                return;

            // If there are no results then there is nothing to delete.
            if (!(DataGrid.SelectedItem is PathOptionViewModel selectedPathItem))
                return;

            
            var dgr = GetDataGridRow(selIndex);
            if (dgr == null)
                return;

            // If the last input row is selected row then we clear the input and set the cursor to the input textbox.
            bool isLast = IsLastInputRowVisible(dgr);
            // On the input row nothing is removed from the collection. The pending edit is
            // cancelled and the grid's own delete command runs instead.
            if (isLast) 
            {
                ActivateLastRow(dgr);

                // Cancel edit mode
                DataGrid.CancelEditCommand.Execute(null, DataGrid);
                DataGrid.DeleteCommand.Execute(null, DataGrid);
                
                return;
            }

            // At this point, we are definitely removing an item from the list.
            pathOptions.Remove(selectedPathItem);

            // If the intended row is greater than the remaining rows then we set the next index 
            // to the last available row.
            if (PathViewModels.Count > 0)
            {
                // After the last row is removed, the selection moves up by one. Otherwise the next
                // row slides into the same index. For example, deleting index 2 of 3 selects index
                // 1.
                DataGrid.SelectedIndex =
                    selIndex == PathViewModels.Count
                        ? selIndex - 1
                        : selIndex;
                DataGrid.ScrollIntoView(DataGrid.SelectedItem);
            }

            // Re-validate and update IsCancel
            ForceValidation();
            NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Moves the current row up in the list.
        /// </summary>
        public void MoveUp()
        {
            // Make sure not to move the top row
            int index = DataGrid.SelectedIndex;
            if (index <= 0)
                return;

            // If the current row is the last input row then exit.
            if (IsLastInputRowVisible(GetDataGridRow(index)))
                return;

            // Because currentRow is not the InputerRow then selIndex will not be outside the range.
            pathOptions.Move(index, index - 1);
            DataGrid.ScrollIntoView(DataGrid.SelectedItem);
        }

        /// <summary>
        /// Attempts to move the selected row down the list.
        /// </summary>
        public void MoveDown()
        {
            // Make sure the current index is at least 0 and not the last row.
            int index = DataGrid.SelectedIndex;
            // Count - 1 is the last item, which cannot move down.
            if (index < 0 || index >= PathViewModels.Count - 1)
                return;

            // The second-to-last step is when the input should be restored.
            if (index == PathViewModels.Count - 2)
            {
                // If the last row is a input row then exit.
                if (IsLastInputRowVisible(GetDataGridRow(PathViewModels.Count - 1)))
                    return;
            }

            // At this point, the index should be valid.
            pathOptions.Move(index, index + 1);
            DataGrid.ScrollIntoView(DataGrid.SelectedItem);
        }

        public void CloseWindow()
        {
            bypassExitConfirmation = true;
            // Cancel closes with false and no prompt. Escape in OnKeyDown leaves the flag unset,
            // so it still goes through the unsaved-changes prompt.
            TryClose(false);
        }
        #endregion

        public void OnKeyDown(
            KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                TryClose();
        }
    }
}
