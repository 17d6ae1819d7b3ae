namespace SpinFire.Common.Diagnostics
{
    using SpinFire.Common.Exceptions;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Throws an exception whenever a binding exception is found on WPF controls
    /// </summary>
    public static class BindingExceptionThrower
    {
        /// <summary>
        /// The binding error listener
        /// </summary>
        private static BindingErrorListener bindingErrorListener;

        /// <summary>
        /// Attach the Binding Exception Thrower to the WPF applications
        /// </summary>
        [Conditional("DEBUG")]
        public static void Attach()
        {
            // Conditional("DEBUG") removes calls to Attach and Detach from callers built without
            // DEBUG, so release builds never throw on binding errors.
            bindingErrorListener = new BindingErrorListener();
            bindingErrorListener.ErrorDetected += BindingExctionFound;
        }

        /// <summary>
        /// Detaches this instance.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Detach()
        {
            // Detach does nothing when no listener is attached.
            if (bindingErrorListener != null)
            {
                bindingErrorListener.ErrorDetected -= BindingExctionFound;
                bindingErrorListener.Dispose();
                bindingErrorListener = null;
            }
        }

        /// <summary>
        /// This function is called whenever Binding Exception is found on on WPF control bindings
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="SpinFire.Common.Exceptions.BindingException">
        /// </exception>
        [DebuggerStepThrough]
        private static void BindingExctionFound(string message)
        {
            // This throws from inside the listener's WriteLine, on the thread where WPF traced the
            // binding error, and propagates back into that WPF call.
            throw new BindingException(message);
        }
    }
}
