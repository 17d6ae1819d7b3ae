using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Managers;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Viewer.ViewModels.OnlyGraphicsToolBar;
using SpinFire.Viewer.ViewModels.ShortcutToolBar;
using static SpinFire.IO.Models.ShortcutToolBar.ShortcutToolBarModel;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// A 2D drawing tab: the drawing canvas with its tool bar and its drawings/markups browser.
    /// </summary>
    public sealed class Document2DViewModel : DocumentViewModel, IHandle<BackgroundColorMessage>
    {
        private readonly Interactive2DCanvas _interactive2DCanvas;
        private readonly Document2DBrowserViewModel _document2DBrowserViewModel;

        /// <summary>Makes the drawing's markups undo steps; held here as the event aggregator holds its subscribers weakly.</summary>
        private readonly Managers.MarkupManager _markupManager;

        public Interactive2DCanvas Interactive2DCanvas
        {
            get { return _interactive2DCanvas; }
        }

        public ToolBarPanel2DViewModel ToolBarPanel2DViewModel { get; }

        public override ToolBarPanelViewModel ToolBarPanelViewModel
        {
            get { return ToolBarPanel2DViewModel; }
        }

        public Document2DBrowserViewModel Document2DBrowserViewModel
        {
            get { return _document2DBrowserViewModel; }
        }

        /// <summary>The script console pane: runs the scripts of this document's script context.</summary>
        public Scripting.ViewModels.PythonNETConsoleContainerViewModel PythonNETConsoleContainerViewModel { get; }

        public override void InitializeGraphics()
        {
            _interactive2DCanvas.Graphics2DModel.Initialize();
            _interactive2DCanvas.InitializeInteractive2DView();
            InteractiveCanvas.GraphicsModel.CommitChanges();
        }

        /// <summary>
        /// A tool bar's menu first clears the selection of the browser trees; only when nothing
        /// was selected does it open the menu.
        /// </summary>
        public override void Handle(ToolbarContextMenuMessage message)
        {
            var drawings = _document2DBrowserViewModel.Browser2DDrawingsViewModel.SelectionModel;
            var markups = _document2DBrowserViewModel.Browser2DMarkupsViewModel.SelectionModel;
            if (drawings.IsSelect || markups.IsSelect)
            {
                drawings.ClearSelection();
                markups.ClearSelection();
                BrowserCommonViewModel.ViewsNeedUpdate = true;
                _document2DBrowserViewModel.Browser2DDrawingsViewModel.TryUpdateViews();
            }
            else
            {
                base.Handle(message);
            }
        }

        public override void Handle(ClearSelectionModelsMessage message)
        {
            _document2DBrowserViewModel.Browser2DDrawingsViewModel.SelectionModel.UnselectAll();
            _document2DBrowserViewModel.Browser2DMarkupsViewModel.SelectionModel.UnselectAll();
        }

        /// <summary>The tool bar's Background colours the drawing of the document shown.</summary>
        public void Handle(BackgroundColorMessage message)
        {
            if (IsActive)
                _interactive2DCanvas.Graphics2DModel.SetBackgroundColor(message.BackgroundColor);
        }

        public override void Dispose()
        {
            base.Dispose();

            ToolBarPanel2DViewModel.Dispose();
            _document2DBrowserViewModel.Dispose();
            MeasurementPopupViewModel.Dispose();
            CommentPopupViewModel.Dispose();
            PythonNETConsoleContainerViewModel.Dispose();
            _interactive2DCanvas.Dispose();
        }

        public Document2DViewModel(ISlaveToMasterCommunication pipeChannel, ICustomMainWindowManager windowManager, IEventAggregator commonEvents,
            string filePath, Interactive2DCanvas interactive2DCanvas, Visualization2DOptions visualization2DOptions, MainViewModel mainViewModel)
            : base(pipeChannel, windowManager, commonEvents, filePath, interactive2DCanvas, new Script2DRuntimeManager(interactive2DCanvas), mainViewModel)
        {
            _interactive2DCanvas = interactive2DCanvas;
            _markupManager = new Managers.MarkupManager(interactive2DCanvas.Graphics2DModel);
            interactive2DCanvas.MainViewModel = mainViewModel;
            ScriptManager.MainViewModel = mainViewModel;

            _document2DBrowserViewModel = new Document2DBrowserViewModel(windowManager, _events, interactive2DCanvas, this);
            _document2DBrowserViewModel.DrawingsTree();
            DocumentBrowserViewModel = _document2DBrowserViewModel;

            ToolBarPanel2DViewModel = new ToolBarPanel2DViewModel(_windowManager, _events, interactive2DCanvas, visualization2DOptions, _document2DBrowserViewModel, _scriptContextManager);
            MeasurementInformationPanelContainer = new MeasurementInformationPanelContainerViewModel(_windowManager, _events, DocumentBrowserViewModel);
            ShortcutToolBarPanelContainerViewModel = new ShortcutToolBarInformationPanelContainerViewModel(_windowManager, _events, ToolBarPanel2DViewModel, ShortcutToolBarType.ShortcutToolBar2D);
            OnlyGraphicsToolBarInformationPanelContainerViewModel = new OnlyGraphicsToolBarInformationPanelContainerViewModel(_windowManager, _events, ToolBarPanel2DViewModel);
            PythonNETConsoleContainerViewModel = new Scripting.ViewModels.PythonNETConsoleContainerViewModel(_events, _windowManager, _scriptContextManager);
        }
    }
}
