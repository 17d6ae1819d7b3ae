/*
 * Builds the full set of HPS operators for one interactive 3D canvas and its view, and switches
 * which of them is active by type. The constructor creates camera, selection, transform, focus,
 * measurement and picking operators. Most markup operators are wrapped in
 * GraphicsViewMarkupOperator: the wrapper goes into the operator set, and its inner operator is
 * kept in a typed field that a property exposes. Graphics3DEnableOperatorType later finds an
 * operator in that set by its exact runtime type and hands it to the base list methods. Mouse
 * moves and button releases that happen outside the captured view are also forwarded to operators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics.Utilities.Defaults.Shortcuts;
using SpinFire.Graphics.Views;
using SpinFire.UI.Graphics.AttachedPropertyDefinitions;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.EventHandlers;
using SpinFire.UI.Graphics.Operators.Alignment;
using SpinFire.UI.Graphics.Operators.Calibration;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Focus;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Operators.Markups.Angular;
using SpinFire.UI.Graphics.Operators.Markups.Circular;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Operators.Printing;
using SpinFire.UI.Graphics.Operators.Sectioning;
using SpinFire.UI.Graphics.Operators.Selection;
using SpinFire.UI.Graphics.Operators.Transformations;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;

using Operator = HPS.Operator;

namespace SpinFire.UI.Graphics.Managers;

/// <summary>
/// Controller for a 3D canvas. Callers get concrete operators through the properties, configure
/// them, then activate them by type through Graphics3DEnableOperatorType.
/// </summary>
internal class Interactive3DViewController : GraphicsViewController<Interactive3DCanvas, Interactive3DView>
{
  /// <summary>
  /// The view this controller serves. The outside-view mouse handler compares an event's captured
  /// view against it, so events for other views are ignored.
  /// </summary>
  private readonly Interactive3DView? _graphics3DView;
  /// <summary>
  /// Source of mouse events that fall outside the captured view. It is subscribed to the window's
  /// event dispatcher in the constructor, and its event is detached in Dispose.
  /// </summary>
  private readonly MouseEventOutsideCapturedViewEventHandler _mouseEventOutsideCapturedViewEventHandler;
  /// <summary>
  /// Set once Dispose has run, so a second Dispose call returns before reaching base.Dispose again.
  /// </summary>
  private bool _disposed;
  /// <summary>
  /// Kept as a typed field so the pan-orbit-zoom operator placed in the operator set is the same
  /// instance the public property returns.
  /// </summary>
  private readonly ExtendedPanOrbitZoomOperator _extendedPanOrbitZoomOperator;
  /// <summary>
  /// These fields hold the inner operator of a wrapper that sits in the operator set. Setting up
  /// the instance from a property therefore affects the operator that Graphics3DEnableOperatorType
  /// activates.
  /// </summary>
  private readonly PickVertexOperator _pickVertexOperator;
  private readonly PickEdgeWithResultOperator<Interactive3DCanvas, Interactive3DView> _pickEdgeWithResultOperator;
  private readonly PickVertexWithResultOperator<Interactive3DCanvas, Interactive3DView> _pickVertexWithResultOperator;
  private readonly PickSurfaceWithResultOperator _pickSurfaceWithResultOperator;
  private readonly PickPartWithResultOperator _pickPartWithResultOperator;
  private readonly Pick2VerticesOperator _pick2VerticesOperator;
  private readonly Pick3VerticesOperator _pick3VerticesOperator;
  private readonly PickScreenPointsOperator _pickScreenPointsOperator;
  private readonly PickNormalOnSurfaceOperator _pickNormalOnSurfaceOperator;
  private readonly PickVertexAndNormalOnSurfaceOperator _pickVertexAndNormalOnSurfaceOperator;
  private readonly PhysicalPropertiesOperator _physicalPropertiesOperator;
  private readonly FocusOnAnnotationOperator _focusOnAnnotationOperator;
  private readonly ProjectionAreaOperator _projectionAreaOperator;
  private readonly SectionCutDimensionOperator _sectionCutDimensionPlaceOperator;
  private readonly PickEdgeOperator _pickEdgeOperator;
  private readonly PickSurfaceOperator _pickSurfaceOperator;
  private readonly PickPartOperator _pickPartOperator;
  private readonly PickCoordinateSystemAxisOperator _pickCoordinateSystemAxisOperator;
  private readonly PickCoordinateSystemOperator _pickCoordinateSystemOperator;
  private readonly AlignItemsOperator _alignItemsOperator;
  private readonly DragSectionOperator _dragSectionOperator;

  /// <summary>
  /// Creates every operator up front and fills the operator set in one pass. It then subscribes to
  /// outside-view mouse events. If the canvas's model, view control or window key is null, the
  /// chained access in the last statement throws, and construction fails.
  /// </summary>
  public Interactive3DViewController(IEventAggregator eventAggregator, Interactive3DCanvas view, Interactive3DView graphics3DView) : base(view, graphics3DView)
  {
    _graphics3DView = graphics3DView;

    // Created directly, not wrapped, and added to the set as a plain operator. The non-markup
    // branch of Graphics3DEnableOperatorType can therefore find it.
    _extendedPanOrbitZoomOperator = new ExtendedPanOrbitZoomOperator(view, graphics3DView);

    #region Markup/Operators

    #region Focus

    // Also unwrapped. It is both exposed by a property and listed in the set.
    _focusOnAnnotationOperator = new FocusOnAnnotationOperator(eventAggregator, view, graphics3DView);

    #endregion
    #region General Purpose Operators

    #region Picking

    // Each picking operator follows the same two-step pattern. First a wrapper is built from the
    // operator's type, then the wrapper's MarkupOperator is cast to the concrete type. The
    // wrapper, not the inner operator, must go into the set, because the markup branch of
    // Graphics3DEnableOperatorType only searches wrappers.
    var pickVertexMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickVertexOperator), eventAggregator, view, graphics3DView);
    // The cast throws InvalidCastException during construction if the wrapper's MarkupOperator is
    // not of the requested type. A mismatch therefore shows up at startup rather than on first
    // use.
    _pickVertexOperator = (PickVertexOperator) pickVertexMarkupOperator.MarkupOperator;
    // Generic operators are closed over Interactive3DCanvas and Interactive3DView. Later type
    // comparisons use exact equality, so callers must pass this same closed type.
    var pickVertexWithResultMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickVertexWithResultOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView);
    _pickVertexWithResultOperator = (PickVertexWithResultOperator<Interactive3DCanvas, Interactive3DView>) pickVertexWithResultMarkupOperator.MarkupOperator;
    var pickEdgeWithResultMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickEdgeWithResultOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView);
    _pickEdgeWithResultOperator = (PickEdgeWithResultOperator<Interactive3DCanvas, Interactive3DView>) pickEdgeWithResultMarkupOperator.MarkupOperator;
    var pickSurfaceWithResultMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickSurfaceWithResultOperator), eventAggregator, view, graphics3DView);
    _pickSurfaceWithResultOperator = (PickSurfaceWithResultOperator) pickSurfaceWithResultMarkupOperator.MarkupOperator;
    var pickPartWithResultMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickPartWithResultOperator), eventAggregator, view, graphics3DView);
    _pickPartWithResultOperator = (PickPartWithResultOperator) pickPartWithResultMarkupOperator.MarkupOperator;
    var pick2VerticesMarkupOperator = new GraphicsViewMarkupOperator(typeof(Pick2VerticesOperator), eventAggregator, view, graphics3DView);
    _pick2VerticesOperator = (Pick2VerticesOperator) pick2VerticesMarkupOperator.MarkupOperator;
    var pick3VerticesMarkupOperator = new GraphicsViewMarkupOperator(typeof(Pick3VerticesOperator), eventAggregator, view, graphics3DView);
    _pick3VerticesOperator = (Pick3VerticesOperator) pick3VerticesMarkupOperator.MarkupOperator;
    var pickScreenPointsMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickScreenPointsOperator), eventAggregator, view, graphics3DView);
    _pickScreenPointsOperator = (PickScreenPointsOperator) pickScreenPointsMarkupOperator.MarkupOperator;
    var pickNormalOnSurfaceMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickNormalOnSurfaceOperator), eventAggregator, view, graphics3DView);
    _pickNormalOnSurfaceOperator = (PickNormalOnSurfaceOperator) pickNormalOnSurfaceMarkupOperator.MarkupOperator;
    var pickVertexAndNormalOnSurfaceMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickVertexAndNormalOnSurfaceOperator), eventAggregator, view, graphics3DView);
    _pickVertexAndNormalOnSurfaceOperator = (PickVertexAndNormalOnSurfaceOperator) pickVertexAndNormalOnSurfaceMarkupOperator.MarkupOperator;
    var pickEdgeMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickEdgeOperator), eventAggregator, view, graphics3DView);
    _pickEdgeOperator = (PickEdgeOperator) pickEdgeMarkupOperator.MarkupOperator;
    var pickSurfaceMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickSurfaceOperator), eventAggregator, view, graphics3DView);
    _pickSurfaceOperator = (PickSurfaceOperator) pickSurfaceMarkupOperator.MarkupOperator;
    var pickPartMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickPartOperator), eventAggregator, view, graphics3DView);
    _pickPartOperator = (PickPartOperator) pickPartMarkupOperator.MarkupOperator;

    #endregion

    // Measurement operators use the same wrap-then-cast pattern, so they can be both set up
    // through a property and activated by type.
    var physicalPropertiesMarkupOperator = new GraphicsViewMarkupOperator(typeof(PhysicalPropertiesOperator), eventAggregator, view, graphics3DView);
    _physicalPropertiesOperator = (PhysicalPropertiesOperator) physicalPropertiesMarkupOperator.MarkupOperator;
    var projectionAreaMarkupOperator = new GraphicsViewMarkupOperator(typeof(ProjectionAreaOperator), eventAggregator, view, graphics3DView);
    _projectionAreaOperator = (ProjectionAreaOperator) projectionAreaMarkupOperator.MarkupOperator;
    var sectionCutDimensionMarkupOperator = new GraphicsViewMarkupOperator(typeof(SectionCutDimensionOperator), eventAggregator, view, graphics3DView);
    _sectionCutDimensionPlaceOperator = (SectionCutDimensionOperator) sectionCutDimensionMarkupOperator.MarkupOperator;
    var pickCoordinateSystemAxisMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickCoordinateSystemAxisOperator), eventAggregator, view, graphics3DView);
    _pickCoordinateSystemAxisOperator = (PickCoordinateSystemAxisOperator) pickCoordinateSystemAxisMarkupOperator.MarkupOperator;
    var pickCoordinateSystemMarkupOperator = new GraphicsViewMarkupOperator(typeof(PickCoordinateSystemOperator), eventAggregator, view, graphics3DView);
    _pickCoordinateSystemOperator = (PickCoordinateSystemOperator) pickCoordinateSystemMarkupOperator.MarkupOperator;
    var alignItemsMarkupOperator = new GraphicsViewMarkupOperator(typeof(AlignItemsOperator), eventAggregator, view, graphics3DView);
    _alignItemsOperator = (AlignItemsOperator) alignItemsMarkupOperator.MarkupOperator;
    // Not wrapped. The drag-section operator goes into the set directly.
    _dragSectionOperator = new DragSectionOperator(view, graphics3DView);

    #endregion

    #region Markups

    // All operators this controller can activate, held in one HashSet. Anything left out of this
    // list cannot be activated by Graphics3DEnableOperatorType. Markup operators with no typed
    // field are added only as wrappers, so they are reachable solely by passing their type.
    // Entries that compare equal collapse to one.
    _operatorLists = new HashSet<Operator>(new Operator?[]
    {
      _generalOperationOperator,
      _resetCameraOperator,
      new ExtendedPanOperator(view, graphics3DView),
      _extendedPanOrbitZoomOperator,
      new ExtendedZoomOperator(graphics3DView),
      new ExtendedZoomBoxOperator(view, graphics3DView),
      new MagnifyingGlassOperator(view, graphics3DView),
      new PrintRegionOperator(view, graphics3DView),

      new ExtendedHighlightOperator(eventAggregator, view, graphics3DView),
      new WindowSelect3DOperator(eventAggregator, view, graphics3DView),
      new ClickMarkupOperator(eventAggregator, view, graphics3DView),

      new TransformByHandles3DOperator(view, graphics3DView),

      new GraphicsViewMarkupOperator(typeof(ArcCenterCoordinatesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(VertexCoordinatesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointCoordinatesOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(ThicknessOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(EdgeLengthOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new FocusOnPartOperator(eventAggregator, view, graphics3DView),
      new FocusOnPointOperator(eventAggregator, view, graphics3DView),
      new FocusOnSurfaceNormalOperator(eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(VertexToVertexOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(VertexToEdgeOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(VertexToSurfaceOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(EdgeToEdgeOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(MinimumDistanceArcCenterToSurfaceOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(EdgeToSurfaceOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(ThreeVerticesAngleOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(TwoEdgeAngleOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(TwoSurfacesAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(TwoEdgeIntersectionPointOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(TwoVerticesDraftAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfaceDraftAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(CircleByThreeVerticesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SumOfConnectedEdgesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(ArcDiameterOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(ArcRadiusOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(Vertex3DNoteOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(Edge3DNoteOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(Surface3DNoteOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(Note3DOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(Note2DOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(MinimumDistanceBetweenEdgesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(BoundaryCenterByEdgesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointToVertexAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointToCircleTangentAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointToEdgeAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointToSurfacePointAngleOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointToEdgeOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SurfacePointToSurfacePointOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(BoundaryAreaByEdgesOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(MinimumDistanceBetweenTwoSurfacesOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(DistanceBetweenTwoSurfacesOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SmartEdgeDimensionOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(SmartSurfaceDimensionOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(TubeLengthOperator), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(TwoPointCalibrationOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      new GraphicsViewMarkupOperator(typeof(EdgeCalibrationOperator<Interactive3DCanvas, Interactive3DView>), eventAggregator, view, graphics3DView),
      _firstSharedOperator,
      _secondSharedOperator,
      pickVertexMarkupOperator,
      pickVertexWithResultMarkupOperator,
      pickEdgeWithResultMarkupOperator,
      pickSurfaceWithResultMarkupOperator,
      pickPartWithResultMarkupOperator,
      pick2VerticesMarkupOperator,
      pick3VerticesMarkupOperator,
      pickScreenPointsMarkupOperator,
      pickNormalOnSurfaceMarkupOperator,
      pickVertexAndNormalOnSurfaceMarkupOperator,
      pickEdgeMarkupOperator,
      pickSurfaceMarkupOperator,
      pickPartMarkupOperator,
      physicalPropertiesMarkupOperator,
      projectionAreaMarkupOperator,
      sectionCutDimensionMarkupOperator,
      pickCoordinateSystemAxisMarkupOperator,
      pickCoordinateSystemMarkupOperator,
      _focusOnAnnotationOperator,
      alignItemsMarkupOperator,
      _dragSectionOperator
    });

    #endregion

    #endregion

    // Wire up the event handler for mouse events outside the captured view.
    _mouseEventOutsideCapturedViewEventHandler = new MouseEventOutsideCapturedViewEventHandler();
    // Routes outside-view mouse events to this controller. Dispose removes this subscription.
    _mouseEventOutsideCapturedViewEventHandler.MouseEventOutsideCapturedView += MouseEventOutsideCapturedViewEventHandler_MouseEventOutsideCapturedView;
    // Registers with the dispatcher of the canvas model's window. The handler below then filters
    // by captured view.
    _mouseEventOutsideCapturedViewEventHandler.Subscribe(view!.Graphics3DModel!.ViewControl!.WindowKey!.GetEventDispatcher());
  }

  /// <summary>
  /// The instance that the operator set contains.
  /// </summary>
  public ExtendedPanOrbitZoomOperator GraphicsView3DPanOrbitZoomOperator => _extendedPanOrbitZoomOperator;

  /// <summary>
  /// The inner operator of the wrapper held in the set. Changes made through this reference apply
  /// to the operator that gets activated.
  /// </summary>
  public PickVertexOperator GraphicsViewVertexPickOperator => _pickVertexOperator;

  public PickEdgeWithResultOperator<Interactive3DCanvas, Interactive3DView> GraphicsViewEdgePickOperator =>
    _pickEdgeWithResultOperator;

  public PickVertexWithResultOperator<Interactive3DCanvas, Interactive3DView> GraphicsViewVertexPickWithResultOperator =>
    _pickVertexWithResultOperator;

  public PickSurfaceWithResultOperator GraphicsViewSurfacePickWithResultOperator => _pickSurfaceWithResultOperator;

  /// <summary>
  /// Internal, unlike the other accessors, so it is visible only inside this assembly.
  /// </summary>
  internal PickPartWithResultOperator GraphicsViewPartPickWithResultOperator => _pickPartWithResultOperator;

  public Pick2VerticesOperator GraphicsViewPick2VerticesOperator => _pick2VerticesOperator;

  public Pick3VerticesOperator GraphicsViewPick3VerticesOperator => _pick3VerticesOperator;

  public PickScreenPointsOperator GraphicsViewPickScreenPointsOperator => _pickScreenPointsOperator;

  public PickNormalOnSurfaceOperator GraphicsViewPickNormalOnSurfaceOperator => _pickNormalOnSurfaceOperator;

  public PickVertexAndNormalOnSurfaceOperator GraphicsViewPickVertexAndNormalOnSurfaceOperator =>
    _pickVertexAndNormalOnSurfaceOperator;

  public PhysicalPropertiesOperator GraphicsViewPhysicalPropertiesOperator => _physicalPropertiesOperator;

  public FocusOnAnnotationOperator GraphicsViewFocusOnAnnotationOperator => _focusOnAnnotationOperator;

  public ProjectionAreaOperator GraphicsViewProjectionAreaOperator => _projectionAreaOperator;

  /// <summary>
  /// Returns the field named _sectionCutDimensionPlaceOperator, which holds the inner operator of
  /// the section-cut dimension wrapper.
  /// </summary>
  public SectionCutDimensionOperator GraphicsViewSectionCutDimensionOperator => _sectionCutDimensionPlaceOperator;

  public PickEdgeOperator GraphicsViewPickEdgeOperator => _pickEdgeOperator;

  public PickSurfaceOperator GraphicsViewPickSurfaceOperator => _pickSurfaceOperator;

  public PickPartOperator GraphicsViewPickPartOperator => _pickPartOperator;

  public PickCoordinateSystemAxisOperator GraphicsViewPickCoordinateSystemAxisOperator => _pickCoordinateSystemAxisOperator;

  public PickCoordinateSystemOperator GraphicsViewPickCoordinateSystemOperator => _pickCoordinateSystemOperator;

  public AlignItemsOperator GraphicsViewAlignItemsOperator => _alignItemsOperator;

  /// <summary>
  /// Same instance as the one listed in the operator set.
  /// </summary>
  public DragSectionOperator GraphicsViewDragSectionOperator => _dragSectionOperator;

  /// <summary>
  /// Replays a mouse move or button release that occurred outside the captured view to the
  /// operators in _operatorsNeededOutsideOfView. The first operator that reports it handled the
  /// event ends the loop.
  /// </summary>
  void MouseEventOutsideCapturedViewEventHandler_MouseEventOutsideCapturedView(object? sender,
    MouseEventOutsideCapturedViewEventArgs e)
  {
    // Events captured by a different view belong to another controller. Leaving early keeps this
    // controller's operators from reacting to them.
    if (e.CapturedGraphics3DView != _graphics3DView.Graphics3DView)
    {
      return;
    }

    HPS.MouseEvent mouseEvent = e.MouseEvent;

    // Picks the operator callback once, based on the action, so the loop below does not switch for
    // every operator.
    Func<Operator, MouseState, bool> mouseEventHandler;
    switch (mouseEvent.CurrentAction)
    {
      case MouseEvent.Action.Move:
        mouseEventHandler = (o, state) => o.OnMouseMove(state);
        break;
      case MouseEvent.Action.ButtonUp:
        mouseEventHandler = (o, state) => o.OnMouseUp(state);
        break;
      // Button presses, wheel events and other actions are not forwarded. Only moves and releases
      // reach the operators.
      default:
        return;
    }

    // Builds a mouse state as if the event had arrived through this view's own window, using its
    // window key and the event's location.
    var mouseState = new ExtendedMouseState();
    mouseState.Set(new Key[] { _graphics3DView.Graphics3DView.WindowKey }, mouseEvent, mouseEvent.Location);
    // The original timestamp is copied, so operators that compare event times see the real time
    // rather than a default.
    mouseState.TimeStamp = e.TimeStamp;
    // Buttons are set for moves but not for a release. On ButtonUp the state therefore carries no
    // pressed button.
    if (mouseEvent.CurrentAction != MouseEvent.Action.ButtonUp)
    {
      mouseState.SetButtons(mouseEvent.CurrentButton);
    }

    // Operators are tried in the collection's enumeration order. Only the first one that returns
    // true gets to handle the event.
    foreach (Operator op in _operatorsNeededOutsideOfView)
    {
      if (mouseEventHandler(op, mouseState))
      {
        // A handled move is marked as handled. A handled release still leaves IsHandled false, so
        // the release can also reach other listeners. For example, a drag that leaves the window
        // gets its moves consumed here, while the final button-up stays unhandled.
        e.IsHandled = mouseEvent.CurrentAction != MouseEvent.Action.ButtonUp;
        return;
      }
    }
  }

  /// <summary>
  /// Runs at most once per instance. Managed cleanup happens only when disposing is true, and
  /// base.Dispose always runs last.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    // Repeated calls return immediately. This keeps the handler from being detached twice and
    // base.Dispose from running twice through this path.
    if (_disposed)
    {
      return;
    }

    // Detaching the handler stops the outside-view event from calling into a disposed controller.
    if (disposing)
    {
      _mouseEventOutsideCapturedViewEventHandler.MouseEventOutsideCapturedView -=
        MouseEventOutsideCapturedViewEventHandler_MouseEventOutsideCapturedView;
    }

    // The flag is set before base.Dispose, so a re-entrant call made during base disposal returns
    // early.
    _disposed = true;

    base.Dispose(disposing);
  }

  #region Graphics3D Specific Operator Methods

  /// <summary>
  /// Activates the operator whose exact runtime type equals operatorType. The markup branch records
  /// the type as _currentOperatorType and runs the callback first. The other branch inserts a
  /// non-markup operator and then re-enables the current markup type afterwards. If nothing in the
  /// set matches, nothing changes.
  /// </summary>
  public void Graphics3DEnableOperatorType(Type operatorType, Operator.Priority priority = Operator.Priority.Default, Action<MarkupOperator<Interactive3DCanvas, Interactive3DView>>? markupOperatorCallback = null)
  {
    // IsSubclassOf is strict. Passing MarkupOperator<Interactive3DCanvas, Interactive3DView>
    // itself takes the else branch and is compared against the set's direct members.
    if (operatorType.IsSubclassOf(typeof(MarkupOperator<Interactive3DCanvas, Interactive3DView>)))
    {
      // Markup operators live in the set only inside wrappers, so this search looks through
      // wrappers and compares their inner operator's type.
      foreach (GraphicsViewMarkupOperator operatorWithViewType in _operatorLists.OfType<GraphicsViewMarkupOperator>())
      {
        // Exact type equality: a subclass of operatorType does not match.
        if (operatorWithViewType.MarkupOperator.GetType() == operatorType)
        {
          // Recorded so a later non-markup activation knows which markup type to pop and restore.
          _currentOperatorType = operatorType;

          // do any custom work needed before we invoke the list of operators
          markupOperatorCallback?.Invoke(operatorWithViewType.MarkupOperator);

          // The wrapper is passed with Default priority. The priority argument is not applied in
          // this branch.
          InvokeGraphics3DOperatorList(operatorWithViewType, Operator.Priority.Default);
          return;
        }
      }
    }
    else
    {
      // Non-markup operators are matched against the set's members directly. Only the first member
      // whose exact type matches is used.
      foreach (Operator o in _operatorLists)
      {
        if (o.GetType() == operatorType)
        {
          // Captured before any change, because the recursive call below needs the markup type
          // that was current on entry.
          Type? previousOperatorType = _currentOperatorType;
          if (previousOperatorType != null)
          {
            // The current markup type is passed to InvokeGraphics3DOperatorsPop before the new
            // operator is handed over.
            InvokeGraphics3DOperatorsPop(previousOperatorType);
          }

          // The requested operator is passed with the caller's priority.
          InvokeGraphics3DOperatorList(o, priority);

          // With no current markup type there is nothing to restore. Breaking out ends the method,
          // since no code follows the loop.
          if (previousOperatorType == null)
          {
            break;
          }

          // Re-enables the earlier markup type through this method with Default priority and no
          // callback, so callback setup from its original activation is not repeated. For example,
          // with EdgeLengthOperator current, enabling ExtendedZoomOperator passes
          // EdgeLengthOperator to the pop call, hands the zoom operator over, and then hands the
          // EdgeLengthOperator wrapper over again.
          Graphics3DEnableOperatorType(previousOperatorType, Operator.Priority.Default, null);
          return;
        }
      }
    }
  }

  #endregion
}
