/*
 * Shows a Centro resource's version history and lets the user download a chosen version,
 * optionally checking it out first. OnViewLoaded starts GetData, which checks project access and
 * then fills VersionItemViewModels. Download checks out, downloads, swaps in the new version info
 * and publishes update messages on the shared aggregator. Both methods run their work through
 * TaskUtilities with a private aggregator that drives this screen's busy indicator. Both keep any
 * failure in a local error and show it after the helper returns.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Centro.Results;
using SpinFire.IO.Managers;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.Common.Utilities;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    public class VersionHistoryViewModel : Screen
    {
        /// <summary>
        /// Shared aggregator from the caller; access-denied and version-updated messages go out on
        /// it.
        /// </summary>
        private readonly IEventAggregator _events;
        /// <summary>
        /// Created per instance and given only to the busy indicator and the TaskUtilities calls,
        /// which ties the busy state to this screen's own indicator.
        /// </summary>
        private readonly EventAggregator _eventAggregator;
        private readonly ResourceItemViewModel _resource;
        /// <summary>
        /// Starts as the inverse of resource.IsCheckedOut. GetData can only turn it off, and a
        /// successful checkout turns it off.
        /// </summary>
        private bool _canBeCheckedOut;
        private bool _needsRefresh;
        private BindableCollection<VersionItemViewModel> _versionItemViewModels;
        private readonly BusyIndicatorViewModel _busyIndicatorViewModel;

        internal async Task GetData()
        {
            // Without a resource key there is nothing to query. Returning here skips both the busy
            // indicator and the TryClose check, so the screen stays open and empty.
            if (string.IsNullOrWhiteSpace(_resource.ResourceKey))
                return;

            // Filled inside the lambda and shown only once the busy-indicator work has finished.
            CentroErrorModel error = null;
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(_eventAggregator,
                async resetEvent =>
                {
                    try
                    {
                        // Access is checked with _resource.Key, while the history request below
                        // uses _resource.ResourceKey.
                        OperationResult<SpinFire.IO.Centro.Models.Catalog.CatalogPartProjectsAccessModel> accessResult =
                            await LibraryViewModel.CentroManager.GetProjectsAccess(_resource.Key,
                                cancellationTokenSource);
                        if (!accessResult.IsSuccess)
                        {
                            error = new CentroErrorModel(CentroOperationError.GetProjectsAccess, accessResult.ErrorData);
                            // No project list is available on this failure, so null is sent.
                            await _events.PublishOnUIThreadAsync(new ForbiddenAccessPartMessage(_resource.Key, null));
                            return;
                        }

                        // Stays enabled only if it already was and the status equals "RW" exactly.
                        // "R" or null disables it, and "RW" cannot re-enable a resource already
                        // checked out.
                        CanBeCheckedOut = _canBeCheckedOut && Equals(accessResult.ReturnValue.CatalogPartReadWriteStatus, "RW");
                        // A null status skips this check. A status without an upper-case R, such
                        // as "W" or "", ends the load and sends the project list with the message.
                        if (accessResult.ReturnValue.CatalogPartReadWriteStatus != null &&
                            !accessResult.ReturnValue.CatalogPartReadWriteStatus.Contains("R"))
                        {
                            // No server error data exists for this refusal, so the default is
                            // used.
                            error = new CentroErrorModel(CentroOperationError.ReadResourcePermission, default(ErrorData));
                            await _events.PublishOnUIThreadAsync(new ForbiddenAccessPartMessage(_resource.Key,
                                accessResult.ReturnValue.Projects));
                            return;
                        }

                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        OperationResult<System.Collections.Generic.List<SpinFire.IO.Centro.Models.Catalog.DataDocVersionSummaryModel>> historyResult =
                            await LibraryViewModel.CentroManager.GetVersionHistory(
                                _resource.ResourceKey, cancellationTokenSource);
                        if (!historyResult.IsSuccess)
                        {
                            error = new CentroErrorModel(CentroOperationError.GetResources, historyResult.ErrorData);
                        }
                        else
                        {
                            foreach (SpinFire.IO.Centro.Models.Catalog.DataDocVersionSummaryModel item in historyResult.ReturnValue)
                                VersionItemViewModels.Add(new VersionItemViewModel(item));
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception e)
                    {
                        // Cancellation is caught above without recording an error; any other
                        // exception is reported as a GetResources failure.
                        error = new CentroErrorModel(CentroOperationError.GetResources, e);
                    }
                    finally
                    {
                        // Runs on the early returns and on exceptions too, so the reset event is
                        // signalled on every path.
                        resetEvent.Set();
                    }
                },
                Application.Current.TryFindResource("RetrievingVersionHistory").ToString(), true,
                cancellationTokenSource, false, 0, true);

            if (error != null)
                LibraryViewModel.ShowCentroError(error);
            // An empty list means access was refused, a request failed or was cancelled, or the
            // resource has no versions; in each case the screen closes.
            if (!VersionItemViewModels.Any())
                TryClose();
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Not awaited, so the view appears at once while the history loads.
            GetData().ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the given version into the resource's local folder under its Name, checking the
        /// resource out first when isCheckOut is true. It then refreshes the resource's version
        /// info and announces the change.
        /// </summary>
        public async Task Download(VersionItemViewModel versionItemViewModel, bool isCheckOut)
        {
            OperationResult<bool> result = null;
            CentroErrorModel error = null;
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(_eventAggregator,
                async resetEvent =>
                {
                    try
                    {
                        // A failed checkout records an error but the download still runs, and a
                        // later failure replaces that error.
                        if (isCheckOut)
                        {
                            cancellationTokenSource.Token.ThrowIfCancellationRequested();
                            result = await LibraryViewModel.CentroManager.CheckoutResource(
                                _resource.Key, _resource.ResourceKey, cancellationTokenSource);
                            if (!result.IsSuccess)
                                error = new CentroErrorModel(CentroOperationError.CheckOut, result.ErrorData);
                            else
                                CanBeCheckedOut = false;
                        }

                        string localFolder = _resource.LocalFolder;
                        if (!ZlpIOHelper.DirectoryExists(localFolder))
                            ZlpIOHelper.CreateDirectory(localFolder);
                        string localPath = ZlpPathHelper.Combine(localFolder, _resource.Name);
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        // The key for the chosen version is derived from its ResourceId and reused
                        // for the info request below.
                        string resourceVersionKey = CentroManager.GetResourceVersionKey(versionItemViewModel.ResourceId);
                        result = await LibraryViewModel.CentroManager.DownloadResourceByVersion(
                            resourceVersionKey, localPath, cancellationTokenSource);
                        if (!result.IsSuccess)
                        {
                            error = new CentroErrorModel(CentroOperationError.DownloadResource, result.ErrorData);
                            // Returning here skips the info request. result then holds the failed
                            // download, so NeedsRefresh stays unchanged.
                            return;
                        }

                        OperationResult<SpinFire.IO.Centro.Models.Catalog.DataDocContainerModel<SpinFire.IO.Centro.Models.Catalog.ResourceFileInfoModel>> infoResult =
                            await LibraryViewModel.CentroManager.GetResourceVersionInfo(
                                resourceVersionKey, cancellationTokenSource);
                        ErrorData errorData = infoResult.ErrorData;
                        if (infoResult.IsSuccess)
                        {
                            // The new info's CatalogPartKey is overwritten with the old one before
                            // _svcInfo is replaced. The messages after it read their values from
                            // _resource once the swap is done.
                            infoResult.ReturnValue.Data.CatalogPartKey = _resource._svcInfo.Data.CatalogPartKey;
                            _resource._svcInfo = infoResult.ReturnValue;
                            _events.PublishOnUIThread(new CentroVersionNumberUpdatedMessage(_resource.PartKey,
                                _resource.VersionNumber, _resource.ResourceVersionKey, _resource.LocalPath));
                            _events.PublishOnUIThread(new CentroVersionUpdatedMessage(_resource.ResourceVersionKey,
                                _resource.LocalPath));
                        }
                        else
                        {
                            // result still holds the successful download here, so NeedsRefresh is
                            // set even though the info request failed.
                            error = new CentroErrorModel(CentroOperationError.DownloadResource, errorData);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception e)
                    {
                        error = new CentroErrorModel(CentroOperationError.DownloadResource, e);
                    }
                    finally
                    {
                        resetEvent.Set();
                    }
                },
                Application.Current.TryFindResource("DownloadResource").ToString(), true,
                cancellationTokenSource, false, 0, true);

            if (error != null)
                LibraryViewModel.ShowCentroError(error);
            // result is whichever call ran last. A successful checkout followed by a cancellation
            // or exception before the download therefore also sets NeedsRefresh.
            if (result != null && result.IsSuccess)
                NeedsRefresh = true;
        }

        public bool CanBeCheckedOut
        {
            get => _canBeCheckedOut;
            set
            {
                if (value == _canBeCheckedOut)
                    return;
                _canBeCheckedOut = value;
                NotifyOfPropertyChange(() => CanBeCheckedOut);
            }
        }

        public string Title => $"{_resource.ResourceName} - {Application.Current.TryFindResource("VersionHistory")}";
        public string Name => _resource.Name;
        public string ResourceName => _resource.ResourceName;
        public bool NeedsRefresh { get => _needsRefresh; private set => _needsRefresh = value; }

        public VersionHistoryViewModel(IEventAggregator events, ResourceItemViewModel resource)
        {
            _events = events;
            _eventAggregator = new EventAggregator();
            _resource = resource;
            _canBeCheckedOut = !resource.IsCheckedOut;

            VersionItemViewModels = new BindableCollection<VersionItemViewModel>();
            _busyIndicatorViewModel = new BusyIndicatorViewModel(_eventAggregator, true)
            {
                CancelButtonVisibility = Visibility.Collapsed
            };
        }
        public BindableCollection<VersionItemViewModel> VersionItemViewModels
        {
            get => _versionItemViewModels;
            set => _versionItemViewModels = value;
        }

        public BusyIndicatorViewModel InternalBusyIndicatorViewModel => _busyIndicatorViewModel;
    }
}
