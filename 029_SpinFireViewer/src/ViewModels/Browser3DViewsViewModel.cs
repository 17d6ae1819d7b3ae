/*
 * Backs the 3D views browser tree, which holds a standard, a user and a CAD view group built from
 * the graphics model's Views3DModel. Two SelectionModel handlers drive the main flow. Before a
 * selection changes, the code checks the current transaction view for unsaved camera or geometry
 * changes, asks the user whether to save, discard or cancel, and swaps the graphics transaction
 * state. After a selection changes, it publishes the chosen view, updates filters, records the
 * selected transaction view and publishes related PMI for cross-tree highlighting.
 * Event-aggregator handlers delete user views, remove markups, select views by name and apply
 * highlights sent from other trees. Column layout is stored in settings, and Dispose releases the
 * groups and detaches the selection handlers.
 */
using Caliburn.Micro;

using SpinFire.Common.Models;
using SpinFire.Common.Utilities;

using SpinFire.Controls.MessageBox;
using SpinFire.Controls.TreeListView;

using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Views;

using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Models;
using SpinFire.Viewer.ViewModels.CADViews;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Viewer.ViewModels.UserViews;
using SpinFire.Viewer.ViewModels.ViewFilters;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Caliburn delivers published messages of the six IHandle types to the matching Handle methods
    /// while this instance is subscribed; IColumnContainer exposes the column layout members below.
    /// </summary>
    public sealed class Browser3DViewsViewModel : BrowserSearchViewModel<Browser3DViewsTreeViewItemViewModel>,
        IHandle<CADViewMessage>,
        IHandle<CrossTreeHighlightMessage>,
        IHandle<DeleteSelectedUserViewsMessage>,
        IHandle<RemoveSelectedUserViewMarkupsMessage>,
        IHandle<SelectUserViewMessage>,
        IHandle<SelectCADViewMessage>,
        IColumnContainer
    {
        private readonly IWindowManager _windowManager;
        private readonly Views3DModel _views3DModel;
        private readonly StandardViewGroupViewModel _standardViewGroupViewModel;
        
        private readonly ColumnsModel _columnsModel;
        /// <summary>
        /// Makes Dispose idempotent: a second call returns at once.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// Backing field for IsFiltersDialogOpened, whose setter raises a change notification only
        /// when the value actually changes.
        /// </summary>
        private bool _isFiltersDialogOpened;

        private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        private readonly Graphics3DModel _graphics3DModel;
        private readonly BindableCollection<ViewGroupViewModel> _viewGroupViewModels;
        private readonly CADViewGroupViewModel _cadViewGroupViewModel;
        private readonly UserViewGroupViewModel _userViewGroupViewModel;
        /// <summary>
        /// May be null; the selection-changed handler updates it through a null-conditional call.
        /// </summary>
        private ViewFilters.FiltersViewModel _filtersViewModel;
        /// <summary>
        /// The transaction view whose state is currently applied. Both selection handlers compare
        /// against it to detect reselection of the same view. It is set only by the changed handler
        /// and cleared by SelectDefaultItem.
        /// </summary>
        private TransactionViewItemViewModel _selectedTransactionViewModel;

        public Document3DBrowserViewModel Document3DBrowserViewModel => _document3DBrowserViewModel;

        public Graphics3DModel Graphics3DModel => _graphics3DModel;

        public BindableCollection<ViewGroupViewModel> ViewGroupViewModels => _viewGroupViewModels;

        public CADViewGroupViewModel CADViewGroupViewModel => _cadViewGroupViewModel;

        public UserViewGroupViewModel UserViewGroupViewModel => _userViewGroupViewModel;

        public Browser3DViewsToolBarPanelViewModel Browser3DViewsToolBarPanelViewModel { get; }

        public FiltersViewModel FiltersViewModel
        {
            get => _filtersViewModel;
            set => _filtersViewModel = value;
        }

        public TransactionViewItemViewModel SelectedTransactionViewModel
        {
            get => _selectedTransactionViewModel;
            private set => _selectedTransactionViewModel = value;
        }

        public bool IsFiltersDialogOpened
        {
            get => _isFiltersDialogOpened;
            set
            {
                if (_isFiltersDialogOpened != value)
                {
                    _isFiltersDialogOpened = value;
                    NotifyOfPropertyChange(() => IsFiltersDialogOpened);
                }
            }
        }

        public Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName => _columnsModel.ColumnsDataByName;

        public Browser3DViewsViewModel(IWindowManager windowManager, IEventAggregator events,
            Document3DBrowserViewModel document3DBrowserViewModel, Graphics3DModel graphics3DModel) : base(events, graphics3DModel)
        {
            // The column layout is restored from the persisted settings string; SaveColumnsData
            // writes it back.
            _columnsModel = new ColumnsModel(SpinFire.Common.Properties.Settings.Default.Browser3DViewsColumnsData);
            // Created here so that PerformSearch can clear and refill the same list on every
            // search.
            _searchResults = new List<Browser3DViewsTreeViewItemViewModel>();
            
            _document3DBrowserViewModel = document3DBrowserViewModel;
            _windowManager = windowManager;

            _graphics3DModel = graphics3DModel;
            _views3DModel = Graphics3DModel.Views3DModel;

            // The order of the collection below (standard, user, CAD) is the order in which
            // searches, highlight clearing and model lookups walk the groups.
            _standardViewGroupViewModel = new StandardViewGroupViewModel(_windowManager, events, _views3DModel.StandardViewGroupModel, this);

            _userViewGroupViewModel = new UserViewGroupViewModel(_windowManager, events, _views3DModel.UserViewGroupModel, this);
            _cadViewGroupViewModel = new CADViewGroupViewModel(_windowManager, events, _views3DModel.CADViewGroupModel, this);
            _viewGroupViewModels = new BindableCollection<ViewGroupViewModel>
            {
                _standardViewGroupViewModel,
                UserViewGroupViewModel,
                CADViewGroupViewModel,
            };

            Browser3DViewsToolBarPanelViewModel = new Browser3DViewsToolBarPanelViewModel(this);

            // Dispose removes both handlers, so they must stay paired with these subscriptions.
            SelectionModel.SelectedItemChanging += SelectionModel_SelectedItemChanging;
            SelectionModel.SelectedItemChanged += SelectionModel_SelectedItemChanged;
        }

        #region Helpers

        /// <summary>
        /// Maps a tree item to its transaction view. It returns the item itself if it is one; for a
        /// camera or geometry sub-item it returns the owning user view; otherwise it returns null.
        /// For example, selecting the camera node of a user view yields that user view.
        /// </summary>
        private static TransactionViewItemViewModel GetTransactionViewItemViewModelFromSelectedItem(Browser3DViewsTreeViewItemViewModel selectedItem)
        {
            var result = selectedItem as TransactionViewItemViewModel;
            if (result == null)
            {
                if (selectedItem is CameraSubItemViewModel camera)
                    result = camera.UserViewItemViewModel;
                else if (selectedItem is GeometrySubItemViewModel geometry)
                    result = geometry.UserViewItemViewModel;
            }

            return result;
        }

        /// <summary>
        /// Depth-first, case-insensitive substring search that adds matches to _searchResults in
        /// pre-order. It returns true only when findFirst is set and a match is found, which
        /// unwinds every recursive call. A disabled cross section is skipped together with its
        /// whole subtree. Empty search text matches every item, because IndexOf returns 0 for an
        /// empty string.
        /// </summary>
        private bool DoSearch(string searchText, Browser3DViewsTreeViewItemViewModel parent, bool findFirst)
        {
            if (parent is CrossSectionViewItemViewModel crossSection && !crossSection.IsCrossSectionEnabled)
                return false;

            if (parent is ViewItemViewModel viewItemViewModel)
            {
                if (viewItemViewModel.Name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    _searchResults.Add(viewItemViewModel);

                    // Only the direct parent is expanded; higher ancestors are left as they are.
                    if (viewItemViewModel.Parent != null && !viewItemViewModel.Parent.IsExpanded)
                        viewItemViewModel.Parent.IsExpanded = true;

                    if (findFirst)
                        return true;
                }
            }

            if (parent is ViewGroupViewModel viewGroupViewModel)
            {
                if (viewGroupViewModel.DisplayName.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    _searchResults.Add(viewGroupViewModel);

                    if (viewGroupViewModel.Parent != null && !viewGroupViewModel.Parent.IsExpanded)
                        viewGroupViewModel.Parent.IsExpanded = true;

                    if (findFirst)
                        return true;
                }
            }

            // A null Children collection marks a leaf, which ends the recursion.
            if (parent.Children != null)
            {
                foreach (Browser3DViewsTreeViewItemViewModel child in parent.Children)
                {
                    if (DoSearch(searchText, child, findFirst))
                        return true;
                }
            }

            return false;
        }


        #endregion Helpers

        #region SelectionModel

        /// <summary>
        /// Runs before the selection commits; setting e.IsHandled cancels the change. Multi-select,
        /// right-click, non-view targets and reselection of the current transaction view all skip
        /// the unsaved-changes check.
        /// </summary>
        private void SelectionModel_SelectedItemChanging(object sender, SelectedItemChangedEventArgs<Browser3DViewsTreeViewItemViewModel> e)
        {
            if (e.IsMultiSelect || e.IsRightMouseClick)
                return;

            if (!(e.NewSelectedItem is ViewItemViewModel _))
                return;

            // Null when the new item has no transaction view; the finally block then applies no
            // state.
            var transactionViewModel = GetTransactionViewItemViewModelFromSelectedItem(e.NewSelectedItem);
            if (transactionViewModel != null && transactionViewModel == SelectedTransactionViewModel)
                return;

            // The possible paths are: no unsaved changes, so the new state is applied; Cancel, so
            // nothing is applied and the old selection stays; or save/discard, so the old view is
            // reset and then the new state is applied.
            try
            {
                // check if there are unsaved changes
                if (!GetTransactionUnsavedChangesInfo(SelectedTransactionViewModel,
                    out var changesMessage, out bool hasCameraChanges, out bool hasGeometryChanges))
                {
                    return;
                }

                // Cannot be null here, because GetTransactionUnsavedChangesInfo returns false for
                // a null transaction view.
                var transactionViewItemModel = SelectedTransactionViewModel.TransactionViewItemModel;
                if (!ShowTransactionUnsavedChangesMessage(transactionViewItemModel,
                    changesMessage, hasCameraChanges, hasGeometryChanges))
                {
                    // Cancelling leaves both the selection and the current graphics state
                    // untouched, because the finally block sees IsHandled.
                    e.IsHandled = true;
                    return;
                }

                // set the selected view transaction state (reset any temporary changes)
                if (transactionViewItemModel == null)
                    return;
                // The old view is reset here first, and the finally block then layers the new
                // view's state on top; swapping this order would leave the old view's state
                // showing.
                transactionViewItemModel.SetTransactionState(GraphicsModel);
            }
            finally
            {
                // Runs on every path out of the try, including the early returns, and applies the
                // newly chosen view's stored state unless the selection change was cancelled.
                if (!e.IsHandled)
                    transactionViewModel?.TransactionViewItemModel.SetTransactionState(GraphicsModel);
            }
        }

        /// <summary>
        /// Runs after the selection commits. Selecting the current transaction view again, or one
        /// of its sub-items, only calls ProcessDuplicateSelection. Any other view is published,
        /// sent to the filters, recorded as the selected transaction view and used for cross-tree
        /// highlighting.
        /// </summary>
        private void SelectionModel_SelectedItemChanged(object sender, SelectedItemChangedEventArgs<Browser3DViewsTreeViewItemViewModel> e)
        {
            if (e.IsMultiSelect || e.IsRightMouseClick)
                return;

            if (e.NewSelectedItem is not ViewItemViewModel viewItemViewModel)
            {
                if (e.NewSelectedItem is UserViewSubItemViewModel userViewSubItemViewModel &&
                    userViewSubItemViewModel.UserViewItemViewModel == SelectedTransactionViewModel)
                {
                    userViewSubItemViewModel.ProcessDuplicateSelection(Graphics3DModel);
                }

                return;
            }

            var transactionViewModel = GetTransactionViewItemViewModelFromSelectedItem(e.NewSelectedItem);
            if (transactionViewModel != null && transactionViewModel == SelectedTransactionViewModel)
            {
                transactionViewModel.ViewItemModel.ProcessDuplicateSelection(Graphics3DModel);
                return; // prevent reloading a view that's being displayed already
            }

            // The view is published before SelectedTransactionViewModel changes, so handlers of
            // this message still see the old value through this view model.
            Events.PublishOnUIThread(new ViewItemModelMessage(viewItemViewModel.ViewItemModel));

            FiltersViewModel?.ChangeViewItemModel(viewItemViewModel.ViewItemModel);

            // May become null for a view item that has no transaction view, so the next changing
            // handler has no unsaved changes to check.
            SelectedTransactionViewModel = transactionViewModel;

            DoCrossTreeSearch();
        }

        /// <summary>
        /// Clears this tree's secondary highlights and then gathers PMI linked to every selected
        /// view item, so multi-selection is included. Handle(CrossTreeHighlightMessage) ignores
        /// messages whose source is Views, so this publish does not loop back here. The last
        /// argument is true when no view items are selected.
        /// </summary>
        private void DoCrossTreeSearch()
        {
            RemoveAllCrossTreeHighlights();

            List<ViewItemModel> viewItemModels = SelectionModel.SelectedItems.OfType<ViewItemViewModel>()
                .Select(i => i.ViewItemModel).ToList();

            
            var linkManager = CrossTreeLinkManager.Instance;

            List<object> relatedItems = new List<object>();

            // Find related PMI items
            foreach (var viewItemModel in viewItemModels)
            {
                var relatedPMI = linkManager.GetPMIForView(viewItemModel);

                if (relatedPMI != null)
                {
                    // Views with no linked PMI return null and are skipped; duplicates across
                    // several views are kept as they come.
                    relatedItems.AddRange(relatedPMI.Cast<object>());
                }
            }

            Events.PublishOnUIThread(new CrossTreeHighlightMessage(TreeSourceType.Views,
                relatedItems, viewItemModels.Count == 0));
        }


        /// <summary>
        /// Publishes a request to store the current camera into the user view; the save path in
        /// ShowUserViewUnsavedChangesMessage uses it.
        /// </summary>
        private void UpdateUserViewItemCamera(UserViewItemModel userViewItemModel)
        {
            Events.PublishOnUIThread(new UpdateUserViewItemCameraMessage(userViewItemModel));
        }

        /// <summary>
        /// Like UpdateUserViewItemCamera, but for the geometry state.
        /// </summary>
        private void UpdateUserViewItemGeometry(UserViewItemModel userViewItemModel)
        {
            Events.PublishOnUIThread(new UpdateUserViewItemGeometryMessage(userViewItemModel));
        }

        #region Unsaved Changes Messages

        /// <summary>
        /// Returns true only when a transaction view exists, its stored state differs from the
        /// current TransactionManager state, HasChanges confirms a change and at least one flag is
        /// set. The message resource is chosen as combined, camera-only or geometry-only. The
        /// outputs are reset first, so the early returns leave null and false.
        /// </summary>
        private bool GetTransactionUnsavedChangesInfo(TransactionViewItemViewModel transactionViewModel, 
            out string changesMessage, out bool hasCameraChanges, out bool hasGeometryChanges)
        {
            changesMessage = null;
            hasCameraChanges = false;
            hasGeometryChanges = false;

            if (transactionViewModel == null)
                return false;

            var transactionViewItemModel = transactionViewModel.TransactionViewItemModel;
            var currentTransactionState = GraphicsModel.TransactionManager.GetTransactionState();
            // A stored state that matches the current one means there is nothing to save, so
            // HasChanges is not consulted.
            if (transactionViewItemModel.TransactionState.IsSame(currentTransactionState))
                return false;

            // check if viewItemModel has unsaved changes
            if (!GraphicsModel.TransactionManager.HasChanges(transactionViewItemModel.TransactionState,
                out hasCameraChanges, out hasGeometryChanges))
            {
                return false;
            }

            if (hasCameraChanges && hasGeometryChanges)
                changesMessage = Application.Current.TryFindResource("UserViewUnsavedCameraGeometryChanges").ToString();
            else if (hasCameraChanges)
                changesMessage = Application.Current.TryFindResource("UserViewUnsavedCameraChanges").ToString();
            else if (hasGeometryChanges)
                changesMessage = Application.Current.TryFindResource("UserViewUnsavedGeometryChanges").ToString();
            else
                return false;

            return true;
        }

        /// <summary>
        /// Get the UI message that asks the user whether it's "ok to proceed" (discard unsaved transaction changes).
        /// </summary>
        private bool ShowTransactionUnsavedChangesMessage(TransactionViewItemModel transactionViewItemModel, 
            string message, bool hasCameraChanges, bool hasGeometryChanges)
        {
            // User views can save camera or geometry changes in place, and CAD views offer a new
            // user view instead. Any other transaction type proceeds without a prompt.
            if (transactionViewItemModel is UserViewItemModel userViewItemModel)
                return ShowUserViewUnsavedChangesMessage(userViewItemModel, message, hasCameraChanges, hasGeometryChanges);

            if (transactionViewItemModel is CADViewItemModel cadViewItemModel)
                return ShowCADViewUnsavedChangesMessage(cadViewItemModel, message);

            return true;
        }

        /// <summary>
        /// Yes (or OK) publishes the pending updates and returns true. Cancel returns false, which
        /// cancels the selection change. No and any other result return true without saving, so the
        /// changes are discarded.
        /// </summary>
        private bool ShowUserViewUnsavedChangesMessage(UserViewItemModel userViewItemModel, string message,
            bool hasCameraChanges, bool hasGeometryChanges)
        {
            var messageBoxResult = MessageBox.Show(message,
                Application.Current.TryFindResource("SaveChangesConfirmation").ToString(),
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            switch (messageBoxResult)
            {
                case MessageBoxResult.OK:
                    break;
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.Yes:
                    break;
                default:
                    return true;
            }

            // The else branch covers the geometry-only case: the caller reaches this method only
            // when at least one flag is set.
            if (hasCameraChanges && hasGeometryChanges)
            {
                UpdateUserViewItemCamera(userViewItemModel);
                UpdateUserViewItemGeometry(userViewItemModel);
            }
            else if (hasCameraChanges)
            {
                UpdateUserViewItemCamera(userViewItemModel);
            }
            else
            {
                UpdateUserViewItemGeometry(userViewItemModel);
            }

            return true;
        }

        /// <summary>
        /// CAD views are not updated in place: Yes keeps the changes by creating a new user view.
        /// Cancel and other results follow the same mapping as the user-view prompt.
        /// </summary>
        private bool ShowCADViewUnsavedChangesMessage(CADViewItemModel cadViewItemModel, string message)
        {
            var messageBoxResult = MessageBox.Show(message,
                Application.Current.TryFindResource("SaveChangesConfirmation").ToString(),
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            switch (messageBoxResult)
            {
                case MessageBoxResult.OK:
                    break;
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.Yes:
                    break;
                default:
                    return true;
            }

            // This runs while the modified state is still displayed, because the changing handler
            // resets the old CAD view's state only after this method returns.
            UserViewGroupViewModel.NewUserView();
            return true;
        }

        #endregion Unsaved Changes Messages

        #endregion SelectionModel

        #region Column Management

        /// <summary>
        /// Forwards to ColumnsModel; the change is persisted only when SaveColumnsData runs.
        /// </summary>
        public void UpdateColumnData(string columnTagName, int columnOrder, double columnWidth)
        {
            _columnsModel.UpdateColumnData(columnTagName, columnOrder, columnWidth);
        }

        /// <summary>
        /// Writes and saves the settings only when the serialized layout differs by ordinal
        /// comparison, so an unchanged layout triggers no Save.
        /// </summary>
        public void SaveColumnsData()
        {
            string updatedColumnsData = _columnsModel.SerializeColumnsDataByName();
            if (!SpinFire.Common.Properties.Settings.Default.Browser3DViewsColumnsData.Equals(updatedColumnsData, StringComparison.Ordinal))
            {
                SpinFire.Common.Properties.Settings.Default.Browser3DViewsColumnsData = updatedColumnsData;
                SpinFire.Common.Properties.Settings.Default.Save();
            }
        }

        #endregion Column Management

        #region Public Members

        /// <summary>
        /// Derived from the last focused item rather than SelectedTransactionViewModel. A focused
        /// camera or geometry sub-item yields its user view, and a group yields null.
        /// </summary>
        public TransactionViewItemViewModel GetSelectedTransactionViewModel()
        {
            return GetTransactionViewItemViewModelFromSelectedItem(SelectionModel.LastFocusedItem);
        }

        /// <summary>
        /// Precondition: userView.ViewItemViewModel must be a UserViewItemViewModel, or the cast
        /// throws InvalidCastException. The request only publishes a message; it does not change
        /// this tree directly.
        /// </summary>
        public void DeleteUserView(ViewItemModel userView)
        {
            Events.PublishOnUIThread(new DeleteUserViewRequestMessage((UserViewItemViewModel)userView.ViewItemViewModel, true));
        }

        /// <summary>
        /// Always selects (the state passed is true); the two flags are forwarded to
        /// SelectionModel.SetIsSelected unchanged.
        /// </summary>
        public void SetIsSelected(ViewItemViewModel viewItem, 
            bool isRaiseChangingEvent = true, bool isRaiseChangedEvent = true)
        {
            SelectionModel.SetIsSelected(viewItem, true, isRaiseChangingEvent, isRaiseChangedEvent);
        }

        public bool SelectItem(ViewItemViewModel viewItem)
        {
            return SelectionModel.SelectItem(viewItem, false);
        }

        /// <summary>
        /// Picks the first CAD model group that has a default view; the cast in the lambda assumes
        /// every child is a CADViewModelGroupViewModel. Clearing SelectedTransactionViewModel first
        /// means the changing handler finds nothing to prompt for and the changed handler does not
        /// treat the default view as a reselection.
        /// </summary>
        public void SelectDefaultItem()
        {
            var cadModelGroup = CADViewGroupViewModel.ViewGroupViewModels.FirstOrDefault(e => ((CADViewModelGroupViewModel)e).DefaultViewItemViewModel != null) as CADViewModelGroupViewModel;
            if (cadModelGroup == null)
                return;

            SelectedTransactionViewModel = null;
            SelectItem(cadModelGroup.DefaultViewItemViewModel);
        }
        #endregion Public Members

        #region IHandle

        /// <summary>
        /// Does nothing when the assembly view has no CAD view. Otherwise it selects the CAD view
        /// in the tree and publishes it explicitly as well.
        /// </summary>
        public void Handle(CADViewMessage message)
        {
            if (message.AssemblyViewItemModel.CADViewItemModel != null)
            {
                SelectItem((ViewItemViewModel)message.AssemblyViewItemModel.CADViewItemModel.ViewItemViewModel);
                Events.PublishOnUIThread(new ViewItemModelMessage(message.AssemblyViewItemModel.CADViewItemModel));
            }
        }

        /// <summary>
        /// After a Yes confirmation, each selected user view is removed from its group, stripped of
        /// its markups, announced as deleted and disposed, in that order. Selected items of any
        /// other type are ignored.
        /// </summary>
        public void Handle(DeleteSelectedUserViewsMessage message)
        {
            var messageBoxResult = MessageBox.Show(
                Application.Current.TryFindResource("DeleteSelectedUserViewsConfirm").ToString(),
                Application.Current.TryFindResource("DeleteUserViews").ToString(),
                MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (messageBoxResult != MessageBoxResult.Yes)
                return;

            foreach (Browser3DViewsTreeViewItemViewModel selectedItem in SelectionModel.SelectedItems)
            {
                if (selectedItem is UserViewItemViewModel userViewItemViewModel)
                {
                    UserViewGroupViewModel.Children.Remove(userViewItemViewModel);

                    userViewItemViewModel.RemoveAllMarkups();

                    Events.PublishOnUIThread(new DeleteUserViewMessage(userViewItemViewModel));
                    userViewItemViewModel.Dispose();
                }
            }

            // Raises the change under the property name HasViews on this view model.
            NotifyOfPropertyChange(() => UserViewGroupViewModel.HasViews);
        }

        /// <summary>
        /// Collects every selected markup and hands the full list to each user view;
        /// RemoveSelectedMarkups receives markups that belong to other views as well. It returns
        /// early when no markup is selected.
        /// </summary>
        public void Handle(RemoveSelectedUserViewMarkupsMessage message)
        {
            var selectedMarkups = new List<UserViewMarkupViewModel>();
            foreach (var selectedItem in SelectionModel.SelectedItems)
            {
                if (selectedItem is UserViewMarkupViewModel markup)
                {
                    selectedMarkups.Add(markup);
                }
            }

            if (selectedMarkups.Count == 0)
            {
                return;
            }

            foreach (var viewModel in UserViewGroupViewModel.Children)
            {
                if (((ViewItemViewModel)viewModel) is UserViewItemViewModel userViewModel)
                {
                    userViewModel.RemoveSelectedMarkups(selectedMarkups);
                }
            }
        }

        /// <summary>
        /// The name match is exact and case-sensitive, and the first match wins. Only a message is
        /// published; the tree selection is not changed here.
        /// </summary>
        public void Handle(SelectUserViewMessage message)
        {
            var foundView = UserViewGroupViewModel.ViewItemViewModels.FirstOrDefault(v => v.Name == message.UserViewName);
            if (foundView != null)
            {
                Events.PublishOnUIThread(new ViewItemModelMessage(foundView.ViewItemModel));
            }
        }

        /// <summary>
        /// Matches DisplayName exactly and case-sensitively against the group's view item models,
        /// publishing the first match.
        /// </summary>
        public void Handle(SelectCADViewMessage message)
        {
            var foundView = CADViewGroupViewModel.ViewGroupModel.GetViewItemModels().Find(t => t.DisplayName == message.CADViewName);
            if (foundView != null)
            {
                Events.PublishOnUIThread(new ViewItemModelMessage(foundView));
            }
        }

        /// <summary>
        /// Handles cross-tree highlight messages from other trees.
        /// Shows related items in views tree.
        /// </summary>
        public void Handle(CrossTreeHighlightMessage message)
        {
            // Ignore messages from this tree itself
            if (message.SourceType == TreeSourceType.Views)
                return;

            // Clear previous secondary highlights
            RemoveAllCrossTreeHighlights();

            // A clear-only message ends here, after the highlights have already been removed
            // above.
            if (message.ClearPrevious)
                return;

            // Find and highlight related views
            foreach (var viewItem in message.RelatedItems.OfType<ViewItemModel>())
            {
                // Each related view costs a full recursive walk of all groups; models with no view
                // model in this tree are skipped.
                var viewItemViewModel = FindViewItemViewModelByModel(viewItem);
                if (viewItemViewModel != null)
                {
                    viewItemViewModel.IsSecondarilyHighlighted = true;
                }
            }

            foreach (var cadViewGroupModel in message.RelatedItems.OfType<CADViewPartGroupModel>())
            {
                // CAD part groups are highlighted through the view model reference held by their
                // model, without a tree search.
                cadViewGroupModel.CADViewPartGroupViewModel.IsSecondarilyHighlighted = true;
            }
        }

        /// <summary>
        /// Recursively clears all secondary highlights from view groups and views
        /// </summary>
        private void RemoveAllCrossTreeHighlights()
        {
            foreach (var group in ViewGroupViewModels)
            {
                ClearSecondaryHighlightRecursive(group);
            }
        }

        /// <summary>
        /// Clears the group itself, its direct view items and, recursively, its sub-groups.
        /// Children of other kinds, and the children of view items, are not visited.
        /// </summary>
        private void ClearSecondaryHighlightRecursive(ViewGroupViewModel viewGroupViewModel)
        {
            viewGroupViewModel.ClearSecondaryHighlight();

            if (viewGroupViewModel.Children == null)
                return;

            foreach (Browser3DViewsTreeViewItemViewModel child in viewGroupViewModel.Children)
            {
                if (child is ViewItemViewModel viewItem)
                {
                    viewItem.ClearSecondaryHighlight();
                }
                else if (child is ViewGroupViewModel subGroup)
                {
                    ClearSecondaryHighlightRecursive(subGroup);
                }
            }
        }

        /// <summary>
        /// Finds a ViewItemViewModel by its ViewItemModel
        /// </summary>
        private ViewItemViewModel FindViewItemViewModelByModel(ViewItemModel viewItemModel)
        {
            foreach (var group in ViewGroupViewModels)
            {
                var result = FindViewItemViewModelByModelInGroup(group, viewItemModel);
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Depth-first search that compares models by reference; it returns the first match found,
        /// or null.
        /// </summary>
        private ViewItemViewModel FindViewItemViewModelByModelInGroup(ViewGroupViewModel group, ViewItemModel viewItemModel)
        {
            if (group.Children == null)
                return null;

            foreach (Browser3DViewsTreeViewItemViewModel child in group.Children)
            {
                if (child is ViewItemViewModel viewItem && viewItem.ViewItemModel == viewItemModel)
                {
                    return viewItem;
                }
                
                if (child is ViewGroupViewModel subGroup)
                {
                    var result = FindViewItemViewModelByModelInGroup(subGroup, viewItemModel);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        #endregion IHandle

        #region BrowserSearchViewModel
        /// <summary>
        /// Clears the previous results and searches the groups in collection order. With findFirst,
        /// the search stops at the first match across all groups. The returned enumerator reads the
        /// shared _searchResults list, so the next search's Clear makes it throw
        /// InvalidOperationException if it is still in use.
        /// </summary>
        public override IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false)
        {
            _searchResults.Clear();
            foreach (var viewGroupViewModel in ViewGroupViewModels)
            {
                if (DoSearch(searchText, viewGroupViewModel, findFirst))
                    break;
            }

            return _searchResults.GetEnumerator();
        }

        #endregion BrowserSearchViewModel

        #region IDisposable

        /// <summary>
        /// Groups are disposed and handlers detached only when disposing is true. The flag is set
        /// and the base class is called on the first call in either mode.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                foreach (var viewGroupViewModel in ViewGroupViewModels)
                {
                    viewGroupViewModel.Dispose();
                }

                SelectionModel.SelectedItemChanging -= SelectionModel_SelectedItemChanging;
                SelectionModel.SelectedItemChanged -= SelectionModel_SelectedItemChanged;
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }
        #endregion IDisposable
    }
}
