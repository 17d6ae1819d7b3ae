/*
 * Holds a list of objects and, on Dispose, disposes in list order every item that implements
 * IDisposable.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

internal class DisposableList : IDisposable {
    internal readonly LinkedList<object> disposables = new LinkedList<object>();

    /// <summary>
    /// Items without IDisposable are skipped. The list is never cleared, so a second Dispose
    /// disposes the same items again. An exception from one item stops the rest from being
    /// disposed.
    /// </summary>
    private void DisposeItems() {
        foreach (object item in disposables) {

            IDisposable disposable = item as System.IDisposable;

            if (disposable != null)
                disposable.Dispose();
        }
        GC.KeepAlive(this);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            this.DisposeItems();
        }
    }

    public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
