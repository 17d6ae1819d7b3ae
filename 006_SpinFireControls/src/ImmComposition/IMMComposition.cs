using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SpinFire.Controls.PInvoke;

namespace SpinFire.Controls.ImmComposition
{
  /// <summary>
  /// The text an input method editor (IME) composed: the finished result and the text still being composed.
  /// </summary>
  public class CompositionEventArgs : EventArgs
  {
    public CompositionEventArgs(string compositionResult, string composition)
    {
      CompositionResult = compositionResult;
      Composition = composition;
    }

    public string CompositionResult { get; }

    public string Composition { get; }
  }

  /// <summary>
  /// IME composition for a window that draws its own text: while enabled, the window gets an input
  /// context, the composition window follows the caret of the control being edited, and each
  /// composition step is reported through <see cref="Composition"/>.
  /// </summary>
  public class IMMComposition
  {
    private const int WM_IME_STARTCOMPOSITION = 0x010D;
    private const int WM_IME_ENDCOMPOSITION = 0x010E;
    private const int WM_IME_COMPOSITION = 0x010F;
    private const int GCS_COMPSTR = 0x0008;
    private const int GCS_RESULTSTR = 0x0800;
    private const int CFS_POINT = 0x0002;

    private readonly IntPtr _windowHandle;
    private IntPtr _inputContext;
    private IntPtr _previousInputContext;
    private ICompositionControl _compositionControl;

    public IMMComposition(IntPtr windowHandle)
    {
      _windowHandle = windowHandle;
    }

    /// <summary>Raised for each composition step while the IME is enabled.</summary>
    public event EventHandler<CompositionEventArgs> Composition;

    /// <summary>True while a control edits text through the IME.</summary>
    public bool IsEnabled => _compositionControl != null;

    /// <summary>Gives the window an input context, with its composition window at the control's caret.</summary>
    public void EnableIME(ICompositionControl compositionControl)
    {
      _compositionControl = compositionControl;
      if (_inputContext == IntPtr.Zero)
      {
        _inputContext = ImmCreateContext();
        _previousInputContext = ImmAssociateContext(_windowHandle, _inputContext);
      }
      UpdateIMEWindow();
    }

    /// <summary>Takes the input context from the window again; composition stops.</summary>
    public void DisableIME()
    {
      _compositionControl = null;
      if (_inputContext == IntPtr.Zero)
        return;
      ImmAssociateContext(_windowHandle, _previousInputContext);
      ImmDestroyContext(_inputContext);
      _inputContext = IntPtr.Zero;
      _previousInputContext = IntPtr.Zero;
    }

    /// <summary>Moves the composition window to the caret of the control being edited.</summary>
    public void UpdateIMEWindow()
    {
      if (_inputContext == IntPtr.Zero || _compositionControl == null)
        return;
      var caret = _compositionControl.CaretRect;
      var form = new COMPOSITIONFORM { dwStyle = CFS_POINT, ptCurrentPos = new NativeMethods.POINT { x = (int)caret.Left, y = (int)caret.Top } };
      ImmSetCompositionWindow(_inputContext, ref form);
    }

    /// <summary>
    /// Reads a composition message: its result and composed text are reported, and the message counts as
    /// handled (the window's own procedure does not see it). Other messages are not handled.
    /// </summary>
    public bool HandleWindowsMessage(ref Message message)
    {
      if (_compositionControl == null || message.Msg != WM_IME_COMPOSITION)
        return false;
      int flags = message.LParam.ToInt32();
      IntPtr context = ImmGetContext(_windowHandle);
      try
      {
        string result = (flags & GCS_RESULTSTR) != 0 ? GetCompositionString(context, GCS_RESULTSTR) : string.Empty;
        string composition = (flags & GCS_COMPSTR) != 0 ? GetCompositionString(context, GCS_COMPSTR) : string.Empty;
        Composition?.Invoke(this, new CompositionEventArgs(result, composition));
      }
      finally
      {
        ImmReleaseContext(_windowHandle, context);
      }
      return true;
    }

    /// <summary>After a composition starts or ends, the composition window is placed at the caret again.</summary>
    public void PostHandleWindowsMessage(Message message)
    {
      if (message.Msg == WM_IME_STARTCOMPOSITION || message.Msg == WM_IME_ENDCOMPOSITION)
        UpdateIMEWindow();
    }

    private static string GetCompositionString(IntPtr context, int kind)
    {
      int length = ImmGetCompositionStringW(context, kind, null, 0);
      if (length <= 0)
        return string.Empty;
      var buffer = new byte[length];
      ImmGetCompositionStringW(context, kind, buffer, length);
      return System.Text.Encoding.Unicode.GetString(buffer);
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct COMPOSITIONFORM
    {
      public int dwStyle;
      public NativeMethods.POINT ptCurrentPos;
      public NativeMethods.RECT rcArea;
    }

    [DllImport("imm32.dll")]
    private static extern IntPtr ImmCreateContext();

    [DllImport("imm32.dll")]
    private static extern bool ImmDestroyContext(IntPtr hIMC);

    [DllImport("imm32.dll")]
    private static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);

    [DllImport("imm32.dll")]
    private static extern IntPtr ImmGetContext(IntPtr hWnd);

    [DllImport("imm32.dll")]
    private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

    [DllImport("imm32.dll")]
    private static extern bool ImmSetCompositionWindow(IntPtr hIMC, ref COMPOSITIONFORM lpCompForm);

    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    private static extern int ImmGetCompositionStringW(IntPtr hIMC, int dwIndex, byte[] lpBuf, int dwBufLen);
  }
}
