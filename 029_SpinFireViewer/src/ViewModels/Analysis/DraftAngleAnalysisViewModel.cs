/*
 * Drives the draft angle analysis dialog for the 3D canvas. Each option the view binds to is
 * written straight into the canvas's shared DraftAngleAnalysisModel, and change notifications are
 * raised for the properties that depend on it. Reference frames and localized direction names are
 * built from the canvas markups and application resources at construction, and rebuilt when the
 * language changes. Defining a pull direction starts a vertex-and-normal pick on the canvas; the
 * pick operator then calls back through IPickOperatorEventHandler to flag activation, register the
 * picked frame and drop the temporary model. Analyze runs the model behind a busy indicator, then
 * clears selections and records telemetry.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.Viewer.Messages;
using System.Threading;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Viewer.ViewModels.Analysis
{
  public class DraftAngleAnalysisViewModel : ColorBarAnalysisViewModel, IHandle<UpdateLanguageMessage>, IPickOperatorEventHandler
  {
    #region Fields

    /// <summary>
    /// The same model instance the base class receives in the constructor, kept here with its
    /// concrete type; the option properties read and write it directly, so the analysis state lives
    /// in the model, not in this view model.
    /// </summary>
    private readonly DraftAngleAnalysisModel _draftAngleAnalysisModel;
    /// <summary>
    /// Written only by the pick operator callbacks, not by the IsDefinePullDirectionPressed setter,
    /// so the toggle reflects whether a pick is actually running.
    /// </summary>
    private bool _isDefinePullDirectionPressed;
    /// <summary>
    /// Frame being placed by the current pull-direction pick; null when no pick is in progress,
    /// which makes UpdateDirectionOfMeasurement do nothing.
    /// </summary>
    private CoordinateSystemModel _pullDirection;

    private Dictionary<DraftAngleAnalysisModel.DirectionType, string> _directionTypeToString;
    private BindableCollection<KeyValuePair<CoordinateSystemModel, string>> _referenceFrames;

    #endregion

    #region Properties

    /// <summary>
    /// Reads the palette from settings on each access and copies its colors into a new list.
    /// </summary>
    private static IEnumerable<global::System.Windows.Media.Color> SelectedColorPalette => SpinFire.Common.Utilities.ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette).Colors.ToList();

    public Dictionary<DraftAngleAnalysisModel.DirectionType, string> DirectionsByType { get => _directionTypeToString; private set => _directionTypeToString = value; }

    /// <summary>
    /// Besides storing the direction, the setter pushes the matching axis to a pick in progress, so
    /// the frame being placed follows the chosen direction.
    /// </summary>
    public DraftAngleAnalysisModel.DirectionType SelectedDirection
    {
      get => _draftAngleAnalysisModel.SelectedDirection;
      set
      {
        if (_draftAngleAnalysisModel.SelectedDirection == value) return;
        _draftAngleAnalysisModel.SelectedDirection = value;

        UpdateDirectionOfMeasurement();
      }
    }

    /// <summary>
    /// Gradient coloring, solid coloring and the gradient option's enabled state all depend on the
    /// draft type, so all three are re-raised along with it.
    /// </summary>
    public DraftAngleAnalysisModel.DraftAngleType SelectedDraftAngleType
    {
      get => _draftAngleAnalysisModel.SelectedDraftAngleType;
      set
      {
        if (_draftAngleAnalysisModel.SelectedDraftAngleType == value) return;
        _draftAngleAnalysisModel.SelectedDraftAngleType = value;

        NotifyOfPropertyChange(nameof(SelectedDraftAngleType));
        NotifyOfPropertyChange(nameof(GradientColoring));
        NotifyOfPropertyChange(nameof(SolidColoring));
        NotifyOfPropertyChange(nameof(IsGradientOptionEnabled));
      }
    }

    public float DeltaDraftAngle
    {
      get => _draftAngleAnalysisModel.DeltaDraftAngle;
      set
      {
        // Compares through Math3DUtilities.Equal instead of ==; when that reports equal, the model
        // is not written and nothing is notified.
        if (Math3DUtilities.Equal(_draftAngleAnalysisModel.DeltaDraftAngle, value)) return;
        _draftAngleAnalysisModel.DeltaDraftAngle = value;

        NotifyOfPropertyChange(nameof(DeltaDraftAngle));
      }
    }

    public float DeltaLower
    {
      // Unlike the guarded setters above, this one and the three below write and notify even when
      // the value is unchanged.
      get => _draftAngleAnalysisModel.DeltaLower; set
      {
        _draftAngleAnalysisModel.DeltaLower = value;
        NotifyOfPropertyChange(nameof(DeltaLower));
      }
    }

    public float DeltaUpper
    {
      get => _draftAngleAnalysisModel.DeltaUpper; set
      {
        _draftAngleAnalysisModel.DeltaUpper = value;
        NotifyOfPropertyChange(nameof(DeltaUpper));
      }
    }

    public float LimitMin
    {
      get => _draftAngleAnalysisModel.LimitMin; set
      {
        _draftAngleAnalysisModel.LimitMin = value;
        NotifyOfPropertyChange(nameof(LimitMin));
      }
    }

    public float LimitMax
    {
      get => _draftAngleAnalysisModel.LimitMax; set
      {
        _draftAngleAnalysisModel.LimitMax = value;
        NotifyOfPropertyChange(nameof(LimitMax));
      }
    }

    public override bool IsGradientChecked
    {
      get => _draftAngleAnalysisModel.IsGradient;

      set
      {
        if (_draftAngleAnalysisModel.IsGradient == value) return;
        _draftAngleAnalysisModel.IsGradient = value;

        NotifyOfPropertyChange(nameof(IsGradientChecked));
        NotifyOfPropertyChange(nameof(GradientColoring));
        NotifyOfPropertyChange(nameof(SolidColoring));
      }
    }

    /// <summary>
    /// False only for PartingLineVisualization; every other draft type allows the gradient option.
    /// </summary>
    public override bool IsGradientOptionEnabled => SelectedDraftAngleType != DraftAngleAnalysisModel.DraftAngleType.PartingLineVisualization;

    public CoordinateSystemModel SelectedReferenceFrame
    {
      get => _draftAngleAnalysisModel.SelectedReferenceFrame;
      set
      {
        if (_draftAngleAnalysisModel.SelectedReferenceFrame == value) return;
        _draftAngleAnalysisModel.SelectedReferenceFrame = value;

        NotifyOfPropertyChange(nameof(SelectedReferenceFrame));
      }
    }

    /// <summary>
    /// PopulateReferenceFrames replaces the whole collection and this private setter raises no
    /// notification, so code that rebuilds it after binding must notify ReferenceFrames itself, as
    /// Handle does.
    /// </summary>
    public BindableCollection<KeyValuePair<CoordinateSystemModel, string>> ReferenceFrames
    {
      get => _referenceFrames;
      private set => _referenceFrames = value;
    }

    public bool IsDefinePullDirectionPressed
    {
      get => _isDefinePullDirectionPressed;
      // The setter never stores the value: true starts a pick and false cancels canvas
      // measurements, and the field changes only when the pick operator reports activation or
      // deactivation.
      set { if (_isDefinePullDirectionPressed != value) { if (value) InitializeWaitForMouse(); else _interactive3DCanvas.CancelMeasurements(); } }
    }
    #endregion

    #region Methods

    private static string GetNameToDisplay(CoordinateSystemModel model)
    {
      // The global coordinate system supplies its label through GetDisplayName on its own type;
      // every other frame uses its stored Name.
      return model.Type == MarkupModel.MarkupType.GlobalCoordinateSystem ? ((GlobalCoordinatesModel)model).GetDisplayName() : model.Name;
    }

    private static string GetDisplayName(DraftAngleAnalysisModel.DirectionType type)
    {
      // The resource key is the enum member name, so PositiveX is looked up under the key
      // PositiveX.
      return Application.Current.TryFindResource(type.ToString()).ToString();
    }

    private void PopulateReferenceFrames()
    {
      // A new collection is created rather than clearing the old one, and frames are listed in the
      // order the coordinate systems markup group holds them.
      ReferenceFrames = new BindableCollection<KeyValuePair<CoordinateSystemModel, string>>();
      foreach (var model in _interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels.OfType<CoordinateSystemModel>())
        ReferenceFrames.Add(new (model, GetNameToDisplay(model)));
    }

    private void PopulateDirectionTypes()
    {
      DirectionsByType = new Dictionary<DraftAngleAnalysisModel.DirectionType, string>();
      // One entry per enum value, each paired with its resource text for the direction list.
      foreach (DraftAngleAnalysisModel.DirectionType direction in Enum.GetValues(typeof(DraftAngleAnalysisModel.DirectionType)))
        DirectionsByType.Add(direction, GetDisplayName(direction));
    }

    private void UpdateDirectionOfMeasurement()
    {
      // Only acts while a pull-direction pick is running.
      if (_pullDirection == null)
        return;

      // The positive and negative direction of an axis set the same ChangingAxis, so the sign is
      // not carried by this step; NegativeY and PositiveY both select YAxis.
      switch (SelectedDirection)
      {
        case DraftAngleAnalysisModel.DirectionType.PositiveX:
        case DraftAngleAnalysisModel.DirectionType.NegativeX:
          _pullDirection.ChangingAxis = Axis.XAxis;
          break;
        case DraftAngleAnalysisModel.DirectionType.PositiveY:
        case DraftAngleAnalysisModel.DirectionType.NegativeY:
          _pullDirection.ChangingAxis = Axis.YAxis;
          break;
        case DraftAngleAnalysisModel.DirectionType.PositiveZ:
        case DraftAngleAnalysisModel.DirectionType.NegativeZ:
          _pullDirection.ChangingAxis = Axis.ZAxis;
          break;
      }
    }

    private void InitializeWaitForMouse()
    {
      // A fresh frame is created under the coordinate systems markup group for each pick, with a
      // null second argument.
      _pullDirection = CoordinateSystemModel.Create(_interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel, null);

      // The axis is applied before the pick starts, so the operator begins with the currently
      // selected direction.
      UpdateDirectionOfMeasurement();

      // Passing this makes the view model the pick's event handler, which drives the OnActivate,
      // OnPick and OnDeactivate callbacks below.
      _interactive3DCanvas.PickVertexAndNormalOnSurface(this, _pullDirection);
    }

    protected override void OnDeactivate(bool close)
    {
      // Cleanup happens only on close; a plain deactivation keeps the analysis state.
      if (close)
      {
        // When a user view has been created from the result, the analysis is left in place;
        // otherwise Reset undoes it.
        if (!_userViewCreated)
          Reset();
        // The stored analyzed surfaces and the selection box are cleared on every close, whether
        // or not Reset ran.
        _draftAngleAnalysisModel.ClearAnalyzedSurfacesStory();
        SelectionBoxViewModel.Clear();
      }

      base.OnDeactivate(close);
    }

    protected void OnActivate(PickOperator3DBase pickOperator)
    {
      // Writes the field directly, because the public setter would start another pick.
      _isDefinePullDirectionPressed = true;
      NotifyOfPropertyChange(() => IsDefinePullDirectionPressed);
    }

    protected void OnDeactivate(PickOperator3DBase pickOperator)
    {
      _isDefinePullDirectionPressed = false;
      // Dropping the reference ends direction updates; a frame that OnPick already registered
      // stays listed in ReferenceFrames and the browser.
      _pullDirection = null;

      NotifyOfPropertyChange(() => IsDefinePullDirectionPressed);
    }

    protected void OnPick()
    {
      // Names the frame uniquely from the PullDirection resource text, then builds its graphics,
      // includes it in the views, adds it to the browser's coordinate systems group and to the
      // frame list, and selects it.
      _pullDirection.Name = MarkupModel.GetUniqueName(_pullDirection, Application.Current.TryFindResource("PullDirection").ToString());
      _pullDirection.CreateCoordinateSystemGraphicsModel(1);
      _events.PublishOnUIThread(new IncludeMarkupToViewsMessage(_pullDirection));
      _document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel.AddCoordinateSystem(_pullDirection, false);
      ReferenceFrames.Add(new (_pullDirection, GetNameToDisplay(_pullDirection)));

      SelectedReferenceFrame = _pullDirection;
      NotifyOfPropertyChange(() => SelectedReferenceFrame);
    }

    /// <summary>
    /// Explicit interface implementations keep these callbacks off the public surface and forward
    /// them to the protected methods.
    /// </summary>
    void IPickOperatorEventHandler.OnActivate(PickOperator3DBase pickOperator)
    {
      OnActivate(pickOperator);
    }

    void IPickOperatorEventHandler.OnDeactivate(PickOperator3DBase pickOperator)
    {
      OnDeactivate(pickOperator);
    }

    void IPickOperatorEventHandler.OnPick()
    {
      OnPick();
    }

    public static void OpenDraftAngleAnalysisDialog(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
    {
      // Shows the dialog non-modally, with its title taken from the DraftAngleAnalysis resource.
      windowManager.ShowWindow(new DraftAngleAnalysisViewModel(
        events,
        document3DBrowserViewModel)
      { DisplayName = Application.Current.TryFindResource("DraftAngleAnalysis").ToString() });
    }

    public async void Analyze()
    {
      // Timing starts before the busy-indicator work and is read after the selection is cleared,
      // so the telemetry value covers the whole run.
      var stopWatch = new Stopwatch();
      stopWatch.Start();

      var resourceString = Application.Current.TryFindResource("DraftAngleAnalysis").ToString();
      // The same token source is passed to the model's Analyze calls and to the busy-indicator
      // helper.
      var cts = new CancellationTokenSource();

      await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () =>
      {
        // With AllParts, the model reloads its surfaces and analyzes everything; otherwise only
        // the items in the selection box are analyzed.
        if (SelectionBoxViewModel.CurrentSelectionType == Markups.SelectionMode.AllParts)
        {
          //reset assembly - it is not done in draft analysis model because it is meant to be safe with calls without parameters
          _draftAngleAnalysisModel.LoadSurfaces().GetAwaiter().GetResult();

          _draftAngleAnalysisModel.Analyze(cts.Token);
        }
        else
          _draftAngleAnalysisModel.Analyze(SelectionBoxViewModel.SelectedItems, cts.Token);

        // Records the view that was selected in the graphics model when the analysis work
        // finished.
        _originatingView = _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView;
      }, resourceString, false, cts, true);

      //Reset selection
      _document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.ClearSelection();
      SelectionBoxViewModel.Clear();

      // Enables creating a user view and re-raises ResetEnabled so its bound control re-reads it.
      CreateUserViewEnabled = true;
      NotifyOfPropertyChange(() => ResetEnabled);

      // Reports the tool type and the elapsed milliseconds, for example 1500 for a run lasting a
      // second and a half.
      TelemetryManager.TrackEvent(TelemetryManager.AnalysisTool, _interactive3DCanvas.Graphics3DModel.TelemetryId, new Dictionary<string, string>() { { TelemetryManager.Type, TelemetryManager.DraftAnalysis } }, new Dictionary<string, double>() { { TelemetryManager.Timing, stopWatch.ElapsedMilliseconds } });
    }

    public void Reset()
    {
      CreateUserViewEnabled = false;

      // The model reset is skipped once the canvas is disposed; the flags below are cleared either
      // way.
      if (!_interactive3DCanvas.Disposed)
        _draftAngleAnalysisModel.Reset();

      _userViewCreated = false;
      NotifyOfPropertyChange(() => ResetEnabled);
    }

    public virtual void OnKeyDown(KeyEventArgs e)
    {
      // Escape routes to Cancel; other keys are ignored.
      if (e.Key == Key.Escape)
        Cancel();
    }

    public void Handle(UpdateLanguageMessage message)
    {
      DisplayName = Application.Current.TryFindResource("DraftAngleAnalysis").ToString();

      // Direction names come from resources, so the dictionary is rebuilt in the new language, and
      // both it and SelectedDirection are re-raised to refresh the list and its selected item.
      PopulateDirectionTypes();
      NotifyOfPropertyChange(() => DirectionsByType);
      NotifyOfPropertyChange(() => SelectedDirection);

      // The selection is remembered by GUID because the frame list is rebuilt; if no frame was
      // selected or none matches, FirstOrDefault yields a default pair whose null Key clears the
      // selection.
      var reference = SelectedReferenceFrame?.GUID;

      PopulateReferenceFrames();
      NotifyOfPropertyChange(() => ReferenceFrames);
      SelectedReferenceFrame = ReferenceFrames.FirstOrDefault(x => x.Key.GUID.Equals(reference)).Key;

      // Reruns the invisible-state update with no sender or arguments, and re-raises the selection
      // box's Name so it is re-read in the new language.
      UpdateInvisibleStateForAssemblyItem(null, null);
      SelectionBoxViewModel.NotifyOfPropertyChange(() => SelectionBoxViewModel.Name);
    }

    public DraftAngleAnalysisViewModel(
      IEventAggregator events,
      Document3DBrowserViewModel document3DBrowserViewModel)
      : base(events, document3DBrowserViewModel, document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas.Graphics3DModel.DraftAngleAnalysisModel)
    {
      // Takes the model from the canvas that the base constructor stored in _interactive3DCanvas.
      _draftAngleAnalysisModel = _interactive3DCanvas.Graphics3DModel.DraftAngleAnalysisModel;

      // Subscribing lets Handle receive UpdateLanguageMessage.
      _events.Subscribe(this);

      // The frame list must exist before the selection below reads it.
      PopulateReferenceFrames();
      PopulateDirectionTypes();

      // Selects the active frame; if none is active the selection is null.
      SelectedReferenceFrame = ReferenceFrames.FirstOrDefault(_ => _.Key.IsActive).Key;
    }
    #endregion
  }
}
