using System;
using System.IO;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Appends errors and warnings, with their time, to the error log file in the local
    /// application data folder. Failing to write the log is ignored.
    /// </summary>
    public static class LogUtilities
    {
        public const string ErrorLogFileName = "ErrorLog.txt";

        public static string ErrorLogFilePath => Path.Combine(ApplicationProperties.LocalApplicationDataPath, ErrorLogFileName);

        public static void AppendErrorLogToFile(string message)
        {
            try
            {
                File.AppendAllText(ErrorLogFilePath, $"{DateTime.Now:O} {message}{Environment.NewLine}");
            }
            catch (Exception)
            {
                // The log is best effort.
            }
        }

        public static void AppendErrorLogToFile(Exception exception)
        {
            AppendErrorLogToFile(exception?.ToString());
        }

        public static void LogError(string message)
        {
            AppendErrorLogToFile(message);
        }
    }
}
