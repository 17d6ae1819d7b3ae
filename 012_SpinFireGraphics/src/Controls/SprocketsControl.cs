using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using AvalonDock.Layout;
using SpinFire.Controls.ExtendedWindowsFormsHost;
using SpinFire.Controls.ImmComposition;
using SpinFire.Controls.PInvoke;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models.Devices;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Events;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.ExtendedHPS;
using Caliburn.Micro;
using HPS;
using Layout = SpinFire.Graphics.Layouts.Layout;
using Point = System.Windows.Point;

namespace SpinFire.Graphics.Controls
{
  /// <summary>
  /// Manages a panel for the application which contains one or more HPS views and associated input devices.
  /// </summary>
  [DesignerCategory("Code")]
  public class SprocketsControl : System.Windows.Forms.UserControl
  {
    #region Fields

    private readonly Queue<HPS.Event> mMouseEventQueue;
    private HPS.Event mPreviousEvent;

    private bool mIsDisposed;

    private GraphicsModel mGraphicsModel;
    private Layout mGraphicsLayout;
    private float mWidthScale;
    private float mHeightScale;
    private HPS.WindowPoint mPointInMouseDownWindow;
    private HPS.MouseButtons? mButtonsInMouseDownWindow;
    private bool mShouldWindowReceiveScrollEvents;
    private IMMComposition mCompositionSupport;
    private bool mIsInjecting;
    private HPS.EventNotifier mInjectedEventNotifier;
    private Hardware3DConnexionDriver mInputDevice;

    #endregion

    /// <summary>
    /// Creates the control with an empty mouse event queue.
    /// </summary>
    public SprocketsControl()
    {
      mMouseEventQueue = new Queue<HPS.Event>();
    }

    #region Properties

    /// <summary>
    /// Gets or sets the event dispatcher for this window.
    /// </summary>
    protected HPS.EventDispatcher EventDispatcher { get; set; }


    #region ImeModeBase

    /// <inheritdoc/>
    protected override ImeMode ImeModeBase
    {
      get
      {
        // No IME for HPS.
        return ImeMode.NoControl;
      }
    }

    #endregion

    /// <summary>
    /// The windowing driver used for rendering (automatically added if not manually initialized).
    /// </summary>
    public HPS.Window.Driver Driver { get; private set; }

    /// <summary>
    /// The primary window for this control.
    /// </summary>
    public HpsCanvasModel Canvas { get; set; }

    /// <summary>
    /// The window key for this control.
    /// </summary>
    public HPS.WindowKey WindowKey { get; set; }

    /// <summary>returns true if a layout is attached and active</summary>
    public bool HasLayout
    {
      get
      {
        return mGraphicsLayout != null;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Prevent OnPaint background from running to allow more efficient rendering by HPS.
    /// </summary>
    /// <param name="e">PaintEventArgs to ignore</param>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Intentionally ignored to increase performance
    }

    /// <summary>
    /// Initiate a paint event to copy the rendered HPS image to this panel.
    /// </summary>
    /// <param name="e">PaintEventArgs to ignore</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      Canvas.Update(HPS.Window.UpdateType.Refresh);
      // Each paint halves the offset until it falls below 10, then zeroes it. For example, 40 → 20
      // → 10 → 5 → 0 over successive paints.
      if (Left != 0)
      {
        // Move control gradually until it is completely to the left
        if (Left < 10)
        {
          Left = 0;
        }
        else
        {
          Left /= 2;
        }
      }
      if (Top != 0)
      {
        // Move control gradually until it is completely at the top
        if (Top < 10)
        {
          Top = 0;
        }
        else
        {
          Top /= 2;
        }
      }
    }

