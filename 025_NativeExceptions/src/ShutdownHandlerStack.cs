/*
 * Keeps one shared stack of EventHandler callbacks that runs when the application domain unloads
 * or the process exits. The static constructor creates the lock before the single instance, whose
 * constructor subscribes invokeAll to both events. Register pushes handlers under the lock and
 * invokeAll calls them under it, latest registered first, since Stack enumerates from the top.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

class ShutdownHandlerStack : Stack {
    static object stack_lock;
    internal static ShutdownHandlerStack Instance;

    [SecuritySafeCritical]
    internal void Register(EventHandler action) {
      Boolean lockTaken = false;
      RuntimeHelpers.PrepareConstrainedRegions();
      try {
        Monitor.Enter(stack_lock, ref lockTaken);

        // Prepares the handler in advance so it can run inside the constrained region at shutdown.
        RuntimeHelpers.PrepareDelegate(action);
        this.Push(action);
      }
      finally {
        if (lockTaken) {
          Monitor.Exit(stack_lock);
        }
      }
    }

    [SecurityCritical]
    static ShutdownHandlerStack() {
      stack_lock = new object();
      Instance = new ShutdownHandlerStack();
    }

    [SecuritySafeCritical]
    private ShutdownHandlerStack() {
      EventHandler current = new EventHandler(this.invokeAll);
      AppDomain.CurrentDomain.DomainUnload += current;
      AppDomain.CurrentDomain.ProcessExit += current;
    }

    [PrePrepareMethod]
    [SecurityCritical]
    private void invokeAll(object sender, EventArgs e) {
      Boolean lockTaken = false;
      RuntimeHelpers.PrepareConstrainedRegions();
      try {
        Monitor.Enter(stack_lock, ref lockTaken);
        // Handlers stay on the stack after running; an exception from one skips the rest, while
        // finally still releases the lock.
        foreach (EventHandler current in this)
        {
          current(sender, e);
        }
      } finally {
        if (lockTaken) {
          Monitor.Exit(stack_lock);
        }
      }
     
    }
}
