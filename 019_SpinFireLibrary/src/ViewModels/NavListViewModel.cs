/*
 * Backs a library file list: it loads a folder's files into FileItemViewModel entries in the
 * background, filters them by search text, tracks which files are selected, and turns user
 * commands into LibraryActionMessage publications on the shared event aggregator.
 * RefreshFileListAsync raises an operation id and starts one task per file through GetFileTasks.
 * AddFilesAsync then adds only results stamped with the current id, so a newer refresh drops late
 * results from an older one. The two list controls are captured by Loaded, and their ItemsSource
 * is switched between the full list and the filtered copy by SearchText, RefreshFilteredList and
 * RefreshList. OnSelectionChanged reads selection back from each item's IsSelected flag and
 * publishes it as a SelectedFileMessage.
 */
namespace SpinFire.Library.ViewModels
{
    using SpinFire.Controls;
    using SpinFire.Controls.ListBoxSelector;
    using SpinFire.Centro;
    using SpinFire.Common;
    using SpinFire.Common.Messages;
    using SpinFire.Common.Utilities;
    using SpinFire.Library.Messages;
    using SpinFire.Library.Models;
    using SpinFire.Library.Utilities;
    using SpinFire.IO;
    using SpinFire.License;
    using Caliburn.Micro;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ZetaLongPaths;
    using System.Text.RegularExpressions;
    using System.ComponentModel;

    using Cursors = System.Windows.Input.Cursors;
    using ListView = System.Windows.Controls.ListView;

    public class NavListViewModel : PropertyChangedBase, IHandle<UpdateThemeMessage>, IHandle<LicenseStatusChangedMessage>, IDisposable
    {
        /// <summary>
        /// Case-insensitive and anchored only at the end, so any extension string that ends in one
        /// of these names matches.
        /// </summary>
        private readonly Regex m_KnownFileTypesRegex = new Regex(@"(catpart|catproduct|catshape|cgr|catdrawing|sldasm|sldprt|slddrw)$", RegexOptions.IgnoreCase);

        private readonly IEventAggregator m_EventAggregator;
        private readonly BindableCollection<FileItemViewModel> m_FilteredFileList;
        private bool m_DocumentsListViewInitialized;
        private bool m_FileListViewInitialized;
        private string m_Columns;
        private List<ConnectionFilterModel> m_FileFilters;
        private BindableCollection<FileItemViewModel> m_FileList;

        private List<string> m_SelectedFiles;

        /// <summary>
        /// Replaced by the path argument, which may be null, on every call to RefreshFileListAsync.
        /// </summary>
        private string m_Path = string.Empty;

        private ListView m_DocumentsListView;
        private ListBox m_FileListView;
        private string m_SearchText;
        /// <summary>
        /// Held false while SearchText swaps or rebuilds the bound lists, so OnSelectionChanged
        /// does not treat selection events raised by that swap as the user's own.
        /// </summary>
        private bool m_SearchTextChangedFromUser;
        /// <summary>
        /// Set when the user changes the selection while a filter is active; clearing the search
        /// then deselects items whose paths are not in m_SelectedFiles.
        /// </summary>
        private bool m_TabKeyPressed;
        private bool m_NoMatchesFound;
        private bool m_RefreshOnSelectionChanged;
        private CancellationTokenSource m_GetFilesCancellationTokenSource;
        /// <summary>
        /// Stamped on every item a load creates, so results from a superseded load can be
        /// recognised and dropped.
        /// </summary>
        private int m_OperationId;
        private bool m_ShowTiles;
        private bool m_IsBusy;
        public static event PropertyChangedEventHandler StaticPropertyChanged;
        private bool m_Disposed;
        private bool m_TimeoutOccurred;

        public static bool IsLicensed
        {
            // True for non-portable builds, and for portable builds only when a portable licence
            // is present.
            get { return !Utils.GetVersionInformation().IsPortable || LicenseHelper.IsPortableLicensed; }
        }

        public bool IsBusy
        {
            get { return m_IsBusy; }
            // Setting false also cancels any pending file load; the wait cursor is applied to the
            // whole application through Mouse.OverrideCursor.
            set
            {
                m_IsBusy = value;
                if (!m_IsBusy)
                {
                    m_GetFilesCancellationTokenSource?.Cancel();
                }

                Mouse.OverrideCursor = m_IsBusy ? Cursors.Wait : null;
            }
        }

        public string Columns
        {
            // Read lazily from application settings on first access. The setter writes back to
            // Settings.Default without calling Save and raises no change notification.
            get { return m_Columns ?? (m_Columns = SpinFire.Common.Properties.Settings.Default.FileListColumns); }
            set
            {
                if (value == m_Columns)
                {
                    return;
                }

                m_Columns = value;
                SpinFire.Common.Properties.Settings.Default.FileListColumns = m_Columns;
            }
        }

