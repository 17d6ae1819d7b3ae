/*
 * Keeps the markup browser tree in step with the graphics model: it builds one group view model
 * each for notes, dimensions and placeholders, and reacts to event-aggregator messages for created
 * or undone markups, selections, multi-selections and tree commands. Tree commands act on a fresh
 * snapshot of the selected markup items and end by redrawing the canvas. Unit and decimal changes
 * are gathered into one aggregate transaction that is pushed to the graphics model. Subclasses
 * override the empty virtual hooks to add coordinate systems, stamps and shapes, and they store
 * the column layout held in a shared ColumnsModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Caliburn.Micro;
using MahApps.Metro.Controls;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Transactions;
using SpinFire.Viewer.Views.Markups;
using Application = System.Windows.Application;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public abstract class BrowserMarkupsViewModel : BrowserSearchViewModel<BrowserMarkupsTreeViewItemViewModel>,
        IHandle<MarkupCreatedMessage>, 
        IHandle<MarkupMultiSelectMessage>, 
        IHandle<MarkupSelectedMessage>,
        IHandle<MarkupTreeMessage>,
        IColumnContainer
    {
        /// <summary>
        /// Each id is sent inside a ContextMenuMessage. ShowContextMenu chooses among the three
        /// multi-select ids, and SendSingleSelectContextMenuMessage chooses among the rest by the
        /// item's type.
        /// </summary>
        private const string MultiSelectContextMenuId = "MultiSelectContextMenu";
        private const string NotesMultiSelectContextMenuId = "NotesMultiSelectContextMenu";
        private const string MeasurementsMultiSelectContextMenuId = "MeasurementsMultiSelectContextMenu";
        private const string NoteContextMenuId = "NoteContextMenu";
        private const string Note2DContextMenuId = "Note2DContextMenu";
        private const string DimensionContextMenuId = "DimensionContextMenu";
        private const string StampContextMenuId = "StampContextMenu";
        private const string LineContextMenuId = "LineContextMenu";
        private const string ClosedPolylineContextMenuId = "ClosedPolylineContextMenu";
        private const string ShapeWithTextContextMenuId = "ShapeWithTextContextMenu";
        private const string LengthDimensionContextMenuId = "LengthDimensionContextMenu";
        private const string TubeLengthDimensionContextMenuId = "TubeLengthDimensionContextMenu";
        private const string BoundaryAreaWithSurfaceContextMenuId = "BoundaryAreaWithSurfaceContextMenu";
        private const string SectionCutDimensionContextMenuId = "SectionCutDimensionContextMenu";
        private const string BoundaryVolumeBySurfacesContextMenuId = "BoundaryVolumeBySurfacesContextMenu";
        private const string ShadowDimensionContextMenuId = "ShadowDimensionContextMenu";
        private const string AngularDimensionContextMenuId = "AngularDimensionContextMenu";
        private const string TwoEdgeAngleContextMenuId = "TwoEdgeAngleContextMenu";
        private const string TwoEdgeIntersectionPointContextMenuId = "TwoEdgeIntersectionPointContextMenu";
        private const string WeightDimensionContextMenuId = "WeightDimensionContextMenu";
        private const string ArcCenterContextMenuId = "ArcCenterContextMenu";
        private const string PlaceholderContextMenuId = "PlaceholderContextMenu";
        private const string ArcCenterToItemContextMenuId = "ArcCenterToItemContextMenu";
        private const string DistanceContextMenuId = "DistanceContextMenu";

        /// <summary>
        /// Set at the end of the first Dispose call so that any later call returns at once.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Built from the columnsData string given to the constructor, and read and updated through
        /// ColumnsDataByName and UpdateColumnData.
        /// </summary>
        protected readonly ColumnsModel _columnsModel;

        public abstract void SaveColumnsData();

        /// <summary>
        /// Maps a column tag name to a pair of its display order and its width.
        /// </summary>
        public Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName
        {
            get => _columnsModel.ColumnsDataByName;
        }

        public void UpdateColumnData(string columnTagName, int columnOrder, double columnWidth)
        {
            _columnsModel.UpdateColumnData(columnTagName, columnOrder, columnWidth);
        }
        
        /// <summary>
        /// Builds a new list on every read and drops selected entries that are not markup items,
        /// such as group rows. Loops that delete or toggle items therefore walk a snapshot, not the
        /// live selection.
        /// </summary>
        public List<MarkupItemViewModel> SelectedItems 
        {
            get => SelectionModel.SelectedItems.OfType<MarkupItemViewModel>().ToList();
        }

        public DocumentBrowserViewModel DocumentBrowserViewModel { get; private set; }
        public PlaceholderGroupItemViewModel PlaceholderGroupItemViewModel { get; private set; }
        public NotesGroupItemViewModel NotesGroupItemViewModel { get; private set; }
        public DimensionsGroupItemViewModel DimensionsGroupItemViewModel { get; private set; }
        public BindableCollection<MarkupGroupItemViewModel> MarkupGroupItemViewModels { get; private set; }

        /// <summary>
        /// Returns false as soon as one selected item is a global coordinates item. An empty
        /// selection gives true, because All over no items is true.
        /// </summary>
        public bool SelectedItemsCanBeDeleted
        {
            get => SelectedItems.All(a => a is not GlobalCoordinatesItemViewModel);
        }

        /// <summary>
        /// The notes group is added to MarkupGroupItemViewModels before the dimensions group, and
        /// search and group refresh visit them in that order. The placeholder group is created but
        /// never added to that collection, so PerformSearch and UpdateGroupsIsChecked skip it.
        /// </summary>
        protected BrowserMarkupsViewModel(IEventAggregator events, IWindowManager windowManager,
            DocumentBrowserViewModel documentBrowserViewModel, GraphicsModel graphicsModel,
            string columnsData)
            : base(events, graphicsModel)
        {
            _columnsModel = new ColumnsModel(columnsData);
            // The inherited results list must exist before the first PerformSearch, which clears
            // it and then fills it.
            _searchResults = new List<BrowserMarkupsTreeViewItemViewModel>();

            DocumentBrowserViewModel = documentBrowserViewModel;
            MarkupGroupItemViewModels = new BindableCollection<MarkupGroupItemViewModel>();

            NotesGroupItemViewModel = new NotesGroupItemViewModel(events, windowManager, this, graphicsModel.MarkupsModel.NotesModel);
            MarkupGroupItemViewModels.Add(NotesGroupItemViewModel);

            DimensionsGroupItemViewModel = new DimensionsGroupItemViewModel(events, windowManager, this, graphicsModel.MarkupsModel.DimensionsModel);
            MarkupGroupItemViewModels.Add(DimensionsGroupItemViewModel);

            PlaceholderGroupItemViewModel = new PlaceholderGroupItemViewModel(events, windowManager, this, graphicsModel.MarkupsModel.PlaceholderGroupModel);
        }
        
        /// <summary>
        /// Inverts each selected item's own checked state, so a mixed selection is flipped item by
        /// item and not set to one common value. The flags record which kinds were touched, so that
        /// each group refresh runs once after the loop. Example: with two notes and one dimension
        /// selected, all three are toggled, the notes group and the dimensions group are each
        /// refreshed once, and the canvas is redrawn once. Items of any other type are left
        /// unchanged.
        /// </summary>
        private void HideShowSelectedItems()
        {
            var updateCoordinateSystemVisibility = false;
            var updateNoteGroupVisibility = false;
            var updateDimensionGroupVisibility = false;
            var updateStampVisibility = false;
            var updateShapeVisibility = false;

            foreach (var item in SelectedItems)
            {
                // The first matching type test handles the item, and continue skips the remaining
                // tests.
                if (item is CoordinateSystemItemViewModel)
                {
                    item.SetIsChecked((!item.IsChecked).Value);
                    updateCoordinateSystemVisibility = true;
                    continue;
                }

                if (item is NoteItemViewModel)
                {
                    item.SetIsChecked((!item.IsChecked).Value);
                    updateNoteGroupVisibility = true;
                    continue;
                }

                if (item is DimensionItemViewModel)
                {
                    item.SetIsChecked((!item.IsChecked).Value);
                    updateDimensionGroupVisibility = true;
                    continue;
                }

                if (item is StampItemViewModel)
                {
                    item.SetIsChecked((!item.IsChecked).Value);
                    updateStampVisibility = true;
                    continue;
                }

                if (item is ShapeItemViewModel)
                {
                    item.SetIsChecked((!item.IsChecked).Value);
                    updateShapeVisibility = true;
                    continue;
                }
            }

            // Coordinate systems, stamps and shapes have no group here, so their refresh goes
            // through the virtual hooks that subclasses override.
            if (updateCoordinateSystemVisibility)
            {
                OnCoordinateSystemVisibilityChanged();
            }

            if (updateNoteGroupVisibility)
            {
                NotesGroupItemViewModel.UpdateIsChecked(false);
            }

            if (updateDimensionGroupVisibility)
            {
                DimensionsGroupItemViewModel.UpdateIsChecked(false);
            }

            if (updateStampVisibility)
            {
                OnStampVisibilityChanged();
            }

            if (updateShapeVisibility)
            {
                OnShapesVisibilityChanged();
            }

            // The redraw runs even when no selected item matched any type.
            GraphicsModel.UpdateCanvas();
        }

        /// <summary>
        /// Refreshes the group's checked state only when the caller asked for it, and always passes
        /// false to the group.
        /// </summary>
        protected static void UpdateIsChecked(MarkupGroupItemViewModel markupGroupItemViewModel, bool updateIsChecked)
        {
            if (updateIsChecked)
            {
                markupGroupItemViewModel.UpdateIsChecked(false);
            }
        }

        /// <summary>
        /// These hooks do nothing in this class. A subclass that shows coordinate systems, stamps
        /// or shapes overrides them, and HideShowSelectedItems calls the visibility hooks.
        /// </summary>
        protected virtual void OnCoordinateSystemVisibilityChanged() {}
        protected virtual void DeleteCoordinateSystem(CoordinateSystemItemViewModel coordinateSystemItemViewModel) {}
        protected virtual void OnStampDeleted(MarkupItemViewModel item) {}
        protected virtual void OnStampVisibilityChanged() {}
        protected virtual void OnShapeDeleted(MarkupItemViewModel item) {}
        protected virtual void OnShapesVisibilityChanged() {}

        /// <summary>
        /// Flips each item's lock on its own. No canvas redraw follows, unlike the other toggles.
        /// </summary>
        private void LockPositionSelectedItems()
        {
            foreach (var item in SelectedItems)
            {
                item.LockPosition = !item.LockPosition;
            }
        }

        /// <summary>
        /// Flips stay-on-top item by item, then redraws the canvas once for the whole selection.
        /// </summary>
        private void StayOnTopSelectedItems()
        {
            foreach (var item in SelectedItems)
            {
                item.SetStayOnTop(!item.StayOnTop);
            }
            
            GraphicsModel.UpdateCanvas();
        }
        
        /// <summary>
        /// Child group view models are released only on the managed path. The base class is then
        /// disposed in every case, apart from a repeated call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            
            if (disposing)
            {
                PlaceholderGroupItemViewModel?.Dispose();
                NotesGroupItemViewModel?.Dispose();
                DimensionsGroupItemViewModel?.Dispose();

                foreach (var markupGroupItemViewModel in MarkupGroupItemViewModels)
                {
                    markupGroupItemViewModel.Dispose();
                }
            }

            _isDisposed = true;
            
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Takes the first BrowserMarkupsView found among the element's children, then looks up the
        /// element named "TreeView" in that view's namescope. The result is null when no view is
        /// found or when the named element is not a TreeListView.
        /// </summary>
        protected override TreeListView FindTreeListView(FrameworkElement frameworkElement)
        {
            var browserMarkupsView =
                TreeHelper.FindChildren<BrowserMarkupsView>(frameworkElement, false).FirstOrDefault();

            return browserMarkupsView?.FindName("TreeView") as TreeListView;
        }

        /// <summary>
        /// Matches a case-insensitive substring with invariant culture, adds the item to the
        /// results, and expands its collapsed parent group so the match can be seen. It returns
        /// true only for a match when findFirst is set, which tells PerformSearch to stop. An empty
        /// search string matches every item, because IndexOf of an empty string returns 0.
        /// </summary>
        private bool SearchInMarkupsItems(string toSearch, MarkupItemViewModel markupItemViewModel, bool findFirst)
        {
            if (markupItemViewModel != null && markupItemViewModel.Name.IndexOf(toSearch, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                _searchResults.Add(markupItemViewModel);

                if (markupItemViewModel.MarkupGroupItemViewModel != null && !markupItemViewModel.MarkupGroupItemViewModel.IsExpanded)
                {
                    markupItemViewModel.MarkupGroupItemViewModel.IsExpanded = true;
                }

                if (findFirst)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called by nothing in this class. Subclasses that list coordinate systems supply the
        /// body.
        /// </summary>
        protected virtual void AddCoordinateSystem(CoordinateSystemModel coordinateSystemModel) {}

        /// <summary>
        /// Publishes the underlying markup models, not the view models, for whichever component
        /// handles copying.
        /// </summary>
        private void CopySelectedItems()
        {
            var markups = SelectedItems.Select(a => a.MarkupModel).ToList();
            Events.PublishOnUIThread(new CopyMarkupsMessage(markups));
        }

        /// <summary>
        /// Confirmation text and title come from application resources. Deleting from the
        /// SelectedItems snapshot keeps the loop valid while items leave the selection, and the
        /// canvas is redrawn once after every item is removed.
        /// </summary>
        private void DeleteSelectedItems()
        {
            var messageBoxResult = MessageBox.Show(
                Application.Current.TryFindResource("DeleteAllSelectedItemsConfirmation").ToString(),
                Application.Current.TryFindResource("DeleteSelectedItems").ToString(),
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (messageBoxResult == MessageBoxResult.Yes)
            {
                foreach (var item in SelectedItems)
                {
                    item.Delete(false, false);
                }
                
                GraphicsModel.UpdateCanvas();
            }
        }
        
        /// <summary>
        /// Acts only on selected dimension items and flips each item's unit display on its own.
        /// Other markup types in the selection are ignored.
        /// </summary>
        private void DisplayUnits()
        {
            var items = SelectionModel.SelectedItems.OfType<DimensionItemViewModel>();
            foreach (var item in items)
            {
                item.SetDisplayUnits(!item.DisplayUnits);
            }
            
            GraphicsModel.UpdateCanvas();
        }
        
        /// <summary>
        /// Acts only on dimension items in the selection and redraws the canvas once after all of
        /// them are changed.
        /// </summary>
        public void SetDecimalAsEnvironment()
        {
            var items = SelectionModel.SelectedItems.OfType<DimensionItemViewModel>();
            foreach (var item in items)
            {
                item.SetDecimalsAsEnvironment();
            }
            
            GraphicsModel.UpdateCanvas();
        }

        /// <summary>
        /// The argument comes from a message's ExtraParameter, and any value that is not a boxed
        /// int is ignored. For example, the string "3" changes nothing. Each dimension whose
        /// decimal places differ gets its own transaction, which is applied at once and then
        /// gathered into one aggregate, so an undo reverses them together. Example: dimensions at
        /// 2, 3 and 2 places set to 2 add a single sub-transaction, for the one with 3.
        /// </summary>
        public void SetDecimalPlaces(object decimalPlaces)
        {
            if (decimalPlaces is int intDecimalPlaces)
            {
                var transaction = new AggregateTransaction(TransactionType.DecimalPlaces);
                var dimensions = SelectionModel.SelectedItems.OfType<DimensionItemViewModel>();
                foreach (var dimension in dimensions)
                {
                    if (dimension.DecimalPlaces != intDecimalPlaces)
                    {
                        var itemPropertyTransaction = new ItemPropertyTransaction(dimension.DimensionModel, intDecimalPlaces);
                        itemPropertyTransaction.Apply();
                        transaction.Push(itemPropertyTransaction);
                    }
                }
                
                // The aggregate is pushed to the graphics model, and the canvas redrawn, only when
                // Close returns true.
                if (transaction.Close())
                {
                    GraphicsModel.Push(transaction);
                    GraphicsModel.UpdateCanvas();
                }
            }
        }

        /// <summary>
        /// The argument is parsed case-insensitively as a LengthUnit first, and as an AngularUnit
        /// only when that fails. A name that is valid in both enums therefore changes only length
        /// dimensions. Enum.TryParse also accepts numeric text, so an argument such as "1" is taken
        /// as a length unit and the angular branch is never reached. When neither parse succeeds,
        /// the empty aggregate is still closed.
        /// </summary>
        public void SetUnits(object unit)
        {
            var transaction = new AggregateTransaction(TransactionType.SetValues);

            if (Enum.TryParse(unit.ToString(), true, out LengthUnit lengthUnit))
            {
                var dimensions = SelectionModel.SelectedItems.OfType<LengthDimensionItemViewModel>();
                foreach (var dimension in dimensions)
                {
                    // Dimensions already in the target unit add no transaction, so they take no
                    // part in the undo step.
                    if (dimension.LengthUnit != lengthUnit)
                    {
                        var itemPropertyTransaction = new ItemPropertyTransaction((LengthDimensionModel)dimension.MarkupModel, lengthUnit);
                        itemPropertyTransaction.Apply();
                        transaction.Push(itemPropertyTransaction);
                    }
                }
            }
            else if (Enum.TryParse(unit.ToString(), true, out AngularUnit angularUnit))
            {
                var dimensions = SelectionModel.SelectedItems.OfType<AngularDimensionItemViewModel>();
                foreach (var dimension in dimensions)
                {
                    if (dimension.AngularUnit != angularUnit)
                    {
                        var itemPropertyTransaction = new ItemPropertyTransaction((AngularDimensionModel)dimension.MarkupModel, angularUnit);
                        itemPropertyTransaction.Apply();
                        transaction.Push(itemPropertyTransaction);
                    }
                }
            }

            if (transaction.Close())
            {
                GraphicsModel.Push(transaction);
                GraphicsModel.UpdateCanvas();
            }
        }

        /// <summary>
        /// Every created markup is first linked to each of its user views. The Contains check keeps
        /// a markup from being added twice when it is created again, for example on redo. After
        /// that the markup is routed by type into its group. Notes and dimensions also publish a
        /// change-counter increase, and placeholders do not. Markups of other types are only linked
        /// to their views here, and overrides handle the rest.
        /// </summary>
        protected virtual void OnMarkupCreated(MarkupModel markup, bool updateMarkupGroupItemIsChecked)
        {
            // link markup to views
            foreach (var userView in markup.UserViews)
            {
                if (!userView.MarkupModels.Contains(markup))
                {
                    userView.MarkupModels.Add(markup);
                }
            }

            if (markup is PlaceholderModel placeholderModel)
            {
                PlaceholderGroupItemViewModel.GroupModel.AddMarkupModel(placeholderModel);
                UpdateIsChecked(PlaceholderGroupItemViewModel, updateMarkupGroupItemIsChecked);
                return;
            }

            if (markup is NoteModel noteModel)
            {
                NotesGroupItemViewModel.GroupModel.AddMarkupModel(noteModel);
                Events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
                UpdateIsChecked(NotesGroupItemViewModel, updateMarkupGroupItemIsChecked);
                return;
            }

            if (markup is DimensionModel dimensionModel)
            {
                DimensionsGroupItemViewModel.GroupModel.AddMarkupModel(dimensionModel);
                Events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
                UpdateIsChecked(DimensionsGroupItemViewModel, updateMarkupGroupItemIsChecked);
                return;
            }
        }

        /// <summary>
        /// The undo counterpart of OnMarkupCreated, with each type handed to its group's
        /// UncreateMarkup. Links to user views are not removed in this method.
        /// </summary>
        protected virtual void OnMarkupUncreated(MarkupModel markup, bool updateMarkupGroupItemIsChecked)
        {
            if (markup is PlaceholderModel placeholderModel)
            {
                PlaceholderGroupItemViewModel.UncreateMarkup(placeholderModel, updateMarkupGroupItemIsChecked);
                return;
            }

            if (markup is NoteModel noteModel)
            {
                NotesGroupItemViewModel.UncreateMarkup(noteModel, updateMarkupGroupItemIsChecked);
                return;
            }

            if (markup is DimensionModel dimensionModel)
            {
                DimensionsGroupItemViewModel.UncreateMarkup(dimensionModel, updateMarkupGroupItemIsChecked);
            }
        }

        /// <summary>
        /// Returns the first view model attached to the markup that is a MarkupItemViewModel, or
        /// null if there is none.
        /// </summary>
        protected virtual MarkupItemViewModel FindMarkup(MarkupModel markup)
        {
            return markup.ViewModels.Find(a => a is MarkupItemViewModel) as MarkupItemViewModel;
        }

        /// <summary>
        /// The tests run from top to bottom and the first match publishes its menu, so a view model
        /// that fits several tests gets the menu of the earliest one. Edge-bounded and
        /// vertex-bounded areas share one menu. A minimum-distance arc-centre item matches the
        /// arc-centre menu only while SupportsCenterline is true, and otherwise falls through to
        /// the later tests. The method returns false, and publishes nothing, when no type matches,
        /// so overrides can call it and then handle their own types.
        /// </summary>
        protected virtual bool SendSingleSelectContextMenuMessage(MarkupItemViewModel markupItemViewModel)
        {
            if (markupItemViewModel is PlaceholderItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(PlaceholderContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is Note2DItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(Note2DContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is NoteItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(NoteContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is ArcCenterToArcCenterItemViewModel ||
                markupItemViewModel is ArcCenterToEdgeItemViewModel ||
                markupItemViewModel is ArcCenterToSurfacePointItemViewModel ||
                markupItemViewModel is MinimumDistanceArcCenterToSurfaceItemViewModel { SupportsCenterline: true })
            {
                Events.PublishOnUIThread(new ContextMenuMessage(ArcCenterToItemContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is ArcDimensionItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(ArcCenterContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is TwoEdgeIntersectionPointItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(TwoEdgeIntersectionPointContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is TubeLengthItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(TubeLengthDimensionContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is DistanceItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(DistanceContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is TwoEdgeAngleItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(TwoEdgeAngleContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is AngularDimensionItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(AngularDimensionContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is SectionCutDimensionItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(SectionCutDimensionContextMenuId, markupItemViewModel));
                return true;
            }
            
            if (markupItemViewModel is BoundaryAreaByEdgesItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(BoundaryAreaWithSurfaceContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is BoundaryVolumeBySurfacesItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(BoundaryVolumeBySurfacesContextMenuId, markupItemViewModel));
                return true;
            }
            
            if (markupItemViewModel is ProjectionAreaItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(ShadowDimensionContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is BoundaryAreaByVerticesItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(BoundaryAreaWithSurfaceContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is LengthDimensionItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(LengthDimensionContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is WeightDimensionItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(WeightDimensionContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is DimensionItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(DimensionContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is StampItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(StampContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is Polyline2DItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(LineContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is ClosedPolyline2DItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(ClosedPolylineContextMenuId, markupItemViewModel));
                return true;
            }

            if (markupItemViewModel is ShapeWithTextItemViewModel)
            {
                Events.PublishOnUIThread(new ContextMenuMessage(ShapeWithTextContextMenuId, markupItemViewModel));
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Clears the shared results, then checks each group's name and then the names of its
        /// items. With findFirst set, a matching group name breaks the outer loop, so items inside
        /// that group are not searched. A matching item returns at once. Without findFirst, every
        /// matching group and item is collected in tree order. The returned enumerator walks the
        /// shared list, so it becomes invalid once the next search clears that list.
        /// </summary>
        public override IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false)
        {
            _searchResults.Clear();
            foreach (var markupGroupItemViewModel in MarkupGroupItemViewModels)
            {
                if (markupGroupItemViewModel.Name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    _searchResults.Add(markupGroupItemViewModel);
                
                    if (findFirst)
                    {
                        break;
                    }
                }

                foreach (var markupItemViewModel in markupGroupItemViewModel.MarkupItemViewModels)
                {
                    if (SearchInMarkupsItems(searchText, markupItemViewModel, findFirst))
                    {
                        return _searchResults.GetEnumerator();
                    }
                }
            }

            return _searchResults.GetEnumerator();
        }

        /// <summary>
        /// Visits only the groups in MarkupGroupItemViewModels, so the placeholder group is not
        /// refreshed. It passes true, whereas the other refreshes in this class pass false.
        /// </summary>
        public void UpdateGroupsIsChecked()
        {
            foreach (var markupGroupItemViewModel in MarkupGroupItemViewModels)
            {
                markupGroupItemViewModel.UpdateIsChecked(true);
            }
        }

        /// <summary>
        /// Arguments that are not a ViewItemModel are ignored without any message.
        /// </summary>
        private void OpenUserViewModel(object arg)
        {
            if (arg is ViewItemModel viewItemModel)
            {
                Events.PublishOnUIThread(new ViewItemModelMessage(viewItemModel));
            }
        }

        /// <summary>
        /// With a single selection, the menu depends on the item's type. With a multi-selection, it
        /// depends on SelectionModel.ContextMenuId: 1 gives the notes menu, 2 gives the
        /// measurements menu, and any other value gives the general one. When neither a single nor
        /// a multi-selection holds, nothing is published.
        /// </summary>
        private void ShowContextMenu(MarkupItemViewModel markupItemViewModel)
        {
            if (SelectionModel.IsSingleSelect)
            {
                SendSingleSelectContextMenuMessage(markupItemViewModel);

                return;
            }

            if (SelectionModel.IsMultiSelect)
            {
                switch (SelectionModel.ContextMenuId)
                {
                    case 1:
                        Events.PublishOnUIThread(new ContextMenuMessage(NotesMultiSelectContextMenuId, markupItemViewModel));
                        break;
                    case 2:
                        Events.PublishOnUIThread(new ContextMenuMessage(MeasurementsMultiSelectContextMenuId, markupItemViewModel));
                        break;
                    default:
                        Events.PublishOnUIThread(new ContextMenuMessage(MultiSelectContextMenuId, markupItemViewModel));
                        break;
                }
            }
        }

        /// <summary>
        /// An undo of a creation arrives as the same message with IsUndoing set, and the markup is
        /// then removed from its group.
        /// </summary>
        public void Handle(MarkupCreatedMessage message)
        {
            var markup = message.MarkupModel;
            
            if (message.IsUndoing)
            {
                OnMarkupUncreated(markup, message.UpdateMarkupGroupItemIsChecked);
                return;
            }
            
            OnMarkupCreated(markup, message.UpdateMarkupGroupItemIsChecked);
        }

        /// <summary>
        /// A null markup without KeepCurrentSelection clears the whole selection. Otherwise the
        /// markup's view model is looked up, and without KeepCurrentSelection its selection is
        /// inverted, so selecting an already selected markup deselects it. Scrolling and the
        /// context menu still run when the current selection is kept. Placeholder items are never
        /// scrolled into view. If no view model is found, nothing is selected, scrolled or shown.
        /// </summary>
        public void Handle(MarkupSelectedMessage message)
        {
            if (message.MarkupModel == null && !message.KeepCurrentSelection)
            {
                SelectionModel.ClearSelection();
            }
            else
            {
                var markupItemViewModel = message.MarkupModel != null ? FindMarkup(message.MarkupModel) : null;
                // Contains(null) is false, so a missing view model counts as not being a
                // placeholder.
                var placeholderItemViewModel = PlaceholderGroupItemViewModel.MarkupItemViewModels.Contains(markupItemViewModel);

                if (markupItemViewModel != null)
                {
                    if (!message.KeepCurrentSelection)
                    {
                        SelectionModel.SetIsSelected(markupItemViewModel, !markupItemViewModel.IsSelected, true, true);
                    }

                    if (TreeView != null && !placeholderItemViewModel)
                    {
                        ScrollItemToView(markupItemViewModel);
                    }

                    if (message.ShowContextMenu)
                    {
                        ShowContextMenu(markupItemViewModel);
                    }
                }
            }

            // The flag stays true only if it was already true and the message asks for a canvas
            // update. Example: UpdateCanvas false clears the flag before TryUpdateViews runs.
            BrowserCommonViewModel.ViewsNeedUpdate = message.UpdateCanvas && BrowserCommonViewModel.ViewsNeedUpdate;
            TryUpdateViews();
        }

        /// <summary>
        /// The views-update lock is held while every markup is processed and released afterwards.
        /// Without ReverseSelection each found item is selected. With it, each item's selection is
        /// inverted. Example: ReverseSelection true turns a selected item off and an unselected
        /// item on. Markups without a view model are skipped. Unlike the single-select handler,
        /// this one clears ViewsNeedUpdate and does not call TryUpdateViews.
        /// </summary>
        public void Handle(MarkupMultiSelectMessage message)
        {
            BrowserCommonViewModel.IsViewsNeedUpdateLocked = true;

            foreach (var markupModel in message.Markups)
            {
                var markupItemViewModel = FindMarkup(markupModel);
                if (markupItemViewModel != null)
                {
                    var select = !message.ReverseSelection || !markupItemViewModel.IsSelected;
                    SelectionModel.SetIsSelected(markupItemViewModel, select, true, true);
                }
            }

            BrowserCommonViewModel.IsViewsNeedUpdateLocked = false;
            BrowserCommonViewModel.ViewsNeedUpdate = false;
        }

        /// <summary>
        /// Message types without a case are ignored. Only Units, DecimalPlaces and UserView read
        /// ExtraParameter, and each of them checks or parses it.
        /// </summary>
        public void Handle(MarkupTreeMessage message)
        {
            switch (message.Type)
            {
                case MarkupTreeMessage.MessageType.HideShow:
                    HideShowSelectedItems();
                    break;
                
                case MarkupTreeMessage.MessageType.Copy:
                    CopySelectedItems();
                    break;

                case MarkupTreeMessage.MessageType.Delete:
                    DeleteSelectedItems();
                    break;

                case MarkupTreeMessage.MessageType.LockPosition:
                    LockPositionSelectedItems();
                    break;

                case MarkupTreeMessage.MessageType.StayOnTop:
                    StayOnTopSelectedItems();
                    break;

                case MarkupTreeMessage.MessageType.DisplayUnits:
                    DisplayUnits();
                    break;

                case MarkupTreeMessage.MessageType.DecimalAsEnvironment:
                    SetDecimalAsEnvironment();
                    break;

                case MarkupTreeMessage.MessageType.Units:
                    SetUnits(message.ExtraParameter);
                    break;

                case MarkupTreeMessage.MessageType.DecimalPlaces:
                    SetDecimalPlaces(message.ExtraParameter);
                    break;

                case MarkupTreeMessage.MessageType.UserView:
                    OpenUserViewModel(message.ExtraParameter);
                    break;
            }
        }
    }
}
