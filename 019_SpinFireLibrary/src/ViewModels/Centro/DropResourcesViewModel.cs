/*
 * Runs a dialog that checks resources dropped onto a catalog part before they are uploaded or
 * downloaded. The constructor takes the candidate DropItemViewModels and sets itself as their
 * parent. When the view loads, the Centro manager checks that the part is read-write and fetches
 * its master documents under a busy indicator. Items whose names clash with the server or with
 * each other are renamed with a numeric suffix and shown as conflicts. Derived properties such as
 * NoValidationErrors and IsAnyActive have no setters, so DoVisibilityFilter re-raises them after
 * every check or edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Managers;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.Views.Centro;
using Screen = Caliburn.Micro.Screen;

namespace SpinFire.Library.ViewModels.Centro
{
    public class DropResourcesViewModel : ValidatingScreen<DropResourcesViewModel>
    {
        private readonly IEventAggregator _events;
        /// <summary>
        /// Private aggregator owned by this dialog. The busy indicator is built on it and it is
        /// passed to the busy-indicator helper, so busy messages never go through the shared
        /// _events.
        /// </summary>
        private readonly EventAggregator _internalEvents;
        /// <summary>
        /// When null or whitespace, the server round-trip is skipped and conflicts come only from
        /// the visibility set in the constructor.
        /// </summary>
        private readonly string _partKey;
        private bool _hasConflict;
        private List<DataDocContainerModel<ResourceFileInfoModel>> _partResources;
        private string _comment;
        private bool _isDownload;
        private List<DropItemViewModel> _dropItemViewModels;
        private string _target;
        private readonly BusyIndicatorViewModel _internalBusyIndicatorViewModel;

        public List<DataDocContainerModel<ResourceFileInfoModel>> PartResources
        {
            get { return _partResources; }
            set { _partResources = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public bool IsDownload
        {
            get { return _isDownload; }
            private set
            {
                _isDownload = value;
            }
        }

        public List<DropItemViewModel> DropItemViewModels
        {
            get { return _dropItemViewModels; }
            set { _dropItemViewModels = value; }
        }

        /// <summary>
        /// True only when at least one item is checked and NoValidationErrors holds, so an empty
        /// list gives false.
        /// </summary>
        public bool IsAnyActive
        {
            get { return DropItemViewModels.Any(a => a.IsChecked) && NoValidationErrors; }
        }

        #region Public members

        public bool HasConflict
        {
            get { return _hasConflict; }
            set
            {
                if (value == _hasConflict)
                    return;

                _hasConflict = value;
                NotifyOfPropertyChange(() => HasConflict);
            }
        }

        public string Target
        {
            get { return _target; }
            private set { _target = value; }
        }

        public string Description
        {
            get
            {
                // The resource is a format template: {0} receives Target and {1} a line break.
                var str = Application.Current.TryFindResource("ConfirmUpdateResources").ToString();
                return string.Format(str, Target, Environment.NewLine);
            }
        }

        public BusyIndicatorViewModel InternalBusyIndicatorViewModel
        {
            get { return _internalBusyIndicatorViewModel; }
        }

        public bool NoValidationErrors
        {
            get
            {
                // Unchecked items are ignored even if they carry an Error. The trailing Any()
                // makes an empty list count as invalid.
                return !this.HasErrorsByGroup() && DropItemViewModels.All(a => !a.IsChecked || string.IsNullOrWhiteSpace(a.Error)) &&
                    DropItemViewModels.Any();
            }
        }

        #endregion

        #region Additional

        private void OnIsCheckedChanged(object sender, CheckedChangedEventArgs eventArgs)
        {
            DoVisibilityFilter();
        }

        /// <summary>
        /// Decides which items are shown as conflicts and, in download mode, closes the dialog by
        /// itself when nothing needs attention. Any Centro failure is recorded in centroError and
        /// handled after the busy indicator finishes, so the error dialog is not shown while the
        /// indicator is up.
        /// </summary>
        private async void DownloadResourcesOrGenerateDesignTimeData()
        {
            if (!string.IsNullOrWhiteSpace(_partKey))
            {
                CentroErrorModel centroError = null;

                var source = new CancellationTokenSource();

                await
                    TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(_internalEvents, async resetEvent =>
                    {
                        try
                        {
                            // Checked before each server call, so a cancelled token stops the work
                            // before the next request.
                            source.Token.ThrowIfCancellationRequested();
                            var catalogPartResult = await LibraryViewModel.CentroManager.GetProjectsAccess(_partKey, source);
                            if (catalogPartResult.IsSuccess)
                            {
                                // Only the exact status "RW" lets resources be fetched. Any other
                                // value, including null, ends with UploadForbiddenError.
                                if (Equals(catalogPartResult.ReturnValue.CatalogPartReadWriteStatus, "RW"))
                                {
                                    source.Token.ThrowIfCancellationRequested();

                                    var resourcesResult = await LibraryViewModel.CentroManager.GetAllMasterDocumentsForPartAsync(_partKey, source);

                                    if (resourcesResult.IsSuccess)
                                    {
                                        PartResources = resourcesResult.ReturnValue;

                                        foreach (var dropItemViewModel in DropItemViewModels)
                                        {
                                            var dataDocResource = PartResources.FirstOrDefault(a => a.Name.Equals(dropItemViewModel.ResourceName));

                                            // An item conflicts if the part already has a resource
                                            // of that name, or if another dropped item shares the
                                            // name.
                                            if (dataDocResource != null || DropItemViewModels.Count(a => Equals(dropItemViewModel.ResourceName, a.ResourceName)) > 1) //конфликт
                                            {
                                                var j = 0;
                                                var str = dropItemViewModel.ResourceName;
                                                // The candidate always matches the item's own name
                                                // at first, so at least one suffix is added.
                                                // Example: with "a.pdf" and "a.pdf (1)" on the
                                                // server, the result is "a.pdf (2)". For two dropped
                                                // "x.step" items with no server match, the first
                                                // becomes "x.step (1)". The second then has a unique
                                                // name and takes the else branch.
                                                while (PartResources.Any(resource => Equals(resource.Name, str)) ||
                                                       DropItemViewModels.Any(a => Equals(a.ResourceName, str)))
                                                {
                                                    str = string.Format("{0} ({1})", dropItemViewModel.ResourceName, ++j);
                                                }

                                                dropItemViewModel.ResourceName = str;
                                                // The server file hash is kept only when the clash
                                                // is with an existing server resource. A clash among
                                                // dropped items alone leaves it null.
                                                dropItemViewModel.ResourceHash = dataDocResource != null ? dataDocResource.Data.FileHash : null;
                                                dropItemViewModel.IsVisible = true;
                                            }
                                            else
                                            {
                                                // A non-conflicting item stays visible only to show
                                                // its validation error.
                                                dropItemViewModel.IsVisible = !string.IsNullOrWhiteSpace(dropItemViewModel.Error);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        centroError = new CentroErrorModel(CentroOperationError.GetResources, resourcesResult.ErrorData);
                                    }
                                }
                                else
                                {
                                    centroError = new CentroErrorModel(CentroOperationError.UploadResource,
                                        new ErrorData(Application.Current.TryFindResource("UploadForbiddenError").ToString(), ""));

                                    // The part access notice is published only when the status is
                                    // known and lacks read access. Read-only parts just get the
                                    // error.
                                    if (catalogPartResult.ReturnValue.CatalogPartReadWriteStatus != null &&
                                        !catalogPartResult.ReturnValue.CatalogPartReadWriteStatus.Contains("R"))
                                    {
                                        _events.PublishOnUIThread(new ForbiddenAccessPartMessage(_partKey,
                                            catalogPartResult.ReturnValue?.Projects));
                                    }
                                }
                            }
                            else
                            {
                                // A failed access query is reported both as an error and as a
                                // forbidden-access notice for the part.
                                centroError = new CentroErrorModel(CentroOperationError.GetProjectsAccess, catalogPartResult.ErrorData);
                                _events.PublishOnUIThread(new ForbiddenAccessPartMessage(_partKey,
                                    catalogPartResult.ReturnValue?.Projects));
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception exception)
                        {
                            centroError = new CentroErrorModel(CentroOperationError.GetResources, exception);
                        }
                        finally
                        {
                            // In finally, so the reset event is signalled on every exit path:
                            // success, cancellation and exceptions.
                            resetEvent.Set();
                        }
                    }, Application.Current.TryFindResource("RetrievingCentroResources").ToString(), true, source, false, 0, true);

                // A cancelled operation leaves centroError null, so the dialog stays open and goes
                // on to the conflict evaluation below.
                if (centroError != null)
                {
                    LibraryViewModel.ShowCentroError(centroError);
                    TryClose(false);
                    return;
                }
            }

            // Visibility marks items needing attention: conflicts, errors, or downloaded items in
            // download mode.
            HasConflict = DropItemViewModels.Any(a => a.IsVisible);

            DoVisibilityFilter();

            // A download with nothing to resolve confirms the dialog without user input.
            if (!HasConflict && IsDownload && NoValidationErrors)
            {
                TryClose(true);
            }
        }

        #endregion

        #region Events handlers

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            var dropResourcesView = view as DropResourcesView;
            if (dropResourcesView == null)
                return;

            // Download mode keeps server names, so the editable ResourceName column is collapsed.
            if (IsDownload)
                foreach (var item in dropResourcesView.DropResourcesGrid.Columns.Where(a => a.SortMemberPath.Equals("ResourceName")))
                    item.Visibility = Visibility.Collapsed;
            DownloadResourcesOrGenerateDesignTimeData();
        }

        /// <summary>
        /// Re-raises change notifications so that bindings re-read item state and the derived
        /// dialog properties.
        /// </summary>
        private void DoVisibilityFilter()
        {
            foreach (var dropItemViewModel in DropItemViewModels)
            {
                // Parent is restored here if it was cleared after construction.
                if (dropItemViewModel.Parent == null)
                    dropItemViewModel.Parent = this;
                // An empty property name signals that every property of the item has changed.
                dropItemViewModel.NotifyOfPropertyChange(string.Empty);
            }
            // These properties are computed and have no setters, so they must be raised
            // explicitly.
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => IsAnyActive);
        }

        public void OnPreviewMouseDown(DropItemViewModel dropItemViewModel, RoutedEventArgs eventArgs)
        {
            // In download mode, a click anywhere on the row toggles its check. Marking the event
            // handled stops the grid from processing the press any further.
            if (IsDownload)
            {
                dropItemViewModel.IsChecked = !dropItemViewModel.IsChecked;
                eventArgs.Handled = true;
            }
        }

        public void Ok()
        {
            TryClose(true);
        }

        /// <summary>
        /// Writes the trimmed edit text back to ResourceName, then re-runs validation and change
        /// notifications.
        /// </summary>
        public void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ((DropItemViewModel)e.Row.DataContext).ResourceName = ((TextBox)e.EditingElement).Text.Trim();
            DoVisibilityFilter();
        }

        /// <summary>
        /// Refreshes notifications when the current cell moves, so that derived properties follow
        /// the latest edits.
        /// </summary>
        public void OnCurrentCellChanged(DataGridCellEditEndingEventArgs e)
        {
            DoVisibilityFilter();
        }

        #endregion

        #region Constructor

        public DropResourcesViewModel(IEventAggregator events, string target, string key,
            List<DropItemViewModel> dropItemViewModels, bool isDownload)
        {
            _events = events;
            _internalEvents = new EventAggregator();
            _partKey = key;
            IsDownload = isDownload;
            Target = target;
            _internalBusyIndicatorViewModel = new BusyIndicatorViewModel(_internalEvents, true)
            {
                CancelButtonVisibility = Visibility.Collapsed
            };
            DropItemViewModels = dropItemViewModels;

            foreach (var dropItemViewModel in DropItemViewModels)
            {
                if (IsDownload)
                {
                    // In download mode, only items already downloaded start out visible, as
                    // potential overwrites.
                    dropItemViewModel.IsVisible = dropItemViewModel.IsDownloaded;
                }
                // Checking or unchecking an item re-runs DoVisibilityFilter, which keeps
                // IsAnyActive and NoValidationErrors current.
                dropItemViewModel.IsCheckedChanged += OnIsCheckedChanged;
                dropItemViewModel.Parent = this;
            }

            // The same dialog serves both directions. Only the title and IsDownload differ.
            this.SetDisplayName(IsDownload ? "Download" : "Upload");
        }

        #endregion
    }
}