        public string SearchText
        {
            get { return m_SearchText; }
            set
            {
                if (value.Equals(m_SearchText))
                {
                    return;
                }

                m_SearchText = value;

                // An empty search restores the full list as ItemsSource on both controls and
                // empties the filtered copy.
                if (string.IsNullOrEmpty(value))
                {
                    NoMatchesFound = false;
                    if (m_TabKeyPressed)
                    {
                        // Apply is Caliburn's extension that runs the action on each matching
                        // item.
                        m_FileList.Where(IsSelectedOutsideSelection).Apply((n) => n.IsSelected = false);
                        m_TabKeyPressed = false;
                    }

                    m_SearchTextChangedFromUser = false;
                    if (m_DocumentsListView != null)
                    {
                        m_DocumentsListView.ItemsSource = m_FileList;
                    }

                    if (m_FileListView != null)
                    {
                        m_FileListView.ItemsSource = m_FileList;
                    }

                    m_FilteredFileList.Clear();
                    m_SearchTextChangedFromUser = true;
                }
                else
                {
                    // Rebuilding the filtered list replaces ItemsSource, and the flag keeps the
                    // resulting selection events from counting as user input.
                    m_SearchTextChangedFromUser = false;
                    RefreshFilteredList();
                    m_SearchTextChangedFromUser = true;
                }
            }
        }

        public bool NoMatchesFound
        {
            get { return m_NoMatchesFound; }
            private set { m_NoMatchesFound = value; }
        }

        public bool IsSingleFileSelected => m_SelectedFiles.Count == 1;

        public bool IsMultipleFilesSelected => m_SelectedFiles.Count > 1;

        /// <summary>
        /// True only when exactly one file is selected and its extension is one of the known types.
        /// </summary>
        public bool IsInformationVisible =>
            m_SelectedFiles.Count == 1 && IsSpinFileSupported(m_SelectedFiles.FirstOrDefault());

        public List<string> SelectedFiles
        {
            get
            {
                return m_SelectedFiles;
            }
            set
            {
                if (m_SelectedFiles == value)
                {
                    return;
                }

                m_SelectedFiles = value;

                // Publishes only when a different list instance is assigned, because the
                // comparison above is by reference. Mutating the current list in place, as
                // RefreshFileListAsync does with Clear, publishes nothing.
                m_EventAggregator.PublishOnUIThread(new SelectedFileMessage(m_SelectedFiles));
                NotifyOfPropertyChange(() => IsSingleFileSelected);
                NotifyOfPropertyChange(() => IsMultipleFilesSelected);
                NotifyOfPropertyChange(() => IsInformationVisible);
            }
        }

        public BindableCollection<FileItemViewModel> FileList
        {
            get
            {
                return m_FileList;
            }
            set
            {
                // Always raises the notification. RefreshFileListAsync writes m_FileList directly
                // and bypasses it.
                m_FileList = value;
                NotifyOfPropertyChange(() => FileList);
            }
        }

        public bool ShowTiles
        {
            get
            {
                return m_ShowTiles;
            }
            set
            {
                if (m_ShowTiles == value)
                {
                    return;
                }

                m_ShowTiles = value;
                NotifyOfPropertyChange(() => ShowTiles);
                // Clears both initialization flags so that Loaded accepts the controls created for
                // the new view.
                ResetSelectors();
            }
        }

        private double m_ThumbnailSize;

        public double ThumbnailSize
        {
            get
            {
                return m_ThumbnailSize;
            }
            set
            {
                if (Equals(value, m_ThumbnailSize))
                {
                    return;
                }

                m_ThumbnailSize = value;
                NotifyOfPropertyChange(() => ThumbnailSize);
            }
        }

        private static void OnStaticPropertyChanged<T>(Expression<Func<T>> f)
        {
            // Copies the handler to a local so it cannot become null between the check and the
            // call; the sender is null because the event is static.
            var temp = StaticPropertyChanged;
            temp?.Invoke(null, PropertyUtilities.ToPropertyChangedEventArgs(f));
        }

        private bool IsSpinFileSupported(string fileName)
        {
            // A null name gives false without touching the regex.
            return fileName != null && m_KnownFileTypesRegex.IsMatch(ZlpPathHelper.GetExtension(fileName));
        }

