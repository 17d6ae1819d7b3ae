/*
 * Owns an unmanaged buffer that is released through Module1.ny, and wraps it in the usual Dispose
 * pattern.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

unsafe internal class NativeBufferHandle : NativeBase, IDisposable {
	private sbyte* buffer;

	private void ReleaseBuffer() {
		Module1.ny((void*)this.buffer);
		GC.KeepAlive(this);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
		// Both branches release the same buffer; the pointer is cleared afterwards.
		if (this.buffer == null) {
			// A null pointer means the buffer is already released, so repeated Dispose calls do
			// nothing.
			return;
		}
		if (disposing) {
			Module1.ny((void*)this.buffer);
			GC.KeepAlive(this);
		} else {
			this.ReleaseBuffer();
		}
		this.buffer = null;
	}

	public void Dispose() {
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
