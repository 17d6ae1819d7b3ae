namespace SpinFire.Controls.SafeHandles;

using System;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// 	Represents a safe handle for window handles.
/// </summary>
public class WindowSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
{
	/// <summary>
	///     Gets the handle value for this instance.
	/// </summary>
	public IntPtr Handle { get => this.handle; }

    /// <inheritdoc/>
    protected override bool ReleaseHandle()
    {
        // Window handles are not owned here, so release only clears the value and never destroys
        // the window.
        handle = IntPtr.Zero;
        return true;
    }

	/// <inheritdoc cref="SafeHandleZeroOrMinusOneIsInvalid.SafeHandleZeroOrMinusOneIsInvalid(bool)"/>
	public WindowSafeHandle()
        : base(true) { }
}