        public NavListViewModel(IEventAggregator events, double thumbnailSize)
        {
            m_ThumbnailSize = thumbnailSize;
            m_FileList = new BindableCollection<FileItemViewModel>();
            m_FilteredFileList = new BindableCollection<FileItemViewModel>();
            m_SelectedFiles = new List<string>();
            m_EventAggregator = events;
            // Subscribing is what routes theme and licence messages to the Handle methods below.
            m_EventAggregator.Subscribe(this);
        }

        ~NavListViewModel()
        {
            // The finalizer passes false, so the token source is left alone and only the disposed
            // flag is set.
            Dispose(false);
        }

        private bool IsSelectedOutsideSelection(FileItemViewModel item)
        {
            // Used when a filtered search is cleared: an item still marked selected whose path is
            // not in the current selection list gets deselected.
            return item.IsSelected && !m_SelectedFiles.Contains(item.Path);
        }

        private void ResetSelectors()
        {
            m_FileListViewInitialized = false;
            m_DocumentsListViewInitialized = false;

            // Each control is reset only if it has been captured and ListBoxSelector is enabled on
            // it.
            if (m_DocumentsListView != null && ListBoxSelector.GetEnabled(m_DocumentsListView))
            {
                ListBoxSelector.ResetSelector(m_DocumentsListView);
            }

            if (m_FileListView != null && ListBoxSelector.GetEnabled(m_FileListView))
            {
                ListBoxSelector.ResetSelector(m_FileListView);
            }
        }

        private Task<FileItemViewModel>[] GetFileTasks(string basePath, int operationId, CancellationTokenSource cancellationTokenSource)
        {
            // The directory is listed synchronously on the caller's thread, and ToArray starts one
            // Task.Run per file immediately. A null basePath falls back to m_Path. A task whose
            // token is already cancelled ends Canceled without running. A task that sees
            // cancellation inside its body returns null.
            return ZlpIOHelper.GetFiles(basePath ?? m_Path, "*.*")
                .Select(fileInfo => Task.Run(() =>
                    !cancellationTokenSource.IsCancellationRequested
                    ? CreateFileItemViewModel(fileInfo, operationId)
                    : null, cancellationTokenSource.Token))
                .ToArray();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.m_Disposed)
            {
                return;
            }

            // The token source is released only on an explicit Dispose.
            if (disposing && this.m_GetFilesCancellationTokenSource != null)
            {
                this.m_GetFilesCancellationTokenSource.Cancel();
                this.m_GetFilesCancellationTokenSource.Dispose();
                this.m_GetFilesCancellationTokenSource = null;
            }

            this.m_Disposed = true;
        }

        public static void SkipSelection(MouseEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // A plain left click is marked handled so it goes no further along its route. The
            // right button, Ctrl or Shift lets it through.
            if (args.RightButton != MouseButtonState.Pressed &&
                !Keyboard.IsKeyDown(Key.LeftCtrl) &&
                !Keyboard.IsKeyDown(Key.RightCtrl) &&
                !Keyboard.IsKeyDown(Key.LeftShift) &&
                !Keyboard.IsKeyDown(Key.RightShift))
            {
                args.Handled = true;
            }
        }

        public void Handle(UpdateThemeMessage message)
        {
            ResetSelectors();
        }

