using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.Common.Messages;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Core.Diagnostics;
using SpinFire.Library.Models;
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
        /// empty when it succeeded. Failures are reported together under the message key.
        /// </summary>
        private static async Task<bool> RunOnResourcesAsync(List<ResourceItemViewModel> files, string failedMessageKey,
            Func<ResourceItemViewModel, Task<ErrorData>> operation, CancellationTokenSource cancellationTokenSource)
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
                    var fileError = await operation(file);
                    if (!fileError.IsEmpty)
                    {
                        failed.Add(file.Name);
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
