/*
 * Connects a 3D mouse driver to a graphics model so the device can move the camera and trigger
 * view commands. The static Initialize method starts driver support once and sets a shared flag.
 * Each instance then registers a client window with the driver, rebuilding the button profile when
 * needed. Initialize must run before an instance is constructed, or the instance keeps a zero
 * handle and does nothing. ProcessMessage passes window messages to the driver, decodes what it
 * returns and sends rotate and button events to the model's selected view. Uninitialize notifies
 * the driver and clears the flag.
 */
using HPS;
using SpinFire.Controls.PInvoke;
using static SpinFire.Controls.PInvoke.NativeMethodsClient;
using SpinFire.Graphics.Models.Views;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Devices
{
  internal class Hardware3DConnexionDriver : IDisposable
  {
    private const int RequiredMajorVersion = 10;
    /// <summary>
    /// Shared by all instances and set only when InitializeDeviceSupport returns Success;
    /// constructors read it before touching the driver.
    /// </summary>
    private static bool initialized;
    private readonly GraphicsModel model;
    /// <summary>
    /// Stays IntPtr.Zero unless registration fully succeeds; ProcessMessage and Dispose both test
    /// for zero before calling the driver.
    /// </summary>
    private readonly IntPtr deviceHandle;
    private bool disposed;

    public static void Initialize()
    {
      // If the native library cannot be found, the status stays Uninitialized, so the flag remains
      // false.
      DriverStatus initializationStatus = DriverStatus.Uninitialized;
      try
      {
        initializationStatus = NativeMethodsClient.InitializeDeviceSupport();
      }
      catch (DllNotFoundException ex)
      {
      }
      if (initializationStatus != DriverStatus.Success)
        return;
      Hardware3DConnexionDriver.initialized = true;
    }

    public static void Uninitialize()
    {
      // Does nothing when never initialized, so a second call notifies the driver only once.
      if (!Hardware3DConnexionDriver.initialized)
        return;
      NativeMethodsClient.AlertAppDriverDestroyed();
      Hardware3DConnexionDriver.initialized = false;
    }

    private void SetupProfile()
    {
      // Builds the per-user config file path under the roaming ApplicationData folder.
      string path = ZlpPathHelper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "3Dconnexion\\3DxWare\\Cfg", string.Format("{0}.xml", "RaldaVo Insight"));
      int showUITrigger = int.MaxValue;
      NativeMethodsClient.GetProfileIntProperty(this.deviceHandle, ButtonType.ShowUITrigger, ref showUITrigger);
      // The profile is rebuilt unless the config file already exists and the show-UI button reads
      // back as 0. showUITrigger starts at int.MaxValue, so a read that leaves it untouched counts as
      // unset and forces a rebuild.
      if (ZlpIOHelper.FileExists(path) && showUITrigger == 0)
        return;
      // The property writes are bracketed by BeginProfileRebuild and EndProfileRebuild, and each
      // one sets the named button's bool property to 0.
      NativeMethodsClient.BeginProfileRebuild(this.deviceHandle);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.ShowUITrigger, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamFitBtn2, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamTopView, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamLeftView, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamRightView, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamFrontView, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamBottomView, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamBackView, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamRollLeft, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamRollRight, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.CamIso1View, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.TurnTable180, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.UserCommand1, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.UserCommand2, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.UserCommand3, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.UserCommand4, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.Toggle3DMouseMode, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.TogglePanMode, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.RotateLeft90, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.RotateRight90, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.RotateUp90, 0);
      NativeMethodsClient.SetProfileBoolProperty(this.deviceHandle, ButtonType.RotateDown90, 0);
      NativeMethodsClient.EndProfileRebuild(this.deviceHandle);
    }

    private void OnRotate(RotateParams3DConnexion e)
    {
      // Returns without acting when the model, its selected view or that view's KeyPath is null.
      if (this.model?.SelectedGraphicsView?.KeyPath == null)
        return;
      // Passes Motion.Values[0] through [5] in order, so the motion array must hold at least six
      // entries.
      this.model.SelectedGraphicsView.Process3DMouseInput(e.Motion.Values[0], e.Motion.Values[1], e.Motion.Values[2], e.Motion.Values[3], e.Motion.Values[4], e.Motion.Values[5]);
    }

    private void SetPresetView(Graphics3DView.CameraDirection direction)
    {
      // Only 3D documents have standard views, and the check must come before the cast to
      // Graphics3DModel.
      if (this.model.Type != DocumentType.Document3D)
        return;
      Graphics3DModel model3D = (Graphics3DModel) this.model;
      ViewItemModel itemModelByDirection = model3D.Views3DModel.StandardViewGroupModel.GetViewItemModelByDirection(direction);
      // A direction with no matching standard view item returns null and leaves the camera
      // unchanged.
      if (itemModelByDirection == null)
        return;
      model3D.SelectedGraphics3DView.SetPresetView(itemModelByDirection);
    }

    private void OnButtonPress(ButtonParams3DConnexion e)
    {
      switch (e.ButtonEvent.Button)
      {
        // ShowUITrigger and CamFitBtn2 work for any document type. The other handled buttons need
        // a 3D document and check the type before casting. Buttons not listed, such as
        // UserCommand1, are ignored.
        case ButtonType.ShowUITrigger:
          this.model.ShowGraphicsViewContextMenu();
          break;
        case ButtonType.CamFitBtn2:
          this.model.ZoomFit(true);
          break;
        case ButtonType.CamTopView:
          this.SetPresetView(Graphics3DView.CameraDirection.Top);
          break;
        case ButtonType.CamLeftView:
          this.SetPresetView(Graphics3DView.CameraDirection.Left);
          break;
        case ButtonType.CamRightView:
          this.SetPresetView(Graphics3DView.CameraDirection.Right);
          break;
        case ButtonType.CamFrontView:
          this.SetPresetView(Graphics3DView.CameraDirection.Front);
          break;
        case ButtonType.CamBottomView:
          this.SetPresetView(Graphics3DView.CameraDirection.Bottom);
          break;
        case ButtonType.CamBackView:
          this.SetPresetView(Graphics3DView.CameraDirection.Back);
          break;
        case ButtonType.CamRollLeft:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).SelectedGraphics3DView.RollBy(-90f, true, false);
          break;
        case ButtonType.CamRollRight:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).SelectedGraphics3DView.RollBy(90f, true, false);
          break;
        case ButtonType.CamIso1View:
          if (this.model.Type != DocumentType.Document3D)
            break;
          this.SetPresetView(Graphics3DView.CameraDirection.Default);
          break;
        case ButtonType.TurnTable180:
          if (this.model.Type != DocumentType.Document3D)
            break;
          // Resets to the default view first, so the 180-degree orbit is measured from the default
          // camera and not from the current one.
          this.SetPresetView(Graphics3DView.CameraDirection.Default);
          ((Graphics3DModel) this.model).SelectedGraphics3DView.OrbitBy(180f, 0.0f, true, false);
          break;
        case ButtonType.Toggle3DMouseMode:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).Interactive3DCanvas?.RotateMode();
          break;
        case ButtonType.TogglePanMode:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).Interactive3DCanvas?.PanMode();
          break;
        case ButtonType.RotateLeft90:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).SelectedGraphics3DView.OrbitBy(-90f, 0.0f, true, false);
          break;
        case ButtonType.RotateRight90:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).SelectedGraphics3DView.OrbitBy(90f, 0.0f, true, false);
          break;
        case ButtonType.RotateUp90:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).SelectedGraphics3DView.OrbitBy(0.0f, -90f, true, false);
          break;
        case ButtonType.RotateDown90:
          if (this.model.Type != DocumentType.Document3D)
            break;
          ((Graphics3DModel) this.model).SelectedGraphics3DView.OrbitBy(0.0f, 90f, true, false);
          break;
      }
    }

    protected virtual void Dispose(bool disposing)
    {
      if (this.disposed)
        return;
      // The native unregister call runs only on the explicit Dispose path. The flag is set either
      // way, so a second call returns at once.
      if (disposing && this.deviceHandle != IntPtr.Zero)
        NativeMethodsClient.UnregisterClientWindow(this.deviceHandle);
      this.disposed = true;
    }

    public bool ProcessMessage(ref Message message)
    {
      // Returns false when no device is registered, leaving the message for normal processing.
      if (this.deviceHandle == IntPtr.Zero)
        return false;
      NativeMessage nativeMessage = new NativeMessage();
      NativeMethodsClient.FillInMessage(ref nativeMessage, message.Msg, message.WParam, message.LParam);
      // The buffer is sized for MessageParams, and the same memory is read as a rotate or button
      // struct once the message type is known.
      IntPtr messageBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (MessageParams)));
      // The count 1 matches the single message passed by reference.
      DriverStatus status = NativeMethodsClient.OnInput(this.deviceHandle, 1, ref nativeMessage, messageBuffer);
      bool handled = false;
      switch (status)
      {
        // Only UnhandledEvent means the driver decoded an event for the application. It is
        // reported as handled even when the type is neither rotate nor button; every other status
        // returns false.
        case DriverStatus.UnhandledEvent:
          // The common header is marshalled first to decide which full struct to read from the
          // buffer.
          switch (MarshalHelper.PtrToStructure<MessageParams>(messageBuffer).MessageType)
          {
            case MessageType.RotateParams:
              RotateParams3DConnexion rotateParams = MarshalHelper.PtrToStructure<RotateParams3DConnexion>(messageBuffer);
              this.OnRotate(rotateParams);
              break;
            case MessageType.ButtonPress:
              ButtonParams3DConnexion buttonParams = MarshalHelper.PtrToStructure<ButtonParams3DConnexion>(messageBuffer);
              this.OnButtonPress(buttonParams);
              break;
          }
          handled = true;
          break;
      }
      // Frees the unmanaged buffer after whichever branch ran.
      Marshal.FreeHGlobal(messageBuffer);
      return handled;
    }

    public void Dispose()
    {
      this.Dispose(true);
      // Explicit disposal makes the finalizer unnecessary.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Stores the model even when no device is available, so the event handlers and ProcessMessage
    /// can run safely with a zero handle.
    /// </summary>
    public Hardware3DConnexionDriver(int clientWindow, GraphicsModel model)
    {
      this.deviceHandle = IntPtr.Zero;
      this.model = model;
      if (!Hardware3DConnexionDriver.initialized)
        return;
      ProfileParams Parameters = new ProfileParams();
      NativeMethodsClient.InitializeProfileParams(ref Parameters, clientWindow);
      // A zero ProfileKey ends construction with no registered device.
      if (Parameters.ProfileKey == 0)
        return;
      this.deviceHandle = NativeMethodsClient.RegisterClientWindow("RaldaVo Insight", -1, IntPtr.Zero, 1, ref Parameters);
      if (this.deviceHandle == IntPtr.Zero)
      {
        // A failed registration alerts the driver, and the handle stays zero.
        NativeMethodsClient.AlertAppDriverDestroyed();
      }
      else
      {
        DriverParams Params = new DriverParams();
        NativeMethodsClient.GetDriverParams(ref Params);
        // For example, a driver with major version 9 keeps the registered handle but leaves the
        // profile untouched.
        if (Params.MajorVersion < 10)
          return;
        this.SetupProfile();
      }
    }

    ~Hardware3DConnexionDriver()
    {
      // Runs only when Dispose was never called, and it skips the native unregister call.
      this.Dispose(false);
    }
  }
}