    /// <summary>
    /// Update the rendering and calculate inverse of the dimensions for point normalization.
    /// </summary>
    /// <param name="e">EventArgs to use</param>
    protected override void OnResize(EventArgs e)
    {
      if (mGraphicsModel?.GraphicsRegion?.UpdatedLayoutAnchorableManager != null)
      {
        ExtendedWindowsFormsHost tempGraphicsRegion = mGraphicsModel.GraphicsRegion;
        if (tempGraphicsRegion != null)
        {
          AnchorSide? side = null;
          var parent = tempGraphicsRegion.UpdatedLayoutAnchorableManager?.LayoutAnchorable
              ?.Parent as LayoutAnchorablePane;
          var parentAsLayoutOrientableGroup = parent?.Parent as ILayoutOrientableGroup;
          if (parentAsLayoutOrientableGroup != null)
          {
            // An offset is computed only for a docked pane inside a layout panel, where GetSide is
            // meaningful.
            if ((parentAsLayoutOrientableGroup as LayoutPanel ??
                parentAsLayoutOrientableGroup.FindParent<LayoutPanel>()) != null)
            {
              side = parent.GetSide();
            }
          }
          if (side != null)
          {
            int actualWidth = (int)tempGraphicsRegion.ActualWidth;
            // When the host is wider than the control, the control is offset: by the difference if
            // the host is up to twice as wide, otherwise by half the control width. For example,
            // host 500 and control 300 give Left = 200, and host 700 gives Left = 150.
            Left = actualWidth > Width ? (actualWidth > (Width * 2)) ? Width / 2 : actualWidth - Width : 0;
            int actualHeight = (int)tempGraphicsRegion.ActualHeight;
            Top = actualHeight > Height ? (actualHeight > (Height * 2)) ? Height / 2 : actualHeight - Height : 0;
          }
        }
      }

      // Scales are recomputed after the base resize, so they use the new Width and Height.
      base.OnResize(e);
      if (Canvas != null)
      {
        Canvas.Update(HPS.Window.UpdateType.Refresh);
      }

      UpdateScales();
    }

    private void Composition_CompositionEvent(object sender, CompositionEventArgs args)
    {
      InjectEvent(new IMECompositionEvent(args.CompositionResult, args.Composition));
    }

    /// <summary>
    /// HPS window initialization, must be called before the view is shown
    /// </summary>
    public virtual void Initialize(HPS.Window.Driver driver, string canvasName, VisualizationOptions visualizationOptions, GraphicsModel graphicsModel = null)
    {
      this.mGraphicsModel = graphicsModel;

      HPS.ApplicationWindowOptionsKit applicationWindowOptionsKit = new HPS.ApplicationWindowOptionsKit();
      applicationWindowOptionsKit.SetDriver(driver)
        .SetAntiAliasCapable(true, visualizationOptions.AntiAliasingLevel);
      Canvas = HpsCanvasFactory.Create(Handle, canvasName, applicationWindowOptionsKit);
      WindowKey = Canvas.GetWindowKey();

      EventDispatcher = WindowKey.GetEventDispatcher();

      // With the automatic driver, the driver actually chosen is read back, so Driver reports the
      // real one.
      if (driver == HPS.Window.Driver.Default3D)
      {
        ApplicationWindowKey applicationWindowKey = new ApplicationWindowKey(WindowKey);
        applicationWindowKey.GetWindowOptionsControl().ShowDriver(out HPS.Window.Driver autoDriver);
        Driver = autoDriver;
      }
      else
      {
        Driver = driver;
      }
      // The control starts at 1 x 1 and gets its real size from a later resize. That resize also
      // refreshes the scales.
      Width = 1;
      Height = 1;

      // The input device is bound to this window handle, which is why it is created after the
      // canvas takes the handle.
      mInputDevice = new Hardware3DConnexionDriver(Handle.ToInt32(), mGraphicsModel);

      // Initialize input events
      MouseMove += DoMouseMove;
      MouseDown += DoMouseDown;
      MouseUp += DoMouseUp;
      MouseWheel += DoMouseWheel;
      KeyDown += DoKeyDown;
      KeyUp += DoKeyUp;
      LostFocus += DoFocusLost;
      MouseLeave += DoMouseLeave;

      // Initialize IME composition support
      mCompositionSupport = new IMMComposition(Handle);
      mCompositionSupport.Composition += Composition_CompositionEvent;

      // Any events queued before initialization are discarded.
      mMouseEventQueue.Clear();
    }

   

    /// <summary>
    /// Releases the unmanaged resources used to control view and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">If true, disposes managed resources</param>
    protected override void Dispose(bool disposing)
    {
      if (mIsDisposed)
        return;

      if (disposing)
      {
        if (mCompositionSupport != null)
        {
          mCompositionSupport.Composition -= Composition_CompositionEvent;
        }

        if (mInputDevice != null)
        {
          mInputDevice.Dispose();
        }
        
        if (Canvas != null)
        {
          // Canvases wrapping an external handle are only released by reference, while others are
          // closed and disposed.
          if (Canvas.Type() != HpsCanvasModel.CanvasType.FromHandle)
          {
            // Close the window before deletion.
            Canvas.Delete();

            // Delete the HPS canvas model.
            Canvas.Dispose();
          }
          Canvas = null;
          WindowKey = null;
        }
      }
      // The flag is set after cleanup, and a second Dispose call returns early.
      mIsDisposed = true;
      base.Dispose(disposing);
    }

