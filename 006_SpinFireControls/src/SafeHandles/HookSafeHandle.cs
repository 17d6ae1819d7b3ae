namespace SpinFire.Controls.SafeHandles;

using System;
using Microsoft.Win32.SafeHandles;
using SpinFire.Controls.PInvoke;

/// <summary>
/// 	Represents a safe handle to an unmanaged hook memory location.
/// </summary>
public class HookSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    /// <summary>
    ///     Gets the handle value for this instance.
    /// </summary>
    public IntPtr Handle { get => handle; }

    /// <inheritdoc/>
    protected override bool ReleaseHandle()
    {
        // Returning false leaves the handle value unchanged and reports the failed unhook to the
        // runtime.
        if (!NativeMethods.UnhookWindowsHookEx(handle)) return false;

        // Cleared only after a successful unhook, so the hook is not released twice through this
        // value.
        handle = IntPtr.Zero;

        return true;
    }

    /// <inheritdoc cref="SafeHandleZeroOrMinusOneIsInvalid.SafeHandleZeroOrMinusOneIsInvalid(bool)"/>
    public HookSafeHandle()
        : base(true) { }
}
