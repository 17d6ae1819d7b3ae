/*
 * Presents one 3D document by tying an interactive 3D canvas and its graphics model to the
 * document browser, tool bar, ribbon, information panes and script console. The constructor builds
 * these parts in order, because several take others that must already exist. Messages from the
 * event aggregator, such as layout toggles, user view edits, exports, settings and language
 * changes, are mostly passed on to the canvas's graphics model or to the browser trees.
 * InitializeGraphics loads the model's views, layout and camera, then sends a thumbnail to the
 * other process over the pipe channel. Dispose publishes a close message first, then releases the
 * base and the parts built here.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Caliburn.Micro;
using ICSharpCode.AvalonEdit.Editing;
using SpinFire.Common;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Properties;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ExtendedAvalonDock;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.Core;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Models;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Managers;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Assembly;
using SpinFire.Viewer.ViewModels.ExportPartsList;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Viewer.ViewModels.OnlyGraphicsToolBar;
using SpinFire.Viewer.ViewModels.Ribbon;
using SpinFire.Viewer.ViewModels.ShortcutToolBar;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Viewer.ViewModels
{
	/// <summary>
	/// Handles each message type listed below; the layout flags in Document3DState follow the
	/// graphics model's SelectedLayoutType, and both are changed together only by the toggle
	/// methods.
	/// </summary>
	public sealed class Document3DViewModel : DocumentViewModel, 
		IHandle<ToolBarPanel3DMessage>, 
		IHandle<BackgroundColorMessage>, 
		IHandle<AngleProjectionMessage>, 
		IHandle<UpdateUserViewItemCameraMessage>,
		IHandle<UpdateUserViewItemGeometryMessage>,
		IHandle<UpdateUserViewItemSectionMessage>,
		IHandle<NewUserViewRequestMessage>,
		IHandle<DeleteUserViewMessage>,
		IHandle<ExportCADMessage>,
		IHandle<ExportPartsListMessage>,
		IHandle<ExportTubeDataMessage>,
		IHandle<ExportTreeItemsMessage>,
		IHandle<IncludeMarkupToViewsMessage>,
		IHandle<FocusMessage<CoordinateSystemModel>>, 
		IHandle<CancelMeasurementsMessage>,
		IHandle<ViewItemModelMessage>,
		IHandle<RefreshSettingsMessage>
	{
		#region Types & Constants

		/// <summary>
		/// The viewport arrangements the document can show; Layout1View is 0, so it is also the
		/// default value of the field.
		/// </summary>
		public enum Document3DLayout
		{
			Layout1View = 0,
			Layout2HView,
			Layout2VView,
			Layout31View,
			Layout4View
		};

		#endregion

		#region Member Variables

		private ToolBarPanel3DViewModel _toolBarPanel3DViewModel;

		/// <summary>
		/// Paired with the graphics model's layout type; see the toggle methods for how the two
		/// stay in step.
		/// </summary>
		private Document3DLayout _document3DState;

		/// <summary>
		/// The one export window open at a time, shared by the tree items and tube data handlers;
		/// null when none is open, and reset by the window's Deactivated handler.
		/// </summary>
		private ExportTreeItemsViewModel _exportTreeItemsViewModel;
		
		private readonly Interactive3DCanvas _interactive3DCanvas;

		private readonly Ribbon3DViewModel _ribbon3DViewModel;

		private readonly Document3DBrowserViewModel _document3DBrowserViewModel;

		/// <summary>
		/// Makes the markups created and deleted on the document's graphics model undo steps; held
		/// here because the event aggregator keeps its subscribers weakly.
		/// </summary>
		private readonly Managers.MarkupManager _markupManager;

		#endregion


		#region Properties

		public Interactive3DCanvas Interactive3DCanvas
		{
			get { return _interactive3DCanvas; }
		}

		/// <summary>
		/// The "as" cast gives null rather than throwing if ScriptManager is not a
		/// Script3DRuntimeManager; the constructor hands the base a Script3DRuntimeManager built on
		/// the same canvas.
		/// </summary>
		public Script3DRuntimeManager Script3DManager
		{
			get { return ScriptManager as Script3DRuntimeManager; }
		}

		public ToolBarPanel3DViewModel ToolBarPanel3DViewModel
		{
			get { return _toolBarPanel3DViewModel; }
			// Raises a change notice so that bindings made before the constructor finished see the
			// new tool bar.
			private set
			{
				_toolBarPanel3DViewModel = value;
				NotifyOfPropertyChange(() => ToolBarPanel3DViewModel);
			}
		}

		/// <summary>
		/// Gives the base type the same tool bar instance as ToolBarPanel3DViewModel.
		/// </summary>
		public override ToolBarPanelViewModel ToolBarPanelViewModel
		{
			get { return _toolBarPanel3DViewModel; }
		}

		public Ribbon3DViewModel Ribbon3DViewModel
		{
			get { return _ribbon3DViewModel; }
		}

		public Document3DBrowserViewModel Document3DBrowserViewModel
		{
			get { return _document3DBrowserViewModel; }
		}

		/// <summary>The panes of the document's view: comments, the viewer's log and the script console.</summary>
		public CommentsContainerViewModel CommentsViewModel { get; }

		public ErrorsAndWarningsContainerViewModel ErrorsAndWarningsContainerViewModel { get; }

		public OutputContainerViewModel OutputContainerViewModel { get; }

		public Scripting.ViewModels.PythonNETConsoleContainerViewModel PythonNETConsoleContainerViewModel { get; }

		/// <summary>
		/// Raises a change notice on every set, even when the value is unchanged.
		/// </summary>
		public Document3DLayout Document3DState
		{
			get { return _document3DState; }
			set 
			{ 
				_document3DState = value;
				NotifyOfPropertyChange(() => Document3DState);
			}
		}

		/// <summary>
		/// True when only graphics are shown or the ribbon is switched on; for example, with the
		/// ribbon setting on, the tool bar is hidden whatever ShowOnlyGraphics is.
		/// </summary>
		public bool HideToolBar
		{
			get { return ShowOnlyGraphics || Viewer3DSettings.Default.ToggleRibbon; }
		}

		public bool ShowRibbon
		{
			get { return Viewer3DSettings.Default.ToggleRibbon; }
		}

		/// <summary>
		/// Resource name of the context menu the base uses for camera controls.
		/// </summary>
		protected override string CameraContextMenuName
		{
			get { return "CameraControlContextMenu"; }
		}

		#endregion


		#region Constructors

		/// <summary>
		/// The steps depend on their order: the browser and its assembly tree come before the tool
		/// bar and ribbon, which take the browser; DocumentBrowserViewModel is set before the
		/// measurement container reads it; the two tool bar containers come after
		/// ToolBarPanel3DViewModel is set; the coordinate system view model needs the browser's
		/// markup groups.
		/// </summary>
		public Document3DViewModel(ISlaveToMasterCommunication pipeChannel, ICustomMainWindowManager windowManager, IEventAggregator commonEvents,
			string filePath, bool expandTree, Interactive3DCanvas interactive3DCanvas, Visualization3DOptions visualization3DOptions, 
			MainViewModel mainViewModel)
			: base(pipeChannel, windowManager, commonEvents, filePath, interactive3DCanvas, new Script3DRuntimeManager(interactive3DCanvas), mainViewModel)
		{
			_interactive3DCanvas = interactive3DCanvas;

			_markupManager = new Managers.MarkupManager(interactive3DCanvas.Graphics3DModel);

			Interactive3DCanvas.MainViewModel = mainViewModel;

			ScriptManager.MainViewModel = mainViewModel;

			// Fills the user colour list from the palette named in the viewer settings.
			UserColorsList = ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette).Colors.ToList();

			// Every document starts in the single view layout, matching the model's layout until
			// InitializeGraphics applies the saved one.
			Document3DState = Document3DLayout.Layout1View;

			_document3DBrowserViewModel = new Document3DBrowserViewModel(windowManager, _events, expandTree, interactive3DCanvas, this);

			_document3DBrowserViewModel.AssemblyTree();

			DocumentBrowserViewModel = _document3DBrowserViewModel;

			ToolBarPanel3DViewModel = new ToolBarPanel3DViewModel(_windowManager, _events, interactive3DCanvas, visualization3DOptions, _document3DBrowserViewModel, _scriptContextManager);

			_ribbon3DViewModel = new Ribbon3DViewModel(_windowManager, _events, interactive3DCanvas, visualization3DOptions, _document3DBrowserViewModel, _scriptContextManager);

			MeasurementInformationPanelContainer = new MeasurementInformationPanelContainerViewModel(_windowManager, _events, DocumentBrowserViewModel);

			ShortcutToolBarPanelContainerViewModel = new ShortcutToolBarInformationPanelContainerViewModel(_windowManager, _events, ToolBarPanel3DViewModel);
			
			OnlyGraphicsToolBarInformationPanelContainerViewModel = new OnlyGraphicsToolBarInformationPanelContainerViewModel(_windowManager, _events, ToolBarPanel3DViewModel);

			Interactive3DCanvas.CoordinateSystemViewModel = new CoordinateSystemViewModel(_events, Interactive3DCanvas, _document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel);

			CommentsViewModel = new CommentsContainerViewModel(_events, mainViewModel);
			ErrorsAndWarningsContainerViewModel = new ErrorsAndWarningsContainerViewModel(_events, mainViewModel);
			OutputContainerViewModel = new OutputContainerViewModel(_events, mainViewModel);
			PythonNETConsoleContainerViewModel = new Scripting.ViewModels.PythonNETConsoleContainerViewModel(_events, _windowManager, _scriptContextManager);
		}

		#endregion


		#region Methods

		/// <summary>
		/// Toggles the four-view layout. The model's layout is chosen from the state before it
		/// flips, so the two lines must keep this order. Example: from Layout2HView the model gets
		/// Four and the state becomes Layout4View; a second call gives Single and Layout1View.
		/// </summary>
		private void OnChangeDocumentState()
		{
			Interactive3DCanvas.Graphics3DModel.SelectedLayoutType = Document3DState != Document3DLayout.Layout4View ? LayoutType.Four : LayoutType.Single;

			Document3DState = Document3DState == Document3DLayout.Layout4View ? Document3DLayout.Layout1View : Document3DLayout.Layout4View;
		}

		/// <summary>
		/// Same toggle as OnChangeDocumentState for the two stacked viewports: any other state
		/// switches to TwoVertical, Layout2VView switches back to Single.
		/// </summary>
		private void OnChangeDocumentVerticalState()
		{
			Interactive3DCanvas.Graphics3DModel.SelectedLayoutType = Document3DState != Document3DLayout.Layout2VView ? LayoutType.TwoVertical : LayoutType.Single;

			Document3DState = Document3DState == Document3DLayout.Layout2VView ? Document3DLayout.Layout1View : Document3DLayout.Layout2VView;
		}

		/// <summary>
		/// Same toggle for the side-by-side viewports: any other state switches to TwoHorizontal,
		/// Layout2HView switches back to Single.
		/// </summary>
		private void OnChangeDocumentHorizontalState()
		{
			Interactive3DCanvas.Graphics3DModel.SelectedLayoutType = Document3DState != Document3DLayout.Layout2HView ? LayoutType.TwoHorizontal : LayoutType.Single;

			Document3DState = Document3DState == Document3DLayout.Layout2HView ? Document3DLayout.Layout1View : Document3DLayout.Layout2HView;
		}
		
		/// <summary>
		/// Same toggle for the three-plus-one arrangement: any other state switches to ThreeOne,
		/// Layout31View switches back to Single.
		/// </summary>
		private void OnChangeDocumentViewerState()
		{
			Interactive3DCanvas.Graphics3DModel.SelectedLayoutType = Document3DState != Document3DLayout.Layout31View ? LayoutType.ThreeOne : LayoutType.Single;

			Document3DState = Document3DState == Document3DLayout.Layout31View ? Document3DLayout.Layout1View : Document3DLayout.Layout31View;
		}

		/// <summary>
		/// Returns false with null data when the model forbids thumbnails; otherwise returns true
		/// with whatever CreateThumbnail gives back.
		/// </summary>
		private bool TryGetThumbnail(out byte[] newThumbnailData)
		{
			newThumbnailData = null;

			if (Interactive3DCanvas.Graphics3DModel.PreventThumbnailCreation)
			{
				return false;
			}

			newThumbnailData = Interactive3DCanvas.Graphics3DModel.CreateThumbnail();

			return true;
		}
		
		/// <summary>
		/// When the tool bar's dock pane is made shorter than the tool bar's measured height, its
		/// dock height is reset so the tool bar is not cut off. A null measured height skips the
		/// check, and other panes go straight to the base.
		/// </summary>
		protected override void OnLayoutAnchorableSizeChanged(object sender, SizeChangedEventArgs e)
		{
			LayoutAnchorableManager layoutAnchorableManager = sender as LayoutAnchorableManager;

			if (layoutAnchorableManager != null && layoutAnchorableManager.ContentId == "ToolBarPanelAnchorable")
			{
				if (_toolBarPanel3DViewModel.ViewActualHeight != null && _toolBarPanel3DViewModel.ViewActualHeight.Value > e.NewSize.Height)
				{
					layoutAnchorableManager.ResetDockHeight();
				}
			}

			base.OnLayoutAnchorableSizeChanged(sender, e);
		}

		#endregion


		#region IHandle<ToolBarPanel3DMessage> Members

		/// <summary>
		/// Maps the four viewport buttons to their toggles; any other message type is ignored.
		/// </summary>
		public void Handle(ToolBarPanel3DMessage message)
		{
			switch (message.Type)
			{
				case ToolBarPanel3DMessage.MessageType.FourViewports:
				{
					OnChangeDocumentState();
					break;
				}

				case ToolBarPanel3DMessage.MessageType.VerticalViewports:
				{
					OnChangeDocumentVerticalState();
					break;
				}

				case ToolBarPanel3DMessage.MessageType.HorizontalViewports:
				{
					OnChangeDocumentHorizontalState();
					break;
				}

				case ToolBarPanel3DMessage.MessageType.MixedViewports:
				{
					OnChangeDocumentViewerState();
					break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Base closing runs first, then the assembly browser's packing is closed.
		/// </summary>
		public override void OnBeforeDocumentClose()
		{
			base.OnBeforeDocumentClose();

			Document3DBrowserViewModel.Browser3DAssemblyViewModel.ClosePacking();
		}

		/// <summary>
		/// The flag is taken before any selection is cleared, because clearing would turn every
		/// IsSelect false. If any of the four browser trees had a selection, this message only
		/// clears them and refreshes the views; the base handling runs only when nothing was
		/// selected.
		/// </summary>
		public override void Handle(ToolbarContextMenuMessage message)
		{
			bool updateViews = _document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.IsSelect ||
			                   _document3DBrowserViewModel.Browser3DAnnotationsViewModel.SelectionModel.IsSelect ||
			                   _document3DBrowserViewModel.Browser3DMarkupsViewModel.SelectionModel.IsSelect ||
			                   _document3DBrowserViewModel.Browser3DViewsViewModel.SelectionModel.IsSelect;

			if (_document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.ClearSelection();
			}

			if (_document3DBrowserViewModel.Browser3DAnnotationsViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DAnnotationsViewModel.SelectionModel.ClearSelection();
			}

			if (_document3DBrowserViewModel.Browser3DMarkupsViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DMarkupsViewModel.SelectionModel.ClearSelection();
			}

			if (_document3DBrowserViewModel.Browser3DViewsViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DViewsViewModel.SelectionModel.ClearSelection();
			}

			if (updateViews)
			{
				BrowserCommonViewModel.ViewsNeedUpdate = true;

				_document3DBrowserViewModel.Browser3DAssemblyViewModel.TryUpdateViews();
			}
			else
			{
				base.Handle(message);
			}
		}

		/// <summary>
		/// Unselects in each of the four browser trees that has a selection; unlike the context
		/// menu handler, it neither marks views for update nor calls the base.
		/// </summary>
		public override void Handle(ClearSelectionModelsMessage message)
		{
			if (_document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.UnselectAll();
			}

			if (_document3DBrowserViewModel.Browser3DAnnotationsViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DAnnotationsViewModel.SelectionModel.UnselectAll();
			}

			if (_document3DBrowserViewModel.Browser3DMarkupsViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DMarkupsViewModel.SelectionModel.UnselectAll();
			}

			if (_document3DBrowserViewModel.Browser3DViewsViewModel.SelectionModel.IsSelect)
			{
				_document3DBrowserViewModel.Browser3DViewsViewModel.SelectionModel.UnselectAll();
			}
		}

		#region IHandle<BackgroundColorMessage> Members
		
		public void Handle(BackgroundColorMessage message)
		{
			// Every document of the file hears the tool bar's choice; the one shown takes it.
			if (!IsActive)
				return;

			Interactive3DCanvas.Graphics3DModel.SetBackgroundColor(message.BackgroundColor);
		}

		#endregion

		#region IHandle<AngleProjectionMessage> Members

		/// <summary>
		/// Has no IsActive check, so every document that receives it changes its projection.
		/// </summary>
		public void Handle(AngleProjectionMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.SetAngleProjection(message.AngleProjection);
		}
		
		#endregion

		#region IHandle<UpdateUserViewItemCameraMessage> Members

		/// <summary>
		/// The next three handlers send a user view's camera, geometry or section edits to the
		/// graphics model.
		/// </summary>
		public void Handle(UpdateUserViewItemCameraMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.UpdateViewItemCamera(message.UserViewItemModel);
		}

		#endregion

		#region IHandle<UpdateUserViewItemGeometryMessage> Members

		public void Handle(UpdateUserViewItemGeometryMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.UpdateViewItemGeometry(message.UserViewItemModel);
		}

		#endregion

		#region IHandle<UpdateUserViewItemSectionMessage> Members

		public void Handle(UpdateUserViewItemSectionMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.UpdateViewItemSection(message.UserViewItemModel);
		}

		#endregion

		/// <summary>
		/// Applies a view item's stored state to the graphics model.
		/// </summary>
		public void Handle(ViewItemModelMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.ApplyViewItemModel(message.ViewItemModel);
		}

		#region IHandle<NewUserViewRequestMessage> Members

		/// <summary>
		/// Writes the new view back into the message so the sender can read it once publishing
		/// returns, then tells the view lists to refresh.
		/// </summary>
		public void Handle(NewUserViewRequestMessage message)
		{
			message.ViewItemModel = Interactive3DCanvas.Graphics3DModel.NewUserView(message.UserViewData.Name,
				message.UserViewData.MakeThisTheStartupView, false);

			_events.PublishOnUIThread(new UpdateUserViewsMessage());
		}

		#endregion

		#region IHandle<DeleteUserViewMessage> Members

		/// <summary>
		/// Removes the view from the graphics model, then tells the view lists to refresh.
		/// </summary>
		public void Handle(DeleteUserViewMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.DeleteUserView(message.UserViewItemViewModel.UserViewItemModel);

			_events.PublishOnUIThread(new UpdateUserViewsMessage());
		}

		#endregion

		#region IHandle<ExportCADMessage>

		public void Handle(ExportCADMessage message)
		{
			// Every document of the file hears the request; the one shown answers it.
			if (!IsActive)
				return;

			// Runs the export on a long-running task so the UI thread stays free; ExportFileTask
			// publishes ProcessingFinishedMessage when done.
			Task.Factory.StartNew((() => ExportFileTask(message.ExchangeExportModelName, message.SaveFilePath)), TaskCreationOptions.LongRunning);
		}

		#endregion

		#region IHandle<ExportPartsListMessage>

		/// <summary>
		/// The dialog gets a new, empty export model and the first root of the assembly tree as its
		/// scene item; First() throws if the tree has no children. The title is the
		/// PartsListDisplayName resource, a dash and this document's name.
		/// </summary>
		public void Handle(ExportPartsListMessage message)
		{
			PartsListExportModel partsListExportModel = new PartsListExportModel();

			_windowManager.ShowDialog(new ExportPartsViewModel(this, _windowManager, _events, Interactive3DCanvas.Graphics3DModel,
				FilePath, partsListExportModel, Document3DBrowserViewModel.Browser3DAssemblyViewModel.Children.First().AssemblyItemModel as SceneItemModel)
			{
				Parent = this,
				DisplayName = String.Format("{0} - {1}", Application.Current.TryFindResource("PartsListDisplayName"), DisplayName)
			});
		}
		
		#endregion

		#region IHandle<ExportTreeItemsMessage> Members

		/// <summary>
		/// If an export window is already open, it is focused and no second window opens.
		/// </summary>
		public void Handle(ExportTreeItemsMessage message)
		{
			if (_exportTreeItemsViewModel != null)
			{
				var exportTreeItemsView = (Window)_exportTreeItemsViewModel.GetView();

				exportTreeItemsView.Focus();

				return;
			}

			// Each group type picks a resource key and the tree group to export; a type not listed
			// leaves the field null, and the method returns below.
			switch (message.Type)
			{
				case ExportTreeItemsMessage.GroupType.DimensionMarkups:
				{
					_exportTreeItemsViewModel = new ExportTreeItemsViewModel(_events, InteractiveCanvas.GraphicsModel, 
						DocumentBrowserViewModel, "ExportMarkupDimensions", Document3DBrowserViewModel.Browser3DMarkupsViewModel.DimensionsGroupItemViewModel);
					break;
				}
					
				case ExportTreeItemsMessage.GroupType.Notes:
				{
					_exportTreeItemsViewModel = new ExportTreeItemsViewModel(_events, InteractiveCanvas.GraphicsModel, 
						DocumentBrowserViewModel, "ExportNotes", Document3DBrowserViewModel.Browser3DMarkupsViewModel.NotesGroupItemViewModel);
					break;
				}

				case ExportTreeItemsMessage.GroupType.Annotations:
				{
					_exportTreeItemsViewModel = new ExportTreeItemsViewModel(_events, InteractiveCanvas.GraphicsModel, 
						DocumentBrowserViewModel, "ExportAnnotations", Document3DBrowserViewModel.Browser3DAnnotationsViewModel.Children);
					break;
				}
			};

			if (_exportTreeItemsViewModel == null)
			{
				return;
			}

			// The Deactivated handler clears the field so the next request opens a fresh window.
			_exportTreeItemsViewModel.Deactivated += ExportTreeItemsViewModelOnDeactivated;;

			// Opens a non-modal window owned by the application's main window.
			_windowManager.ShowWindow(_exportTreeItemsViewModel, null, new Dictionary<string, object> {
				{ "Owner", Application.Current.MainWindow } 
			});
		}

		/// <summary>
		/// Frees the shared slot so another export window can be opened.
		/// </summary>
		private void ExportTreeItemsViewModelOnDeactivated(object sender, DeactivationEventArgs e)
		{
			_exportTreeItemsViewModel = null;
		}

		#endregion

		#region IHandle<ExportTubeDataMessage> Members

		/// <summary>
		/// Shares the export window slot with the tree items handler, so an open tree export window
		/// is focused instead of opening the tube window, and the reverse.
		/// </summary>
		public void Handle(ExportTubeDataMessage message)
		{
			if (_exportTreeItemsViewModel != null)
			{
				var exportTreeItemsView = (Window)_exportTreeItemsViewModel.GetView();

				exportTreeItemsView.Focus();

				return;
			}

			_exportTreeItemsViewModel = new ExportTreeItemsViewModel(_events, InteractiveCanvas.GraphicsModel, DocumentBrowserViewModel, "TubeExportOptions", message.MarkupModel);

			if (_exportTreeItemsViewModel == null)
			{
				return;
			}

			_exportTreeItemsViewModel.Deactivated += ExportTubeMarkupsViewModelOnDeactivated;;

			_windowManager.ShowWindow(_exportTreeItemsViewModel, null, new Dictionary<string, object> {
				{ "Owner", Application.Current.MainWindow } 
			});
		}

		/// <summary>
		/// Frees the shared slot when the tube export window is deactivated.
		/// </summary>
		private void ExportTubeMarkupsViewModelOnDeactivated(object sender, DeactivationEventArgs e)
		{
			_exportTreeItemsViewModel = null;
		}

		#endregion

		#region IHandle<FocusMessage<CoordinateSystemModel>>

		/// <summary>
		/// Moves the graphics model's focus to the given coordinate system.
		/// </summary>
		public void Handle(FocusMessage<CoordinateSystemModel> message)
		{
			Interactive3DCanvas.Graphics3DModel.Focus(message.FocusingObject);
		}

		#endregion

		#region IHandle<IncludeMarkupToViewsMessage> Members

		/// <summary>
		/// Adds the markup to the saved views through the graphics model.
		/// </summary>
		public void Handle(IncludeMarkupToViewsMessage message)
		{
			Interactive3DCanvas.Graphics3DModel.IncludeMarkupToViews(message.MarkupModel);
		}

		#endregion

		#region IHandle<CancelMeasurementsMessage> Members

		/// <summary>
		/// Stops any measurement in progress on the canvas.
		/// </summary>
		public void Handle(CancelMeasurementsMessage message)
		{
			Interactive3DCanvas.CancelMeasurements();
		}

		#endregion

		public void Handle(RefreshSettingsMessage message)
		{
			// Settings could be changed from the current temporary model to the current main model
			// because it is possible to change settings from both the main model and the temporary model
			
			if (message.Sender != this)
			{
				// Settings of any other type skip the undo history step but still refresh the tool
				// bar flags below.
				ApplicationSettings applicationSettings = message.Settings as ApplicationSettings;

				if (applicationSettings != null)
				{
					try
					{
						// With camera undo turned off, the whole undo history is cleared and
						// listeners are told the undo state changed.
						if (!applicationSettings.CameraTransactionsUndoRedoEnabled)
						{
							Interactive3DCanvas.Graphics3DModel.TransactionManager.Clear();

							_events.PublishOnUIThreadAsync(new NotifyOfUndoRedoChangedMessage());
						}
					}
					catch (ConfigurationErrorsException ex)
					{
						// Possible error in app.config of the slave application
						
						try
						{
							TelemetryManager.TrackException(ex);
						}
						catch (ConfigurationErrorsException telemetryException)
						{
							LogUtilities.LogError("Configuration error while refreshing settings: " + telemetryException.Message);
						}
					}
				}
			}

			// Runs for every sender, this one included, so the tool bar and ribbon flags are
			// always refreshed.
			NotifyOfPropertyChange(() => HideToolBar);
			NotifyOfPropertyChange(() => ShowRibbon);

			// The dock manager may be null, in which case only the change notices are raised.
			if (MainToolBarPanelManager != null)
			{
				MainToolBarPanelManager.SetAnchorableVisible(!HideToolBar);
			}
		}

		/// <summary>
		/// Refreshes the tool bar's language and redraws the canvas.
		/// </summary>
		public override void Handle(UpdateLanguageMessage message)
		{
			_toolBarPanel3DViewModel.UpdateLanguage();

			InteractiveCanvas.GraphicsModel.RefreshUpdateCanvas();
		}

		/// <summary>
		/// AreGraphicsInitializing stays true from the start to the last line. The model is
		/// initialized before its views, and the main view is selected before the layout is
		/// applied.
		/// </summary>
		public override void InitializeGraphics()
		{
			Interactive3DCanvas.Graphics3DModel.AreGraphicsInitializing = true;

			_interactive3DCanvas.Graphics3DModel.Initialize();

			Interactive3DCanvas.InitializeInteractive3DViews();
			
			Interactive3DCanvas.Graphics3DModel.SelectMainView();

			// Uses the saved active layout when the file has layout data, otherwise Single.
			Interactive3DCanvas.Graphics3DModel.SelectedLayoutType = Interactive3DCanvas.Graphics3DModel.InitialGraphicsLayoutsData != null ? Interactive3DCanvas.Graphics3DModel.InitialGraphicsLayoutsData.ActiveLayout : LayoutType.Single;

			// The argument is true only when the file has no saved 3D view data.
			Interactive3DCanvas.Graphics3DModel.ApplyLayout(Interactive3DCanvas.Graphics3DModel.InitialGraphics3DViewsData == null);

			Interactive3DCanvas.Graphics3DModel.ApplyInitialViewportsSettings();

			// In free camera mode, flips the tool bar's projection if it differs from the one in
			// the visualization options.
			if (Interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.CameraDirectionMode == Graphics3DView.CameraDirection.Free && ToolBarPanel3DViewModel.SelectedCameraProjectionMode != VisualizationUtilities.Visualization3DOptions.CameraProjection)
			{
				ToolBarPanel3DViewModel.ToggleCameraProjection();
			}

			InteractiveCanvas.GraphicsModel.CommitChanges();

			// A thumbnail is made only when the model allows it and none was already stored while
			// loading; that flag is read and written on the UI thread.
			if (!Interactive3DCanvas.Graphics3DModel.PreventThumbnailCreation && !TaskUtilities.ExecuteOnUIThread(() => IsThumbnailUpdatedWhileLoading))
			{
				byte[] newThumbnailData;

				bool newThumbnailDataCreated;

				// With auto zoom fit on, the view is already fitted, so the thumbnail is taken as
				// it is.
				if (Interactive3DCanvas.Graphics3DModel.AutoZoomFitEnabled)
				{
					newThumbnailDataCreated = TryGetThumbnail(out newThumbnailData);
				}
				else
				{
					// Without auto zoom fit, the view is fitted just for the snapshot and then
					// zoomed back. Camera transactions are blocked meanwhile so this zoom is not
					// an undo step.
					GraphicsView graphics3DView = Interactive3DCanvas.SelectedInteractive3DView.Graphics3DView;
						
					double scale1 = graphics3DView.ModelToViewScaleFactor;

					// This is place where zoomfit is called at the start and is not performed by the user and is not wanted to be undone (just the start command, not the whole procedure)
					
					InteractiveCanvas.GraphicsModel.TransactionManager.BeginBlockingTransactions(TransactionType.ChangeCamera);

					// Zoom fit without content (graphics, transparent background)
					
					graphics3DView.ZoomFit(true);

					// Try to include the thumbnail before the real zoom fit because we are going to zoom back again
					
					newThumbnailDataCreated = TryGetThumbnail(out newThumbnailData);

					double scale2 = graphics3DView.ModelToViewScaleFactor;

					// Ratio of the scale before fitting to the scale after. Example: 2.0 before
					// and 0.5 after give 4.0, passed to ZoomScaleFactor to undo the fit. A ratio
					// equal to 1 means the fit changed nothing, and the focus step is skipped.
					float scale = (float)(scale1 / scale2);

					// Zoom back to its original or default value

					graphics3DView.ZoomScaleFactor(scale, true);

					if (!EqualityUtilities.AreEqual(scale, 1.0f))
					{
						Interactive3DCanvas.Graphics3DModel.Focus(Interactive3DCanvas.Graphics3DModel.ActiveCoordinateSystem);
					}

					graphics3DView.Update();

					InteractiveCanvas.GraphicsModel.TransactionManager.EndBlockingTransactions();
				}

				// Sends the thumbnail, or null if TryGetThumbnail was refused, with the file path
				// and resource key over the pipe channel.
				PipeChannelUtilities.ExecuteSafe(_pipeChannel, (p) =>
				{
					p.UpdateThumbnail(FilePath, newThumbnailData, ResourceVersionKey);
				});

				Execute.OnUIThread(() =>
				{
					IsThumbnailUpdatedWhileLoading = newThumbnailDataCreated;  
				});
			}
			else
			{
				// When no thumbnail is made, null is sent over the pipe channel instead.
				PipeChannelUtilities.ExecuteSafe(_pipeChannel, (p) =>
				{
					p.UpdateThumbnail(FilePath, null, ResourceVersionKey);
				});
			}

			Interactive3DCanvas.Graphics3DModel.AreGraphicsInitializing = false;
		}

		/// <summary>
		/// The close message goes out before anything is disposed; the canvas is disposed last,
		/// after the parts built on it.
		/// </summary>
		public override void Dispose()
		{
			_events.PublishOnCurrentThread(new CloseAnalysisWindowMessage());

			base.Dispose();

			ToolBarPanel3DViewModel.Dispose();
			Document3DBrowserViewModel.Dispose();
			MeasurementPopupViewModel.Dispose();
			CommentPopupViewModel.Dispose();
			CommentsViewModel.Dispose();
			PythonNETConsoleContainerViewModel.Dispose();
			_interactive3DCanvas.Dispose();
		}

		/// <summary>
		/// Runs off the UI thread. The path gets the prefix from IOUtilities first. A failed export
		/// shows an error box unless it was cancelled. ProcessingFinishedMessage is published on
		/// success, failure and cancel.
		/// </summary>
		public void ExportFileTask(string exchangeExportModelName, string saveFilePath)
		{
			saveFilePath = IOUtilities.GetPathWithPrefix(saveFilePath);

			if (!ExportUtilities.ExportFile(_events, Interactive3DCanvas.Graphics3DModel, exchangeExportModelName, saveFilePath, out var error, out var isCanceled))
			{
				if (!isCanceled)
				{
					SpinFire.Controls.MessageBox.MessageBox.Show(string.Format(Application.Current.TryFindResource("FailedToExportFile").ToString(), saveFilePath), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, error, false);
				}
			}

			_events.PublishOnUIThread(new ProcessingFinishedMessage(null));
		}

		/// <summary>
		/// Ctrl+T toggles the shortcut tool bar and Ctrl+G the magnifying glass; T or G without
		/// Ctrl does nothing and does not reach the base.
		/// </summary>
		public override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.T:
				{
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						Interactive3DCanvas.ToggleShortcutToolBar(false);

						break;
					}

					break;
				}

				case Key.G:
				{
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						Interactive3DCanvas.SelectedInteractive3DView.ToggleMagnifyingGlass();

						break;
					}
					
					break;
				}
					
				case Key.F6:
				{
					// F6 cycles the preset cameras, passing whether either Shift key is held.
					Interactive3DCanvas.Graphics3DModel.CyclePresetCameras(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
					
					break;
				}

				// Arrow keys go to the selected view.
				case Key.Left:
				case Key.Up:
				case Key.Right:
				case Key.Down:
				{
					Interactive3DCanvas.SelectedInteractive3DView.OnArrowKey(e.Key);
					
					break;
				}

				// Escape cancels the selected view's spin.
				case Key.Escape:
				{
					Interactive3DCanvas.SelectedInteractive3DView.CancelSpin();
					
					break;
				}

				default:
				{
					base.OnKeyDown(e);
					break;
				}
			}
		}

		/// <summary>
		/// Releasing either Ctrl key calls the assembly browser's Ctrl-up handler for its context
		/// menu.
		/// </summary>
		public void OnKeyUp(KeyEventArgs e)
		{
			if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
			{
				Document3DBrowserViewModel.Browser3DAssemblyViewModel.ContextMenuOnCtrlUp();
			}
		}

		/// <summary>
		/// Records the new change state and asks the pipe channel to check for changes only when
		/// the state actually differs, so repeated events of the same state send nothing.
		/// </summary>
		protected override void OnGraphicsModelChanged(object sender, StateChangedEventArgs e)
		{
			RegisterChangesUtilities.State oldChangeState = _changeState;

			_changeState = e.NewState;

			if (_pipeChannel != null && oldChangeState != _changeState)
			{
				PipeChannelUtilities.ExecuteSafeAsync(_pipeChannel, (p) => p.CheckForChanges());
			}
		}

		/// <summary>
		/// Publishes a request to select a user view by name.
		/// </summary>
		public void SelectUserView(string userViewName)
		{
			_events.PublishOnUIThread(new SelectUserViewMessage(userViewName));
		}

		/// <summary>
		/// Publishes a request to select a CAD view by name.
		/// </summary>
		public void SelectCADView(string cadViewName)
		{
			_events.PublishOnUIThread(new SelectCADViewMessage(cadViewName));
		}

	}
}
