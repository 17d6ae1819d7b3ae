namespace SpinFire.Common.Diagnostics
{
    using System;
    using System.Text;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// Write fragments are buffered until WriteLine, and then the complete text is raised once
    /// through TraceDetected.
    /// </summary>
    public class ObservableTraceListener : TraceListener
    {
        /// <summary>
        /// The message builder
        /// </summary>
        private readonly StringBuilder messageBuilder;

        /// <summary>
        /// Occurs when trace is detected.
        /// </summary>
        private Action<string> traceDetected;

        /// <summary>
        /// Occurs when trace is detected.
        /// </summary>
        public event Action<string> TraceDetected
        {
            add
            {
                // The subscribe is lock-free: the combine is retried until no other thread has
                // replaced the delegate between the read and the CompareExchange.
                var previousValue = this.traceDetected;
                Action<string> currentValue;
                do
                {
                    currentValue = previousValue;
                    var newValue = (Action<string>)Delegate.Combine(currentValue, value);
                    previousValue = Interlocked.CompareExchange(ref this.traceDetected, newValue, currentValue);
                }
                while (previousValue != currentValue);
            }

            remove
            {
                var previousValue = this.traceDetected;
                Action<string> currentValue;
                do
                {
                    currentValue = previousValue;
                    // Delegate.Remove takes out the last matching occurrence. Removing a handler
                    // that was never added leaves the list unchanged.
                    var newValue = (Action<string>)Delegate.Remove(currentValue, value);
                    previousValue = Interlocked.CompareExchange(ref this.traceDetected, newValue, currentValue);
                }
                while (previousValue != currentValue);
            }
        }

        /// <summary>
        /// When overridden in a derived class, writes the specified message to the listener you create in the derived class.
        /// </summary>
        /// <param name="message"></param>
        [DebuggerStepThrough]
        public override void Write(string message)
        {
            // Write only buffers; subscribers are called only from WriteLine.
            this.messageBuilder.Append(message);
        }

        /// <summary>
        /// When overridden in a derived class, writes the specified message to the listener you create in the derived class, 
        /// followed by a line terminator; the default line terminator is a carriage return followed by a line feed (\r\n).
        /// </summary>
        /// <param name="message"></param>
        [DebuggerStepThrough]
        public override void WriteLine(string message)
        {
            this.messageBuilder.Append(message);

            // With no subscribers the buffered text is still collected and then dropped.
            if (this.traceDetected != null)
            {
                this.traceDetected(this.messageBuilder.ToString());
            }

            this.messageBuilder.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableTraceListener" /> class.
        /// </summary>
        public ObservableTraceListener()
        {
            this.messageBuilder = new StringBuilder();
        }
    }
}
