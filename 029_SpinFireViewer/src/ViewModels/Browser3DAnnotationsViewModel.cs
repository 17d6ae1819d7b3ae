/*
 * Drives the 3D annotations browser tree, a tree of item view models rooted at one item that wraps
 * the scene's annotation model. Selection requests from other parts of the viewer arrive as
 * aggregator messages and are matched against the tree by a depth-first walk, and every selection
 * change is re-routed through those same handlers via the SelectionModel event. After each
 * selection pass the selected models' linked assembly items and views are broadcast so other trees
 * can highlight them, and broadcasts from those trees are mapped back onto this tree as secondary
 * highlights. The class also runs a case-insensitive name search that cycles through matches on
 * Return, and it saves column order and width to application settings.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels
{
    public class Browser3DAnnotationsViewModel : BrowserSearchViewModel<AnnotationItemViewModel>,
        IHandle<AnnotationItemSelectedMessage>, IHandle<AnnotationItemMultiSelectMessage>,
        IHandle<AnnotationTreeMessage>, IHandle<CrossTreeHighlightMessage>, IHandle<UpdateLanguageMessage>, IColumnContainer
    {
        /// <summary>
        /// The keys below go into ContextMenuMessage to pick a menu: one for a single PMI item, one
        /// for a single plane item, and one for a multiple selection.
        /// </summary>
        private const string PMI_MENU_KEY = "AnnotationPMIContextMenu";
        private const string PLANE_MENU_KEY = "AnnotationPlaneContextMenu";
        private const string MULTI_SELECT_MENU_KEY = "AnnotationMultiSelectContextMenu";

        /// <summary>
        /// Built once from the saved settings string in the constructor; it holds order and width
        /// per column tag, and SaveColumnsData serializes it back.
        /// </summary>
        private readonly ColumnsModel _columnsModel;
        /// <summary>
        /// Makes Dispose idempotent, so the SelectionChanged handler is detached only once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The constructor fills it with exactly one root item, and every recursive walk (search,
        /// find, highlight clearing) starts from here.
        /// </summary>
        public BindableCollection<AnnotationItemViewModel> Children { get; }

        public bool IsEnabled
        {
            get
            {
                // True when any top-level item is checked or indeterminate (IsChecked null); with
                // only the root present this mirrors the root's state, and a null collection reads
                // as false.
                return Children?.Any(a => a.IsChecked.GetValueOrDefault() || (a.IsChecked == null)) ?? false;
            }
            set
            {
                if (Children != null)
                {
                    foreach (var a in Children)
                    {
                        // Pushes the same checked value to each top-level item; how it spreads
                        // further down is left to the item view model.
                        a.IsChecked = value;
                    }
                }
            }
        }

        /// <summary>
        /// Key is the column tag name, and the pair holds the column order and its width, as stored
        /// by UpdateColumnData.
        /// </summary>
        public Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName { get { return _columnsModel.ColumnsDataByName; } }

        /// <summary>
        /// Depth-first pre-order match on a case-insensitive substring, so "dim" matches "Dimension
        /// 1". A true return tells every caller up the recursion to stop, which only happens in
        /// findFirst mode after the first hit.
        /// </summary>
        private bool AddSearchResult(string searchText, AnnotationItemViewModel child, bool findFirst)
        {
            if (child.Name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                _searchResults.Add(child);

                // Only the immediate parent is expanded, so the match's own row becomes visible
                // under it.
                if ((child.Parent != null) && !child.Parent.IsExpanded)
                {
                    child.Parent.IsExpanded = true;
                }

                if (findFirst)
                {
                    return true;
                }
            }

            // Walks a snapshot of the children, so the loop does not enumerate the live collection
            // directly.
            foreach (var ch in child.Children.ToList())
            {
                if (AddSearchResult(searchText, ch, findFirst))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void HighlightSearchResults()
        {
            // A blank search text selects nothing, even if stale results remain. Selecting through
            // SelectionModel raises SelectionChanged and so reaches the message handlers below.
            if ((_searchResults.Count > 0) && !string.IsNullOrWhiteSpace(_searchText))
            {
                SelectionModel.SelectItems(_searchResults);
            }
        }

        public void UpdateColumnData(string columnTagName, int columnOrder, double columnWidth)
        {
            _columnsModel.UpdateColumnData(columnTagName, columnOrder, columnWidth);
        }

        public void SaveColumnsData()
        {
            // Compared ordinally so the settings file is written only when the serialized layout
            // actually changed.
            var columnsData = _columnsModel.SerializeColumnsDataByName();

            if (!Settings.Default.Browser3DAnnotationsColumnsData.Equals(columnsData, StringComparison.Ordinal))
            {
                Settings.Default.Browser3DAnnotationsColumnsData = columnsData;
                Settings.Default.Save();
            }
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return with existing results first re-selects all results unless every one
                    // is already selected, then steps to the next result and scrolls to it. With
                    // three results, the fourth press finds MoveNext false, resets, and lands on
                    // the first again.
                    if (_searchResults.Count > 0)
                    {
                        var clearSelection = false;

                        foreach (var result in _searchResults)
                        {
                            if (!result.IsSelected)
                            {
                                clearSelection = true;
                                break;
                            }
                        }

                        if (clearSelection)
                        {
                            SelectionModel.ClearSelection();
                            HighlightSearchResults();
                            UpdateCanvas();
                        }

                        if (!_searchResultEnumerator.MoveNext())
                        {
                            _searchResultEnumerator.Reset();
                            _searchResultEnumerator.MoveNext();
                        }

                        ScrollItemToView(_searchResultEnumerator.Current);
                    }
                    else
                    {
                        // No results yet, so Return runs a fresh search; the new enumerator starts
                        // before the first item, so the next Return's MoveNext reaches result one.
                        _searchResultEnumerator = PerformSearch(ref _searchText);
                        UpdateCanvas();
                    }
                    break;

                case Key.Escape:
                    // Goes through the SearchText property rather than the field so the base
                    // class's setter logic runs.
                    SearchText = string.Empty;
                    break;
            }
        }

        private void OpenContextMenu(AnnotationItemViewModel item)
        {
            // With zero selected items no menu opens. With one, the menu key follows the clicked
            // item's model type and other types get no menu. With several, the multi-select menu
            // targets the clicked item.
            var items = SelectionModel.SelectedItems.ToList();

            if (items.Count == 1)
            {
                if (item.AnnotationItemModel is PMIItemModel)
                {
                    Events.PublishOnUIThread(new SpinFire.UI.Graphics.Messages.ContextMenuMessage(PMI_MENU_KEY, items[0]));
                }
                else if (item.AnnotationItemModel is PlaneItemModel)
                {
                    Events.PublishOnUIThread(new SpinFire.UI.Graphics.Messages.ContextMenuMessage(PLANE_MENU_KEY, items[0]));
                }
            }
            else if (items.Count > 1)
            {
                Events.PublishOnUIThread(new SpinFire.UI.Graphics.Messages.ContextMenuMessage(MULTI_SELECT_MENU_KEY, item));
            }
        }

        /// <summary>
        /// A null item clears the selection. Otherwise each top-level item is tried directly, and
        /// the rest of its subtree goes through HandleListItems, with the Ctrl key state used as
        /// the reverse flag.
        /// </summary>
        public void Handle(AnnotationItemSelectedMessage message)
        {
            if (message.AnnotationItem != null)
            {
                foreach (var ch in Children)
                {
                    // Items whose direct parent is a plane are never matched, so a model shown
                    // under a plane row is selected elsewhere in the tree.
                    if ((ch.AnnotationItemModel == message.AnnotationItem) && !(ch.Parent?.AnnotationItemModel is PlaneItemModel))
                    {
                        // Without Ctrl the item is always selected; with Ctrl held a selected item
                        // is deselected, making Ctrl-click a toggle.
                        var shouldSet = !(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) || !ch.IsSelected;

                        SelectionModel.SetIsSelected(ch, shouldSet);
                        if (TreeView != null)
                        {
                            ScrollItemToView(ch);
                        }

                        if (message.ShowContextMenu)
                        {
                            OpenContextMenu(ch);
                        }
                        break;
                    }
                    else
                    {
                        if (HandleListItems(ch, message.AnnotationItem, (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)), message.ShowContextMenu, message.KeepCurrentSelection))
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                SelectionModel.ClearSelection();
            }
            // The flag stays set only when the message asks for a canvas update and an update was
            // already pending; either being false clears it.
            BrowserCommonViewModel.ViewsNeedUpdate = message.UpdateCanvas && BrowserCommonViewModel.ViewsNeedUpdate;
            TryUpdateViews();

            // Runs on every path, including the clear-selection path, so other trees learn the
            // selection is now empty.
            PublishTreeSelectionForCrossTreeLinks();
        }

        /// <summary>
        /// Publishes the currently selected Annotation Tree items so that the other trees
        /// can secondarily highlight their linked items.
        /// Calls for both single and multi-selection.
        /// </summary>
        private void PublishTreeSelectionForCrossTreeLinks()
        {
            var selected = SelectionModel.SelectedItems
                .Select(a => a.AnnotationItemModel)
                .ToList();

            var linkManager = CrossTreeLinkManager.Instance;

            var relatedAssemblies = new List<SpinFire.Graphics.Models.Assembly.AssemblyItemModel>();
            var relatedViews = new List<ViewItemModel>();

            foreach (var item in selected)
            {
                // For a group, the assembly links are the union over its direct children, while
                // the view lookup below still uses the group model itself.
                if (item is SceneItemModel groupItem)
                {
                    // Union links for all children of a group
                    foreach (var child in groupItem.Children)
                    {
                        relatedAssemblies.AddRange(linkManager.GetAssemblyItemsForPMI(child));
                    }
                }
                else
                {
                    relatedAssemblies.AddRange(linkManager.GetAssemblyItemsForPMI(item));
                }

                var views = linkManager.GetViewsForPMI(item);
                // A null view list is skipped; the assembly lookup result is added as returned.
                if (views != null)
                {
                    relatedViews.AddRange(views);
                }
            }

            var all = new List<object>();
            all.AddRange(relatedAssemblies);
            all.AddRange(relatedViews);

            Events.PublishOnUIThread(new CrossTreeHighlightMessage(
                TreeSourceType.Annotations,
                all,
                clearPrevious: selected.Count == 0));
        }

        public void Handle(AnnotationItemMultiSelectMessage message)
        {
            // The lock flag is held for the whole loop and released before the update flag is set
            // below.
            BrowserCommonViewModel.IsViewsNeedUpdateLocked = true;
            foreach (var item in message.AnnotationItems)
            {
                foreach (var ch in Children)
                {
                    if ((ch.AnnotationItemModel == item) && !(ch.Parent?.AnnotationItemModel is PlaneItemModel))
                    {
                        // ReverseSelection turns the pass into a toggle: an already selected item
                        // is deselected, and any other item is selected.
                        var shouldSet = !message.ReverseSelection || !ch.IsSelected;

                        SelectionModel.SetIsSelected(ch, shouldSet);
                        break;
                    }
                    else
                    {
                        // Context menus are never opened from a multi-select message, so false is
                        // passed for showContextMenu.
                        if (HandleListItems(ch, item, message.ReverseSelection, false, message.KeepCurrentSelection))
                        {
                            break;
                        }
                    }
                }
            }
            BrowserCommonViewModel.IsViewsNeedUpdateLocked = false;

            if (TreeView != null)
            {
                // Scrolls to the item the selection model last focused, not to each matched item.
                ScrollItemToView(SelectionModel.LastFocusedItem);
            }

            // Unlike the single-select handler, this sets the update flag outright from the
            // message instead of combining it with its previous value.
            if (message.UpdateCanvas)
            {
                BrowserCommonViewModel.ViewsNeedUpdate = true;
                TryUpdateViews();
            }
            else
            {
                BrowserCommonViewModel.ViewsNeedUpdate = false;
            }

            // Trigger linked items highlight in the other trees
            PublishTreeSelectionForCrossTreeLinks();
        }

        public void Handle(AnnotationTreeMessage message)
        {
            switch (message.Type)
            {
                // Each tree command acts on the current selection, not on the item under the
                // mouse.
                case AnnotationTreeMessage.MessageType.HideShow:
                    ChangeItemStates();
                    break;

                case AnnotationTreeMessage.MessageType.Collapse:
                    CollapseItems(SelectionModel.SelectedItems);
                    break;

                case AnnotationTreeMessage.MessageType.Expand:
                    ExpandItems(SelectionModel.SelectedItems);
                    break;
            }
        }

        public void Handle(UpdateLanguageMessage message)
        {
            // The shared translation cache is reset before any item recomputes its name, so names
            // come from the new language.
            AnnotationItemViewModel.ResetTranslations();
            // Only the top-level items are asked to refresh here.
            Children?.Apply(a => a.UpdateName());
        }

        public void Handle(CrossTreeHighlightMessage message)
        {
            // Ignore our own broadcasts
            if (message.SourceType == TreeSourceType.Annotations)
                return;

            // First clear any stale secondary highlights across the whole tree
            ClearAllSecondaryHighlights();

            if (message.ClearPrevious)
                return;

            // Highlight only Annotation items (PMI items / groups) that are related
            foreach (var related in message.RelatedItems.OfType<AnnotationItemModel>())
            {
                var vm = FindViewModelForModel(related);
                if (vm != null)
                    vm.IsSecondarilyHighlighted = true;
            }
        }

        private void ClearAllSecondaryHighlights()
        {
            foreach (var child in Children)
            {
                // Covers every level, since secondary marks can sit on any nested item.
                ClearSecondaryHighlightRecursive(child);
            }
        }

        private void ClearSecondaryHighlightRecursive(AnnotationItemViewModel vm)
        {
            vm.ClearSecondaryHighlight();
            foreach (var child in vm.Children)
            {
                ClearSecondaryHighlightRecursive(child);
            }
        }

        /// <summary>
        /// Recursively finds the AnnotationItemViewModel whose AnnotationItemModel matches the given model.
        /// </summary>
        private AnnotationItemViewModel FindViewModelForModel(AnnotationItemModel model)
        {
            foreach (var child in Children)
            {
                if (child.AnnotationItemModel == model)
                    return child;

                var found = FindChildViewModelRecursive(child, model);
                if (found != null)
                    return found;
            }
            return null;
        }

        private AnnotationItemViewModel FindChildViewModelRecursive(AnnotationItemViewModel parent, AnnotationItemModel model)
        {
            foreach (var child in parent.Children)
            {
                if (child.AnnotationItemModel == model)
                    return child;

                var found = FindChildViewModelRecursive(child, model);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Toggles the check state of the highest selected ancestor of each selected item, instead
        /// of toggling every selected row on its own.
        /// </summary>
        private void ChangeItemStates()
        {
            var childItemsToChange = new HashSet<AnnotationItemViewModel>();
            var items = SelectionModel.SelectedItems.ToList();

            // Collect super-parent items containing selected child items
            foreach (var item in items)
            {
                AnnotationItemViewModel superParent = null;
                var current = item;
                var parent = current;

                // Walks from the item up to the root, overwriting superParent at each level that
                // is both selected and has a definite check state, so the topmost qualifying level
                // wins. The parent != current test stops the loop on an item that is its own
                // parent.
                do
                {
                    current = parent;
                    parent = current.Parent;
                    if (current.IsChecked.HasValue && items.Contains(current))
                    {
                        superParent = current;
                    }
                } while ((parent != null) && (parent != current));

                if (superParent != null)
                {
                    // The set makes a shared ancestor toggle once. If child C and its parent P are
                    // both selected and checked, P is toggled once and C is not toggled directly.
                    childItemsToChange.Add(superParent);
                }
            }

            // Change states of the collected super-parent items
            foreach (var item in childItemsToChange)
            {
                // superParent always has a definite value, so this flips true and false and never
                // toggles a null state.
                item.IsChecked = !item.IsChecked;
            }
        }

        /// <summary>
        /// Depth-first search below itemParent for the row wrapping requestedModel; returns true at
        /// the first match so every caller up the recursion stops.
        /// </summary>
        private bool HandleListItems(AnnotationItemViewModel itemParent, AnnotationItemModel requestedModel,
            bool shouldReverse = false, bool showContextMenu = false, bool keepCurrentSelection = false)
        {
            foreach (var itemChild in itemParent.Children)
            {
                if ((itemChild.AnnotationItemModel == requestedModel) && !(itemChild.Parent.AnnotationItemModel is PlaneItemModel))
                {
                    // keepCurrentSelection leaves the selection alone, which is needed when this
                    // runs in response to SelectionChanged and the selection has already been
                    // applied.
                    if (!keepCurrentSelection)
                    {
                        SelectionModel.SetIsSelected(itemChild, !shouldReverse || !itemChild.IsSelected);
                    }

                    if (TreeView != null)
                    {
                        // Scrolls to the parent row rather than to the matched item itself.
                        ScrollItemToView(itemParent);
                    }

                    if (showContextMenu)
                    {
                        OpenContextMenu(itemChild);
                    }
                    return true;
                }
                else
                {
                    if (HandleListItems(itemChild, requestedModel, shouldReverse, showContextMenu, keepCurrentSelection))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void SelectionModel_SelectionChanged(object sender, SelectionChangedEventArgs<AnnotationItemViewModel> e)
        {
            // Ignores notifications that neither added nor removed anything.
            if (((e.AddedItems != null) && e.AddedItems.Any()) || ((e.RemovedItems != null) && e.RemovedItems.Any()))
            {
                var selectedItems = SelectionModel.SelectedItems.ToArray();

                // Exactly one selected item goes through the single-item handler. Zero or several
                // go through the multi-select handler; with zero, the empty list leads
                // PublishTreeSelectionForCrossTreeLinks to send clearPrevious as true.
                if (selectedItems.Length == 1)
                {
                    Handle(new AnnotationItemSelectedMessage(selectedItems[0].AnnotationItemModel) { KeepCurrentSelection = true });
                }
                else
                {
                    Handle(new AnnotationItemMultiSelectMessage(
                        selectedItems.Select(a => a.AnnotationItemModel).ToList(), false, true, true));
                }
            }
        }

        public override IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false)
        {
            // Results are cleared first, so each search replaces the previous list rather than
            // appending to it.
            _searchResults.Clear();

            foreach (var child in Children)
            {
                if (AddSearchResult(searchText, child, findFirst))
                {
                    // In findFirst mode the search stops at the first match anywhere in the tree.
                    break;
                }
            }
            // The returned enumerator starts before the first result, so the caller must call
            // MoveNext before reading Current.
            return _searchResults.GetEnumerator();
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Detached only on explicit disposal, pairing with the subscription made in the
                // constructor.
                SelectionModel.SelectionChanged -= SelectionModel_SelectionChanged;
            }
            _disposed = true;

            base.Dispose(disposing);
        }

        public Browser3DAnnotationsViewModel(IEventAggregator events, Graphics3DModel graphics3DModel)
            : base(events, graphics3DModel)
        {
            // Column layout is restored from the saved settings string.
            _columnsModel = new ColumnsModel(Settings.Default.Browser3DAnnotationsColumnsData);
            _searchText = string.Empty;
            _searchResults = new List<AnnotationItemViewModel>();
            Children = new BindableCollection<AnnotationItemViewModel>
            {
                new AnnotationItemViewModel(events, graphics3DModel, graphics3DModel.AnnotationSceneItemModel, this, null)
            };
            // Subscribed last, after Children exists, because the handler walks Children on every
            // selection change.
            SelectionModel.SelectionChanged += SelectionModel_SelectionChanged;
        }
    }
}
