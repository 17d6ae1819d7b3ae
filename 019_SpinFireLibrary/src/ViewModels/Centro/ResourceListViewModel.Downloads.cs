/*
 * Drives the download, check-out, check-in-on-delete and access-permission steps of the resource
 * list. It calls CentroManager for each remote operation and ResourceInfoManager to record
 * downloaded items. The batch methods share one pattern: they cancel and replace the shared
 * _cancellationTokenSource, then drop each item from ProgressQueue before working on it. They run
 * their loop inside a busy indicator with a cancel button, and gather failed names plus the last
 * ErrorData into one error dialog after the loop. The UI handlers pass null lists and keys, so the
 * work falls back to Resources and CentroKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Centro;
using SpinFire.Common.Configuration;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Core.Diagnostics;
using SpinFire.Core.Extensions;
using SpinFire.Core.Utils;
using SpinFire.IO;
using SpinFire.IO.Centro.Models;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Models.Local;
using SpinFire.IO.Centro.Models.Report;
using SpinFire.IO.Managers;
using SpinFire.Library.Configuration;
using SpinFire.Library.Managers;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.Models.Local;
using SpinFire.Library.Utilities;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    public partial class ResourceListViewModel : PropertyChangedBase, IHandle<ClosedActiveDocumentMessage>,
        IHandleWithTask<CentroPartUpdatedMessage>, IHandle<GetCentroLatestVersionMessage>,
        IHandleWithTask<CentroVersionNumberUpdatedMessage>, IHandle<UpdateThemeMessage>, IDisposable
    {
        /// <summary>
        /// Checks out and downloads resource files.
        /// </summary>
        /// <param name="resources">The list of resources to check out.</param>
        /// <param name="centroKey">The centro part to use.</param>
        private async Task DownloadAndCheckoutResources(List<ResourceItemViewModel> resources, string centroKey)
        {
            // Passes isCheckout true, which in DownloadResources only selects the check-out dialog
            // title, and refreshLocalItems false; a blank centroKey falls back to CentroKey.
            await DownloadResources(true, false, resources, centroKey);
        }

        /// <summary>
        /// Checks out the resources that are not checked out yet.
        /// </summary>
        /// <param name="resources">The list of resources to check out.</param>
        /// <param name="tokenSource">The cancellation token source.</param>
        private async Task CheckoutResources(List<ResourceItemViewModel> resources, CancellationTokenSource tokenSource)
        {
            // A null list is a no-op here; unlike DownloadResources, it does not fall back to
            // Resources.
            if (resources == null)
            {
                return;
            }

            // Failures are gathered and reported once after the loop, and only the ErrorData of
            // the last failing item is kept.
            var failedResources = new List<string>();
            var error = new ErrorData();

            foreach (var resource in resources)
            {
                // Cancellation is not caught in this method, so OperationCanceledException ends
                // the loop and propagates to the caller without showing the failures gathered so
                // far.
                tokenSource.Token.ThrowIfCancellationRequested();
                // Any pending progress entry for this resource, matched by Key, is dropped whether
                // or not the item is then checked out.
                var queueItem = ProgressQueue.FirstOrDefault(item => item.Resource.Key == resource.Key);
                if (queueItem != null)
                {
                    ProgressQueue.Remove(queueItem);
                }

                // Items already checked out are skipped and counted neither as a success nor as a
                // failure.
                if (resource.IsCheckedOut)
                {
                    continue;
                }

                var checkoutSuccess =
                    await CentroManager.Instance.CheckoutResource(resource.Key, resource.ResourceKey, tokenSource);
                if (checkoutSuccess.IsSuccess == false)
                {
                    failedResources.Add(resource.Name);
                    error = checkoutSuccess.ErrorData;
                }
            }

            // Builds one message from the localized CheckOutFailed text followed by each failed
            // name on its own line.
            if (failedResources.Any())
            {
                LibraryViewModel.ShowCentroError(
                    $"{Application.Current.TryFindResource("CheckOutFailed")}{Environment.NewLine}{string.Join(Environment.NewLine, failedResources)}",
                    error);
            }
        }

        /// <summary>
        /// Downloads a resource file.
        /// </summary>
        /// <param name="isCheckout"><c>true</c> to check out the resources; otherwise <c>false</c>.</param>
        /// <param name="refreshLocalItems"><c>true</c> to refresh the local items afterwards; otherwise <c>false</c>.</param>
        /// <param name="resourceNames">The list of resources to download.</param>
        /// <param name="centroKey">The centro part to use.</param>
        private async Task DownloadResources(bool isCheckout, bool refreshLocalItems,
            List<ResourceItemViewModel> resourceNames, string centroKey)
        {
            // Cancels the batch that used the previous source before replacing it; the new source
            // is handed to the busy indicator so its cancel button can stop this loop.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            var failedResources = new List<string>();
            var error = new ErrorData();
            var failedSaveResourceInfo = new List<string>();
            var infoError = new ErrorData();
            // A null list means the whole Resources collection and a blank key means this view's
            // CentroKey; OnCheckoutItems and OnDownloadItems rely on both fallbacks.
            if (resourceNames == null)
            {
                resourceNames = Resources;
            }

            if (string.IsNullOrWhiteSpace(centroKey))
            {
                centroKey = CentroKey;
            }

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(EventAggregator,
                executeMethod: async resetEvent =>
                {
                    // Walks the list from last to first, so items are processed in reverse of
                    // their list order; with three items the indices run 2, 1, 0.
                    for (int i = resourceNames.Count - 1; i >= 0; --i)
                    {
                        var resource = resourceNames[i];
                        try
                        {
                            // Checked before each item; the catch below turns the exception into a
                            // break, leaving the remaining items unprocessed.
                            _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                            var queueItem = ProgressQueue.FirstOrDefault(item => item.Resource.Key == resource.Key);
                            if (queueItem != null)
                            {
                                ProgressQueue.Remove(queueItem);
                            }

                            // Downloads into the item's own LocalPath, which OnDownloadItems sets
                            // beforehand, reporting progress through DownloadProgress.
                            var downloadSuccess = await CentroManager.Instance.DownloadResource(
                                resource.LocalPath, resource.Key, resource.ResourceKey,
                                DownloadProgress,
                                _cancellationTokenSource.Token);

                            // The last-modified mark and the resource info record are written only
                            // after a successful download, so an item that failed to download gets
                            // no saved info.
                            if (downloadSuccess.IsSuccess)
                            {
                                resource.SetLastModified(centroKey);
                                var resourceSaveSuccess =
                                    await ResourceInfoManager.Instance.SaveResourceInfo(resource.CatalogItem,
                                        ResourceItemProvider.DownloadedResources, resource.LocalPath, centroKey);

                                // A failed info save is listed separately by name, so the file may
                                // be on disk while its record is missing.
                                if (resourceSaveSuccess.IsSuccess == false)
                                {
                                    failedSaveResourceInfo.Add(resource.Name);
                                    infoError = downloadSuccess.ErrorData;
                                }
                            }
                            else
                            {
                                // Download failures are listed by LocalPath rather than by name,
                                // and only the last ErrorData is kept for the dialog.
                                failedResources.Add(resource.LocalPath);
                                error = downloadSuccess.ErrorData;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Other exceptions are logged and the loop moves on to the next item;
                            // such items appear in neither failure list.
                            LoggerUtilities.LogError(ex);
                        }
                    }
                },
                title: isCheckout
                    ? Application.Current.TryFindResource("CheckOutCentroResource").ToString()
                    : Application.Current.TryFindResource("DownloadResource").ToString(),
                showCancellationButton: true,
                cancellationTokenSource: _cancellationTokenSource,
                showConfirmationCheckBox: true);

            // After a cancel, no error dialog is shown and no refresh is published, even if some
            // items failed before the cancel.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                // Download canceled/failed
                return;
            }

            if (failedResources.Any())
            {
                LibraryViewModel.ShowCentroError(
                    $"{Application.Current.TryFindResource("DownloadResourcesFailed")}{Environment.NewLine}{string.Join(Environment.NewLine, failedResources)}",
                    error);
            }

            if (failedSaveResourceInfo.Any())
            {
                LibraryViewModel.ShowCentroError(
                    $"{Application.Current.TryFindResource("SaveResourceInformationFailed")}{Environment.NewLine}{string.Join(Environment.NewLine, failedSaveResourceInfo)}",
                    infoError);
            }

            // Only OnCheckoutItems asks for this refresh; the other callers in this file pass
            // false.
            if (refreshLocalItems)
            {
                await EventAggregator.PublishOnUIThreadAsync(
                    new LibraryActionMessage(LibraryActionMessage.MessageType.RefreshLocalItems));
            }
        }

        /// <summary>
        /// Downloads a resource file.
        /// </summary>
        /// <param name="centroKey">The centro part to use.</param>
        /// <param name="resources">The list of resources to download.</param>
        private async Task DownloadResources(string centroKey, List<DropItemViewModel> resources)
        {
            // Uses the same cancel-and-replace step on the shared source as the other batch
            // methods.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            var failedResources = new List<string>();
            var error = new ErrorData();

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(EventAggregator,
                executeMethod: async resetEvent =>
                {
                    // Unlike the ResourceItemViewModel overload, this list has no null fallback
                    // and is walked in forward order.
                    foreach (var resource in resources)
                    {
                        try
                        {
                            _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                            var queueItem = ProgressQueue.FirstOrDefault(item => item.Resource.Key == resource.Key);
                            if (queueItem != null)
                            {
                                ProgressQueue.Remove(queueItem);
                            }

                            // Each drop item is downloaded into a temp folder under the
                            // application base directory instead of into its LocalPath.
                            var tempFolder = Path.GetFullPath(
                                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp"));
                            // The sanitized name is joined to the temp folder and fully resolved,
                            // so any relative segments left in it are collapsed before the check
                            // below.
                            var targetPath = Path.GetFullPath(Path.Combine(tempFolder,
                                Utilities.FileUtilities.SanitizeFilePath(resource.Name)));
                            // The resolved path must begin with the temp folder plus one
                            // separator, compared case-insensitively. With temp at C:\App\temp,
                            // the path C:\App\temp\a.pdf passes. A path that resolves to
                            // C:\App\other.pdf, or to the temp folder itself, fails and is listed
                            // as failed without any download.
                            if (targetPath.StartsWith(
                                    tempFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar,
                                    StringComparison.OrdinalIgnoreCase) == false)
                            {
                                failedResources.Add(resource.LocalPath);
                                continue;
                            }

                            var downloadSuccess = await CentroManager.Instance.DownloadResource(
                                targetPath,
                                resource.Key, resource.ResourceKey,
                                DownloadProgress,
                                _cancellationTokenSource.Token);
                            // Failures are listed by the drop item's LocalPath, although the file
                            // was aimed at the temp path.
                            if (downloadSuccess.IsSuccess == false)
                            {
                                failedResources.Add(resource.LocalPath);
                                error = downloadSuccess.ErrorData;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                        catch (Exception ex)
                        {
                            LoggerUtilities.LogError(ex);
                        }
                    }
                },
                title: Application.Current.TryFindResource("DownloadResource").ToString(),
                showCancellationButton: true,
                cancellationTokenSource: _cancellationTokenSource,
                showConfirmationCheckBox: true);

            // No cancellation check comes before this, so failures gathered before a cancel are
            // still reported.
            if (failedResources.Any())
            {
                LibraryViewModel.ShowCentroError(
                    $"{Application.Current.TryFindResource("DownloadResourcesFailed")}{Environment.NewLine}{string.Join(Environment.NewLine, failedResources)}",
                    error);
            }
        }

        /// <summary>
        /// Asks the server for the caller's access to the part and returns true only when the
        /// read/write status grants read and, if updatePermission is set, also write; as a side
        /// effect it sets HasWritePermission.
        /// </summary>
        private async Task<bool> IsUserAuthorizedToAccessPart(string centroKey, CancellationTokenSource tokenSource,
            bool updatePermission, bool showError)
        {
            try
            {
                // A token that is already canceled throws here and is caught below, returning
                // false without any server call.
                tokenSource.Token.ThrowIfCancellationRequested();
                var projectAccessResult = await CentroManager.Instance.GetProjectsAccess(centroKey, tokenSource);
                if (projectAccessResult.IsSuccess == false)
                {
                    if (showError)
                    {
                        LibraryViewModel.ShowCentroError(new CentroErrorModel(
                            CentroOperationError.GetProjectsAccess,
                            projectAccessResult.ErrorData));
                    }

                    // The forbidden-access message is published only when the request was not
                    // canceled and either there is no HTTP client or CheckConnection succeeds. The
                    // short-circuit skips the connection check when there is no client, and a
                    // failed check suppresses the message.
                    if (tokenSource.IsCancellationRequested == false &&
                        (CentroManager.Instance.HasHttpClient == false ||
                         await CentroManager.Instance.CheckConnection()))
                    {
                        await EventAggregator.PublishOnUIThreadAsync(
                            new ForbiddenAccessPartMessage(centroKey, null));
                    }

                    return false;
                }

                // Write access needs the status to equal "RW" exactly, so "R" gives false and "RW"
                // gives true.
                HasWritePermission =
                    Equals(projectAccessResult.ReturnValue.CatalogPartReadWriteStatus, "RW");
                // When write access is required and missing, the method returns false without
                // publishing the forbidden-access message.
                if (updatePermission && HasWritePermission == false)
                {
                    if (showError)
                    {
                        LibraryViewModel.ShowCentroError(new CentroErrorModel(
                            CentroOperationError.UpdateResourcePermission, new ErrorData()));
                    }

                    return false;
                }

                // Read access is any status containing R, so a status of "W" alone fails, shows
                // the read error if asked, and publishes the project list with the message. A null
                // status throws here and ends in the catch, which returns false.
                if (projectAccessResult.ReturnValue.CatalogPartReadWriteStatus.Contains("R") == false)
                {
                    if (showError)
                    {
                        LibraryViewModel.ShowCentroError(new CentroErrorModel(
                            CentroOperationError.ReadResourcePermission, new ErrorData()));
                    }

                    await EventAggregator.PublishOnUIThreadAsync(
                        new ForbiddenAccessPartMessage(centroKey,
                            projectAccessResult.ReturnValue.Projects));
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including cancellation, is logged and treated as no access.
                LoggerUtilities.LogError(ex);
                return false;
            }

            return true;
        }

        private async Task<bool> IsUserAuthorizedToAccessPart(CancellationTokenSource tokenSource,
            bool updatePermission, bool showError)
        {
            // Convenience overload that checks this view's CentroKey.
            return await IsUserAuthorizedToAccessPart(CentroKey, tokenSource, updatePermission, showError);
        }

        private async void OnCheckoutItems(bool isCheckout)
        {
            // Fire-and-forget handler that passes a null list and key, so the batch covers all of
            // Resources under CentroKey and refreshes local items afterwards.
            await DownloadResources(isCheckout, true, null, null);
        }

        private async void OnDeleteItems(object o)
        {
            // Shares the cancel-and-replace pattern, but this batch's busy indicator has no
            // confirmation check box.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            var failedDeletedResources = new List<string>();

            var error = new ErrorData();

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(EventAggregator,
                executeMethod: async resetEvent =>
                {
                    // Walks ResourceView, casting each entry to ResourceItemViewModel, and acts
                    // only on selected entries.
                    foreach (var resource in from ResourceItemViewModel resource in ResourceView select resource)
                    {
                        try
                        {
                            _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                            if (resource.IsSelected == false)
                            {
                                continue;
                            }

                            // Each selected item is removed from Resources by Key before any
                            // check-in is tried and whether or not it was checked out, so a failed
                            // check-in still leaves it out of Resources.
                            var cachedItem =
                                Resources.FirstOrDefault(item =>
                                    string.Equals(item.Key, resource.Key));
                            if (cachedItem != null)
                            {
                                Resources.Remove(cachedItem);
                            }

                            // Only checked-out items are checked in; the others are removed with
                            // no server call.
                            if (resource.IsCheckedOut == false)
                            {
                                continue;
                            }

                            var checkinSuccess =
                                await CentroManager.Instance.CheckinResource(resource.Key, resource.ResourceKey,
                                    _cancellationTokenSource.Token);
                            if (checkinSuccess.IsSuccess == false)
                            {
                                failedDeletedResources.Add(resource.Name);
                                error = checkinSuccess.ErrorData;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                        catch (Exception ex)
                        {
                            LoggerUtilities.LogError(ex);
                        }
                    }
                },
                title: Application.Current.TryFindResource("DeleteResource").ToString(),
                showCancellationButton: true,
                cancellationTokenSource: _cancellationTokenSource);

            // Failed check-ins are reported by name, together with the last ErrorData.
            if (failedDeletedResources.Any())
            {
                LibraryViewModel.ShowCentroError(
                    $"{Application.Current.TryFindResource("DeleteResourcesFailed")}{Environment.NewLine}{string.Join(Environment.NewLine, failedDeletedResources)}",
                    error);
            }

            // RebuildList runs after every run, including a canceled one.
            RebuildList();
        }

        /// <summary>
        /// Lets the user pick a folder, points every item in Resources at it, then downloads them
        /// all.
        /// </summary>
        private async void OnDownloadItems(object o)
        {
            // A null or empty selection returns before any path is changed.
            var selectedFolders = FileFolderPicker.OpenFolder(false, null);
            if (selectedFolders == null || selectedFolders.Length == 0)
            {
                return;
            }

            // Only the first selected folder is used.
            var targetFolder = ZlpPathHelper.GetFullPath(selectedFolders[0]);
            // Every item's LocalPath is rewritten, not just selected ones, to the folder plus its
            // sanitized name; for example, the name report.pdf with the folder D:\Out gives
            // D:\Out\report.pdf.
            foreach (var resource in Resources)
            {
                resource.LocalPath = ZlpPathHelper.Combine(targetFolder,
                    Utilities.FileUtilities.SanitizeFilePath(resource.Name));
            }

            // The null list and key fall back to Resources and CentroKey, and no refresh is
            // published afterwards.
            await DownloadResources(false, false, null, null);
        }
    }
}
