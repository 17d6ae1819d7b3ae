/*
 * Loads a part's master documents into resource item view models, caches them by part key, and
 * looks single resources up from that cache. It also checks for and applies a newer resource
 * version, and deletes a resource. GetPartResourcesAsync writes _cachedFileLists[partKey], and
 * refills the bound _fileList in place when the part is the current _partKeyName. The lookup
 * methods load only on a cache miss and then read the cache. GetLatestVersionAsync compares ids,
 * asks the user, downloads behind a busy indicator, saves the id info and then publishes update
 * messages, in that order.
 */
using Caliburn.Micro;
using SpinFire.Centro.Models.Catalog;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.Resources;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Core;
using SpinFire.IO.Centro;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Results;
using SpinFire.Centro.Managers;
using SpinFire.Library.Models;
using SpinFire.Library.Utilities;
using SpinFire.Library.ViewModels.Centro;
using ZetaLongPaths;
using FileUtilities = SpinFire.Library.Utilities.FileUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace SpinFire.Library.ViewModels.Centro
{
    public partial class ResourceListViewModel : PropertyChangedBase,
        IHandle<ClosedActiveDocumentMessage>,
        IHandleWithTask<CentroPartUpdatedMessage>,
        IHandle<GetCentroLatestVersionMessage>,
        IHandleWithTask<CentroVersionNumberUpdatedMessage>,
        IHandle<UpdateThemeMessage>,
        IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Returns null when loading fails or no resource name matches; names compare
        /// case-insensitively and the first match wins.
        /// </summary>
        public async Task<ResourceItemViewModel> GetResourceItemByName(string part, string name, string localFolder)
        {
            // On a miss the part is fetched with a fresh token source that nothing else holds, so
            // the load cannot be cancelled from here.
            if (!this._cachedFileLists.TryGetValue(part, out var resources))
                await this.GetPartResourcesAsync(part, new CancellationTokenSource(), true, localFolder);

            // The cache is read again because GetPartResourcesAsync returns without caching when
            // the server call fails.
            return (this._cachedFileLists.TryGetValue(part, out resources) ? resources
                .FirstOrDefault(r => r.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) : default(ResourceItemViewModel));
        }

        /// <summary>
        /// Same as the name lookup, but finds the resource by a predicate and uses Data as the local
        /// folder.
        /// </summary>
        public async Task<ResourceItemViewModel> GetResourceItem(string part, Func<ResourceItemViewModel, bool> predicate)
        {
            // A null local folder makes GetPartResourcesAsync fall back to _centroFolder.
            if (!this._cachedFileLists.TryGetValue(part, out var resources))
                await this.GetPartResourcesAsync(part, new CancellationTokenSource(), true, null);

            return (this._cachedFileLists.TryGetValue(part, out resources) ? resources
                .FirstOrDefault(predicate) : default(ResourceItemViewModel));
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the latest resource version model
        /// </summary>
        private async void GetLatestVersion() => await this.GetLatestVersionAsync(this._selectedFiles.FirstOrDefault<ResourceItemViewModel>());

        /// <summary>
        /// Gets the latest resource version model
        /// </summary>
        private async Task<bool> GetLatestVersionAsync(string resourceVersionKey, string partKey, string resourceKey)
        {
            // The id of the locally held version; a latest version with the same id means nothing
            // newer exists.
            string resourceId = CentroManager.GetResourceVersionId(resourceVersionKey);
            var operationResult = await CentroManager.GetLatestResourceVersionAsync(resourceVersionKey, new CancellationTokenSource());

            if (!operationResult.IsSuccess)
            {
                // The error dialog is skipped under IsAct3DTest; the call still reports
                // failure.
                if (!ApplicationProperties.IsAct3DTest)
                    LibraryViewModel.ShowCentroError(new (CentroOperationError.GetVersionHistory, operationResult.ErrorData));
                
                return false;
            }

            var historyModel = operationResult.ReturnValue;

            // A null history or an unchanged id only shows an informational box and reports false.
            if (historyModel == null || historyModel.ResourceId == resourceId)
            {
                this._mainWindowManager.Show(Application.Current.TryFindResource("NoNewCentroResourceVersionFound").ToString(), Application.Current.TryFindResource("RetrievingVersionHistory").ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            var messageResult = this.PromptUpdateLocalVersion();

            // Stops before any download if the user declines, or if the manager is missing or was
            // initialized with errors.
            if (messageResult != MessageBoxResult.Yes || CentroManager is null || !CentroManager.InitializationErrorData.IsEmpty)
                return false;

            // Key of the new version, used for the download, the saved id info and both published
            // messages.
            string localKey = CentroManager.GetResourceVersionKey(historyModel.ResourceId);
            var tokenSource = new CancellationTokenSource();
            // Captured by the lambda; it stays false unless the queued download reports success.
            bool updated = false;

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(this._eventAggregator, async busyIndicatorEvent =>
            {
                // Runs the download queue on the thread pool while the busy indicator shows, so
                // the UI thread stays free.
                updated = await Task.Run(() => this.QueueVersionChangesFile(localKey, partKey, tokenSource.Token));
            }, Application.Current.TryFindResource("DownloadResource").ToString(), true, tokenSource);

            // A download that reports no change still returns true, without saving or publishing
            // anything.
            if (!updated)
                return true;

            // The id info must be saved before the messages go out, so listeners never hear of a
            // version that was not recorded.
            if (!await this.SaveCentroIdInfoAsync(localKey, partKey, tokenSource))
                return false;

            this._eventAggregator.PublishOnUIThread(new CentroVersionUpdatedMessage(localKey, partKey));

            this._mainWindowManager.Show(Application.Current.TryFindResource("CentroResourceVersionUpdated").ToString(), Application.Current.TryFindResource("CentroFileUpdate").ToString(), MessageBoxButton.OK, null);

            // Carries the original resource key together with the new local key and version
            // number.
            this._eventAggregator.PublishOnUIThread(new CentroVersionNumberUpdatedMessage(resourceKey, historyModel.Version.ToString(), localKey, partKey));

            return true;
        }

        public async Task GetPartResourcesAsync(string partKey, CancellationTokenSource tokenSource,
            bool update = true, string updateLocalFolder = null)
        {
            tokenSource.Token.ThrowIfCancellationRequested();

            // On failure this shows an error and returns, leaving any earlier cache entry for the
            // part in place.
            var operationResult = await CentroManager.GetAllMasterDocumentsForPartAsync(partKey, tokenSource);

            if (!operationResult.IsSuccess)
            {
                LibraryViewModel.ShowCentroError(new(CentroOperationError.GetResources, 
                    operationResult.ErrorData));

                return;
            }

            tokenSource.Token.ThrowIfCancellationRequested();

            // The check-out result's success is not tested; the null-conditional lookup below
            // treats a missing value as no check-out data.
            var checkOutResult = await CentroManager.GetPartCheckOutInformationAsync(partKey, tokenSource);

            if (string.IsNullOrWhiteSpace(updateLocalFolder))
                updateLocalFolder = this._centroFolder;

            BindableCollection<ResourceItemViewModel> resources;
            // The displayed part reuses the bound list so the view updates; with update false, new
            // items are appended to the existing ones.
            if (this._partKeyName == partKey)
            {
                resources = _fileList;
                if (update)
                    resources.Clear();
            }
            else
                resources = new ();

            foreach (var item in operationResult.ReturnValue)
            {
                // Cancelling here leaves _fileList partly filled and the cache entry unchanged.
                tokenSource.Token.ThrowIfCancellationRequested();
                string localPath = ZlpPathHelper.Combine(updateLocalFolder, 
                    FileUtilities.SanitizeFilePath(item.Data.Filename));

                // Disposed after each iteration; it is read only for its availability and stored
                // file info.
                using var resourceViewModel = new CentroResourceInfoViewModel(partKey, item.Key, localPath);

                // Locally stored file info takes precedence over the server's model when it
                // exists.
                var resourceInfoModel = resourceViewModel.IsAvailable ? resourceViewModel.StoredResourceFileInfo : item;

                resources.Add(new (updateLocalFolder, partKey, resourceInfoModel,
                    checkOutResult.ReturnValue?.FirstOrDefault(c => c.ResourceKey == item.Key), dispatcherService: this._eventAggregator)
                );
            }

            // ToArray takes a snapshot, so a later Clear of _fileList does not empty the cache.
            this._cachedFileLists[partKey] = resources.ToArray();
        }

        private async Task DeleteLatestVersionAsync(ResourceItemViewModel resourceViewModel)
        {
            // No selection means nothing is deleted.
            if (resourceViewModel is null)
                return;

            // The server resource is deleted only after the local version was removed
            // successfully.
            if (!await this.DeleteLocalVersionAsync(
                resourceViewModel.ResourceVersionKey, resourceViewModel.PartKey, resourceViewModel.LocalPath))
            {
                return;
            }

            await this.DeleteCentroResourceAsync(resourceViewModel.Key, resourceViewModel.Name, resourceViewModel.LocalFolder);
        }
        #endregion


    }
}