    /// <summary>
    /// Attaches HPS window content for rendering.  This is the entry point to layout rendering
    /// </summary>
    /// <param name="graphicsLayout">The new layout to attach</param>
    public void AttachLayout(Layout graphicsLayout)
    {
      // The old layout is deactivated before the new one activates, so only one layout is active
      // at a time.
      DetachLayout();
      mGraphicsLayout = graphicsLayout;
      mGraphicsLayout.Activate();
      UpdateScales();
    }

    /// <summary>
    /// Detaches HPS window content for rendering.
    /// </summary>
    public void DetachLayout()
    {
      if (mGraphicsLayout != null)
      {
        mGraphicsLayout.Deactivate();
        mGraphicsLayout = null;
        // The canvas detaches only after the field is cleared, so HasLayout is already false at
        // that point.
        Canvas.DetachLayout();
      }
    }

    /// <summary>Sets the HPS window mouse cursor based on the interactive splitter node just returned</summary>
    /// <param name="interactiveSplitterNode">a viewsplitter node when hovering over a viewsplitter window</param>
    private void SetCursor(object interactiveSplitterNode)
    {
      System.Windows.Forms.Cursor cursor = System.Windows.Forms.Cursors.Arrow;
      if (interactiveSplitterNode != null)
      {
        switch (interactiveSplitterNode)
        {
          case ViewSplitterNode _:
            cursor = System.Windows.Forms.Cursors.SizeAll;
            break;
          case ViewSplitter viewSplitter:
            cursor = viewSplitter.SplitterType == ViewSplitter.ViewSplitterType.Horizontal ? System.Windows.Forms.Cursors.SizeNS : System.Windows.Forms.Cursors.SizeWE;
            break;
        }
      }
      Cursor = cursor;
    }

    /// <summary>Converts a windows forms mouse event to its equivalent HPS mouse button event</summary>
    /// <returns>The HPS mouse button equivalent of the event</returns>
    private static HPS.MouseButtons GetButtons(System.Windows.Forms.MouseEventArgs args)
    {
      HPS.MouseButtons buttons = new HPS.MouseButtons();
      switch (args.Button)
      {
        case System.Windows.Forms.MouseButtons.Left:
          buttons.Left(true);
          break;
        case System.Windows.Forms.MouseButtons.Right:
          buttons.Right(true);
          break;
        case System.Windows.Forms.MouseButtons.Middle:
          buttons.Middle(true);
          break;
        case System.Windows.Forms.MouseButtons.XButton1:
          buttons.X1(true);
          break;
        case System.Windows.Forms.MouseButtons.XButton2:
          buttons.X2(true);
          break;

        default:
          break;
      }

      return buttons;
    }

    /// <summary>
    /// Converts a WPF mouse event to its equivalent HPS mouse button event
    /// </summary>
    /// <returns>The HPS mouse button equivalent of the event</returns>
    private static HPS.MouseButtons GetButtons(System.Windows.Input.MouseEventArgs args)
    {
      HPS.MouseButtons buttons = new HPS.MouseButtons();

      buttons.Left(args.LeftButton == MouseButtonState.Pressed);
      buttons.Right(args.RightButton == MouseButtonState.Pressed);
      buttons.Middle(args.MiddleButton == MouseButtonState.Pressed);
      buttons.X1(args.XButton1 == MouseButtonState.Pressed);
      buttons.X2(args.XButton2 == MouseButtonState.Pressed);

      return buttons;
    }

