using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using System;
using System.Threading.Tasks;

namespace SpinFire.Viewer.Utilities
{
    /// <summary>
    /// Reports the exceptions no caller caught: each is written to the error log, sent to
    /// telemetry and shown to the user.
    /// </summary>
    public static class ExceptionHandlerUtilities
    {
        /// <summary>
        /// Covers what the dispatcher does not see: exceptions of other threads and faulted
        /// tasks nobody awaited.
        /// </summary>
        public static void SubscribeToUnhandledExceptions()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => HandleUnhandledException(e.ExceptionObject as Exception);
            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                e.SetObserved();
                HandleUnhandledException(e.Exception);
            };
        }

        public static void HandleUnhandledException(Exception exception)
        {
            LogUtilities.AppendErrorLogToFile(exception);
            TelemetryManager.TrackException(exception);
            ErrorMessageUtilities.ShowErrorMessage(exception?.Message, exception?.ToString());
        }
    }
}
