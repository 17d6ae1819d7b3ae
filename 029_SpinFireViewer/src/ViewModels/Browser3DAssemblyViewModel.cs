using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Transactions;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Analysis;
using SpinFire.Viewer.ViewModels.Assembly;
using SpinFire.Viewer.ViewModels.Packing;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The assembly panel: a tree over one scene (the document's, or the compared model's in the
    /// model compare results), its selection, and the requests its items publish
    /// (AssemblyTreeMessage). While an update is under way (BeginUpdate/EndUpdate), the items'
    /// visibility notices are held and raised once at the end.
    /// </summary>
    public class Browser3DAssemblyViewModel : BrowserSearchViewModel<AssemblyItemViewModel>, IBrowser3DAssemblyViewModel,
        IHandle<AssemblyTreeMessage>, IHandle<AssemblyItemSelectedMessage>, IHandle<AssemblyItemMultiSelectMessage>,
        IHandle<RenderingForSelectedAssemblyItemsMessage>
    {
        private readonly ICustomMainWindowManager _windowManager;
        private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        private readonly Interactive3DCanvas _interactive3DCanvas;
        private readonly Graphics3DModel _graphics3DModel;
        private int _updateCounter;
        private ModelCompareResultsViewModel _modelCompareResultsViewModel;
        private PackingResultsViewModel _packingResultsViewModel;
        private AnalysisResultsViewModel _analysisResultsViewModel;

        public BindableCollection<AssemblyItemViewModel> Children { get; } = new BindableCollection<AssemblyItemViewModel>();

        public List<MaterialViewModel> Materials { get; }

        /// <summary>
        /// Items whose visibility notices wait for EndUpdate.
        /// </summary>
        public HashSet<AssemblyItemViewModel> HeldNotificationItems { get; } = new HashSet<AssemblyItemViewModel>();

        public bool HoldNotification
        {
            get { return _updateCounter > 0; }
        }

        /// <summary>
        /// The attribute shown in the tree's extra column; no column while it is blank.
        /// </summary>
        public string AdditionalColumnName { get; set; }

        public bool UseAdditionalColumn
        {
            get { return !string.IsNullOrEmpty(AdditionalColumnName); }
        }

        public bool RepresentationItemsCanBeSelected { get; set; }

        public bool IsModelCompareResultsViewModelActive
        {
            get { return _modelCompareResultsViewModel?.IsActive == true; }
        }

        /// <summary>
        /// A part can be added under one selected branch.
        /// </summary>
        public bool SelectedItemsCanBeAdded
        {
            get { return SelectionModel.IsSingleSelect && SelectionModel.SelectedItems.First() is AssemblyBranchItemViewModel; }
        }

        /// <summary>
        /// Only branches below the scene can be deleted.
        /// </summary>
        public bool SelectedItemsCanBeDeleted
        {
            get { return SelectionModel.SelectedItems.Any() && SelectionModel.SelectedItems.All(a => a is AssemblyBranchItemViewModel && !(a is SceneItemViewModel)); }
        }

        public void BeginUpdate()
        {
            _updateCounter++;
        }

        public void EndUpdate()
        {
            if (_updateCounter == 0 || --_updateCounter > 0)
                return;

            var items = HeldNotificationItems.ToList();
            HeldNotificationItems.Clear();
            foreach (var item in items)
            {
                item.NotifyOfIsCheckedChanged();
            }
        }

        /// <summary>
        /// The selected items without those below another selected item.
        /// </summary>
        public List<AssemblyItemModel> GetTopSelectedAssemblyItemModels()
        {
            var selected = SelectionModel.SelectedItems.ToList();
            return selected.Where(a => !a.AncestorInList(selected)).Select(a => a.AssemblyItemModel).ToList();
        }

        public AssemblyItemModel[] GetSelectedAssemblyItemModels()
        {
            return SelectionModel.SelectedItems.Select(a => a.AssemblyItemModel).ToArray();
        }

        public IAssemblyItemViewModel[] GetSelectedAssemblyItemViewModels()
        {
            return SelectionModel.SelectedItems.Cast<IAssemblyItemViewModel>().ToArray();
        }

        public void SelectAssemblyItemModel(AssemblyItemModel assemblyItemModel, bool clearSelection = true)
        {
            SelectAssemblyItemModels(new[] { assemblyItemModel }, clearSelection);
        }

        public void SelectAssemblyItemModels(AssemblyItemModel[] assemblyItemModels, bool clearSelection = true)
        {
            var items = assemblyItemModels.Select(a => a?.GetAssemblyItemViewModel() as AssemblyItemViewModel).Where(a => a != null).ToList();
            if (clearSelection)
            {
                SelectionModel.SelectItems(items);
            }
            else
            {
                SelectionModel.SetIsSelected(items, true);
            }

            items.Apply(a => a.ExpandParent());
            ScrollItemToView(items.LastOrDefault());
        }

        public void ClearSelectedAssemblyItemModels()
        {
            SelectionModel.ClearSelection();
        }

        /// <summary>
        /// Selects, for each model, the model itself or its nearest ancestor of the given type.
        /// </summary>
        public void SelectAssemblyItems(IEnumerable<AssemblyItemModel> assemblyItemModels, AssemblyItemModel.AssemblyItemType type)
        {
            SelectAssemblyItemModels(assemblyItemModels.Select(a => FindOfType(a, type)).ToArray());
            UpdateCanvas();
        }

        public void SelectAssemblyItem(AssemblyItemModel assemblyItemModel, AssemblyItemModel.AssemblyItemType type)
        {
            SelectAssemblyItems(new[] { assemblyItemModel }, type);
        }

        private static AssemblyItemModel FindOfType(AssemblyItemModel assemblyItemModel, AssemblyItemModel.AssemblyItemType type)
        {
            for (var item = assemblyItemModel; item != null; item = item.Parent)
            {
                if ((item.Type & type) != 0)
                    return item;
            }
            return assemblyItemModel;
        }

        /// <summary>
        /// Section profiles of the selected items take the colour of the items again.
        /// </summary>
        public void UpdateSectionProfileColor()
        {
            GetTopSelectedAssemblyItemModels().ForEach(a => a.UpdateSectionProfileColor());
            _graphics3DModel.RefreshSectionCut();
            ClearSelectionAndUpdateCanvas();
        }

        /// <summary>
        /// Releasing Ctrl ends a multi-selection: the item under the context menu re-reads the
        /// texts that depend on the whole selection.
        /// </summary>
        public void ContextMenuOnCtrlUp()
        {
            SelectionModel.LastFocusedItem?.Refresh();
        }

        public IModelCompareResultsViewModel OpenModelCompareResultsDialog(ModelCompareModel modelCompareModel)
        {
            var modelCompareViewModel = (ModelCompareViewModel)_graphics3DModel.ModelCompareViewModel;
            _modelCompareResultsViewModel = new ModelCompareResultsViewModel(_windowManager, Events, _document3DBrowserViewModel,
                modelCompareModel, modelCompareViewModel, _interactive3DCanvas);
            _windowManager.ShowWindow(_modelCompareResultsViewModel, null, modelCompareViewModel.CachedModelCompareResultsWindowSettingsByName);
            return _modelCompareResultsViewModel;
        }

        /// <summary>
        /// Opens the results dialog that fits the analysis (wall thickness, curvature, draft
        /// angle) in place of the one open.
        /// </summary>
        public IAnalysisResultsViewModel OpenAnalysisResultsDialog(IAnalysisGraphicsModel analysisGraphicsModel)
        {
            CloseAnalysisResultsDialog();
            switch (analysisGraphicsModel)
            {
                case WallThicknessAnalysisGraphicsModel wallThickness:
                    _analysisResultsViewModel = new WallThicknessAnalysisResultsViewModel(Events, _interactive3DCanvas, wallThickness);
                    break;
                case CurvatureAnalysisGraphicsModel curvature:
                    _analysisResultsViewModel = new CurvatureAnalysisResultsViewModel(Events, _interactive3DCanvas, curvature);
                    break;
                case DraftAngleAnalysisGraphicsModel draftAngle:
                    _analysisResultsViewModel = new DraftAngleAnalysisResultsViewModel(Events, _interactive3DCanvas, draftAngle);
                    break;
                default:
                    return null;
            }

            _graphics3DModel.AnalysisResultsViewModel = _analysisResultsViewModel;
            _windowManager.ShowWindow(_analysisResultsViewModel);
            return _analysisResultsViewModel;
        }

        public IAnalysisResultsViewModel OpenWallThicknessAnalysisResultsDialog(WallThicknessAnalysisGraphicsModel wallThicknessAnalysisGraphicsModel)
        {
            return OpenAnalysisResultsDialog(wallThicknessAnalysisGraphicsModel);
        }

        public void CloseAnalysisResultsDialog()
        {
            _analysisResultsViewModel?.Close();
            _analysisResultsViewModel = null;
            _graphics3DModel.AnalysisResultsViewModel = null;
        }

        public IPackingResultsViewModel OpenPackingResultsDialog(Packing3DModel packing3DModel)
        {
            _packingResultsViewModel = new PackingResultsViewModel(Events, _interactive3DCanvas,
                (Packing3DViewModel)_graphics3DModel.Packing3DViewModel, packing3DModel);
            _windowManager.ShowWindow(_packingResultsViewModel);
            return _packingResultsViewModel;
        }

        public void ClosePackingResultsDialog()
        {
            _packingResultsViewModel?.Close();
            _packingResultsViewModel = null;
            _graphics3DModel.PackingResultsViewModel = null;
        }

        /// <summary>
        /// Closes the packing dialog and its results, as when the document closes.
        /// </summary>
        public void ClosePacking()
        {
            ClosePackingResultsDialog();
            (_graphics3DModel.Packing3DViewModel as Packing3DViewModel)?.TryClose();
        }

        public override IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false)
        {
            _searchResults.Clear();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                var text = searchText;
                foreach (var root in Children.OfType<AssemblyBranchItemViewModel>())
                {
                    foreach (var item in root.GetAllChildren().OfType<AssemblyItemViewModel>())
                    {
                        if (item.Name?.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            _searchResults.Add(item);
                            item.ExpandParent();
                            if (findFirst)
                                break;
                        }
                    }
                }
            }

            return _searchResults.Cast<ISelectable>().GetEnumerator();
        }

        public async void Handle(AssemblyTreeMessage message)
        {
            var selected = SelectionModel.SelectedItems.ToList();
            var topItems = GetTopSelectedAssemblyItemModels();
            // Every request but CollapseAll acts on this tree's selection; another assembly tree
            // (the model compare results) gets the same messages and ignores them when it holds
            // no selection.
            if (selected.Count == 0 && message.Type != AssemblyTreeMessage.MessageType.CollapseAll)
                return;

            switch (message.Type)
            {
                case AssemblyTreeMessage.MessageType.ShowSelected:
                    SetIsChecked(selected, true);
                    break;
                case AssemblyTreeMessage.MessageType.HideSelected:
                    SetIsChecked(selected, false);
                    break;
                case AssemblyTreeMessage.MessageType.ShowOnlySelected:
                    // The scene itself selected means show everything.
                    SetIsChecked(Children, selected.Any(a => a is SceneItemViewModel));
                    SetIsChecked(selected, true);
                    break;
                case AssemblyTreeMessage.MessageType.InvertVisibility:
                    foreach (var item in selected)
                    {
                        item.IsChecked = item.IsChecked == false;
                    }
                    break;
                case AssemblyTreeMessage.MessageType.CollapseAll:
                    CollapseItems(Children);
                    break;
                case AssemblyTreeMessage.MessageType.ExpandSelected:
                    ExpandItems(selected);
                    break;
                case AssemblyTreeMessage.MessageType.CollapseSelected:
                    CollapseItems(selected);
                    break;
                case AssemblyTreeMessage.MessageType.DeleteSelected:
                    if (SelectedItemsCanBeDeleted)
                    {
                        SelectionModel.ClearSelection();
                        AssemblyBranchItemModel.DeleteItems(topItems.OfType<AssemblyBranchItemModel>().ToList());
                    }
                    break;
                case AssemblyTreeMessage.MessageType.CalculateVolume:
                    AssemblyItemModel.CalculatePhysicalPropertyTask(PhysicalProperty.Volume, topItems, out _);
                    break;
                case AssemblyTreeMessage.MessageType.CalculateSurfaceArea:
                    AssemblyItemModel.CalculatePhysicalPropertyTask(PhysicalProperty.SurfaceArea, topItems, out _);
                    break;
                case AssemblyTreeMessage.MessageType.CalculateCenterOfMass:
                    AssemblyItemModel.CalculatePhysicalPropertyTask(PhysicalProperty.CenterOfMass, topItems, out _);
                    break;
                case AssemblyTreeMessage.MessageType.CalculateWeight:
                    AssemblyItemModel.CalculatePhysicalPropertyTask(PhysicalProperty.Weight, topItems, out _);
                    break;
                case AssemblyTreeMessage.MessageType.CalculateMinimumBoundingBox:
                    await AssemblyItemModel.CreateBoundingBoxMarkupAsync(BoundingBoxType.Minimum, topItems, Events);
                    break;
                case AssemblyTreeMessage.MessageType.CalculateAxisAlignedBoundingBox:
                    await AssemblyItemModel.CreateBoundingBoxMarkupAsync(BoundingBoxType.AxisAligned, topItems, Events);
                    break;
                case AssemblyTreeMessage.MessageType.ChangeTransparency:
                    _windowManager.ShowDialog(new TransparencyViewModel(Events, topItems.ToArray(), _document3DBrowserViewModel));
                    break;
                case AssemblyTreeMessage.MessageType.Properties:
                    _windowManager.ShowWindow(new PropertiesViewModel(selected.Select(a => a.AssemblyItemModel), _document3DBrowserViewModel.Document3DViewModel)
                    {
                        DisplayName = System.Windows.Application.Current.TryFindResource("ItemProperties")?.ToString()
                    });
                    break;
                case AssemblyTreeMessage.MessageType.ReTessellate:
                    _windowManager.ShowDialog(new ReTessellateDialogViewModel(Events, _windowManager, _graphics3DModel, this));
                    break;
                case AssemblyTreeMessage.MessageType.LoadSurfaces:
                    foreach (var branch in selected.OfType<AssemblyBranchItemViewModel>())
                    {
                        await branch.LoadSurfaces();
                    }
                    break;
                case AssemblyTreeMessage.MessageType.ImportSubassemblies:
                    foreach (var branch in topItems.OfType<AssemblyBranchItemModel>().Where(a => a.HasUnloadedSubassembly))
                    {
                        await branch.ImportSubassemblyAsync(_windowManager, Events, null, new ProgressNotifierModel(Events, 0, 1), topItems.Count > 1);
                    }
                    break;
            }

            UpdateCanvas();
        }

        private static void SetIsChecked(IEnumerable<AssemblyItemViewModel> items, bool value)
        {
            foreach (var item in items.ToList())
            {
                item.IsChecked = value;
            }
        }

        /// <summary>
        /// An item's render mode menu: the mode goes to the top selected items as one undo step.
        /// </summary>
        public void Handle(RenderingForSelectedAssemblyItemsMessage message)
        {
            var topItems = GetTopSelectedAssemblyItemModels();
            if (topItems.Count == 0)
                return;

            _graphics3DModel.Push(new AssemblyItemRenderModeTransaction(_graphics3DModel, topItems, message.RenderMode));
            topItems.ForEach(a => a.SetRenderMode(message.RenderMode));
            UpdateCanvas();
        }

        public void Handle(AssemblyItemSelectedMessage message)
        {
            if (message.AssemblyItem == null)
            {
                if (!message.KeepCurrentSelection)
                {
                    SelectionModel.ClearSelection();
                }
            }
            else
            {
                SelectAssemblyItemModel(message.AssemblyItem, !message.KeepCurrentSelection);
            }

            if (message.UpdateCanvas)
            {
                UpdateCanvas();
            }
        }

        /// <summary>
        /// ReverseSelection toggles each item instead of adding it.
        /// </summary>
        public void Handle(AssemblyItemMultiSelectMessage message)
        {
            var items = message.AssemblyItems.Select(a => a?.GetAssemblyItemViewModel() as AssemblyItemViewModel).Where(a => a != null).ToList();
            if (message.ReverseSelection)
            {
                foreach (var item in items)
                {
                    SelectionModel.SetIsSelected(item, !item.IsSelected);
                }
            }
            else
            {
                SelectionModel.SetIsSelected(items, true);
            }

            UpdateCanvas();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _modelCompareResultsViewModel = null;
                _packingResultsViewModel = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// sceneItemModel null means the document's own scene.
        /// </summary>
        public Browser3DAssemblyViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, bool expandTree,
            Document3DBrowserViewModel document3DBrowserViewModel, Interactive3DCanvas interactive3DCanvas, SceneItemModel sceneItemModel)
            : base(events, interactive3DCanvas.Graphics3DModel)
        {
            _windowManager = windowManager;
            _document3DBrowserViewModel = document3DBrowserViewModel;
            _interactive3DCanvas = interactive3DCanvas;
            _graphics3DModel = interactive3DCanvas.Graphics3DModel;
            Materials = MaterialUtilities.Load(out _);

            var scene = new SceneItemViewModel(windowManager, events, _graphics3DModel, sceneItemModel ?? _graphics3DModel.Scene, this);
            Children.Add(scene);
            scene.IsExpanded = true;
            if (expandTree)
            {
                ExpandItems(Children);
            }
        }
    }
}