    /// <summary>Converts a Windows modifier key into its equivalent HPS event type</summary>
    /// <returns>The HPS modifier key equivalent of the event</returns>
    /// <remarks>
    /// Updates modifier keys from the system keyboard state. Updating them from the key events directly doesn't work correctly because
    /// they're bulk updated based on the keyboard state rather than just reflecting the latest key event.
    /// </remarks>
    private static HPS.ModifierKeys GetModifierKeys()
    {
      HPS.ModifierKeys modifierKeys = new HPS.ModifierKeys();

      if ((ModifierKeys & System.Windows.Forms.Keys.Shift) != 0)
        modifierKeys.Shift(true);
      if ((ModifierKeys & System.Windows.Forms.Keys.Control) != 0)
        modifierKeys.Control(true);
      if ((ModifierKeys & System.Windows.Forms.Keys.Alt) != 0)
        modifierKeys.Alt(true);

      // Caps Lock is read as a toggle state, unlike the other modifiers, which are read as held
      // keys.
      if (IsKeyLocked(System.Windows.Forms.Keys.Capital))
        modifierKeys.CapsLock(true);

      return modifierKeys;
    }

    private static HPS.KeyboardEvent GetKeyboardEvent(HPS.KeyboardEvent.Action action, System.Windows.Forms.KeyEventArgs args)
    {
      HPS.KeyboardCode[] keyboardCodes = new HPS.KeyboardCode[1];
      // The WinForms key code is cast numerically to the HPS code, which relies on the two
      // enumerations sharing values.
      keyboardCodes[0] = (HPS.KeyboardCode)args.KeyCode;
      return new HPS.KeyboardEvent(action, keyboardCodes, GetModifierKeys());
    }

    /// <summary>
    /// Converts a Windows click event to its equivalent HPS mouse event
    /// </summary>
    /// <param name="action">Which mouse action to use, such as Move or Up or Down</param>
    /// <param name="buttons">Which buttons were pressed during the action</param>
    /// <param name="x">The x-coordinate of the mouse pointer</param>
    /// <param name="y">The y-coordinate of the pointer</param>
    /// <param name="distance">The distance of the mouse wheel travel, 0 if no wheel action</param>
    /// <returns>The HPS mouse event equivalent of the click event</returns>
    private HPS.MouseEvent GetMouseEvent(HPS.MouseEvent.Action action, HPS.MouseButtons buttons, int x, int y, float distance)
    {
      // Pixels are mapped to [-1, 1] with y flipped. For a 200 x 100 control, pixel (50, 0) gives
      // 50/200 = 0.25 → -0.5 and 0/100 = 0 → 1, which is the top edge.
      float normalizedX = x * mWidthScale;
      float normalizedY = y * mHeightScale;
      normalizedX = (2.0f * normalizedX) - 1.0f;
      normalizedY = 1.0f - (2.0f * normalizedY);

      return BuildMouseEvent(action, buttons, normalizedX, normalizedY, distance);
    }

    /// <summary>
    /// Converts a Windows click event to its equivalent HPS mouse event
    /// </summary>
    /// <param name="action">Which mouse action to use, such as Move or Up or Down</param>
    /// <param name="buttons">Which buttons were pressed during the action</param>
    /// <param name="x">The x-coordinate of the mouse pointer in range [-1, 1] where -1 is the far left of the window.</param>
    /// <param name="y">The y-coordinate of the pointer in range [-1, 1] where -1 is the bottom of the window.</param>
    /// <param name="scalar">The distance of the mouse wheel travel, 0 if no wheel action</param>
    /// <returns>The HPS mouse event equivalent of the click event</returns>
    protected HPS.MouseEvent BuildMouseEvent(HPS.MouseEvent.Action action, HPS.MouseButtons buttons, float x, float y, float scalar)
    {
      return BuildMouseEvent(action, buttons, x, y, scalar, GetModifierKeys());
    }

    /// <summary>
    /// Converts a Windows click event to its equivalent HPS mouse event
    /// </summary>
    /// <param name="action">Which mouse action to use, such as Move or Up or Down</param>
    /// <param name="buttons">Which buttons were pressed during the action</param>
    /// <param name="x">The x-coordinate of the mouse pointer in range [-1, 1] where -1 is the far left of the window.</param>
    /// <param name="y">The y-coordinate of the pointer in range [-1, 1] where -1 is the bottom of the window.</param>
    /// <param name="scalar">The distance of the mouse wheel travel, 0 if no wheel action</param>
    /// <param name="modifierKeys">The state of modifier keys to attach to the event.</param>
    /// <returns>The HPS mouse event equivalent of the click event</returns>
    protected HPS.MouseEvent BuildMouseEvent(HPS.MouseEvent.Action action, HPS.MouseButtons buttons, float x, float y, float scalar, HPS.ModifierKeys modifierKeys)
    {
      // Every built event overwrites the stored point, so ReleaseMouseButtons replays the release
      // at the last position that was built, not necessarily at the press position.
      mPointInMouseDownWindow = new HPS.WindowPoint(x, y, 0f);
      if (action == HPS.MouseEvent.Action.Scroll)
      {
        return new HPS.MouseEvent(action, scalar, mPointInMouseDownWindow, modifierKeys);
      }
      else
      {
        return new HPS.MouseEvent(action, mPointInMouseDownWindow, buttons, modifierKeys);
      }
    }

