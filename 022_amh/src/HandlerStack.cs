/*
 * Keeps one process-wide stack of EventHandler callbacks and invokes them when the application
 * domain unloads or the process exits. Registration and invocation take the same static lock, so a
 * registration waits while the handlers are running.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using System;

internal class HandlerStack : Stack {
	private static object lockObject;

	internal static HandlerStack Instance;

	[SecuritySafeCritical]
	internal void RegisterHandler(EventHandler delegateToCall) {
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(HandlerStack.lockObject, ref lockTaken);
			RuntimeHelpers.PrepareDelegate(delegateToCall);
			this.Push(delegateToCall);
		} finally {
			if (lockTaken) {
				Monitor.Exit(HandlerStack.lockObject);
			}
		}
	}

	[SecurityCritical]
	static HandlerStack() {
		lockObject = new object();
		Instance = new HandlerStack();
	}

	[SecuritySafeCritical]
	private HandlerStack() {
		EventHandler handler = new EventHandler(this.OnProcessExiting);
		global::System.AppDomain.CurrentDomain.DomainUnload += handler;
		global::System.AppDomain.CurrentDomain.ProcessExit += handler;
	}

	[PrePrepareMethod]
	[SecurityCritical]
	private void OnProcessExiting(object sender, EventArgs eargs) {
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(HandlerStack.lockObject, ref lockTaken);
			// A Stack enumerates from the most recently pushed handler to the oldest, so the last
			// handler registered runs first.
			foreach (object obj in this) {
				((EventHandler)obj)(sender, eargs);
			}
		} finally {
			if (lockTaken) {
				Monitor.Exit(HandlerStack.lockObject);
			}
		}
	}
}
