using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Centro.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Library.Models;
using SpinFire.Library.ViewModels.Centro;
using ZetaLongPaths;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// The library panel: local folder connections and the Centro catalogue. The Centro client,
    /// its tenant and the error display are shared by all library items.
    /// </summary>
    public partial class LibraryViewModel : Screen
    {
        /// <summary>
        /// The Centro client of the stored connection settings.
        /// </summary>
        public static CentroManager CentroManager => CentroManager.Instance;

        /// <summary>
        /// The tenant of the Centro connection; null until the tenant is read (or when it can't be).
        /// </summary>
        public static string TenantId { get; private set; }

        /// <summary>
        /// Reads the tenant of the Centro connection when a client is set up.
        /// </summary>
        public static async Task UpdateTenantIdAsync()
        {
            if (!CentroManager.HasHttpClient)
                return;

            var result = await CentroManager.GetTenantInfo(new CancellationTokenSource());
            TenantId = result.IsSuccess ? result.ReturnValue?.TenantId : null;
        }

        /// <summary>
        /// Shows a Centro error with its details; an empty error shows nothing.
        /// </summary>
        public static void ShowCentroError(CentroErrorModel error)
        {
            if (error == null || error.IsEmpty)
                return;

            Execute.OnUIThread(() => MessageBox.Show(error.Message, error.Details));
        }

        /// <summary>
        /// Shows a Centro error message, with the exception as its details when there is one.
        /// </summary>
        public static void ShowCentroError(string message, Exception exception = null)
        {
            Execute.OnUIThread(() => MessageBox.Show(message, exception?.ToString()));
        }

        /// <summary>
        /// Shows a Centro error message, with the error's text as its details when asked.
        /// </summary>
        public static void ShowCentroError(string message, ErrorData errorData, bool showDetails = true)
        {
            Execute.OnUIThread(() => MessageBox.Show(message, showDetails && !errorData.IsEmpty ? errorData.Message : null));
        }

        /// <summary>
        /// Centro files are stored under the Centro library folder, one folder per project: the
        /// project name is the first folder of the path below it. A path outside gives null.
        /// </summary>
        public static string GetProjectNameFromPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;

            string root = ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, Centro.ConnectionViewModel.LibraryCentroFolder);
            string fullRoot = System.IO.Path.GetFullPath(root).TrimEnd('\\', '/');
            string fullPath = System.IO.Path.GetFullPath(filePath);
            if (!fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= fullRoot.Length + 1
                || (fullPath[fullRoot.Length] != '\\' && fullPath[fullRoot.Length] != '/'))
                return null;

            string[] parts = fullPath.Substring(fullRoot.Length).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 1 ? parts[0] : null;
        }
    }
}