    private void EnqueueMouseMove(HPS.Event nextEvent)
    {
      // Merging only happens when something is already queued. With an empty queue, mPreviousEvent
      // may refer to an event already injected, and changing it would be pointless.
      if (mMouseEventQueue.Count != 0)
      {
        // Merge consecutive mouse events of the same kind
        if (nextEvent.GetClassID() == HPS.Object.ClassID<HPS.MouseEvent>())
        {
          MouseEvent mouseMove = (MouseEvent)nextEvent;
          MouseEvent.Action nextAction = mouseMove.CurrentAction;
          // Only events of the same action with identical modifier state merge, so a Shift press
          // mid-drag still produces a separate event.
          if (mPreviousEvent is MouseEvent previousMouseMove && previousMouseMove.CurrentAction == nextAction && previousMouseMove.ModifierKeyState == mouseMove.ModifierKeyState)
          {
            switch (nextAction)
            {
              // Consecutive moves collapse to the newest location. Intermediate positions are
              // dropped because only the end point matters once processing catches up.
              case MouseEvent.Action.Move:
                previousMouseMove.Location = mouseMove.Location;
                return;

              // Consecutive scrolls add their wheel deltas. For example, two notches of 120 become
              // one scroll of 240, so no wheel travel is lost.
              case MouseEvent.Action.Scroll:
                previousMouseMove.WheelDelta += mouseMove.WheelDelta;
                return;
            }
          }
        }
        else if (nextEvent.GetChannel() == EventTypes.MouseEventOutsideCapturedView)
        {
          MouseEventOutsideCapturedViewEvent mouseEventOutsideCapturedViewEvent = (MouseEventOutsideCapturedViewEvent)nextEvent;

          // Outside-view events merge only for the same action and the same captured view
          // instance. The newest inner mouse event replaces the older one.
          if (mPreviousEvent is MouseEventOutsideCapturedViewEvent previousEvent
              && previousEvent.MouseEvent.CurrentAction == mouseEventOutsideCapturedViewEvent.MouseEvent.CurrentAction
              && ReferenceEquals(previousEvent.CapturedGraphics3DView, mouseEventOutsideCapturedViewEvent.CapturedGraphics3DView))
          {
            previousEvent.MouseEvent = mouseEventOutsideCapturedViewEvent.MouseEvent;
            return;
          }
        }
      }

      // mPreviousEvent always points at the last queued event, which is the one later events try
      // to merge into.
      mMouseEventQueue.Enqueue(nextEvent);
      mPreviousEvent = nextEvent;
    }

