/*
 * Keeps the view model behind a navigation tree of connections: it builds one root item per
 * connection, ordered by a sort direction shared by every instance, and publishes a message
 * through the event aggregator whenever the selection changes, chosen by the kind of item
 * selected. It offers two searches. Key presses jump by name prefix through root items and
 * expanded descendants. Typed text runs a background search over whole subtrees, one task per root
 * item, collecting matches into a flat list that then replaces the view's items source.
 * View-related steps act on the tree control passed to Loaded.
 */
using Caliburn.Micro;

using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Comparers;
using SpinFire.Controls.TreeListView;
using SpinFire.Library.Interfaces;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.ViewModels.Centro;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace SpinFire.Library.ViewModels;

public class NavTreeViewModel : PropertyChangedBase, ISelectionModel, ISearchable,
        IHandle<SelectedFilesToCopyMessage>, IDisposable
{
    #region Private Fields

    /// <summary>
    /// Static, so one direction is shared by all instances; while it is null, GetSortedCollection
    /// keeps the input order.
    /// </summary>
    private static ListSortDirection? _sortDirection;
    private readonly IEventAggregator _events;
    /// <summary>
    /// Flat list of text-search matches, filled by the DoSearch continuations and shown in place of
    /// the tree while search text is non-empty.
    /// </summary>
    private readonly BindableCollection<NavTreeItemViewModel> _routedItems;
    /// <summary>
    /// Paths from the last SelectedFilesToCopyMessage; only used to decide whether the selected
    /// item is ready for a paste.
    /// </summary>
    private readonly List<string> _folderItems;
    private bool _isInitialized;
    private bool _isDisposed;

    private BindableCollection<NavTreeItemViewModel> _itemRoot;
    /// <summary>
    /// Enumerator kept between PerformSearch calls so repeated presses of the same key step through
    /// one result list.
    /// </summary>
    private IEnumerator<ISelectable> _searchResults;
    private SpinFire.Controls.TreeListView.TreeListView _view;
    private bool _noMatchesFound;
    private bool _isBusy;
    private string _searchText;
    /// <summary>
    /// Replaced by each DoSearch; setting IsBusy to false cancels it, which is how a running text
    /// search is interrupted.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Guards _routedItems, because several search continuations can add to it at the same time.
    /// </summary>
    private readonly object _routedItemsLock = new object();
    /// <summary>
    /// Written by the SelectedItemChanged handler and read when the Centro selection message is
    /// built.
    /// </summary>
    private bool _isSelectedItemChangedPublished;
    private readonly TreeListViewSelectionModel<NavTreeItemViewModel> _selectionModel;

    #endregion Private Fields

    #region Private Properties

    private bool IsSelectedItemChangedPublished
    {
        get => _isSelectedItemChangedPublished;
        set => _isSelectedItemChangedPublished = value;
    }

    #endregion Private Properties

    #region Public Properties

    public string SearchText
    {
        get => _searchText;
        set
        {
            if (value == _searchText)
            {
                return;
            }

            // Selection is cleared on every real change of text, before results are computed.
            SelectionModel.ClearSelection();

            _searchText = value;
            NotifyOfPropertyChange(() => SearchText);

            if (string.IsNullOrEmpty(value))
            {
                // Clear the search results
                NoMatchesFound = false;

                if (_view != null)
                {
                    _view.ItemsSource = this._itemRoot;
                }

                return;
            }

            // Setting IsBusy to false cancels the token of any search still running, so its
            // continuations stop adding results before the new search starts.
            IsBusy = false;
            // Not awaited: the setter returns at once and the search finishes later on the UI
            // thread.
            _ = Execute.OnUIThreadAsync(async () =>
            {
                await PerformSearchAsync();
            });
        }
    }

    public bool NoMatchesFound
    {
        get => _noMatchesFound;
        set
        {
            _noMatchesFound = value;
            NotifyOfPropertyChange(() => NoMatchesFound);
        }
    }

    /// <summary>
    /// Falls back to creating an empty collection if _itemRoot is null; the constructor assigns it
    /// in any case.
    /// </summary>
    public BindableCollection<NavTreeItemViewModel> NavTrees => _itemRoot ?? (_itemRoot = new BindableCollection<NavTreeItemViewModel>());
    ITreeListViewSelectionModel ISelectionModel.SelectionModel => SelectionModel;
    public TreeListViewSelectionModel<NavTreeItemViewModel> SelectionModel => _selectionModel;
    /// <summary>
    /// The last entry of the selected items; null when nothing is selected.
    /// </summary>
    public NavTreeItemViewModel SelectedItem => SelectionModel.SelectedItems.LastOrDefault();

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            _isBusy = value;

            // Cancel Data Source Load
            if (!_isBusy)
            {
                _cancellationTokenSource?.Cancel();
            }

            // A wait cursor covers the whole application while busy and is removed by restoring
            // null.
            Mouse.OverrideCursor = _isBusy ? Cursors.Wait : null;
            NotifyOfPropertyChange(() => IsBusy);
        }
    }

    #endregion Public Properties

    #region Constructor

    public NavTreeViewModel(List<ConnectionModel> connections,
            IEventAggregator events)
    {
        _events = events;
        _events.Subscribe(this);

        _routedItems = new BindableCollection<NavTreeItemViewModel>();
        _itemRoot = new BindableCollection<NavTreeItemViewModel>();
        _folderItems = new List<string>();

        // Setup the SelectionModel
        _selectionModel = new TreeListViewSelectionModel<NavTreeItemViewModel>();
        // Must be hooked up before RebuildTree, which clears the selection, and before any
        // selection change, so the published flag is current when SelectionItemsChanged runs.
        SelectionModel.SelectedItemChanged += SelectionModel_SelectedItemChanged;
        SelectionModel.SubscribeToCollectionChanged(SelectionItemsChanged);

        // Runs last because it needs the collections and the selection model created above.
        RebuildTree(connections);
    }

    ~NavTreeViewModel()
    {
        // Only marks the instance disposed; event handlers and the token source are released only
        // by Dispose().
        Dispose(false);
    }

    #endregion Constructor

    #region Event Handlers

    private void SelectionModel_SelectedItemChanged(
        object                                sender,
        SelectedItemChangedEventArgs<NavTreeItemViewModel> e)
    {
        // Either cast gives null when the item is not a Centro item.
        var     lastSelectedItem = e.LastSelectedItem as CentroItemViewModel;
        var     newSelectedItem  = e.NewSelectedItem as CentroItemViewModel;

        IsSelectedItemChangedPublished = false;
        // A change counts as new when the previous item was not a Centro item or its key differs
        // from the new one; selecting another item with the same key gives false.
        if (lastSelectedItem == null)
        {
            IsSelectedItemChangedPublished = true;
        }
        else
        {
            IsSelectedItemChangedPublished =
                lastSelectedItem.Key != newSelectedItem?.Key;
        }
    }

    /// <summary>
    /// Publishes exactly one message per selection change, chosen in order: nothing selected, a
    /// Centro item, a folder connection, then any other folder.
    /// </summary>
    private void SelectionItemsChanged()
    {
        if (SelectedItem == null)
        {
            _events.PublishOnUIThread(
                    new LibraryActionMessage(LibraryActionMessage.MessageType.OpenWelcomeScreen, null));
            return;
        }

        if (SelectedItem is CentroItemViewModel selectedCentroItem)
        {
            // Send Centro selection message
            _events.PublishOnUIThread(
                    new SelectedCentroMessage(selectedCentroItem.Id,
                                              selectedCentroItem.LocalPath,
                                              selectedCentroItem.Key,
                                              SelectionModel.IsSingleSelect,
                                              SelectionModel.ContextMenuId)
                    {
                            IsSelectedItemChanged = IsSelectedItemChangedPublished
                    });

            return;
        }

        var itemVm = SelectedItem;
        // Example: with _folderItems holding "a.txt" and the item's existing files holding only
        // "b.txt", paste is ready; if they include "a.txt", it is not. An empty _folderItems
        // always gives false.
        itemVm.IsPasteReady = _folderItems.Count > 0 &&
                              !SelectedItem.ExistingFiles.Any(HasFile);

        // Tested before the generic folder message, so connection roots send their id and a
        // connection message instead.
        if (SelectedItem is ConnectionItemViewModel folderItemVm)
        {
            _events.PublishOnUIThread(
                    new SelectedConnectionMessage(folderItemVm.Id, folderItemVm.Path,
                                                 folderItemVm.Filters, false,
                                                 SelectionModel.IsSingleSelect,
                                                 SelectionModel.ContextMenuId));
            return;
        }

        _events.PublishOnUIThread(
                new SelectedFolderMessage(SelectedItem.Path, SelectedItem.Filters, false,
                                          SelectionModel.ContextMenuId,
                                          SelectedItem.HasError));
    }

    #endregion Event Handlers

    #region Private Methods

    /// <summary>
    /// Recursive Search
    /// </summary>
    private void Search(string searchText, NavTreeItemViewModel item,
                        List<ISelectable> results)
    {
        // Depth-first, pre-order, with a case-insensitive ordinal prefix test; only children of
        // expanded items are visited, so collapsed branches are never matched.
        if (item?.Children == null)
        {
            return;
        }

        foreach (NavTreeItemViewModel child in item.Children)
        {
            if (child.Name.StartsWith(searchText,
                                      StringComparison.OrdinalIgnoreCase))
            {
                results.Add(child);
            }

            if (child.IsExpanded)
            {
                Search(searchText, child, results);
            }
        }
    }

    /// <summary>
    /// Performs a recursive search below the supplied item.
    /// </summary>
    /// <param name="predicate">A predicate to determine matching items</param>
    /// <param name="item">The item whose children are searched</param>
    /// <param name="includeFolders">When set, the search stops at the first match</param>
    /// <returns>An IEnumerable of items that match the supplied predicate</returns>
    private IEnumerable<NavTreeItemViewModel> Search(Func<NavTreeItemViewModel, bool> predicate, NavTreeItemViewModel item, bool includeFolders)
    {
        // With includeFolders set, a match ends only this call's own enumeration, skipping the
        // matched item's subtree and its later siblings; the calling level still goes on with its
        // remaining children.
        if (item?.Children == null)
        {
            yield break;
        }

        foreach (NavTreeItemViewModel child in item.Children)
        {
            if (predicate(child))
            {
                yield return child;

                if (includeFolders)
                {
                    yield break;
                }
            }

            foreach (var innerChild in Search(predicate, child, includeFolders))
            {
                yield return innerChild;
            }
        }
    }

    /// <summary>
    /// Recursively finds the item and all descendants whose name contains the search text.
    /// </summary>
    /// <param name="searchText">The search text</param>
    /// <param name="item">The root level item</param>
    /// <returns>An IEnumerable of matching items</returns>
    private IEnumerable<NavTreeItemViewModel> FindAll(
            string                searchText,
            NavTreeItemViewModel item)
    {
        // Unlike the prefix searches, this one tests the item itself, matches anywhere in the
        // name, ignores case with the invariant culture, and visits all descendants whether
        // expanded or not.
        if (StringUtilities.Contains(item.Name, searchText, StringComparison.InvariantCultureIgnoreCase))
        {
            yield return item;
        }

        if (item.Children == null)
        {
            yield break;
        }

        foreach (var child in item.Children)
        {
            // Children are held untyped, so each is cast back before recursing.
            var child1 = (NavTreeItemViewModel)child;
            foreach (var innerChild in FindAll(searchText, child1))
            {
                yield return innerChild;
            }
        }
    }

    /// <summary>
    /// Returns one continuation task per root item; a caller awaits them all to know that
    /// _routedItems is complete.
    /// </summary>
    private Task[] DoSearch()
    {
        _routedItems.Clear();
        var lockObj = _routedItemsLock;

        // The token is captured into a local, so a later search that replaces the field does not
        // change which token these tasks check.
        _cancellationTokenSource = new CancellationTokenSource();
        var token = _cancellationTokenSource.Token;

        return _itemRoot.Select(item =>
        {
            var task = Task.Run(() =>
            {
                try
                {
                    // Cancellation is checked only before FindAll starts; a subtree walk already
                    // running is finished, and its results are dropped by the check in the
                    // continuation.
                    token.ThrowIfCancellationRequested();
                    return FindAll(_searchText, item).ToList();
                }
                catch (OperationCanceledException)
                {
                    // Return empty list if cancelled
                    return new List<NavTreeItemViewModel>();
                }
            });
            // Results are merged as each task finishes, so the order in _routedItems follows
            // completion order, not root order.
            return task.ContinueWith(t =>
            {
                // Synchronize access to shared collection
                lock (lockObj)
                {
                    foreach (var folder in t.Result)
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        // Skips an item already added by another root's task.
                        if (!_routedItems.Contains(folder))
                        {
                            _routedItems.Add(folder);
                        }
                    }
                }
            });
        }).ToArray();
    }

    private bool HasFile(string filePath) { return _folderItems.Contains(filePath); }

    #endregion Private Methods

    #region Protected Methods

    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls do nothing after the first.
        if (_isDisposed)
        {
            return;
        }

        if (disposing)
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }

            SelectionModel.SelectedItemChanged -= SelectionModel_SelectedItemChanged;
            _events.Unsubscribe(this);
        }

        _isDisposed = true;
    }

    #endregion Protected Methods

    #region Public Methods

    /// <summary>
    /// Both the drag source and the drop target must be NavTreeItemViewModel instances, or the
    /// casts throw.
    /// </summary>
    public static void DoDragDropAction(DropEventArgs dropEventArgs)
    {
        ((NavTreeItemViewModel)dropEventArgs.DragSource).MoveItems(
                (NavTreeItemViewModel)dropEventArgs.DropTarget);
    }

    public static BindableCollection<INavTreeItemModel> GetSortedCollection(
            IEnumerable<INavTreeItemModel> treeItemModels,
            string                         sortField = "Name")
    {
        if (_sortDirection.HasValue)
        {
            // The alphanumeric comparer orders the values from GetSortingValue for the given
            // field, by default "Name".
            var comparer = AlphanumericComparer.Default;
            return _sortDirection == ListSortDirection.Ascending
                           ? new BindableCollection<INavTreeItemModel>(
                                   treeItemModels.OrderBy(x => x.GetSortingValue(sortField),
                                                          comparer))
                           : new BindableCollection<INavTreeItemModel>(
                                   treeItemModels
                                           .OrderByDescending(
                                                   x => x.GetSortingValue(sortField),
                                                   comparer));
        }

        return new BindableCollection<INavTreeItemModel>(treeItemModels);
    }

    public void UpdateSortDirection()
    {
        var sortDescriptions = _view.SortDescriptions;
        // Toggles from the view's state: if its first sort description is ascending the next
        // direction is descending; otherwise, including when there is none, it is ascending.
        _sortDirection = sortDescriptions.Count > 0 &&
                         sortDescriptions.FirstOrDefault().Direction ==
                         ListSortDirection.Ascending
                                 ? ListSortDirection.Descending
                                 : ListSortDirection.Ascending;
    }

    public void UpdateItemSource()
    {
        if (_view == null)
        {
            return;
        }

        // Queued on the dispatcher of the calling thread, so the refresh runs after the current
        // work on that thread.
        Dispatcher.CurrentDispatcher.InvokeAsync(() =>
        {
            CollectionViewSource.GetDefaultView(_view.ItemsSource)?.Refresh();
        });
    }

    /// <summary>
    /// Search Method. All current searches are singular characters. This search
    /// will return one by increments of the search character.
    /// </summary>
    /// <param name="searchText">The search text</param>
    /// <param name="findFirst">Not used</param>
    public IEnumerator<ISelectable> PerformSearch(ref string searchText,
                                                  bool       findFirst = false)
    {
        // Is this a new search or the search text was different from the last time?
        var rebuild = false;
        // Two or more characters are read as the previous key and the new one, e.g. "aa" keeps
        // stepping through the old results for "a", while "ab" rebuilds for "b"; the caller's text
        // is cut to that one character through the ref parameter.
        if (searchText.Length > 1)
        {
            rebuild    = searchText[0] != searchText[1];
            searchText = searchText[1].ToString();
        }

        // Results are also rebuilt when no enumerator exists yet or its Current is null.
        if (rebuild || _searchResults?.Current == null)
        {
            var results = new List<ISelectable>();

            // Run the search across all root-level items
            foreach (var item in _itemRoot)
            {
                if (item.Name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase))
                {
                    results.Add(item);
                }

                if (item.IsExpanded)
                {
                    Search(searchText, item, results);
                }
            }

            // Returned before its first MoveNext; the caller advances it to reach each match in
            // turn.
            _searchResults = results.GetEnumerator();
            return _searchResults;
        }

        // Loop around the searched items
        return _searchResults;
    }

    public void Handle(SelectedFilesToCopyMessage message)
    {
        // Replaces, not merges, the earlier paths.
        _folderItems.Clear();
        _folderItems.AddRange(message.Paths);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Perform Async Search
    /// </summary>
    /// <param name="searchText">Optional search text replacing the current one</param>
    public async Task PerformSearchAsync(string? searchText = null)
    {
        // Marks busy first, which shows the wait cursor; the previous token is not cancelled here.
        IsBusy = true;
        if (!string.IsNullOrEmpty(searchText))
        {
            _searchText = searchText;
        }

        // Wait for ALL efforts to finish searching
        var tasks = DoSearch();
        // Remembers which token source belongs to this run so a newer run can be detected after
        // the await.
        var cts = _cancellationTokenSource;
        try
        {
            await Task.WhenAll(tasks);
        }
        catch (OperationCanceledException)
        {}

        // A newer search replaced the source while this one waited, so only that newer search
        // calls StopSearch and sets the view.
        if (cts != _cancellationTokenSource)
        {
            return;
        }

        StopSearch();
    }

    public void Loaded(SpinFire.Controls.TreeListView.TreeListView tree)
    {
        // Only the first tree control passed in is kept; later calls are ignored.
        if (_isInitialized)
        {
            return;
        }

        this._view    = tree;
        _isInitialized = true;
    }

    public void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            // Enter cancels a running search and starts a new one with the current search text.
            IsBusy = false; // interrupt current search
            _ = Execute.OnUIThreadAsync(async () =>
            {
                await PerformSearchAsync();
            });
        }
    }

    public void StopSearch()
    {
        // Ensure the "finished" state occurs after any state changes
        IsBusy = false;
        SelectionModel.ClearSelection();

        // No-match is reported only for a non-empty text with zero results; an empty text never
        // counts as no match.
        NoMatchesFound = _routedItems.Count == 0 && !string.IsNullOrEmpty(_searchText);

        if (!string.IsNullOrEmpty(_searchText))
        {
            if (this._view != null)
            {
                _view.ItemsSource = _routedItems;
            }

            if (_routedItems.Any())
            {
                // Selecting the first result runs the selection handlers, which publish its
                // selection message.
                SelectionModel.SelectItem(_routedItems.FirstOrDefault(), false);
            }
        }
        else
        {
            if (this._view != null)
            {
                _view.ItemsSource = _itemRoot;
            }

            if (_itemRoot.Any())
            {
                SelectionModel.SelectItem(_itemRoot.FirstOrDefault(), false);
            }
        }
    }

    public void RebuildTree(List<ConnectionModel> connections)
    {
        // Every list and the selection are reset, so a rebuild drops search results and copied
        // paths as well.
        _routedItems.Clear();
        _itemRoot.Clear();
        _folderItems.Clear();
        SelectionModel.ClearSelection();

        var treeItemModels = new List<INavTreeItemModel>();
        for (var i = 0; i < connections.Count; i++)
        {
            var connection = connections[i];
            INavTreeItemModel treeRoot = null;
            switch (connection.ConnectionModelType)
            {
                case ConnectionType.Project:
                case ConnectionType.Favorite:
                    // Project and favorite connections both become Centro roots; the loop index is
                    // passed to each root's constructor.
                    treeRoot = new CentroConnectionItemViewModel(
                            connection.Name,
                            connection.Key,
                            null,
                            connection.CatalogPath,
                            connection.ConnectionFolder,
                            connection.Filters, i, _events,
                            connection.ConnectionModelType);
                    break;
                case ConnectionType.Folder:
                    treeRoot = new ConnectionItemViewModel(connection.Name, connection.Path, connection.Filters, i, _events);
                    break;
            }

            treeItemModels.Add(treeRoot);
        }

        // Add The Sorted Collection To Our Observable Collection
        var sortedTreeItemModels = GetSortedCollection(treeItemModels);
        sortedTreeItemModels.Apply(x => _itemRoot.Add((NavTreeItemViewModel)x));
    }

    #endregion Public Methods
}
