namespace SpinFire.Common.Interfaces
{
    using System;
    using EventArguments;

    /// <summary>
    /// Interface for receiving events related to a process of conversion indifferent of implementation
    /// </summary>
    public interface IConversionNotifier
    {
        /// <summary>
        /// <see cref="EventHandler"/> that is fired when the converter is started. It only is raised after an observable proxy can be instantiated,
        /// not after the process of conversion had been actually finished. It is also worth emphasizing that you can actually start the process
        /// of conversion by accessing any method of the proxy (interface) that represents the converter implementation.
        /// </summary>
        event EventHandler<ServiceStartedEventArgs> ServiceStarted;

        /// <summary>
        /// <see cref="EventHandler"/> for receiving events about conversion progress being changed
        /// </summary>
        event EventHandler<ConversionProgressChangedEventArgs> ConversionProgressValueChanged;

        /// <summary>
        /// <see cref="EventHandler"/> for receiving events about errors being encountered while converting via a service
        /// </summary>
        event EventHandler<ConversionErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// <see cref="EventHandler"/> for receiving events about conversion being completed
        /// </summary>
        event EventHandler ConversionCompleted;

        /// <summary>
        /// Attempts to wait in the current thread until a service that advertises itself to be ready for accepting requests
        /// is actually ready
        /// </summary>
        /// <param name="timeout">The duration of the wait in milliseconds</param>
        /// <returns>True if the waiting completed when the proxy became ready; False, otherwise</returns>
        bool WaitForServiceToStart(int timeout = 30 * 1000);
    }
}