    /// <summary>Executes functions for injecting events</summary>
    /// <param name="injectedEvent">HPS event to inject</param>
    protected virtual void InjectEvent(HPS.Event injectedEvent)
    {
      // Button presses and releases bypass the one-at-a-time pipeline. Queued moves and scrolls
      // are flushed first so the dispatcher sees them before the click, keeping the original
      // order.
      if (injectedEvent is HPS.MouseEvent mouseEvent && (mouseEvent.CurrentAction == MouseEvent.Action.ButtonUp || mouseEvent.CurrentAction == MouseEvent.Action.ButtonDown))
      {
        // Each flushed event is injected without waiting, so queued events may still be in
        // progress when the click is injected.
        while (mMouseEventQueue.Count > 0)
        {
          EventDispatcher.InjectEvent(mMouseEventQueue.Dequeue());
        }
        mInjectedEventNotifier = EventDispatcher.InjectEventWithNotifier(injectedEvent);
        return;
      }

      // While an earlier event is still being processed, later non-button events are held (and
      // possibly merged) instead of injected. This keeps at most one tracked injection in flight.
      if (mIsInjecting)
      {
        EnqueueMouseMove(injectedEvent);
        return;
      }

      // The flag is set before the background wait starts and cleared only on the UI thread. Queue
      // access and the recursive InjectEvent therefore stay on the UI thread.
      mIsInjecting = true;
      mInjectedEventNotifier = EventDispatcher.InjectEventWithNotifier(injectedEvent);
      Task.Factory.StartNew(() =>
        {
          // The worker polls every 10 ms until the dispatcher reports the event is no longer in
          // progress.
          while (mInjectedEventNotifier.Status() == HPS.Event.Status.InProgress)
          {
            Thread.Sleep(10);
          }

          // An outside-the-captured-view event that nothing marked handled is replayed as its
          // inner mouse event. It is awaited before the queue drains, so it is not overtaken by
          // later moves.
          if (injectedEvent.GetChannel() == EventTypes.MouseEventOutsideCapturedView)
          {
            MouseEventOutsideCapturedViewEvent mouseEvent = (MouseEventOutsideCapturedViewEvent)injectedEvent;
            if (mouseEvent.IsHandled.Value == false)
            {
              mInjectedEventNotifier = EventDispatcher.InjectEventWithNotifier(mouseEvent.MouseEvent);
              mInjectedEventNotifier.Wait();
            }
          }

          Execute.OnUIThread(() =>
            {
              mIsInjecting = false;
              // Only one queued event is injected here. Its own completion dequeues the next one,
              // so the queue drains one event per round trip.
              if (mMouseEventQueue.Count > 0)
              {
                // Recursive call
                HPS.Event nextEvent = mMouseEventQueue.Dequeue();
                InjectEvent(nextEvent);
              }
            });
        });
    }

    //|----------------------SubMethodSummary-------------------------|
    //Method     : IsAnyBodyOutSideTheMouseCapturedView 
    //Arguments  : HPS.MouseEvent
    //Return Type: bool
    //|---------------------------------------------------------------|
    // If mouse is captured then any events outside the captured view trigger MouseEventOutsideCapturedViewEvent. 
    // The graphicslayer is responsible for finding actions that needs to be applied.       
    private bool IsAnyBodyOutSideTheMouseCapturedView(HPS.MouseEvent mouseMove)
    {
      // capture mouse is only applicable for 3D models
      if (Capture && mGraphicsModel != null && mGraphicsModel.Type == DocumentType.Document3D)
      {
        // Determine what view (Graphics3DView) the mouse event point(in) belongs in
        ViewRectangle currentViewRectangle = mGraphicsLayout.GetViewRectangleByPoint(mouseMove.Location);
        Graphics3DView currentGraphics3DView = currentViewRectangle?.Graphics3DView;
        Graphics3DView selectedGraphics3DView = (mGraphicsModel as Graphics3DModel).SelectedGraphics3DView;

        // Inject only if the Graphics3DView has changed (Internally for each View region a Graphics3DView exist)
        if (!ReferenceEquals(selectedGraphics3DView, currentGraphics3DView))
        {
          // The event carries the selected view so the graphics layer can apply the action to the
          // view that owns the capture.
          InjectEvent(new MouseEventOutsideCapturedViewEvent(mouseMove, selectedGraphics3DView));
          return true;
        }
      }
      return false;
    }

    //|----------------------SubMethodSummary-------------------------|
    //Method     : TriggerMouseMove
    //Arguments  : HPS.MouseEvent
    //Return Type: void
    //|---------------------------------------------------------------|
    // It checks the view activity according to the mouse move.
    // If there is any change in view it injects it. 
    // Also changes the cursors if splitter changes are identified.
    protected void TriggerMouseMove(HPS.MouseEvent mouseEvent)
    {
      object mouseEventHandled = null;

      if (mGraphicsLayout != null)
      {
        mouseEventHandled = mGraphicsLayout.OnMouseMove(mouseEvent);
      }
      // The cursor is reset to the arrow whenever the layout returns nothing, so leaving a
      // splitter restores it.
      SetCursor(mouseEventHandled);
      if (mouseEventHandled == null)
      {
        // When the move crosses into another view during capture, an outside-view event is
        // injected instead and the plain move is not sent.
        if (IsAnyBodyOutSideTheMouseCapturedView(mouseEvent)) return;
        InjectEvent(mouseEvent);
      }
    }

