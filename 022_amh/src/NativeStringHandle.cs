using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Owns an unmanaged UTF-16 copy of a string and hands its address to the caller through nativeString.
/// </summary>
unsafe internal class NativeStringHandle : NativeBase, IDisposable {
	private IntPtr m_ptr;

	public NativeStringHandle(char** nativeString, string value) {
		this.m_ptr = Marshal.StringToHGlobalUni(value);
		*nativeString = (char*)this.m_ptr.ToPointer();
		GC.KeepAlive(this);
	}

	private void FreeString() {
		// Zeroing after freeing makes a second call a no-op instead of a double free.
		if (this.m_ptr != IntPtr.Zero) {
			Marshal.FreeHGlobal(this.m_ptr);
			this.m_ptr = IntPtr.Zero;
		}
		GC.KeepAlive(this);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
		if (disposing) {
			this.FreeString();
		} else {
			this.FreeString();
		}
	}

	public void Dispose() {
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
