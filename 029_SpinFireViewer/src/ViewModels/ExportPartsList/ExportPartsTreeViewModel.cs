/*
 * Turns the selection in an assembly tree into the ordered, quantity-merged list of items that the
 * parts list shows, and publishes it on the event aggregator. The tree starts with a single scene
 * node built in the constructor. Every change to the selection collection, and every assignment of
 * ExportModel, calls RefreshList, which rebuilds the list through GetTempCollection.
 * GetTempCollection walks the tree depth first and adds each selected node with its visible
 * descendants through AddItem, which numbers items with a shared counter and merges repeated
 * parts. The Flatten and IncludeHiddenParts flags of the export model decide which nodes are kept
 * and how duplicates are merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// Export parts list tree view model
    /// </summary>
    public class ExportPartsTreeViewModel : Screen, ISelectionModel
    {
        /// <summary>
        /// Static, so it is shared by every instance, and each constructor replaces it with an
        /// empty dictionary.
        /// </summary>
        internal static Dictionary<AssemblyItemPartsListViewModel, bool> CancelSave;

        readonly IEventAggregator _eventAggregator;
        BindableCollection<AssemblyItemPartsListViewModel> _children;
        /// <summary>
        /// Set only in OnViewLoaded; while it is null, GetTempCollection returns an empty
        /// collection unless selectRoot is passed.
        /// </summary>
        TreeListView _myTreeListView;
        PartsListExportModel _exportModel;
        readonly TreeListViewSelectionModel<AssemblyItemPartsListViewModel> _selectionModel;

        /// <summary>
        /// Gets or sets the list of children
        /// </summary>
        public BindableCollection<AssemblyItemPartsListViewModel> Children
        {
            get
            {
                return _children;
            }

            set
            {
                _children = value;
                NotifyOfPropertyChange(() => Children);
            }
        }

        /// <summary>
        /// Gets or sets the export model
        /// </summary>
        public PartsListExportModel ExportModel
        {
            get
            {
                return _exportModel;
            }

            // No change notification is raised here. The assignment republishes the list, so
            // assigning the same model again after changing one of its flags is enough to rebuild
            // the parts list.
            set
            {
                _exportModel = value;
                RefreshList();
            }
        }

        /// <summary>
        /// Gets the selection model
        /// </summary>
        public TreeListViewSelectionModel<AssemblyItemPartsListViewModel> SelectionModel
        {
            get
            {
                return _selectionModel;
            }
        }

        /// <summary>
        /// Explicit interface member that returns the same selection model as the public property.
        /// </summary>
        ITreeListViewSelectionModel ISelectionModel.SelectionModel
        {
            get
            {
                return SelectionModel;
            }
        }

        /// <summary>
        /// Called when the view is loaded
        /// </summary>
        /// <param name="view">The view</param>
        protected override void OnViewLoaded(object view)
        {
            FrameworkElement frameworkElement = view as FrameworkElement;

            if (frameworkElement != null)
            {
                _myTreeListView = frameworkElement.FindName("ExportTreeView") as TreeListView;

                if (_myTreeListView != null)
                {
                    // Once the tree control has been found, the first root node is selected, which
                    // is the scene node made in the constructor.
                    SelectionModel.SelectItem(Children.FirstOrDefault(), false);
                }
            }
        }

        /// <summary>
        /// Gets the items that are of a kind. If there are sub lists only the top element is returned.
        /// </summary>
        /// <returns>The items</returns>
        public BindableCollection<AssemblyItemPartsListViewModel> GetTempCollection(bool selectRoot = false)
        {
            BindableCollection<AssemblyItemPartsListViewModel> toReturn = new BindableCollection<AssemblyItemPartsListViewModel>();

            // Before the view is loaded there is no selection to read, so the result is empty;
            // selectRoot bypasses this and uses the root nodes instead of the selection.
            if (_myTreeListView == null && !selectRoot)
            {
                return toReturn;
            }

            var selectedItems = selectRoot
                ? Children.ToList()
                : SelectionModel.SelectedItems.ToList();

            int nOrderCounter = 0;
            var sameItemsList = new List<AssemblyItemPartsListViewModel>();

            // Drops every selected item for which AncestorInList reports true against the
            // selection, so a node selected together with an ancestor is reached only through that
            // ancestor's descendants.
            selectedItems = selectedItems.Where(a => !a.AncestorInList(selectedItems)).ToList();

            foreach (AssemblyItemPartsListViewModel children in this.Children)
            {
                foreach (AssemblyItemPartsListViewModel selectedItem in selectedItems)
                {
                    if (children.Equals(selectedItem))
                    {
                        // AddItem may remove selectedItem from selectedItems. The break right
                        // after ends the loop before the enumerator moves on over the changed
                        // list.
                        AddItem(toReturn, children, sameItemsList, selectedItems, selectedItem, ref nOrderCounter);
                        AddItemChildren(toReturn, children, sameItemsList, ref nOrderCounter);
                        break;
                    }
                }

                // Runs for every root whether it matched or not, so selected nodes deeper in the
                // tree are still found. AddItem's Contains checks keep nodes that were already
                // added through an ancestor from being added twice.
                AddItemChildrenOfChildren(toReturn, sameItemsList, selectedItems, children, ref nOrderCounter);
            }

            return toReturn;
        }

        /// <summary>
        /// Adds the children of a node to the collection
        /// </summary>
        /// <param name="toReturn">The collection to add the node children into</param>
        /// <param name="sameItemsList">The collection that contains the cloned items</param>
        /// <param name="selectedItems">The selected items</param>
        /// <param name="children">The node</param>
        /// <param name="nOrderCounter">The order number for the current item</param>
        private void AddItemChildrenOfChildren(
          BindableCollection<AssemblyItemPartsListViewModel> toReturn,
          List<AssemblyItemPartsListViewModel> sameItemsList,
          List<AssemblyItemPartsListViewModel> selectedItems,
          AssemblyItemPartsListViewModel children,
          ref int nOrderCounter)
        {
            // Applies the same matching as the loop in GetTempCollection to each child, then
            // recurses into its children, so every depth is searched for selected nodes.
            foreach (AssemblyItemPartsListViewModel parent in children.Children)
            {
                foreach (AssemblyItemPartsListViewModel selectedItem in selectedItems)
                {
                    if (parent.Equals(selectedItem))
                    {
                        AddItem(toReturn, parent, sameItemsList, selectedItems, selectedItem, ref nOrderCounter);
                        AddItemChildren(toReturn, parent, sameItemsList, ref nOrderCounter);
                        break;
                    }
                }

                AddItemChildrenOfChildren(toReturn, sameItemsList, selectedItems, parent, ref nOrderCounter);
            }
        }

        /// <summary>
        /// Adds the children of a node to the collection
        /// </summary>
        /// <param name="toReturn">The collection to add the node children into</param>
        /// <param name="sameItemsList">The collection that contains the cloned items</param>
        /// <param name="children">The node</param>
        /// <param name="nOrderCounter">The order number for the current item</param>
        private void AddItemChildren(
          BindableCollection<AssemblyItemPartsListViewModel> toReturn,
          AssemblyItemPartsListViewModel children,
          List<AssemblyItemPartsListViewModel> sameItemsList,
          ref int nOrderCounter)
        {
            // Parts are leaves of the export, so their children are never expanded.
            if (children is PartsItemPartsListViewModel)
            {
                return;
            }

            foreach (AssemblyItemPartsListViewModel child in children.Children)
            {
                // When hidden parts are excluded, a child whose IsVisible is false is skipped
                // together with its whole subtree; a null IsVisible counts as visible.
                if (!ExportModel.IncludeHiddenParts)
                {
                    if (child.AssemblyBranchItemModel.IsVisible.HasValue)
                    {
                        if (!child.AssemblyBranchItemModel.IsVisible.Value)
                        {
                            continue;
                        }
                    }
                }

                // Null selection arguments mean descendants added here are never removed from the
                // selection list.
                AddItem(toReturn, child, sameItemsList, null, null, ref nOrderCounter);
                AddItemChildren(toReturn, child, sameItemsList, ref nOrderCounter);
            }
        }

        /// <summary>
        /// Adds a node into the collection
        /// </summary>
        /// <param name="toReturn">The collection to add the node into</param>
        private void AddItem(
          BindableCollection<AssemblyItemPartsListViewModel> toReturn,
          AssemblyItemPartsListViewModel item,
          List<AssemblyItemPartsListViewModel> sameItemsList,
          List<AssemblyItemPartsListViewModel> selectedItems,
          AssemblyItemPartsListViewModel selectedItem,
          ref int nOrderCounter)
        {
            // Example in hierarchic mode: assembly A holds parts P1 and P2 with equal prototypes.
            // A is added with order 0 and quantity 0, and P1 gets order 1 and quantity 1. For P2,
            // the loop finds P1 with the same parent, so P1's quantity becomes 2, P2 gets order -1
            // and P2 is not added. In flatten mode the same merge happens even when P1 and P2 sit
            // under different assemblies.
            bool shouldBeAdded = true;
            var newPartItem = item as PartsItemPartsListViewModel;

            foreach (AssemblyItemPartsListViewModel currentItem in toReturn)
            {
                // Only a part that is prototype-equal to an entry, and not yet in the result or in
                // sameItemsList, can be merged. Once merged it goes into sameItemsList, so later
                // entries skip it and each item raises a quantity at most once.
                if (!currentItem.IsPrototypeEqualTo(item) ||
                    toReturn.Contains(item) ||
                    sameItemsList.Contains(item)
                    || newPartItem == null)
                {
                    continue;
                }

                // Flatten merges equal parts anywhere in the tree, while the hierarchic branch
                // below merges them only when both have the same parent.
                if (ExportModel.Flatten)
                {
                    shouldBeAdded = false;

                    // If flatten, the order number will be reset to 0 at the end so that the parent item will be regenerated
                    item.OrderNumber = -1;
                    currentItem.Quantity++;
                    sameItemsList.Add(item);
                }
                else
                {
                    if (currentItem.Parent.Equals(item.Parent))
                    {
                        item.OrderNumber = -1;
                        currentItem.Quantity++;
                        shouldBeAdded = false;
                        sameItemsList.Add(item);
                    }
                }
            }

            // In flatten mode only parts are ever added. Assembly and scene nodes stay out of the
            // list, though their children are still visited by the callers.
            if (shouldBeAdded && ExportModel.Flatten && newPartItem != null && !toReturn.Contains(item))
            {
                item.OrderNumber = ++nOrderCounter;
                item.Quantity = 1;
                toReturn.Add(item);

                if (selectedItems != null && selectedItem != null)
                {
                    selectedItems.Remove(selectedItem);
                }

                return;
            }

            // Hierarchic mode adds assemblies as well as parts, but never the scene node.
            if (shouldBeAdded && !ExportModel.Flatten && !(item is SceneItemPartsListViewModel) && !toReturn.Contains(item))
            {
                if (newPartItem != null)
                {
                    item.OrderNumber = ++nOrderCounter;
                    item.Quantity = 1;
                    sameItemsList.Add(item);
                }
                else
                {
                    // Adding an assembly clears sameItemsList, which restarts the merge
                    // bookkeeping for the branch that follows. Assemblies get order 0 and quantity
                    // 0 and do not advance the counter.
                    sameItemsList.Clear();
                    item.OrderNumber = 0;
                    item.Quantity = 0;
                }

                toReturn.Add(item);

                if (selectedItems != null && selectedItem != null)
                {
                    selectedItems.Remove(selectedItem);
                }
            }
        }

        public void RefreshList()
        {
            if (_eventAggregator == null)
            {
                return;
            }

            // Without an aggregator nothing is published. The list and the current Flatten flag
            // are sent together, so receivers know which mode the list was built in.
            _eventAggregator.PublishOnUIThread(new ExportPartsListSelectAssemblyItemsMessage(GetTempCollection(), ExportModel.Flatten));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPartsTreeViewModel"/> class
        /// </summary>
        /// <param name="events">The events</param>
        /// <param name="assemblyBranchItemModel">The assembly branch item</param>
        public ExportPartsTreeViewModel(IEventAggregator events, AssemblyBranchItemModel assemblyBranchItemModel, string name, PartsListExportModel exportModel)
        {
            _eventAggregator = events;
            // Assigned before the subscription below, because RefreshList reads
            // ExportModel.Flatten.
            _exportModel = exportModel;

            _selectionModel = new TreeListViewSelectionModel<AssemblyItemPartsListViewModel>();
            SelectionModel.SubscribeToCollectionChanged(RefreshList);

            // Overwrites the static dictionary, so creating another instance also resets it for
            // any instance still alive.
            ExportPartsTreeViewModel.CancelSave = new Dictionary<AssemblyItemPartsListViewModel, bool>();

            Children = new BindableCollection<AssemblyItemPartsListViewModel>(new SceneItemPartsListViewModel[] { new SceneItemPartsListViewModel(name, assemblyBranchItemModel, null) });
        }
    }
}
