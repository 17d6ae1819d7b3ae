namespace SpinFire.Common.Diagnostics
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Listens for binding errors on WPF. Windows Presentation Foundation (WPF) data binding errors are traced by
    /// the PresentationTraceSources.DataBindingSource TraceSource.
    /// </summary>
    /// <seealso cref="IDisposable" />
    public class BindingErrorListener : IDisposable
    {
        /// <summary>
        /// The observer trace listener
        /// </summary>
        private readonly ObservableTraceListener observerTraceListener;

        /// <summary>
        /// A flag that indicates whether this object has already been disposed; false if not; otherwise; true
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Occurs when error is detected.
        /// </summary>
        public event Action<string> ErrorDetected
        {
            // Handlers are stored on the inner listener, so removing them must go through this
            // same object.
            add
            {
                this.observerTraceListener.TraceDetected += value;
            }

            remove
            {
                this.observerTraceListener.TraceDetected -= value;
            }
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing]</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposedValue)
            {
                return;
            }

            // Only the explicit Dispose path touches the shared trace source and the inner
            // listener. On the finalizer path those objects may already have been finalized.
            if (disposing)
            {
                // Dispose any disposable resources
                PresentationTraceSources.DataBindingSource.Listeners.Remove(this.observerTraceListener);
                this.observerTraceListener.Dispose();
            }

            // Make sure this is the last statement
            this.disposedValue = true;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="BindingErrorListener" /> class.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code; Put in <see cref="Dispose(bool)" />
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initializes the <see cref="BindingErrorListener" /> class.
        /// </summary>
        static BindingErrorListener()
        {
            // A static constructor runs once per AppDomain, before the first instance reaches the
            // DataBindingSource calls in the constructor below.
            PresentationTraceSources.Refresh();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingErrorListener" /> class.
        /// </summary>
        public BindingErrorListener()
        {
            // The TraceListener that we're adding to the Listeners collection receives output in response to
            // WPF data-binding issues. This object has a field "_context" that is
            // NULLed out in a call to the static constructor whose body seems to do nothing.
            // Therefore calling the static constructor matters for our scenario.
            this.observerTraceListener = new ObservableTraceListener();
            // This sets the switch on the shared, process-wide source, so every listener on it
            // sees only Error-level and worse binding traces.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
            // Each instance adds its own listener to the static source. Dispose removes it again;
            // until then the listener keeps receiving errors.
            PresentationTraceSources.DataBindingSource.Listeners.Add(this.observerTraceListener);

            // This removes every listener on FreezableSource, including any added elsewhere, and
            // Dispose does not restore them.
            PresentationTraceSources.FreezableSource.Listeners.Clear();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="BindingErrorListener" /> class.
        /// </summary>
        ~BindingErrorListener()
        {
            // Do not change this code; Put in <see cref="Dispose(bool)" />
            this.Dispose(false);
        }
    }
}
