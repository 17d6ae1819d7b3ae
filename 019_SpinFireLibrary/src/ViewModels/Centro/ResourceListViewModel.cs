/*
 * Backs a WPF list of the resources that belong to one part. It keeps the full file list, a
 * search-filtered copy and a per-part cache, and points the ItemsSource of whichever ListView or
 * ListBox registered through Loaded at one of the two lists. Event-aggregator messages about part
 * refreshes, version numbers and closed documents reload the list from the cache, clear the
 * search, or retry deleting files that were still open in the workspace. Check-in, check-out and
 * download commands are async void wrappers around task-returning methods. Each check-out or
 * cancel replaces the shared download cancellation source that IsLastOperationCanceled and Dispose
 * read.
 */
using Caliburn.Micro;
using MahApps.Metro.Controls.Dialogs;
using SpinFire.Centro.Managers;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.ListBoxSelector;
using SpinFire.Controls.Utilities;
using SpinFire.Core;
using SpinFire.Core.Diagnostics;
using SpinFire.Library.Messages;
using SpinFire.Workspace.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    public partial class ResourceListViewModel : PropertyChangedBase,
        IHandle<ClosedActiveDocumentMessage>,
        IHandleWithTask<CentroPartUpdatedMessage>, IHandle<GetCentroLatestVersionMessage>,
        IHandleWithTask<CentroVersionNumberUpdatedMessage>,
        IHandle<UpdateThemeMessage>, IDisposable
    {
        private const string LibraryDownloadTemporaryFiles = "LibraryDownloadTemporaryFiles";
        private readonly IEventAggregator _eventAggregator;
        private readonly ICustomMainWindowManager _mainWindowManager;
        private readonly EventAggregator _genericEventAggregator;
        /// <summary>
        /// Holds the subset of _fileList whose names match SearchText; it becomes the views'
        /// ItemsSource while the search text is non-empty.
        /// </summary>
        private readonly BindableCollection<ResourceItemViewModel> _searchResultList;
        private readonly List<Regex> _defaultFileFilters;
        /// <summary>
        /// Files that could not be deleted because the workspace still had them open, queued for
        /// retry when a document closes. TryRemoveOpenedFile adds at most one entry per part key.
        /// </summary>
        private readonly List<HiddenOpenedFile> _hiddenOpenedFiles;
        /// <summary>
        /// Resolved from LibraryViewModel on every access rather than captured, so it always
        /// reflects that static's current value.
        /// </summary>
        internal static CentroManager CentroManager => LibraryViewModel.CentroManager;
        private string _centroFolder;
        private bool disposed;
        private string _columns;
        private string _partKeyName;
        private string _partName;
        private BindableCollection<ResourceItemViewModel> _fileList;
        /// <summary>
        /// Keyed by part key; UpdateCachedFilesAsync copies the array stored under _partKeyName
        /// into FileList.
        /// </summary>
        private Dictionary<string, ResourceItemViewModel[]> _cachedFileLists;
        private List<ResourceItemViewModel> _selectedFiles;
        private ListView _fileListView;
        private ListBox _listBox;
        private string _searchText;
        private CancellationTokenSource filesCancellationTokenSource;
        private bool _showTiles;
        private double _thumbnailSize;
        private CancellationTokenSource _downloadCancellationTokenSource;
        private Func<WorkspaceViewModel> _getWorkspaceViewModel;
        private readonly BusyIndicatorViewModel _internalBusyIndicatorViewModel;
        private bool _noMatchesFound;
        private bool hasWritePermission;

        public BusyIndicatorViewModel InternalBusyIndicatorViewModel => _internalBusyIndicatorViewModel;
        /// <summary>
        /// This is false before any check-out or cancel has run. Because each of those replaces the
        /// source, it reports only the most recent operation.
        /// </summary>
        public bool IsLastOperationCanceled => _downloadCancellationTokenSource?.IsCancellationRequested ?? false;

        public string Columns
        {
            // Lazily read from application settings on the first get. The setter writes the new
            // value back to the same setting and raises no change notification.
            get => _columns ?? (_columns = Common.Properties.Settings.Default.CentroResourceListColumns);
            set
            {
                if (value == _columns) return;
                _columns = value;
                Common.Properties.Settings.Default.CentroResourceListColumns = _columns;
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (value != _searchText)
                {
                    _searchText = value;

                    // Clearing the text restores the full list without rebuilding
                    // _searchResultList, and both registered views are pointed back at _fileList.
                    if (string.IsNullOrEmpty(value))
                    {
                        NoMatchesFound = false;
                        if (_fileListView != null)
                        {
                            _fileListView.ItemsSource = _fileList;
                        }

                        if (_listBox != null)
                        {
                            _listBox.ItemsSource = _fileList;
                        }
                    }
                    else
                    {
                        UpdateSearch();
                    }
                }
            }
        }

        public bool NoMatchesFound
        {
            get => _noMatchesFound;
            private set => _noMatchesFound = value;
        }

        public bool IsSingleFileSelected => _selectedFiles.Count == 1;

        public List<ResourceItemViewModel> SelectedFiles
        {
            get => _selectedFiles;
            set
            {
                // List equality here is reference equality, so assigning the same list instance
                // after changing its contents publishes nothing.
                if (!Equals(_selectedFiles, value))
                {
                    _selectedFiles = value;

                    // Published on the UI thread so listeners can re-read the selection-dependent
                    // flags below.
                    _eventAggregator.PublishOnUIThread(new SelectedCentroMessage());

                    NotifyOfPropertyChange(() => IsSingleFileSelected);
                }
            }
        }

        public BindableCollection<ResourceItemViewModel> FileList
        {
            get => _fileList;
            set
            {
                _fileList = value;
                NotifyOfPropertyChange(() => FileList);
            }
        }

        public bool ShowTiles
        {
            get => _showTiles;
            set
            {
                if (_showTiles == value) return;

                _showTiles = value;
                NotifyOfPropertyChange(() => ShowTiles);
                ResetListBoxSelector();
            }
        }

        /// <summary>
        /// Each of these flags is true when at least one selected item qualifies, and false when
        /// nothing is selected.
        /// </summary>
        public bool CanBeOpened => _selectedFiles.Any(file => file.CanBeOpened);
        public bool CanCheckOutBeCanceled => _selectedFiles.Any(file => file.CanCheckOutBeCanceled);
        public bool CanBeCheckedIn => _selectedFiles.Any(file => file.CanBeCheckedIn);
        public bool IsDownloaded => _selectedFiles.Any(file => file.IsDownloaded);
        public bool IsCheckedOut => _selectedFiles.Any(file => file.IsCheckedOut);

        public bool IsSharedLinkEnabled
        {
            get
            {
                var file = _selectedFiles.FirstOrDefault();

                // A share link is offered only for exactly one selected file whose data supports
                // it.
                if (!IsSingleFileSelected || file == null)
                    return false;

                return ResourceLinkUtilities.IsFileShareLinkSupported(file.Item.Data);
            }
        }

        public bool HasWritePermission
        {
            get => hasWritePermission;
            set => hasWritePermission = value;
        }

        public double ThumbnailSize
        {
            get => _thumbnailSize;
            set
            {
                if (Equals(value, _thumbnailSize)) return;

                _thumbnailSize = value;
                NotifyOfPropertyChange(() => ThumbnailSize);
            }
        }

        public void Loaded(object control)
        {
            // Both a ListView and a ListBox can be registered at once, and search changes update
            // both. A control that is neither leaves _listBox null through the as-cast.
            if (control is ListView listView)
            {
                _fileListView = listView;
            }
            else
            {
                _listBox = control as ListBox;
            }
        }

        /// <summary>
        /// These async void entry points can be bound as actions, but callers cannot await their
        /// completion.
        /// </summary>
        public async void Delete()
        {
            await DeleteResourceAsync();
        }

        public async void Download(bool checkOut)
        {
            await OnSelectedResourcesDownloadAsync(checkOut);
        }

        public async void DownloadToFolder()
        {
            await OnSelectedResourcesDownloadAsync(downloadToFolderOnly: true);
        }

        static void UpdateWaitingCursor(bool isWaiting)
        {
            // Setting the override to null hands cursor control back to the elements under the
            // mouse.
            if (isWaiting)
                Mouse.OverrideCursor = Cursors.Wait;
            else
                Mouse.OverrideCursor = null;
        }

        public async void CheckIn()
        {
            await CurrentOperation();
        }

        public async Task<bool> CheckInAsync(string partKey, List<ResourceItemViewModel> selectedFiles)
        {
            // The start and finish hooks bracket the archive update, and the archive result is
            // returned unchanged.
            OnCheckInStart();

            var isSuccess = await ArchiveUpdateAsync(partKey, selectedFiles);

            OnCheckInFinish();

            return isSuccess;
        }

        public async void CheckOut()
        {
            await PerformCheckOutOperation();
        }

        public async Task CheckOutAsync(string partKey, List<ResourceItemViewModel> selectedFiles)
        {

            // A fresh source replaces the field, so Dispose and IsLastOperationCanceled act on
            // this operation rather than an earlier one.
            _downloadCancellationTokenSource = new CancellationTokenSource();

            await OnDownloadResourcesAsync(_downloadCancellationTokenSource, selectedFiles,
                false, true, partKey);
        }


        public async void CancelCheckOut()
        {
            await PerformCancelCheckOutOperation();
        }

        public async Task CancelCheckOutAsync(string partKey, List<ResourceItemViewModel> selectedFiles)
        {
            _downloadCancellationTokenSource = new CancellationTokenSource();

            await OnCancelCheckOutAsync(_downloadCancellationTokenSource,
                selectedFiles, false, partKey);
        }

        private void ResetListBoxSelector()
        {
            // The selector is reset only on views that have it enabled; tile toggles and theme
            // changes both come through here.
            if (_fileListView != null && ListBoxSelector.GetEnabled(_fileListView))
            {
                ListBoxSelector.ResetSelector(_fileListView);
            }

            if (_listBox != null && ListBoxSelector.GetEnabled(_listBox))
            {
                ListBoxSelector.ResetSelector(_listBox);
            }
        }

        /// <summary>
        /// Returns true when the file is absent or deleted, or when its part key is already queued,
        /// in which case the file is left in place. Returns false with a ResourceLocked error when
        /// the file is open in the workspace and newly queued, and with the exception's error when
        /// deletion throws. A retry from the closed-document handler on a still-open file finds its
        /// own part key, returns true, and the entry stays queued.
        /// </summary>
        private bool TryRemoveOpenedFile(string partKey, string filePath, out ErrorData errorData)
        {
            errorData = default;

            if (ZlpIOHelper.FileExists(filePath))
            {
                //the file is still opened in the workspace, remember it and remove it later
                if (_getWorkspaceViewModel().WorkspaceInfoViewModel.OpenedFiles.Contains(filePath))
                {
                    if (_hiddenOpenedFiles.Any(file => file.PartKey == partKey))
                        return true;

                    _hiddenOpenedFiles.Add(new HiddenOpenedFile(partKey, filePath));
                    errorData = new ErrorData(Application.Current.TryFindResource("ResourceLocked").ToString(), "");
                    return false;
                }

                try
                {
                    ZlpIOHelper.DeleteFile(filePath);
                    // The companion centro id file is removed only after the main file has been
                    // deleted successfully.
                    var centroIdFilePath = SpinFire.IO.Managers.CentroManager.GetCentroIdFilePath(partKey, filePath, true);
                    if (ZlpIOHelper.FileExists(centroIdFilePath))
                    {
                        ZlpIOHelper.DeleteFile(centroIdFilePath);
                    }
                }
                catch (Exception ex)
                {
                    // Uses ErrorData's explicit conversion from Exception.
                    errorData = (ErrorData)ex;
                    return false;
                }
            }

            // A successful removal drops the pending entry for the part key, which is how retries
            // drain the queue.
            var hiddenOpenedFile = _hiddenOpenedFiles.FirstOrDefault(file => file.PartKey == partKey);
            if (hiddenOpenedFile != null)
            {
                _hiddenOpenedFiles.Remove(hiddenOpenedFile);
            }

            return true;
        }

        public void Handle(UpdateThemeMessage message)
        {
            ResetListBoxSelector();
        }

        public void Handle(ClosedActiveDocumentMessage message)
        {
            //names of the files that could not be removed
            var errorList = new List<string>();
            ErrorData errorData = default;
            // Iterates backwards because a successful TryRemoveOpenedFile removes the current
            // entry, and reverse indexing keeps the unvisited indices valid.
            for (var i = _hiddenOpenedFiles.Count - 1; i >= 0; i--)
            {
                var file = _hiddenOpenedFiles[i];
                if (TryRemoveOpenedFile(file.PartKey, file.FilePath, out errorData))
                    continue;

                errorList.Add(ZlpPathHelper.GetFileNameFromFilePath(file.FilePath));
            }

            //what if some Temp files unable to delete.
            if (errorList.Any())
            {
                // Shows the localized failure text followed by one undeletable file name per line.
                LibraryViewModel.ShowCentroError($"{Application.Current.TryFindResource("ResourcesRemoveFailed")}" +
                                                 $"{Environment.NewLine}{string.Join(Environment.NewLine, errorList)}",
                    errorData, false);

            }
        }

        public async Task Handle(CentroPartUpdatedMessage message)
        {
            // After a part-set refresh, the list is reloaded from cache only when no search is
            // active; otherwise the search is cleared instead.
            if (message.PartSetDidRefresh)
            {
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    await UpdateCachedFilesAsync();
                }
                else
                {
                    ClearSearch();
                }
            }
            else if (_searchResultList.Any() && message.PostMessage is AutoOpenCentroPartMessage)
            {
                // Without a refresh, the reload happens only when search results exist and the
                // follow-up message is an auto-open request.
                await UpdateCachedFilesAsync();
            }
        }

        public async void Handle(GetCentroLatestVersionMessage message)
        {
            // Delegates so the task-returning HandleAsync can be awaited by other callers.
            await HandleAsync(message);
        }

        public async Task HandleAsync(GetCentroLatestVersionMessage message)
        {
            var cancellationTokenSource = new CancellationTokenSource();

            //refresh the list to update the display
            await GetPartResourcesAsync(message.PartKey, cancellationTokenSource);
        }

        public async Task Handle(CentroVersionNumberUpdatedMessage message)
        {
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                // Reloads using the part key and folder carried by the message rather than the
                // stored fields.
                await UpdateCachedFilesAsync(message.PartKey, message.CentroFolder);
            }
            else
            {
                ClearSearch();
            }
        }

        /// <summary>
        /// The busy indicator has its own aggregator, so its progress messages stay inside the list.
        /// </summary>
        public ResourceListViewModel(IEventAggregator events, ICustomMainWindowManager mainWindowManager,
            Func<WorkspaceViewModel> getWorkspaceViewModel, double thumbnailSize)
        {
            _eventAggregator = events;
            _mainWindowManager = mainWindowManager;
            _getWorkspaceViewModel = getWorkspaceViewModel;
            _thumbnailSize = thumbnailSize;
            _genericEventAggregator = new EventAggregator();
            _internalBusyIndicatorViewModel = new BusyIndicatorViewModel(_genericEventAggregator);
            _searchResultList = new BindableCollection<ResourceItemViewModel>();
            _fileList = new BindableCollection<ResourceItemViewModel>();
            _cachedFileLists = new Dictionary<string, ResourceItemViewModel[]>();
            _selectedFiles = new List<ResourceItemViewModel>();
            _defaultFileFilters = new List<Regex>();
            _hiddenOpenedFiles = new List<HiddenOpenedFile>();
            // Subscribing last means no handler can run before all the collections above exist.
            _eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (disposed)
                return;

            if (disposing)
            {
                if (filesCancellationTokenSource != null)
                {
                    // Cancelling before disposing lets running operations observe cancellation
                    // through their tokens.
                    filesCancellationTokenSource.Cancel();
                    filesCancellationTokenSource.Dispose();
                    filesCancellationTokenSource = null;
                }

                if (_downloadCancellationTokenSource != null)
                {
                    _downloadCancellationTokenSource.Cancel();
                    _downloadCancellationTokenSource.Dispose();
                    _downloadCancellationTokenSource = null;
                }
            }

            disposed = true;
        }


        /// <summary>
        /// Rebuilds the results from the full list on every change with a case-insensitive
        /// substring match. For example, with names "Bracket.stp" and "Base.prt", searching "br"
        /// keeps only "Bracket.stp".
        /// </summary>
        private void UpdateSearch()
        {
            _searchResultList.Clear();

            UpdateWaitingCursor(true);

            foreach (var resourceItemViewModel in _fileList)
            {
                if (StringUtilities.Contains(resourceItemViewModel.Name, SearchText, StringComparison.OrdinalIgnoreCase))
                {
                    _searchResultList.Add(resourceItemViewModel);
                }
            }

            // NoMatchesFound becomes true only when the text is non-empty and nothing matched.
            if (_searchResultList.Count == 0 && !String.IsNullOrEmpty(_searchText))
            {
                NoMatchesFound = true;
            }
            else
            {
                NoMatchesFound = false;
            }

            // A view not yet registered through Loaded is skipped, as in the SearchText setter.
            if (_fileListView != null)
            {
                _fileListView.ItemsSource = _searchResultList;
            }

            if (_listBox != null)
            {
                _listBox.ItemsSource = _searchResultList;
            }

            UpdateWaitingCursor(false);
        }

        public static void SkipSelection(MouseEventArgs args)
        {
            // Marks the event handled, suppressing the default selection change, unless args is
            // null, the right button is pressed, or a Ctrl or Shift key is held. As a result, only
            // plain left clicks skip selection.
            if (args != null &&
                args.RightButton != MouseButtonState.Pressed &&
                !Keyboard.IsKeyDown(Key.LeftCtrl) &&
                !Keyboard.IsKeyDown(Key.RightCtrl) &&
                !Keyboard.IsKeyDown(Key.LeftShift) &&
                !Keyboard.IsKeyDown(Key.RightShift))
                args.Handled = true;
        }

        private async Task UpdateCachedFilesAsync()
        {
            ClearList();
            ResourceListViewModel.UpdateWaitingCursor(true);
            // When no cache entry exists for the current part, the list is left empty after
            // ClearList.
            if (_cachedFileLists != null && _cachedFileLists.ContainsKey(_partKeyName))
            {
                // The AddRange runs on a thread-pool thread; BindableCollection raises its change
                // notifications on the UI thread.
                await Task.Run(() =>
                    FileList.AddRange(_cachedFileLists[_partKeyName]));
            }
            ResourceListViewModel.UpdateWaitingCursor(false);
        }

        public async void OnResourceRightClick(MouseEventArgs eventArgs)
        {
            // Refreshes the status of the selected files whenever a right-click arrives.
            await RefreshSelectedFileStatusAsync();
        }

        public void RebuildList()
        {
            // Publishes a request only; no local state changes here.
            _eventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.RebuildList, null));
        }

        public void RefreshList(string partKey = null, string partName = null, string centroFolder = null)
        {
            UpdateList(partKey, partName, centroFolder);
            // The reload is not awaited, so RefreshList returns before FileList is filled.
            UpdateCachedFilesAsync().ConfigureAwait(false);
        }

        public void ExecuteKeyPress(KeyEventArgs keyEventArgs)
        {
            // Only Enter opens the selection; every other key is ignored here.
            if (keyEventArgs.Key == Key.Return)
            {
                //if key is Return (Enter) then open the file. 
                OpenFile(false);
            }
        }

        public async Task<bool> UpdateCentroIdInfoAsync(string resourceVersionKey,
            string filePath, CancellationTokenSource cancellationTokenSource)
        {
            var centroFilePaths = new List<string>();

            var error = new ErrorData();
            // The token only stops Task.Run from starting if it is already cancelled, and the
            // lambda replaces centroFilePaths and error with the extraction's results.
            await Task.Run(() => centroFilePaths = CentroManager.ExtractCentroFile(filePath, resourceVersionKey,
                                   _centroFolder, out _, out _, out error),
                cancellationTokenSource.Token);

            // Any extraction error is shown and the method falls through to return false.
            if (!error.IsEmpty)
            {
                LibraryViewModel.ShowCentroError(error.Message, error);
            }
            else
            {
                var validFilePaths = CentroManager.GetValidCentroIdFiles(centroFilePaths, filePath);

                // With no valid centro id files, a load failure is shown on the UI thread and
                // false is returned.
                if (validFilePaths.Length == 0)
                {
                    //no valid files
                    Execute.OnUIThread(() => _mainWindowManager.Show(Application.Current.TryFindResource("CouldNotLoadResourceList").ToString()));
                }
                else
                {
                    // Otherwise the result of the id update is returned, and an error is shown
                    // only when the update both failed and reported one.
                    var sucessfulResult = await CentroManager.CentroIdUpdateAsync(resourceVersionKey, validFilePaths,
                        CentroOperationSpecialAction.SaveOperator,
                        _centroFolder, cancellationTokenSource, out error, false);

                    if (sucessfulResult == false && !error.IsEmpty)
                    {
                        LibraryViewModel.ShowCentroError(error.Message, error);
                    }

                    return sucessfulResult;
                }
            }
            return false;
        }

        public async Task<bool> SaveCentroIdInfoAsync(string lastVersionKey,
            string filePath, CancellationTokenSource cancellationTokenSource)
        {
            var centroFilePaths = new List<string>();

            var error = new ErrorData();
            // Extraction mirrors UpdateCentroIdInfoAsync and uses the last version key.
            await Task.Run(() => centroFilePaths = CentroManager.ExtractCentroFile(filePath, lastVersionKey,
                                   _centroFolder, out _, out _, out error),
                cancellationTokenSource.Token);

            if (!error.IsEmpty)
            {
                LibraryViewModel.ShowCentroError(error.Message, error);
            }
            else
            {
                // Find the .centroid file.
                var file = Path.GetFileName(filePath);
                var centroIdFilesInCentroFilePaths = CentroManager.GetValidCentroIdFiles(centroFilePaths, filePath);

                // Matches the id file by suffix: for a file named part.stp, the path must end in
                // "part.stp." followed by the id extension.
                var centroIdFilePath =
                    centroIdFilesInCentroFilePaths.FirstOrDefault(path =>
                        path.EndsWith($"{file}.{MiveniaConstants.CentroService.CentroIdFileExtension}"));

                if (centroIdFilePath == null)
                {
                    //invalid file
                    Execute.OnUIThread(() => _mainWindowManager.Show(Application.Current.TryFindResource("CouldNotLoadResourceList").ToString()));
                }
                else
                {
                    //save diff file
                    var updateSucceeded = await CentroIdUpdateAndSaveResourceDiffToDiskAsync(
                        lastVersionKey, centroIdFilePath, _centroFolder, resource =>
                        {
                            // The callback captures the error from the tuple's first item and
                            // always returns true.
                            error = resource.Item1;
                            return true;
                        }, cancellationTokenSource);

                    // Archiving runs only when the diff save succeeded and left no error.
                    if (updateSucceeded && error.IsEmpty)
                    {
                        //archive update
                        var archivingResults =
                            await ArchiveUpdateAsync(_partKeyName, centroFilePaths, _centroFolder);
                        
                        // The source file is deleted once the archive call returns, whatever its
                        // isSuccess value.
                        File.Delete(filePath);
                        return archivingResults.isSuccess;
                    }

                    // A failed save reaches here, and its error is shown only if one was captured.
                    if (!error.IsEmpty)
                    {
                        LibraryViewModel.ShowCentroError(error.Message, error);
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Update list properties and Clear selected and FileList bindable collection
        /// </summary>
        /// <param name="partKey"></param>
        /// <param name="partName"></param>
        /// <param name="centroFolder"></param>
        private void UpdateList(string partKey, string partName, string centroFolder)
        {
            // Setting SearchText to empty points the views back at _fileList, but only when the
            // previous text was non-empty.
            _selectedFiles.Clear();
            _fileList.Clear();

            SearchText = string.Empty;

            // A blank part key keeps the previous key, folder and name, so later cache lookups
            // still use the old part.
            if (string.IsNullOrWhiteSpace(partKey))
                return;

            _partKeyName = partKey;
            // The folder is stored in long-path form for the centro calls that read _centroFolder.
            _centroFolder = IOUtilities.GetLongPathName(centroFolder);
            _partName = partName;
        }

    }
}
