/*
 * Backs the 2D viewer toolbar by forwarding its commands to an Interactive2DCanvas and that
 * canvas's Graphics2DModel, and by showing or hiding markups through the document browser's markup
 * group items. Each tool family (notes, linear, radial and angular measurements, lines, areas,
 * callouts) keeps the last concrete choice in a field. A "Select" or "Selected" argument therefore
 * re-activates the remembered tool instead of replacing it. Most properties read and write
 * straight through to the canvas model and raise change notifications so bound controls refresh,
 * while the grid flag and stamp-font availability are cached here. The constructor shares one
 * DrawingCompareViewModel with the graphics model and marks the model's current stamp as selected
 * in the stamp list.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.IO.Options.Visualization;
using SpinFire.IO.Utilities;
using SpinFire.Scripting.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.Viewer.ViewModels.Analysis;
using SpinFire.Viewer.ViewModels.Markups;
using System.Collections.Generic;
using static SpinFire.IO.Utilities.ShortcutToolBarUtilities;

namespace SpinFire.Viewer.ViewModels;

public class ToolBarPanel2DViewModel : ToolBarPanelViewModel
{
    /// <summary>
    /// True when any of the four copy buffers (notes, dimensions, shapes, stamps) holds data; being
    /// static and computed, it raises no change notification of its own.
    /// </summary>
    public static bool IsPasteEnabled => GraphicsModel.IsNotesDataInCopyBuffer || GraphicsModel.IsDimensionsDataInCopyBuffer ||
                                         GraphicsModel.IsShapesDataInCopyBuffer || GraphicsModel.IsStampsDataInCopyBuffer;

    #region Fields

    private readonly Interactive2DCanvas m_Interactive2DCanvas;
    private readonly Viewer2DOptionsModel m_OptionsModel;
    private readonly DrawingCompareViewModel m_DrawingCompareViewModel;
    /// <summary>
    /// Remembered tool per family; these starting values are what a "Select" request activates
    /// before the user has picked a concrete tool.
    /// </summary>
    private LinearMeasurement m_LinearMeasurement = LinearMeasurement.VertexCoordinates;
    private Note m_Note = Note.VertexNote;
    private RadialMeasurement m_RadialMeasurement = RadialMeasurement.ArcDiameter;
    private AngularMeasurement m_AngularMeasurement = AngularMeasurement.ThreeVerticesAngle;
    private LineTool m_LineTool = LineTool.TwoPointsLine;
    private AreaTool m_AreaTool = AreaTool.Rectangle;
    private CalloutTool m_CalloutTool = CalloutTool.RightCallout;
    private readonly Document2DBrowserViewModel m_Document2DBrowserViewModel;
    /// <summary>
    /// Local copy of the grid state, needed because the model's grid is changed only through
    /// ToggleGrid; it is seeded from the model in the constructor.
    /// </summary>
    private bool _displayGrid;
    /// <summary>
    /// When true, DrawStamp skips the per-stamp font check; it is recomputed on construction and on
    /// every UpdateLanguage.
    /// </summary>
    private bool _allStampsLoaded;

    #endregion Fields

    #region Constructor

    public ToolBarPanel2DViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Interactive2DCanvas interactive2DCanvas,
        SpinFire.IO.Options.Visualization.Visualization2DOptions visualization2DOptions, Document2DBrowserViewModel document2DBrowserViewModel, IScriptContextManager scriptManager)
        : base(windowManager, events, interactive2DCanvas, document2DBrowserViewModel, scriptManager)
    {
        m_Interactive2DCanvas = interactive2DCanvas;
        // Wrapped options are kept only to hand to the settings dialog in ShowViewerSettings.
        m_OptionsModel = new Viewer2DOptionsModel(visualization2DOptions);

        // Base-class fields are seeded from the canvas's current window background and from the
        // palette chosen in the 2D viewer settings.
        _selectedBackgroundColor = m_Interactive2DCanvas.Graphics2DModel.WindowBackgroundColor;
        _userColorsList = ColorUtilities.GetSelectedColorPalette(Viewer2DSettings.Default.SelectedColorPalette,
            ColorUtilities.ColorPaletteType.Complex).Colors;

        m_Document2DBrowserViewModel = document2DBrowserViewModel;
        // The same compare instance is stored here and assigned to the graphics model, so
        // DrawingCompare opens a dialog on the object the model also uses.
        m_DrawingCompareViewModel = new DrawingCompareViewModel(_events, document2DBrowserViewModel);
        m_Interactive2DCanvas.Graphics2DModel.DrawingCompareViewModel = m_DrawingCompareViewModel;
        // Marks the model's current stamp as the selected entry in the stamp list, so the
        // toolbar's stamp picker starts in step with the model.
        SelectedStamp.Select(Stamps);

        _displayGrid = m_Interactive2DCanvas.Graphics2DModel.DisplayGrid;

        _allStampsLoaded = StampUtilities.AreAllStampFontsAvailable();
    }

    #endregion Constructor

    public Document2DBrowserViewModel Document2DBrowserViewModel => m_Document2DBrowserViewModel;

    public List<StampViewModel> Stamps => m_Interactive2DCanvas.Graphics2DModel.Stamps;

    #region Public Properties

    public StampViewModel SelectedStamp
    {
        get => m_Interactive2DCanvas.Graphics2DModel.SelectedStamp;
        set
        {
            m_Interactive2DCanvas.Graphics2DModel.SelectedStamp = value;
            NotifyOfPropertyChange(() => SelectedStamp);
        }
    }

    public bool IsMagnifyingGlassMode
    {
        get => m_Interactive2DCanvas.Interactive2DView.IsMagnifyingGlassActive;
        // The value is ignored: the state lives in the view, and assigning only raises a
        // notification so bindings re-read IsMagnifyingGlassActive.
        set => NotifyOfPropertyChange(() => IsMagnifyingGlassMode);
    }

    public bool ShowDimensions
    {
        // IsChecked is nullable, and a null (indeterminate) group state reads as shown.
        get => Document2DBrowserViewModel.Browser2DMarkupsViewModel.DimensionsGroupItemViewModel.IsChecked ?? true;
        set
        {
            // Writing the browser's group item makes this toolbar toggle and the browser checkbox
            // one shared state.
            Document2DBrowserViewModel.Browser2DMarkupsViewModel.DimensionsGroupItemViewModel.IsChecked = value;
            NotifyOfPropertyChange(() => ShowDimensions);
        }
    }

    public bool ShowNotes
    {
        get => Document2DBrowserViewModel.Browser2DMarkupsViewModel.NotesGroupItemViewModel.IsChecked ?? true;
        set
        {
            Document2DBrowserViewModel.Browser2DMarkupsViewModel.NotesGroupItemViewModel.IsChecked = value;
            NotifyOfPropertyChange(() => ShowNotes);
        }
    }

    public bool ShowStamps
    {
        get => Document2DBrowserViewModel.Browser2DMarkupsViewModel.StampsGroupItemViewModel.IsChecked ?? true;
        set
        {
            Document2DBrowserViewModel.Browser2DMarkupsViewModel.StampsGroupItemViewModel.IsChecked = value;
            NotifyOfPropertyChange(() => ShowStamps);
        }
    }

    public bool ShowShapes
    {
        get => Document2DBrowserViewModel.Browser2DMarkupsViewModel.ShapesGroupItemViewModel.IsChecked ?? true;
        set
        {
            Document2DBrowserViewModel.Browser2DMarkupsViewModel.ShapesGroupItemViewModel.IsChecked = value;
            NotifyOfPropertyChange(() => ShowShapes);
        }
    }

    public bool DisplayGrid
    {
        get => _displayGrid;
        set
        {
            // The model is flipped, not given the value, so model and cache match only when each
            // assignment changes the value; e.g. cached false, set true: toggle turns the grid on,
            // cache becomes true.
            m_Interactive2DCanvas.Graphics2DModel.ToggleGrid();
            _displayGrid = value;
            NotifyOfPropertyChange(() => DisplayGrid);
        }
    }

    public bool DisplayRulers
    {
        get => m_Interactive2DCanvas.Graphics2DModel.DisplayRulers;
        set
        {
            m_Interactive2DCanvas.Graphics2DModel.DisplayRulers = value;
            NotifyOfPropertyChange(() => DisplayRulers);
        }
    }

    public bool DisplayScaleBar
    {
        get => m_Interactive2DCanvas.Graphics2DModel.DisplayScaleBar;
        set
        {
            m_Interactive2DCanvas.Graphics2DModel.DisplayScaleBar = value;
            NotifyOfPropertyChange(() => DisplayScaleBar);
        }
    }

    #endregion Public properties

    /// <summary>
    /// Example: Notes(EdgeNote) stores and activates the edge note; a later Notes(Select) keeps
    /// EdgeNote and activates it again.
    /// </summary>
    public void Notes(Note note)
    {
        if (note != Note.Select)
        {
            m_Note = note;
        }
        ActivateNote(m_Note);
    }

    /// <summary>
    /// Four note kinds map to canvas commands; any other value, such as Select, does nothing.
    /// </summary>
    public override void ActivateNote(Note note)
    {
        switch (note)
        {
            case Note.Note2D:
                m_Interactive2DCanvas.Note2D();
                break;
            case Note.DrawingNote:
                m_Interactive2DCanvas.DrawingNote();
                break;
            case Note.EdgeNote:
                m_Interactive2DCanvas.EdgeNote();
                break;
            case Note.VertexNote:
                m_Interactive2DCanvas.VertexNote();
                break;
        }
    }

    /// <summary>
    /// Same remember-then-activate pattern as Notes, with Select reusing the stored measurement.
    /// </summary>
    public void LinearMeasurements(LinearMeasurement linearMeasurement)
    {
        if (linearMeasurement != LinearMeasurement.Select)
        {
            m_LinearMeasurement = linearMeasurement;
        }
        ActivateLinearMeasurement(m_LinearMeasurement);
    }

    /// <summary>
    /// Thirteen linear measurement kinds each start their matching canvas command; values without a
    /// case are ignored.
    /// </summary>
    public override void ActivateLinearMeasurement(LinearMeasurement measurement)
    {
        switch (measurement)
        {
            case LinearMeasurement.BoundaryAreaByVertices:
                m_Interactive2DCanvas.BoundaryAreaByVertices();
                break;
            case LinearMeasurement.VertexCoordinates:
                m_Interactive2DCanvas.VertexCoordinates();
                break;
            case LinearMeasurement.ArcCenterCoordinates:
                m_Interactive2DCanvas.ArcCenterCoordinates();
                break;
            case LinearMeasurement.TwoEdgeIntersectionPointCoordinates:
                m_Interactive2DCanvas.TwoEdgeIntersectionPointCoordinates();
                break;
            case LinearMeasurement.EdgeLength:
                m_Interactive2DCanvas.EdgeLength();
                break;
            case LinearMeasurement.VertexToVertex:
                m_Interactive2DCanvas.VertexToVertex();
                break;
            case LinearMeasurement.VertexToEdge:
                m_Interactive2DCanvas.VertexToEdge();
                break;
            case LinearMeasurement.ArcCenterToEdge:
                m_Interactive2DCanvas.ArcCenterToEdge();
                break;
            case LinearMeasurement.ArcCenterToArcCenter:
                m_Interactive2DCanvas.ArcCenterToArcCenter();
                break;
            case LinearMeasurement.SumOfConnectedEdges:
                m_Interactive2DCanvas.SumOfConnectedEdges();
                break;
            case LinearMeasurement.MinimumDistanceBetweenEdges:
                m_Interactive2DCanvas.MinimumDistanceBetweenEdges();
                break;
            case LinearMeasurement.BoundaryCenterByEdges:
                m_Interactive2DCanvas.BoundaryCenterByEdges();
                break;
            case LinearMeasurement.BoundaryAreaByEdges:
                m_Interactive2DCanvas.BoundaryAreaByEdges();
                break;
        }
    }

    /// <summary>
    /// Advanced measurements have no 2D action, so this override accepts every value and does
    /// nothing.
    /// </summary>
    public override void ActivateAdvancedMeasurement(AdvancedMeasurement advancedMeasurement)
    {
    }

    /// <summary>
    /// Three radial kinds are dispatched; Select and any other value fall through without effect.
    /// </summary>
    public override void ActivateRadialMeasurement(RadialMeasurement measurement)
    {
        switch (measurement)
        {
            case RadialMeasurement.ArcDiameter:
                m_Interactive2DCanvas.ArcDiameter();
                break;
            case RadialMeasurement.ArcRadius:
                m_Interactive2DCanvas.ArcRadius();
                break;
            case RadialMeasurement.CircleByThreeVertices:
                m_Interactive2DCanvas.CircleByThreeVertices();
                break;
        }
    }

    /// <summary>
    /// Three angular kinds are dispatched; unlisted values do nothing.
    /// </summary>
    public override void ActivateAngularMeasurement(AngularMeasurement measurement)
    {
        switch (measurement)
        {
            case AngularMeasurement.ThreeVerticesAngle: 
                m_Interactive2DCanvas.ThreeVerticesAngle();
                break;
            case AngularMeasurement.FourVerticesAngle: 
                m_Interactive2DCanvas.FourVerticesAngle();
                break;
            case AngularMeasurement.TwoEdgeAngle:
                m_Interactive2DCanvas.TwoEdgeAngle();
                break;
        }
    }

    /// <summary>
    /// After the base language update, font availability is re-checked and the model reloads its
    /// stamps, so DrawStamp's shortcut flag matches the reloaded stamp set.
    /// </summary>
    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
        _allStampsLoaded = StampUtilities.AreAllStampFontsAvailable();
        m_Interactive2DCanvas.Graphics2DModel.ReloadStamps();
    }

    /// <summary>
    /// Select reuses the stored radial measurement, initially ArcDiameter.
    /// </summary>
    public void RadialMeasurements(RadialMeasurement radialMeasurement)
    {
        if (radialMeasurement != RadialMeasurement.Select)
        {
            m_RadialMeasurement = radialMeasurement;
        }
        ActivateRadialMeasurement(m_RadialMeasurement);
    }

    /// <summary>
    /// Select reuses the stored angular measurement, initially ThreeVerticesAngle.
    /// </summary>
    public void AngularMeasurements(AngularMeasurement angularMeasurement)
    {
        if (angularMeasurement != AngularMeasurement.Select)
        {
            m_AngularMeasurement = angularMeasurement;
        }
        ActivateAngularMeasurement(m_AngularMeasurement);
    }

    /// <summary>
    /// Selected is a placeholder meaning "reuse the last tool"; it has no drawing action of its
    /// own.
    /// </summary>
    public enum LineTool
    {
        Selected,
        TwoPointsLine,
        Polyline,
        ClosedPolyline,
        Curve
    }

    /// <summary>
    /// Remembers and dispatches in one step; e.g. DrawLine(Curve) then DrawLine(Selected) starts
    /// the curve tool both times.
    /// </summary>
    public void DrawLine(LineTool lineTool)
    {
        if (lineTool != LineTool.Selected)
        {
            m_LineTool = lineTool;
        }
        switch (m_LineTool)
        {
            case LineTool.TwoPointsLine:
                m_Interactive2DCanvas.TwoPointsLine2D();
                break;
            case LineTool.Polyline:
                m_Interactive2DCanvas.Polyline2D();
                break;
            case LineTool.ClosedPolyline:
                m_Interactive2DCanvas.ClosedPolyLine2D();
                break;
            case LineTool.Curve:
                m_Interactive2DCanvas.CurveLine2D();
                break;
        }
    }

    /// <summary>
    /// Selected again means "reuse the last area tool"; it draws nothing itself.
    /// </summary>
    public enum AreaTool
    {
        Selected,
        Rectangle,
        RoundedRectangle,
        Oval,
    }

    /// <summary>
    /// Initially Rectangle, so DrawArea(Selected) before any choice starts the rectangle tool.
    /// </summary>
    public void DrawArea(AreaTool areaTool)
    {
        if (areaTool != AreaTool.Selected)
        {
            m_AreaTool = areaTool;
        }
        switch (m_AreaTool)
        {
            case AreaTool.Rectangle:
                m_Interactive2DCanvas.Rectangle2D();
                break;
            case AreaTool.RoundedRectangle:
                m_Interactive2DCanvas.RoundedRectangle2D();
                break;
            case AreaTool.Oval:
                m_Interactive2DCanvas.Oval2D();
                break;
        }
    }

    /// <summary>
    /// Selected means "reuse the last callout tool"; it draws nothing itself.
    /// </summary>
    public enum CalloutTool
    {
        Selected,
        RightCallout,
        LeftCallout,
        CloudCallout,
    }

    /// <summary>
    /// Initially RightCallout, so DrawCallout(Selected) before any choice starts the right callout
    /// tool.
    /// </summary>
    public void DrawCallout(CalloutTool calloutTool)
    {
        if (calloutTool != CalloutTool.Selected)
        {
            m_CalloutTool = calloutTool;
        }
        switch (m_CalloutTool)
        {
            case CalloutTool.RightCallout:
                m_Interactive2DCanvas.RightCallout2D();
                break;
            case CalloutTool.LeftCallout:
                m_Interactive2DCanvas.LeftCallout2D();
                break;
            case CalloutTool.CloudCallout:
                m_Interactive2DCanvas.CloudCallout2D();
                break;
        }
    }

    public void ZoomFit()
    {
        m_Interactive2DCanvas.Graphics2DModel.ZoomFit(true);
    }

    public void ZoomWindow()
    {
        m_Interactive2DCanvas.ZoomWindow();
    }

    public void FocusOnView()
    {
        m_Interactive2DCanvas.FocusOnView();
    }

    public void ToggleMagnifyingGlass()
    {
        m_Interactive2DCanvas.Interactive2DView.ToggleMagnifyingGlass();
    }

    /// <summary>
    /// Stores the choice in the base field and runs it at once; later DefaultAction calls repeat
    /// the same action.
    /// </summary>
    public void SetViewAction(ViewAction viewAction)
    {
        _defaultAction = viewAction;
        DefaultAction();
    }

    /// <summary>
    /// Because MagnifyingGlass toggles, repeated default actions alternate the glass on and off,
    /// while the zoom actions are re-applied each time.
    /// </summary>
    public void DefaultAction()
    {
        switch (_defaultAction)
        {
            case ViewAction.ZoomFit:
                ZoomFit();
                break;
            case ViewAction.ZoomWindow:
                ZoomWindow();
                break;
            case ViewAction.FocusOnView:
                FocusOnView();
                break;
            case ViewAction.MagnifyingGlass:
                ToggleMagnifyingGlass();
                break;
        }
    }

    public void ShowViewerSettings()
    {
        // The settings dialog receives the options model built in the constructor along with the
        // canvas and window manager, and is shown through ShowDialog.
        _windowManager.ShowDialog(new SettingsViewModel(_events, m_OptionsModel, m_Interactive2DCanvas, _windowManager));
    }

    public void SmartEdgeMeasurement()
    {
        m_Interactive2DCanvas.SmartEdgeDimension();
    }

    /// <summary>
    /// Toolbar entry that reuses whatever stamp the model currently has selected.
    /// </summary>
    public void DrawStamp()
    {
        DrawStamp(SelectedStamp);
    }
    
    public void DrawStamp(StampViewModel stampViewModel)
    {
        // Draws only when every stamp font was available at the last check or this stamp's font
        // is; otherwise the call does nothing.
        if (_allStampsLoaded || StampUtilities.IsStampFontAvailable(stampViewModel))
        {
            SelectedStamp = stampViewModel;
            m_Interactive2DCanvas.DrawStamp(stampViewModel);
            // Besides assigning SelectedStamp again, SetStamp marks this stamp as selected within
            // the Stamps list.
            SetStamp(stampViewModel);
        }
    }

    /// <summary>
    /// Assigning SelectedStamp updates the model and notifies bindings; Select then updates the
    /// list so the picker highlights this stamp.
    /// </summary>
    public void SetStamp(StampViewModel stampViewModel)
    {
        SelectedStamp = stampViewModel;
        SelectedStamp.Select(Stamps);
    }

    /// <summary>
    /// Opens the compare dialog on the instance shared with the graphics model.
    /// </summary>
    public void DrawingCompare()
    {
        m_DrawingCompareViewModel.OpenDrawingCompareSystemDialog(_windowManager);
    }
    
    /// <summary>
    /// Calibration works against the document browser passed to the constructor.
    /// </summary>
    public void CalibrateDrawing()
    {
        CalibrateDrawingViewModel.OpenCalibrateDrawingDialog(_windowManager, _events, Document2DBrowserViewModel);
    }
    
    /// <summary>
    /// Selecting a graphics view can change which view's magnifying glass state applies, so the
    /// binding is refreshed before the base handling runs.
    /// </summary>
    public override void Handle(GraphicsViewSelectedMessage message)
    {
        NotifyOfPropertyChange(() => IsMagnifyingGlassMode);
        base.Handle(message);
    }
}
