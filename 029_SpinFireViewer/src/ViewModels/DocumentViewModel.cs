using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AvalonDock.Layout;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ExtendedAvalonDock;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Interfaces;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.IO.Data.Utilities;
using SpinFire.Scripting.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Managers;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Viewer.ViewModels.OnlyGraphicsToolBar;
using SpinFire.Viewer.ViewModels.ShortcutToolBar;
using ZetaLongPaths;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// One tab of the viewer: a graphics model shown on its canvas with its tool bar, browser and
    /// panels. Document3DViewModel and Document2DViewModel add what belongs to their kind. The
    /// master hears through the pipe when the model's change state moves.
    /// </summary>
    public abstract class DocumentViewModel : Screen,
        IHandle<ToolbarContextMenuMessage>,
        IHandle<ClearSelectionModelsMessage>,
        IHandle<UpdateLanguageMessage>,
        IHandle<ToolBarPanelMessage>,
        IHandle<PrintMessage>,
        IHandle<SnapshotMessage>,
        IHandle<SetPanelVisibilityMessage>,
        IHandle<ResetViewerLayoutMessage>,
        IHandle<SpinFire.Common.Messages.Export.ExportImageMessage>,
        IHandle<CopyMarkupsMessage>,
        IHandle<PasteMarkupsMessage>
    {
        protected readonly ISlaveToMasterCommunication _pipeChannel;
        protected readonly ICustomMainWindowManager _windowManager;
        protected readonly IEventAggregator _events;
        protected readonly IScriptContextManager _scriptContextManager;
        protected RegisterChangesUtilities.State _changeState;

        private readonly InteractiveCanvas _interactiveCanvas;
        private string _documentName;
        private string _documentDisplayName;
        private bool _isDocumentNameEditing;
        private bool _isUndoRedoDisabled;
        private ApplicationProperties.ScreenMode _screenMode = ApplicationProperties.CurrentScreenMode;
        private LayoutAnchorable _consoleAnchorable;
        private LayoutAnchorable _browserAnchorable;
        private PrintOptionsViewModel _printOptionsViewModel;
        private string _defaultLayoutSettings;
        private LayoutContentInitialInfo _toolBarInitialInfo;

        /// <summary>
        /// Raised once the view has loaded (GroupDockingManager is known from then on).
        /// </summary>
        public event EventHandler ViewLoaded;

        public InteractiveCanvas InteractiveCanvas
        {
            get { return _interactiveCanvas; }
        }

        public ScriptRuntimeManager ScriptManager { get; }

        public abstract ToolBarPanelViewModel ToolBarPanelViewModel { get; }

        public DocumentBrowserViewModel DocumentBrowserViewModel { get; protected set; }

        public MeasurementInformationPanelContainerViewModel MeasurementInformationPanelContainer { get; protected set; }

        public ShortcutToolBarInformationPanelContainerViewModel ShortcutToolBarPanelContainerViewModel { get; protected set; }

        public OnlyGraphicsToolBarInformationPanelContainerViewModel OnlyGraphicsToolBarInformationPanelContainerViewModel { get; protected set; }

        public MeasurementPopupViewModel MeasurementPopupViewModel { get; }

        public CommentPopupViewModel CommentPopupViewModel { get; }

        public List<Color> UserColorsList { get; protected set; }

        public string FilePath { get; set; }

        /// <summary>
        /// The Centro resource version of the file; null for a local file.
        /// </summary>
        public string ResourceVersionKey { get; set; }

        public bool IsThumbnailUpdatedWhileLoading { get; set; }

        /// <summary>
        /// The docking manager of the view; null until the view has loaded.
        /// </summary>
        public PaneGroupDockingManager GroupDockingManager { get; private set; }

        /// <summary>
        /// Watches the tool bar anchorable of the view; null until the view has loaded.
        /// </summary>
        public LayoutAnchorableManager MainToolBarPanelManager { get; private set; }

        public string DocumentName
        {
            get { return _documentName; }
            set
            {
                _documentName = value;
                DocumentDisplayName = value;
                NotifyOfPropertyChange(() => DocumentName);
            }
        }

        /// <summary>
        /// The name in the tab's rename box; it becomes DocumentName when the rename is saved.
        /// </summary>
        public string DocumentDisplayName
        {
            get { return _documentDisplayName; }
            set
            {
                _documentDisplayName = value;
                NotifyOfPropertyChange(() => DocumentDisplayName);
            }
        }

        /// <summary>
        /// Leaving the rename box without saving puts the current name back into it.
        /// </summary>
        public bool IsDocumentNameEditing
        {
            get { return _isDocumentNameEditing; }
            set
            {
                if (_isDocumentNameEditing == value)
                    return;

                _isDocumentNameEditing = value;
                if (!value)
                {
                    DocumentDisplayName = DocumentName;
                }
                NotifyOfPropertyChange(() => IsDocumentNameEditing);
            }
        }

        public bool IsUndoRedoDisabled
        {
            get { return _isUndoRedoDisabled; }
            set
            {
                _isUndoRedoDisabled = value;
                NotifyOfPropertyChange(() => IsUndoRedoDisabled);
            }
        }

        public ApplicationProperties.ScreenMode ScreenMode
        {
            get { return _screenMode; }
            set
            {
                _screenMode = value;
                NotifyOfPropertyChange(() => ScreenMode);
                NotifyOfPropertyChange(() => ShowOnlyGraphics);
                UpdateDocumentToolBars();
                UpdateOnlyGraphicsToolBar(ShowOnlyGraphics);
            }
        }

        public bool ShowOnlyGraphics
        {
            get { return ScreenMode == ApplicationProperties.ScreenMode.OnlyGraphics; }
        }

        public bool IsConsoleVisible
        {
            get { return _consoleAnchorable != null && !_consoleAnchorable.IsHidden; }
        }

        protected virtual string CameraContextMenuName
        {
            get { return null; }
        }

        /// <summary>
        /// The file the layout saved as default for this kind of document is kept in.
        /// </summary>
        private string DefaultLayoutFilePath
        {
            get { return ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, GetType().Name + "Layout.xml"); }
        }

        public abstract void InitializeGraphics();

        public void MarkAsAdded()
        {
            _changeState = RegisterChangesUtilities.State.Added;
            PipeChannelUtilities.ExecuteSafeAsync(_pipeChannel, p => p.CheckForChanges());
        }

        /// <summary>
        /// The tool bar anchorable is hidden while only the graphics are shown.
        /// </summary>
        public virtual void UpdateDocumentToolBars()
        {
            MainToolBarPanelManager?.SetAnchorableVisible(!ShowOnlyGraphics);
        }

        public void UpdateOnlyGraphicsToolBar(bool isVisible)
        {
            InteractiveCanvas.ToggleOnlyGraphicsToolBar(isVisible);
        }

        /// <summary>
        /// The values of a print template's placeholders, by name; the picture of the model
        /// only when the page shows it.
        /// </summary>
        public Dictionary<string, object> GetContentByTypeNameForPrint(bool withoutCADModel)
        {
            var contentByTypeName = new Dictionary<string, object>
            {
                { LabelModel.DynamicValues.FileName.ToString(), ZlpPathHelper.GetFileNameFromFilePath(FilePath ?? string.Empty) },
                { LabelModel.DynamicValues.DocumentName.ToString(), DisplayName },
                { LabelModel.DynamicValues.UserName.ToString(), Environment.UserName }
            };
            if (!withoutCADModel)
            {
                contentByTypeName.Add(nameof(CADModel), InteractiveCanvas.GraphicsModel.GetScreenshot(System.Drawing.Size.Empty));
            }
            return contentByTypeName;
        }

        /// <summary>
        /// Exports a table (section profiles, rule colouring results, part properties): Excel
        /// targets first show the options dialog with its page templates, other files are written
        /// at once.
        /// </summary>
        public void ExportTableData(IExportTableModel exportTableModel, ExportDataTableBaseModel exportModel)
        {
            var exportTableDataViewModel = new ExportTableDataViewModel(_events, _windowManager, this, exportTableModel, exportModel)
            {
                DisplayName = exportModel.DisplayTitle,
                DataSourceDisplayName = exportModel.DisplayTitle
            };

            if (exportModel.ShowOptions)
            {
                _windowManager.ShowDialog(exportTableDataViewModel);
            }
            else
            {
                exportTableDataViewModel.ExportAsync();
            }
        }

        public void SaveDefaultLayoutSettings()
        {
            if (GroupDockingManager != null)
            {
                ZlpIOHelper.WriteAllText(DefaultLayoutFilePath, DockingManagerUtilities.GetLayoutSettings(GroupDockingManager));
            }
        }

        public void SetKeyboardFocusToViewer()
        {
            (GetView() as UIElement)?.Focus();
        }

        public virtual void OnBeforeDocumentClose()
        {
            InteractiveCanvas.CancelFocusAndMeasurements();
        }

        protected virtual void OnLayoutAnchorableSizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// The graphics model's change state has moved.
        /// </summary>
        protected virtual void OnGraphicsModelChanged(object sender, StateChangedEventArgs e)
        {
            _changeState = e.NewState;
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                InteractiveCanvas.CancelFocusAndMeasurements();
            }
        }

        /// <summary>
        /// A tool bar's context menu opens the camera menu of the document.
        /// </summary>
        public virtual void Handle(ToolbarContextMenuMessage message)
        {
            if (CameraContextMenuName != null)
            {
                _events.PublishOnUIThread(new UI.Graphics.Messages.ContextMenuMessage(CameraContextMenuName, message.DataContext));
            }
        }

        public virtual void Handle(ClearSelectionModelsMessage message)
        {
        }

        public virtual void Handle(UpdateLanguageMessage message)
        {
        }

        /// <summary>
        /// The tool bar's Explorer shows or hides the browser of the document shown, which its
        /// graphics model keeps (saved with the file); Only Graphics is the main program's to switch.
        /// </summary>
        public void Handle(ToolBarPanelMessage message)
        {
            if (!IsActive)
                return;

            if (message.Type == ToolBarPanelMessage.MessageType.OnlyGraphics)
            {
                PipeChannelUtilities.ExecuteSafeAsync(_pipeChannel, p => p.ToggleOnlyGraphics(!ShowOnlyGraphics));
            }
            else if (_browserAnchorable != null)
            {
                if (_browserAnchorable.IsHidden)
                    _browserAnchorable.Show();
                else
                    _browserAnchorable.Hide();
                ToolBarPanelViewModel.IsExplorerVisible = !_browserAnchorable.IsHidden;
            }
        }

        /// <summary>
        /// Exports the view as an image: the file is asked for, the image options are shown in the
        /// export window, then a vectorized image is written as EMF and any other as the window's
        /// picture at the chosen size. A failure is reported.
        /// </summary>
        public void Handle(SpinFire.Common.Messages.Export.ExportImageMessage message)
        {
            // Every document of the file hears the request; the one shown answers it.
            if (!IsActive)
                return;

            string path = Controls.FileFolderPicker.FileFolderPicker.SaveFile(IOUtilities.AppendFileExtension(FilePath, ".jpeg"), null, null, FileFiltersUtilities.ImageExportFilter);
            if (string.IsNullOrEmpty(path))
                return;

            var graphicsModel = _interactiveCanvas.GraphicsModel;
            var imageExportModel = new ImageExportModel(path, graphicsModel, new SpinFire.IO.Options.Export.ImageOptions());
            if (_windowManager.ShowDialog(new ExportViewModel(_windowManager, _events, imageExportModel, false, graphicsModel)) != true)
                return;

            string errorMessage = string.Empty;
            if (imageExportModel.Options.Vectorized)
            {
                imageExportModel.ExportVectorized(out errorMessage);
            }
            else
            {
                int width = (int)Math.Round(imageExportModel.Options.Width), height = (int)Math.Round(imageExportModel.Options.Height);
                using (var bitmap = graphicsModel.GetWindowImage(width, height, width != graphicsModel.ViewControl.Width || height != graphicsModel.ViewControl.Height))
                {
                    if (!ImageUtilities.ExportBitmap(bitmap, path, true))
                        errorMessage = string.Format(Application.Current.TryFindResource("ExportImageFailed")?.ToString() ?? "{0}", path);
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
                MessageBox.Show(errorMessage, Application.Current.TryFindResource("ExportImage")?.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Prints the document shown: Print Region lets the user drag the region first (its operator
        /// asks again with PrintRegionDialog while the view is zoomed to it); Print Preview shows the
        /// page, the open print options' page when they ask; the others show the print options and
        /// print the page once they are confirmed.
        /// </summary>
        public void Handle(PrintMessage message)
        {
            if (!IsActive)
                return;

            var graphicsModel = _interactiveCanvas.GraphicsModel;
            switch (message.Type)
            {
                case PrintMessage.PrintType.PrintRegion:
                    _interactiveCanvas.ZoomPrintRegion();
                    break;
                case PrintMessage.PrintType.PrintPreview:
                    _windowManager.ShowDialog(_printOptionsViewModel?.PrintPreviewViewModel ?? new PrintPreviewViewModel(this, DisplayName, GetContentByTypeNameForPrint(false), graphicsModel)
                    {
                        DisplayName = $"{Application.Current.TryFindResource("PrintPreview")} - {DisplayName}"
                    });
                    break;
                default:
                    _printOptionsViewModel = new PrintOptionsViewModel(this, _events, GetContentByTypeNameForPrint(false), graphicsModel);
                    if (_windowManager.ShowDialog(_printOptionsViewModel) == true)
                        _printOptionsViewModel.PrintPreviewViewModel.Print(null);
                    _printOptionsViewModel = null;
                    break;
            }
        }

        /// <summary>
        /// The main program's copy screenshot puts the view of the document shown on the clipboard,
        /// as a script's copy does; its new snapshot of a 3D document shown adds a 2D document of
        /// the view to the file, as a section's drawing is added.
        /// </summary>
        public void Handle(SnapshotMessage message)
        {
            if (IsActive && message.Type == SnapshotMessage.SnapshotType.CopyToClipboard)
                _ = ScriptManager?.CopyScreenshotToClipboard();
            else if (IsActive && message.Type == SnapshotMessage.SnapshotType.NewSnapshot && _interactiveCanvas.GraphicsModel is Graphics3DModel graphics3DModel)
                _events.PublishOnUIThread(new AddGraphicsModelsAsNewDocumentsMessage(new Dictionary<string, GraphicsModel>
                {
                    { DocumentName, Graphics2DModel.FromSnapshot(Application.Current.TryFindResource("Snapshot").ToString(), graphics3DModel.FilePath, graphics3DModel, VisualizationUtilities.Visualization2DOptions) }
                }));
        }

        /// <summary>
        /// A markup's Copy, or the markups browser's copy of its selection, puts the markups in the
        /// copy buffer all the documents share; every document's tool bar, markup groups and markups are told
        /// their Paste may have changed.
        /// </summary>
        public void Handle(CopyMarkupsMessage message)
        {
            GraphicsModel.CopiedMarkupModels.Clear();
            GraphicsModel.CopiedMarkupModels.AddRange(message.MarkupModels);
            ToolBarPanelViewModel.NotifyOfPropertyChange(nameof(ToolBarPanel3DViewModel.IsPasteEnabled));
            var browserMarkupsViewModel = DocumentBrowserViewModel is Document3DBrowserViewModel document3DBrowserViewModel
                ? (BrowserMarkupsViewModel)document3DBrowserViewModel.Browser3DMarkupsViewModel
                : ((Document2DBrowserViewModel)DocumentBrowserViewModel).Browser2DMarkupsViewModel;
            foreach (var markupGroupItemViewModel in browserMarkupsViewModel.MarkupGroupItemViewModels)
            {
                markupGroupItemViewModel.NotifyOfPropertyChange(nameof(markupGroupItemViewModel.IsPasteEnabled));
                markupGroupItemViewModel.MarkupItemViewModels.Apply(a => a.NotifyOfPropertyChange(nameof(a.IsPasteEnabled)));
            }
        }

        /// <summary>
        /// Paste adds to the document shown, as one undo step, a new markup for each copied one: its
        /// data copied as the file keeps it (written and read back), the markup made from it as the
        /// .ACT3D reader makes markups, drawn, and announced so the browser lists it and the step
        /// records it. A copied markup made for the other kind of document (no constructor takes
        /// this document's graphics model) is skipped.
        /// </summary>
        public void Handle(PasteMarkupsMessage message)
        {
            if (!IsActive)
                return;

            var graphicsModel = _interactiveCanvas.GraphicsModel;
            graphicsModel.TransactionManager.BeginAggregateTransaction(TransactionType.PasteMarkups);
            foreach (var copiedMarkupModel in GraphicsModel.CopiedMarkupModels)
            {
                var markupData = copiedMarkupModel is NoteModel ? CopyMarkupData<NotesData, NoteData>(copiedMarkupModel)
                    : copiedMarkupModel is StampModel ? CopyMarkupData<StampsData, StampData>(copiedMarkupModel)
                    : copiedMarkupModel is ShapeModel ? CopyMarkupData<ShapesData, ShapeData>(copiedMarkupModel)
                    : CopyMarkupData<DimensionsData, DimensionData>(copiedMarkupModel);
                var constructor = copiedMarkupModel.GetType().GetConstructor(new[] { graphicsModel.GetType(), markupData.GetType() });
                if (constructor == null)
                    continue;
                var markupModel = (MarkupModel)constructor.Invoke(new object[] { graphicsModel, markupData });
                markupModel.Initialize();
                graphicsModel.DrawMarkup(markupModel);
                graphicsModel.Events.PublishOnUIThread(new MarkupCreatedMessage(markupModel, null, false));
            }
            graphicsModel.TransactionManager.EndAggregateTransaction();
            graphicsModel.UpdateCanvas();
        }

        private static MarkupData CopyMarkupData<TMarkupsData, TMarkupData>(MarkupModel markupModel)
            where TMarkupsData : class, IMarkupsData<TMarkupData>, new()
            where TMarkupData : MarkupData
        {
            return SerializationUtilities.DeserializeFromXML<TMarkupsData>(SerializationUtilities.SerializeToXML(
                PellenixExportModel.InitializeMarkupsData<TMarkupsData, TMarkupData>(new List<MarkupModel> { markupModel }, null, true))).Items[0];
        }

        /// <summary>
        /// The main program's Errors and Warnings, Output and Console (which it keeps for its viewers)
        /// show or hide the panes ErrorsAndWarningsAnchorable, OutputAnchorable and
        /// PythonConsoleAnchorable; a 2D document has only the console.
        /// </summary>
        public void Handle(SetPanelVisibilityMessage message)
        {
            var name = message.Type == UpdatePanelVisibilityMessage.PanelType.Console ? "PythonConsoleAnchorable" : message.Type + "Anchorable";
            var anchorable = FindAnchorable(name);
            if (message.IsVisible)
                anchorable?.Show();
            else
                anchorable?.Hide();
        }

        /// <summary>
        /// View > Reset Layout: the saved default layout file is deleted and the layout as the view
        /// designs it is loaded again.
        /// </summary>
        public void Handle(ResetViewerLayoutMessage message)
        {
            if (GroupDockingManager == null)
                return;

            ZlpIOHelper.DeleteFile(DefaultLayoutFilePath);
            DockingManagerUtilities.LoadLayoutSettings(GroupDockingManager, _defaultLayoutSettings, false, out _, true);
            OnLayoutLoaded();
        }

        /// <summary>
        /// A loaded layout holds new panes (the view's named ones are left detached), so the panes
        /// the document uses are found in it by ContentId.
        /// </summary>
        private LayoutAnchorable FindAnchorable(string contentId)
        {
            return GroupDockingManager?.Layout.Descendents().OfType<LayoutAnchorable>().FirstOrDefault(x => x.ContentId == contentId);
        }

        private void OnLayoutLoaded()
        {
            if (MainToolBarPanelManager != null)
            {
                MainToolBarPanelManager.SizeChanged -= OnLayoutAnchorableSizeChanged;
                MainToolBarPanelManager.Dispose();
                MainToolBarPanelManager = null;
            }
            var toolBarAnchorable = FindAnchorable("ToolBarPanelAnchorable");
            if (toolBarAnchorable != null)
            {
                MainToolBarPanelManager = new LayoutAnchorableManager(GroupDockingManager, toolBarAnchorable, _toolBarInitialInfo);
                MainToolBarPanelManager.SizeChanged += OnLayoutAnchorableSizeChanged;
            }
            _consoleAnchorable = FindAnchorable("PythonConsoleAnchorable");
            _browserAnchorable = FindAnchorable("BrowserAnchorable");
            ToolBarPanelViewModel.IsExplorerVisible = _browserAnchorable?.IsHidden == false;
            UpdateDocumentToolBars();
            // The main program answers with its Errors and Warnings, Output and Console (SetPanelVisibilityMessage).
            PipeChannelUtilities.ExecuteSafeAsync(_pipeChannel, p => p.RequestPanelsVisibility());
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            var element = view as FrameworkElement;
            // The document's control goes into the view's host; SprocketsControl.OnResize reads the host back.
            var graphicsModel = InteractiveCanvas.GraphicsModel;
            graphicsModel.GraphicsRegion = element?.FindName("GraphicsRegion") as Controls.ExtendedWindowsFormsHost.ExtendedWindowsFormsHost;
            if (graphicsModel.GraphicsRegion != null)
            {
                graphicsModel.GraphicsRegion.Child = graphicsModel.ViewControl;
            }
            GroupDockingManager = element?.FindName("DockingManager") as PaneGroupDockingManager;
            if (GroupDockingManager != null)
            {
                // The layout as the view designs it, kept before a saved layout is applied: what a reset loads.
                _defaultLayoutSettings = DockingManagerUtilities.GetLayoutSettings(GroupDockingManager);
                var toolBarAnchorable = FindAnchorable("ToolBarPanelAnchorable");
                _toolBarInitialInfo = toolBarAnchorable == null ? null : new LayoutContentInitialInfo(toolBarAnchorable);
                if (ZlpIOHelper.FileExists(DefaultLayoutFilePath))
                {
                    DockingManagerUtilities.LoadLayoutSettings(GroupDockingManager, ZlpIOHelper.ReadAllText(DefaultLayoutFilePath), false, out _, true);
                }
                OnLayoutLoaded();
            }

            ViewLoaded?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
            InteractiveCanvas.GraphicsModel.StateChanged -= OnGraphicsModelChanged;
            if (MainToolBarPanelManager != null)
            {
                MainToolBarPanelManager.SizeChanged -= OnLayoutAnchorableSizeChanged;
                MainToolBarPanelManager.Dispose();
            }
            ScriptManager?.Dispose();
            _events.Unsubscribe(this);
        }

        protected DocumentViewModel(ISlaveToMasterCommunication pipeChannel, ICustomMainWindowManager windowManager, IEventAggregator commonEvents,
            string filePath, InteractiveCanvas interactiveCanvas, ScriptRuntimeManager scriptManager, MainViewModel mainViewModel)
        {
            _pipeChannel = pipeChannel;
            _windowManager = windowManager;
            _events = commonEvents;
            _interactiveCanvas = interactiveCanvas;
            ScriptManager = scriptManager;
            _scriptContextManager = new Models.DocumentScriptContextManager(pipeChannel, this, mainViewModel);
            FilePath = filePath;
            MeasurementPopupViewModel = new MeasurementPopupViewModel(commonEvents);
            CommentPopupViewModel = new CommentPopupViewModel(commonEvents);

            _changeState = interactiveCanvas.GraphicsModel.State;
            interactiveCanvas.GraphicsModel.StateChanged += OnGraphicsModelChanged;
            _events.Subscribe(this);
        }
    }
}
