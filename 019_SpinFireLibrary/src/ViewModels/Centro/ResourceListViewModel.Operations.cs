using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SpinFire.Common.Messages;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Core.Diagnostics;
using SpinFire.Library.Models;
using SpinFire.Workspace.ViewModels;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// The resource list's commands on the selected resources (download, check-out, check-in,
    /// cancel check-out, delete) through the Centro client. Resources that fail are named in one
    /// message; the last failure's error goes with it.
    /// </summary>
    public partial class ResourceListViewModel
    {
        private Task CurrentOperation()
        {
            return CheckInAsync(_partKeyName, _selectedFiles.Where(file => file.CanBeCheckedIn).ToList());
        }

        private Task PerformCheckOutOperation()
        {
            return CheckOutAsync(_partKeyName, _selectedFiles.Where(file => !file.IsCheckedOut).ToList());
        }

        private Task PerformCancelCheckOutOperation()
        {
            return CancelCheckOutAsync(_partKeyName, _selectedFiles.Where(file => file.CanCheckOutBeCanceled).ToList());
        }

        private void OnCheckInStart()
        {
            UpdateWaitingCursor(true);
        }

        private void OnCheckInFinish()
        {
            UpdateWaitingCursor(false);
        }

        /// <summary>
        /// Downloads the selected resources into the part's folder (checking them out first when
        /// asked), or only into a folder the user picks.
        /// </summary>
        private async Task OnSelectedResourcesDownloadAsync(bool checkOut = false, bool downloadToFolderOnly = false)
        {
            var files = _selectedFiles.ToList();
            if (downloadToFolderOnly)
            {
                var folders = FileFolderPicker.OpenFolder(false);
                if (folders == null || folders.Length == 0)
                    return;
                foreach (var file in files)
                    file.LocalPath = ZlpPathHelper.Combine(folders[0], file.Name);
            }

            _downloadCancellationTokenSource = new CancellationTokenSource();
            await OnDownloadResourcesAsync(_downloadCancellationTokenSource, files, !downloadToFolderOnly, checkOut, _partKeyName);
        }

        /// <summary>
        /// Checks out (when asked) and downloads each resource to its local path; a resource that
        /// cannot be checked out is not downloaded.
        /// </summary>
        private async Task OnDownloadResourcesAsync(CancellationTokenSource cancellationTokenSource, List<ResourceItemViewModel> files,
            bool refreshList, bool checkOut, string partKey)
        {
            await RunOnResourcesAsync(files, checkOut ? "CheckOutFailed" : "DownloadResourcesFailed", async file =>
            {
                if (checkOut && !file.IsCheckedOut)
                {
                    var checkOutResult = await CentroManager.CheckoutResource(partKey ?? file.PartKey, file.ResourceKey, cancellationTokenSource);
                    if (!checkOutResult.IsSuccess)
                        return checkOutResult.ErrorData;
                    file.CheckOut = (await CentroManager.GetSpecificPartCheckOutInformationAsync(partKey ?? file.PartKey, file.ResourceKey, cancellationTokenSource)).ReturnValue;
                }

                var result = await CentroManager.DownloadResourceByKey(partKey ?? file.PartKey, file.ResourceKey, file.LocalPath, cancellationTokenSource);
                if (!result.IsSuccess)
                    return result.ErrorData;
                file.SetLastModified(file.ResourceKey);
                file.Refresh();
                return default;
            }, cancellationTokenSource);

            if (refreshList)
                RefreshList();
        }

        private async Task OnCancelCheckOutAsync(CancellationTokenSource cancellationTokenSource, List<ResourceItemViewModel> files,
            bool refreshList, string partKey)
        {
            await RunOnResourcesAsync(files, "CancelCheckOutFailed", async file =>
            {
                var result = await CentroManager.CheckinResource(partKey ?? file.PartKey, file.ResourceKey, cancellationTokenSource.Token);
                if (result.IsSuccess)
                    file.CheckOut = null;
                return result.ErrorData;
            }, cancellationTokenSource);

            if (refreshList)
                RefreshList();
        }

        /// <summary>
        /// Checks in each resource: its local copy goes up as the new version, then its
        /// check-out is released. True when every resource was checked in.
        /// </summary>
        private async Task<bool> ArchiveUpdateAsync(string partKey, List<ResourceItemViewModel> files)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            return await RunOnResourcesAsync(files, "CheckInFailed", async file =>
            {
                var upload = await CentroManager.TagPartResourceAsync(file.ResourceKey, file.LocalPath, null, false, cancellationTokenSource);
                if (!upload.IsSuccess)
                    return upload.ErrorData;
                var result = await CentroManager.CheckinResource(partKey ?? file.PartKey, file.ResourceKey, cancellationTokenSource.Token);
                if (result.IsSuccess)
                    file.CheckOut = null;
                return result.ErrorData;
            }, cancellationTokenSource);
        }

        /// <summary>
        /// Deletes the selected resources from the part on the server, then their local copies.
        /// </summary>
        private async Task DeleteResourceAsync()
        {
            var files = _selectedFiles.ToList();
            if (files.Count == 0)
                return;

            var cancellationTokenSource = new CancellationTokenSource();
            await RunOnResourcesAsync(files, "DeleteResourcesFailed", async file =>
            {
                var result = await CentroManager.DeletePartResourceAsync(file.PartKey, file.ResourceKey, cancellationTokenSource);
                if (!result.IsSuccess)
                    return result.ErrorData;
                _fileList.Remove(file);
                return TryRemoveOpenedFile(file.PartKey, file.LocalPath, out var errorData) ? default : errorData;
            }, cancellationTokenSource);

            if (_cachedFileLists.ContainsKey(_partKeyName ?? string.Empty))
                _cachedFileLists[_partKeyName] = _fileList.ToArray();
        }

        /// <summary>
        /// Reads the part's resources again under the given folder into the cache (and the shown
        /// list when it is the part shown).
        /// </summary>
        private Task UpdateCachedFilesAsync(string partKey, string centroFolder)
        {
            return GetPartResourcesAsync(partKey, new CancellationTokenSource(), _partKeyName == partKey, centroFolder);
        }

        private void ClearSearch()
        {
            SearchText = string.Empty;
        }

        private void ClearList()
        {
            _selectedFiles.Clear();
            FileList.Clear();
        }

        /// <summary>
        /// Opens the selected resources that have a local copy in the workspace.
        /// </summary>
        public void OpenFile(bool loadOnlyAssemblyTree)
        {
            foreach (var file in _selectedFiles.Where(file => file.CanBeOpened))
            {
                _eventAggregator.PublishOnUIThread(new OpenFileMessage(file.LocalPath, loadOnlyAssemblyTree,
                    resourceVersionKey: file.ResourceVersionKey, partKey: file.PartKey, versionNumber: file.VersionNumber));
            }
        }

        /// <summary>
        /// The items selected in the list shown (all, or the search results) become the selected
        /// resources, and the commands that depend on them are told.
        /// </summary>
        public void OnSelectionChanged(RoutedEventArgs eventArgs)
        {
            var files = string.IsNullOrEmpty(SearchText) ? _fileList : _searchResultList;
            SelectedFiles = files.Where(file => file.IsSelected).ToList();
            Refresh();
            eventArgs.Handled = true;
        }

        /// <summary>
        /// Asks for the details of the selected resource: its version history.
        /// </summary>
        public void ResourceDetails()
        {
            _eventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ResourceDetails, null));
        }

        /// <summary>
        /// Shows the version history of the selected resource; a version downloaded there reads the
        /// part's resources again.
        /// </summary>
        public async Task ShowVersionHistoryAsync()
        {
            var resource = _selectedFiles.FirstOrDefault();
            if (resource == null)
                return;

            var versionHistory = new VersionHistoryViewModel(_eventAggregator, resource);
            _mainWindowManager.ShowDialog(versionHistory);
            if (versionHistory.NeedsRefresh)
                await GetPartResourcesAsync(resource.PartKey, new CancellationTokenSource(), _partKeyName == resource.PartKey);
        }

        /// <summary>
        /// Uploads the files dropped on a Centro part as new resources of it, under the names the
        /// drop dialog settles (it offers a free name for one the part already holds); the part's
        /// resources are read again when it is the part shown.
        /// </summary>
        public async Task UploadAsync(CentroItemViewModel target, IEnumerable<string> filePaths)
        {
            var dropItems = filePaths.Select(filePath => new DropItemViewModel(filePath)).ToList();
            var dropResources = new DropResourcesViewModel(_eventAggregator, target.Name, target.Key, dropItems, false);
            if (dropItems.Count == 0 || _mainWindowManager.ShowDialog(dropResources) != true)
                return;

            var cancellationTokenSource = new CancellationTokenSource();
            await RunOnResourcesAsync(dropItems.Where(item => item.IsChecked).ToList(), item => item.ResourceName, "UploadResourceFailed",
                async item => (await CentroManager.PostPartResourceAsync(target.Key, item.ResourceName, item.FilePath,
                    dropResources.Comment, false, cancellationTokenSource)).ErrorData, cancellationTokenSource);

            if (_partKeyName == target.Key)
                await GetPartResourcesAsync(target.Key, cancellationTokenSource);
        }

        /// <summary>
        /// Downloads the selected resources (all listed ones when none is selected) into the local
        /// folder they were dropped on; the drop dialog asks about the files already there.
        /// </summary>
        public async Task DownloadToFolderAsync(string folder)
        {
            var files = (_selectedFiles.Any() ? _selectedFiles : _fileList.ToList()).ToList();
            var dropItems = files.Select(file => new DropItemViewModel(ZlpPathHelper.Combine(folder, file.Name), file.Name)).ToList();
            if (files.Count == 0 || _mainWindowManager.ShowDialog(new DropResourcesViewModel(_eventAggregator, folder, _partKeyName, dropItems, true)) != true)
                return;

            if (!ZlpIOHelper.DirectoryExists(folder))
                ZlpIOHelper.CreateDirectory(folder);
            for (var i = 0; i < files.Count; i++)
                files[i].LocalPath = dropItems[i].FilePath;

            _downloadCancellationTokenSource = new CancellationTokenSource();
            await OnDownloadResourcesAsync(_downloadCancellationTokenSource, files.Where((file, i) => dropItems[i].IsChecked).ToList(),
                false, false, _partKeyName);
        }

        /// <summary>
        /// Handles the mouse down event on the ListBoxItem.
        /// </summary>
        /// <remarks>
        /// This handler is required when multi-selecting items, otherwise
        /// the item will not be selected when using the mouse.
        /// </remarks>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="eventArgs">The event occurrence.</param>
        public async void HandleMouseDown(object sender, MouseEventArgs eventArgs)
        {
            // Cancelling at the unsaved-changes prompt marks the click handled, which keeps the
            // current selection.
            eventArgs.Handled = !await CheckUnsavedAsync();
        }

        /// <summary>
        /// Handles a key event on the ListView.
        /// </summary>
        /// <remarks>
        /// This handler is required to prompt for unsaved changes when a user attempts to
        /// change the selected part.
        /// </remarks>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="eventArgs">The event occurrence.</param>
        public async void HandleMouseDown(object sender, KeyEventArgs eventArgs)
        {
            // Only the context-menu (Apps) key is intercepted here. Other keys pass through
            // unchanged.
            if (eventArgs.Key == Key.Apps)
            {
                eventArgs.Handled = !await CheckUnsavedAsync();
            }
        }

        /// <summary>
        /// Before the selection moves on: when a selected resource is open in the workspace with
        /// unsaved changes, the user is asked whether to go on; false when the user declines.
        /// </summary>
        private async Task<bool> CheckUnsavedAsync()
        {
            var workspace = _getWorkspaceViewModel?.Invoke();
            if (workspace == null)
                return true;

            foreach (var viewer in workspace.Items.OfType<ViewerViewModel>()
                         .Where(viewer => _selectedFiles.Any(file => string.Equals(file.LocalPath, viewer.FilePath, StringComparison.OrdinalIgnoreCase))))
            {
                if (await viewer.HasUnsavedChanges())
                {
                    return _mainWindowManager.Show(string.Format(Application.Current.TryFindResource("ResourceHasUnsavedChanges").ToString(), viewer.FileName),
                        Application.Current.TryFindResource("Warning").ToString(), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the selected resources' check-out state again from the server, so the context
        /// menu offers what the server allows now.
        /// </summary>
        private async Task RefreshSelectedFileStatusAsync()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            foreach (var file in _selectedFiles.ToList())
            {
                var result = await CentroManager.GetSpecificPartCheckOutInformationAsync(file.PartKey, file.ResourceKey, cancellationTokenSource);
                if (result.IsSuccess)
                    file.CheckOut = result.ReturnValue;
            }

            NotifyOfPropertyChange(() => CanCheckOutBeCanceled);
            NotifyOfPropertyChange(() => CanBeCheckedIn);
            NotifyOfPropertyChange(() => IsCheckedOut);
        }

        /// <summary>
        /// Runs the operation on each resource until cancelled; an operation gives back an error,
        /// empty when it succeeded, and an exception the client throws counts as its error.
        /// Failures are reported together under the message key.
        /// </summary>
        private static Task<bool> RunOnResourcesAsync(List<ResourceItemViewModel> files, string failedMessageKey,
            Func<ResourceItemViewModel, Task<ErrorData>> operation, CancellationTokenSource cancellationTokenSource)
        {
            return RunOnResourcesAsync(files, file => file.Name, failedMessageKey, operation, cancellationTokenSource);
        }

        private static async Task<bool> RunOnResourcesAsync<T>(List<T> files, Func<T, string> nameOf, string failedMessageKey,
            Func<T, Task<ErrorData>> operation, CancellationTokenSource cancellationTokenSource)
        {
            var failed = new List<string>();
            ErrorData error = default;
            UpdateWaitingCursor(true);
            try
            {
                foreach (var file in files)
                {
                    if (cancellationTokenSource.IsCancellationRequested)
                        break;
                    ErrorData fileError;
                    try
                    {
                        fileError = await operation(file);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    catch (Exception exception)
                    {
                        fileError = exception;
                    }
                    if (!fileError.IsEmpty)
                    {
                        failed.Add(nameOf(file));
                        error = fileError;
                    }
                }
            }
            finally
            {
                UpdateWaitingCursor(false);
            }

            if (failed.Any())
            {
                LibraryViewModel.ShowCentroError(
                    $"{Application.Current.TryFindResource(failedMessageKey)}{Environment.NewLine}{string.Join(Environment.NewLine, failed)}",
                    error);
            }

            return failed.Count == 0 && !cancellationTokenSource.IsCancellationRequested;
        }
    }
}