        public void Handle(LicenseStatusChangedMessage message)
        {
            // The static notification tells bindings on IsLicensed to re-read it.
            OnStaticPropertyChanged(() => IsLicensed);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Loaded(ListBox control)
        {
            // A ListView fills the documents slot and any other ListBox fills the file slot. Each
            // slot is taken once until ResetSelectors clears its flag.
            if (control is ListView view)
            {
                if (m_DocumentsListViewInitialized)
                {
                    return;
                }

                m_DocumentsListView = view;
                m_DocumentsListViewInitialized = true;
            }
            else
            {
                if (m_FileListViewInitialized)
                {
                    return;
                }

                m_FileListView = control;
                m_FileListViewInitialized = true;
            }
        }

        public void AddDocument()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.AddDocument));
        }

        public void CopyFile()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.CopyFile));
        }

        public void Delete()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.Delete));
        }

        public void GetProperties()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.GetProperties));
        }

        public void GetInformation()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.GetInformation));
        }

        public void ImportFile()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ImportFile));
        }

        public void OpenFile(bool loadOnlyAssemblyTree = false)
        {
            // The same message type carries both commands; the flag chooses OpenFile or
            // LoadOnlyAssemblyTree.
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(loadOnlyAssemblyTree ? LibraryActionMessage.MessageType.LoadOnlyAssemblyTree : LibraryActionMessage.MessageType.OpenFile));
        }

        public void OpenFileByDoubleClick(FileItemViewModel fileItemViewModel, MouseEventArgs args)
        {
            // A double-click with Ctrl or Shift held is left to normal selection handling and
            // opens nothing.
            if (args == null ||
                Keyboard.IsKeyDown(Key.LeftCtrl) ||
                Keyboard.IsKeyDown(Key.RightCtrl) ||
                Keyboard.IsKeyDown(Key.LeftShift) ||
                Keyboard.IsKeyDown(Key.RightShift))
            {
                return;
            }

            args.Handled = true;

            // The original element receives a synthetic left-button MouseUp because the incoming
            // event has just been marked handled.
            if (args.OriginalSource is UIElement element)
            {
                var mouseEvent = new MouseButtonEventArgs(args.MouseDevice, args.Timestamp, MouseButton.Left, args.StylusDevice)
                {
                    RoutedEvent = Mouse.MouseUpEvent,
                    Source = args.Source
                };
                element.RaiseEvent(mouseEvent);
            }

            // Needs m_DocumentsListView to have been captured by Loaded. Only the clicked item
            // stays selected before the open request goes out.
            m_DocumentsListView.SelectedItems.Clear();
            m_DocumentsListView.SelectedItems.Add(fileItemViewModel);
            this.OpenFile();
        }

        public void Paste()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.PasteFile));
        }

        public void RenameFile()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.RenameFile));
        }

        public async Task RefreshFileListAsync(string path = null, List<ConnectionFilterModel> filters = null)
        {
            // A running load is cancelled and a fresh collection is started. Late items from the
            // cancelled load are still rejected by the operation id check in AddFilesAsync.
            if (this.IsBusy)
            {
                this.m_GetFilesCancellationTokenSource.Cancel();
                this.m_FileList = new BindableCollection<FileItemViewModel>();
            }
            this.m_Path = path;
            // Incremented before any task is created, so every new item carries the new id.
            ++this.m_OperationId;
            this.m_FileFilters = filters;

            this.m_SelectedFiles.Clear();
            this.m_FileList.Clear();
            // Resetting the search rebinds both controls to the full list before loading starts.
            this.SearchText = string.Empty;

            // A null, blank or missing path leaves the list empty. It never sets the busy state
            // and never calls RefreshList.
            if (string.IsNullOrWhiteSpace(this.m_Path) || !ZlpIOHelper.DirectoryExists(this.m_Path))
            {
                return;
            }

            this.IsBusy = true;

            var source = new CancellationTokenSource();

            try
            {
                var tasks = this.GetFileTasks(this.m_Path, this.m_OperationId, source);
                this.m_GetFilesCancellationTokenSource = source;
                // AddFilesAsync runs off the UI thread, and the token also stops it from starting
                // if the load is cancelled first.
                await Task.Run(() => this.AddFilesAsync(tasks), source.Token);
            }
            catch (OperationCanceledException)
            {
                // Only the load that still owns the current token source clears the list; a
                // superseded load must not touch a newer load's results.
                if (source == this.m_GetFilesCancellationTokenSource)
                {
                    this.m_FileList.Clear();
                }
            }
            catch (Exception ex)
            {
                if (source == this.m_GetFilesCancellationTokenSource)
                {
                    this.m_FileList.Clear();
                }
                // The message combines the PathInaccessible resource text with the exception's
                // message and passes the full exception text as details.
                SpinFire.Controls.MessageBox.MessageBox.Show($"{Application.Current.TryFindResource("PathInaccessible")}.{Environment.NewLine}{ex.Message}", Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand, ex.ToString(), false);
            }

            // A superseded load leaves the busy state to the newer load that replaced it.
            if (source == this.m_GetFilesCancellationTokenSource)
            {
                this.IsBusy = false;
            }
            // Rebinds both controls on the UI thread, because m_FileList may have been replaced by
            // a new instance above.
            await Execute.OnUIThreadAsync(this.RefreshList);
        }

        private async Task AddFilesAsync(Task<FileItemViewModel>[] tasks)
        {
            // Each element of groups is awaited to obtain one file task, which is then inspected.
            var groups = TaskUtilities.CombineToBuckets(tasks);
            for (int i = 0; i < groups.Length; i++)
            {
                Task<FileItemViewModel> group = await groups[i];
                // Canceled or faulted tasks are never awaited, so their exceptions do not reach
                // this loop.
                FileItemViewModel fileItemViewModel = group.IsCanceled || group.IsFaulted ? null : await group;
                // Null results come from files rejected by the filters or from work skipped after
                // cancellation.
                if (fileItemViewModel == null || group.IsCanceled || group.IsFaulted)
                {
                    continue;
                }

                if (!fileItemViewModel.OperationId.HasValue)
                {
                    continue;
                }

                // If refresh 3 starts while refresh 2 is still adding, items stamped 2 no longer
                // equal m_OperationId 3 and are dropped.
                if (this.m_OperationId == fileItemViewModel.OperationId.Value)
                {
                    this.FileList.Add(fileItemViewModel);
                }
            }
        }

        private void RefreshList()
        {
            if (m_FileListView != null)
            {
                m_FileListView.ItemsSource = m_FileList;
            }

            if (m_DocumentsListView != null)
            {
                m_DocumentsListView.ItemsSource = m_FileList;
            }
        }

        /// <summary>
        /// Filters the file list by the search text.
        /// </summary>
        private void RefreshFilteredList()
        {
            m_FilteredFileList.Clear();
            var wasBusy = IsBusy;
            // The busy flag shows the wait cursor while filtering and is restored afterwards;
            // restoring false also cancels the current token source through the IsBusy setter.
            IsBusy = true;
            for (int i = 0; i < m_FileList.Count; i++)
            {
                var item = m_FileList[i];
                if (item == null)
                {
                    continue;
                }

                // Case-insensitive substring match, so "bracket" keeps "Bracket_v2.SLDPRT".
                if (item.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                m_FilteredFileList.Add(item);
            }

            // True only when a search is active and nothing matched; an empty search never reports
            // no matches.
            if (m_FilteredFileList.Count == 0 && !string.IsNullOrEmpty(m_SearchText))
            {
                NoMatchesFound = true;
            }
            else
            {
                NoMatchesFound = false;
            }

            // Both controls show the filtered copy until the search is cleared.
            if (m_DocumentsListView != null)
            {
                m_DocumentsListView.ItemsSource = m_FilteredFileList;
            }

            if (m_FileListView != null)
            {
                m_FileListView.ItemsSource = m_FilteredFileList;
            }

            IsBusy = wasBusy;
        }
         
        private FileItemViewModel CreateFileItemViewModel(ZlpFileInfo fileInfo, int operationId)
        {
            // Null filters accept every file. Otherwise a file needs at least one filter
            // expression to match its lower-cased name, so an empty filter list rejects every
            // file. Rejected files return null, which AddFilesAsync skips.
            if (this.m_FileFilters != null && !this.m_FileFilters.Any(f => f.Expression.IsMatch(fileInfo.Name.ToLowerInvariant())))
            {
                return null;
            }

            // Each item gets its own new EventAggregator rather than m_EventAggregator.
            var fileItemViewModel = new FileItemViewModel(fileInfo.FullName, new EventAggregator(), operationId)
            {
                Name = fileInfo.Name,
            };

            try
            {
                // If reading the length throws, FileType is left unset as well, and both keep
                // their defaults.
                fileItemViewModel.FileSize = Utilities.FileUtilities.GetFileLength(fileInfo.OriginalPath);
                fileItemViewModel.FileType = Utilities.FileUtilities.GetFileType(fileInfo.OriginalPath);

            }
            catch (Exception)
            {
                //ignore
            }

            try
            {
                // Kept in its own try so that a failure here leaves size and type intact, and the
                // reverse.
                fileItemViewModel.Modified = fileInfo.LastWriteTime;
            }
            catch (Exception)
            {
                //ignore
            }

            return fileItemViewModel;
        }

        public void OnSelectionChanged(RoutedEventArgs eventArgs)
        {
            IEnumerable<FileItemViewModel> files;

            var filtered = !string.IsNullOrEmpty(SearchText);
            // While a search is active, only visible items count, so a selected item that is
            // hidden by the filter is left out of SelectedFiles.
            files = filtered ? m_FilteredFileList : m_FileList;

            // ToList gives a new instance every time, so the reference check in the setter always
            // passes and a SelectedFileMessage is always published.
            SelectedFiles = files.Where(n => n.IsSelected).Select(n => n.Path).ToList();

            // Marks a user-made selection during filtering; clearing the search later uses this
            // flag to drop stale selections.
            if (filtered && m_SearchTextChangedFromUser)
            {
                m_TabKeyPressed = true;
            }

            // Marking the event handled stops the selection change from bubbling further.
            eventArgs.Handled = true;
        }

        public void ExecuteKeyPress(KeyEventArgs keyEventArgs)
        {
            // Only the Return key opens the selection; every other key is ignored.
            if (keyEventArgs.Key != Key.Return)
            {
                return;
            }

            OpenFile();
        }

        public void ConvertSelectedFile()
        {
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ConvertDocument));
        }

        public void ConvertSelectedFiles()
        {
            // ConvertDocuments is the multi-selection form of the ConvertDocument message
            // published above.
            m_EventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ConvertDocuments));
        }
    }
}