    private void DoMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      TriggerMouseMove(GetMouseEvent(HPS.MouseEvent.Action.Move, GetButtons(e), e.X, e.Y, 0f));
    }

    //|----------------------SubMethodSummary-------------------------|
    //Method     : TriggerMouseDown 
    //Arguments  : HPS.MouseEvent
    //Return Type: void
    //|---------------------------------------------------------------|
    // Changes cursors based on splitter node event. If no layout node handles it then 
    // the mouse press event is injected and its button remembered.
    protected void TriggerMouseDown(HPS.MouseEvent mouseEvent)
    {
      object nodeInMouseDownWindow = null;
      if (mGraphicsLayout != null)
      {
        nodeInMouseDownWindow = mGraphicsLayout.OnMouseDown(mouseEvent);
      }
      SetCursor(nodeInMouseDownWindow);
      if (nodeInMouseDownWindow == null)
      {
        InjectEvent(mouseEvent);
        // The pressed button is remembered only when the press reached HPS. ReleaseMouseButtons
        // then has a release to pair with it, and splitter drags are left out.
        mButtonsInMouseDownWindow = mouseEvent.CurrentButton;
      }
    }

    private void DoMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      TriggerMouseDown(GetMouseEvent(HPS.MouseEvent.Action.ButtonDown, GetButtons(e), e.X, e.Y, 0f));
    }

    //|----------------------SubMethodSummary-------------------------|
    //Method     : TriggerMouseUp
    //Arguments  : HPS.MouseEvent
    //Return Type: void
    //|---------------------------------------------------------------|
    // Changes cursors based on splitter node event. 
    // If no events are attached then mouse release event is injected.
    protected void TriggerMouseUp(HPS.MouseEvent mouseEvent)
    {
      object mouseEventControlledByWindow = null;
      if (mGraphicsLayout != null)
      {
        mouseEventControlledByWindow = mGraphicsLayout.OnMouseUp(mouseEvent);
      }
      SetCursor(mouseEventControlledByWindow);
      if (mouseEventControlledByWindow == null)
      {
        // The remembered button is cleared on both paths so a later leave does not send a second
        // release.
        if (IsAnyBodyOutSideTheMouseCapturedView(mouseEvent)) { mButtonsInMouseDownWindow = null; return; }
        InjectEvent(mouseEvent);
        mButtonsInMouseDownWindow = null;  // Reset when mouse button released
      }
    }

    protected void TriggerMouseWheel(HPS.MouseEvent mouseEvent)
    {
      InjectEvent(mouseEvent);
    }
    
    private void DoMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      TriggerMouseUp(GetMouseEvent(HPS.MouseEvent.Action.ButtonUp, GetButtons(e), e.X, e.Y, 0f));
    }

    private void DoMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // Wheel input is forwarded only while the cursor is inside the panel, as tracked by
      // OnMouseEnter/OnMouseLeave.
      if (mShouldWindowReceiveScrollEvents && WindowKey != null)
      {
        // The wheel delta is negated before it is passed to HPS. One forward notch of +120 becomes
        // a scroll of -120.
        TriggerMouseWheel(GetMouseEvent(HPS.MouseEvent.Action.Scroll, new HPS.MouseButtons(), e.X, e.Y, -e.Delta));
      }
    }

    private void DoKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (WindowKey != null)
      {
        InjectEvent(GetKeyboardEvent(KeyboardEvent.Action.KeyDown, e));
      }
    }

    private void DoKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (WindowKey != null)
      {
        InjectEvent(GetKeyboardEvent(KeyboardEvent.Action.KeyUp, e));
      }
    }

    private void DoFocusLost(object sender, EventArgs e)
    {
      if (WindowKey != null)
      {
        InjectEvent(new FocusLostEvent());
      }
    }

    private void DoMouseLeave(object sender, EventArgs e)
    {
      if (WindowKey != null)
      {
        InjectEvent(GetMouseEvent(HPS.MouseEvent.Action.Leave, new HPS.MouseButtons(), 0, 0, 0f));
      }
    }

    /// <summary>Inverses the width and height to pre-calculate the scales for normalizing the coordinates of points</summary>
    private void UpdateScales()
    {
      mWidthScale = 1.0f / Width;
      mHeightScale = 1.0f / Height;
    }

    /// <summary>
    /// Track when the cursor enters the window
    /// </summary>
    /// <param name="e">Event arguments from the original mouse event</param>
    protected override void OnMouseEnter(EventArgs e)
    {
      mShouldWindowReceiveScrollEvents = true;
      base.OnMouseEnter(e);
    }

    /// <summary>
    /// Track when the cursor exits the window
    /// </summary>
    /// <param name="e">Event arguments from the original mouse event</param>
    protected override void OnMouseLeave(EventArgs e)
    {
      mShouldWindowReceiveScrollEvents = false;

      // With WPF still want to send mouse up event to view
      ReleaseMouseButtons();
      base.OnMouseLeave(e);
    }

    /// <summary>
    /// Override the WndProc function to pass messages to the input device and the IME composition support
    /// </summary>
    /// <param name="message">The current Windows event message</param>
    protected override void WndProc(ref System.Windows.Forms.Message message)
    {
      // Data for the attached input device is consumed first and never reaches the IME handling or
      // the base procedure.
      if (mInputDevice != null && mInputDevice.ProcessMessage(ref message))
        return;

      if (mCompositionSupport != null)
      {
        // The base procedure runs only when composition support did not handle the message, but
        // the post hook always sees it.
        if (!mCompositionSupport.HandleWindowsMessage(ref message))
        {
          base.WndProc(ref message);
        }
        mCompositionSupport.PostHandleWindowsMessage(message);
      }
      else
      {
        base.WndProc(ref message);
      }
    }

    private bool TryGetPositionInSprocketsControl(System.Windows.Forms.Integration.WindowsFormsHost windowsFormsGraphicsHost, System.Windows.Input.MouseEventArgs mouseEvent, out Point position)
    {
      position = mouseEvent.GetPosition(windowsFormsGraphicsHost);
      // Points outside the host bounds are rejected before any screen hit test.
      if (position.X < 0 || position.Y < 0  || position.X > windowsFormsGraphicsHost.ActualWidth || position.Y > windowsFormsGraphicsHost.ActualHeight)
      {
        return false;
      }
      Point screenPoint = windowsFormsGraphicsHost.PointToScreen(position);
      IntPtr windowsFormAtPoint = Win32.WindowFromPoint(new Win32.Point() { X = (Int32)screenPoint.X, Y = (Int32)screenPoint.Y });
      // The point must hit this control's own window, so a window overlapping the host does not
      // receive clicks meant for it.
      if (windowsFormAtPoint != Handle)
      {
        return false;
      }
      // Scale on high DPI displays
      position.X *= VisualUtilities.XFactor;
      position.Y *= VisualUtilities.YFactor;
      return true;
    }

    public void EnableIME(ICompositionControl compositionControl)
    {
      Execute.OnUIThread(() => mCompositionSupport.EnableIME(compositionControl));
    }

    public void DisableIME()
    {
      Execute.OnUIThread(DisableIMEAux);
    }

    public void UpdateIMEWindow()
    {
      Execute.OnUIThread(UpdateIMEWindowAux);
    }

    private void DisableIMEAux()
    {
      mCompositionSupport.DisableIME();
    }

    private void UpdateIMEWindowAux()
    {
      mCompositionSupport.UpdateIMEWindow();
    }

    public async void TriggerMouseDown(System.Windows.Forms.Integration.WindowsFormsHost graphicsRegion, System.Windows.Input.MouseEventArgs e)
    {
      if (TryGetPositionInSprocketsControl(graphicsRegion, e, out Point position))
      {
        await Execute.OnUIThreadAsync(() =>
        {
          // Capture is taken before the press is routed, so IsAnyBodyOutSideTheMouseCapturedView
          // applies to the following moves and releases.
          Capture = true;
          TriggerMouseDown(GetMouseEvent(HPS.MouseEvent.Action.ButtonDown, GetButtons(e), (int)position.X, (int)position.Y, 0.0f));
        });
      }
    }

    public void ReleaseMouseButtons()
    {
      if (mButtonsInMouseDownWindow != null)
      {
        // The release reuses the remembered button and the last built point, with the current
        // modifier state.
        TriggerMouseUp(new HPS.MouseEvent(HPS.MouseEvent.Action.ButtonUp, mPointInMouseDownWindow, mButtonsInMouseDownWindow, GetModifierKeys()));
      }
    }

    #endregion
  }
}
