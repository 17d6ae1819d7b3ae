using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Analysis;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels.Drawing
{
    /// <summary>
    /// The drawings panel of a 2D document: a tree over the drawing root (sheets, views and their
    /// objects), its selection, and the requests its items publish.
    /// </summary>
    public class Browser2DDrawingsViewModel : BrowserSearchViewModel<DrawingItemViewModel>, IBrowser2DDrawingViewModel,
        IHandle<DrawingItemSelectedMessage>, IHandle<ShowOnlyMessage<DrawingItemViewModel>>, IHandle<TransformDialogMessage>,
        IHandle<AddDrawingMessage>, IHandle<DrawingItemMultiSelectMessage>
    {
        private readonly IWindowManager _windowManager;
        private readonly Document2DBrowserViewModel _document2DBrowserViewModel;
        private readonly Interactive2DCanvas _interactive2DCanvas;

        public Graphics2DModel Graphics2DModel
        {
            get { return (Graphics2DModel)GraphicsModel; }
        }

        public BindableCollection<DrawingItemViewModel> Children { get; } = new BindableCollection<DrawingItemViewModel>();

        public bool ViewsAndSceneCanBeSelected { get; set; }

        public DrawingItemViewModel[] GetSelectedDrawingItemViewModels()
        {
            return SelectionModel.SelectedItems.ToArray();
        }

        public DrawingItemModel[] GetSelectedDrawingItemModels()
        {
            return SelectionModel.SelectedItems.Select(a => a.DrawingItemModel).ToArray();
        }

        public void SelectDrawingItemModel(DrawingItemModel drawingItemModel, bool clearSelection = true)
        {
            SelectDrawingItemModels(new[] { drawingItemModel }, clearSelection);
        }

        public void SelectDrawingItemModels(DrawingItemModel[] drawingItemModels, bool clearSelection = true)
        {
            var items = drawingItemModels.Select(a => a?.DrawingItemViewModel as DrawingItemViewModel).Where(a => a != null).ToList();
            if (clearSelection)
            {
                SelectionModel.SelectItems(items);
            }
            else
            {
                SelectionModel.SetIsSelected(items, true);
            }
        }

        public void ClearSelectedDrawingItemModels()
        {
            SelectionModel.ClearSelection();
        }

        /// <summary>
        /// The selected items without those below another selected item.
        /// </summary>
        public List<DrawingItemModel> GetTopSelectedDrawingItemModels()
        {
            var selected = SelectionModel.SelectedItems.ToList();
            return selected.Where(a => !HasSelectedAncestor(a, selected)).Select(a => a.DrawingItemModel).ToList();
        }

        private static bool HasSelectedAncestor(DrawingItemViewModel item, List<DrawingItemViewModel> selected)
        {
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
            {
                if (selected.Contains(parent))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes a sheet from the tree and the drawing, after the user agrees when asked to.
        /// </summary>
        public void RemoveDrawing(SheetItemViewModel sheetItemViewModel, bool showConfirmation)
        {
            if (showConfirmation && MessageBox.Show(
                    Application.Current.TryFindResource("DeleteAllSelectedItemsConfirmation").ToString(),
                    Application.Current.TryFindResource("DeleteSelectedItems").ToString(),
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
            {
                return;
            }

            SelectionModel.ClearSelection();
            sheetItemViewModel.Parent?.RemoveChild(sheetItemViewModel);
            var model = sheetItemViewModel.DrawingItemModel;
            model.Parent?.Children.Remove(model);
            model.SegmentKey.Delete();
            model.Dispose();
            UpdateCanvas();
        }

        public IDrawingCompareResultsViewModel OpenDrawingCompareResultsDialog(DrawingCompareModel drawingCompareModel, float percentageDifference)
        {
            var drawingCompareViewModel = (DrawingCompareViewModel)Graphics2DModel.DrawingCompareViewModel;
            var resultsViewModel = new DrawingCompareResultsViewModel(_windowManager, Events, _document2DBrowserViewModel,
                drawingCompareModel, drawingCompareViewModel, _interactive2DCanvas, percentageDifference);
            _windowManager.ShowWindow(resultsViewModel, null, drawingCompareViewModel.CachedDrawingCompareResultsWindowSettingsByName);
            return resultsViewModel;
        }

        public override IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false)
        {
            _searchResults.Clear();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                var text = searchText;
                foreach (var item in Children.SelectMany(GetAllItems))
                {
                    if (item.Name?.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        _searchResults.Add(item);
                        if (item.Parent != null)
                        {
                            item.Parent.IsExpanded = true;
                        }
                        if (findFirst)
                            break;
                    }
                }
            }

            return _searchResults.Cast<ISelectable>().GetEnumerator();
        }

        private static IEnumerable<DrawingItemViewModel> GetAllItems(DrawingItemViewModel item)
        {
            return new[] { item }.Concat(item.Children.SelectMany(GetAllItems));
        }

        /// <summary>
        /// A click in the drawing selects the item in the tree; nothing clicked clears the
        /// selection unless it is kept.
        /// </summary>
        public void Handle(DrawingItemSelectedMessage message)
        {
            if (message.DrawingItemModel == null)
            {
                if (!message.KeepCurrentSelection)
                {
                    SelectionModel.ClearSelection();
                }
            }
            else
            {
                if (!message.KeepCurrentSelection)
                {
                    SelectionModel.ClearSelection();
                }

                var path = new List<DrawingItemModel>();
                for (DrawingItemModel model = message.DrawingItemModel; model != null; model = model.Parent)
                {
                    path.Insert(0, model);
                }
                Children.FirstOrDefault(a => a.DrawingItemModel == path[0])?.ItemSelected(path.ToArray(), 0, false);
            }

            if (message.UpdateCanvas)
            {
                UpdateCanvas();
            }
        }

        public void Handle(ShowOnlyMessage<DrawingItemViewModel> message)
        {
            foreach (var root in Children)
            {
                root.DrawingItemModel.SetIsVisible(false);
            }
            message.TargetObject.DrawingItemModel.SetIsVisible(true);
            foreach (var item in Children.SelectMany(GetAllItems))
            {
                item.NotifyOfIsCheckedChanged();
            }
            UpdateCanvas();
        }

        public void Handle(TransformDialogMessage message)
        {
            _windowManager.ShowWindow(new Transform2DDialogViewModel(Events, _interactive2DCanvas, this));
        }

        /// <summary>
        /// A drawing imported into the document is listed below its drawing root.
        /// </summary>
        public void Handle(AddDrawingMessage message)
        {
            var root = Children.FirstOrDefault(a => a.DrawingItemModel == message.DrawingItemModel.Parent);
            root?.AddChild((SheetItemViewModel)CreateItem(message.DrawingItemModel, root));
        }

        /// <summary>
        /// A window selection in this document's drawing selects the picked items in the tree.
        /// </summary>
        public void Handle(DrawingItemMultiSelectMessage message)
        {
            if (message.DrawingItems[0].Graphics2DModel == Graphics2DModel)
            {
                SelectDrawingItemModels(message.DrawingItems.ToArray(), !message.AddToCurrentSelection);
            }
        }

        /// <summary>
        /// The item view model for each model type, its children made first.
        /// </summary>
        private DrawingItemViewModel CreateItem(DrawingItemModel model, DrawingItemViewModel parent)
        {
            var children = new BindableCollection<DrawingItemViewModel>();
            DrawingItemViewModel item;
            switch (model)
            {
                case DrawingRootItemModel _:
                    item = new DrawingRootItemViewModel(model, children, this);
                    break;
                case SheetItemModel _:
                    item = new SheetItemViewModel(model, children, this);
                    break;
                case Graphics.Models.Drawing.ViewItemModel _:
                    item = new ViewItemViewModel(model, this);
                    break;
                default:
                    item = new DrawingItemViewModel(model, children, this);
                    break;
            }

            item.Parent = parent;
            if (model is DrawingBranchItemModel branch)
            {
                foreach (var child in branch.Children)
                {
                    item.Children.Add(CreateItem(child, item));
                }
            }
            return item;
        }

        public Browser2DDrawingsViewModel(IEventAggregator events, IWindowManager windowManager, Document2DBrowserViewModel document2DBrowserViewModel,
            Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas.Graphics2DModel)
        {
            _windowManager = windowManager;
            _document2DBrowserViewModel = document2DBrowserViewModel;
            _interactive2DCanvas = interactive2DCanvas;

            var root = CreateItem(Graphics2DModel.DrawingRoot, null);
            Children.Add(root);
            root.IsExpanded = true;
        }
    }
}
