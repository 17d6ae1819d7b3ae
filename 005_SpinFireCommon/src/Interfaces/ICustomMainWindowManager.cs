/*
 * Declares the main-window service, which extends the Caliburn.Micro window manager with enabling
 * or disabling the main window, opening and deleting recent files, checking for and saving to the
 * cloud, console visibility, and a family of Show overloads that return a WPF MessageBoxResult.
 * The MessageBox alias selects the custom control rather than the System.Windows class of the same
 * name, since that namespace is also imported.
 */
namespace SpinFire.Common.Interfaces
{
    using Caliburn.Micro;
    using IO.Centro.Results;
    using Core.Diagnostics;
    using Models;
    using System.Threading.Tasks;
    using System.Windows;
    using Window = System.Windows.Window;
    using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
    using MinimizableWindowsHandler = MinimizableWindow.MinimizableWindowsHandler;

    public interface ICustomMainWindowManager : IWindowManager
    {
        MinimizableWindowsHandler MinimizableWindowsHandler { get; }

        void EnableMainWindow();

        void DisableMainWindow();

        Task<OpenFileResult> OpenFile(string filePath);

        Task<OperationResult<bool>> CanSaveToCloudAsync(string partKey, string resourceVersionKey, string centroFolder);

        Task<OperationResult<bool>> SaveToCloudAsync(
            IScreen screen,
            string partKey,
            string resourceVersionKey,
            bool shareLink);

        void DeleteRecentFile(string filePath);

        void SetConsoleVisibility(bool isVisible);

        void CancelFocusAndMeasurements();

        MessageBoxResult Show(MessageBox messageBox, bool useActiveWindowAsOwner = false);

        /// <summary>
        /// The Show overloads differ in how the owner is chosen: a supplied WPF Window, a native
        /// handle, the active window when useActiveWindowAsOwner is true, or none. Most of them
        /// take an optional detailsMessage.
        /// </summary>
        MessageBoxResult Show(Window owner, string messageText, string detailsMessage = null);

        MessageBoxResult Show(Window owner, string messageText, string captionText, string detailsMessage = null);

        MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxButton messageBoxButton, string detailsMessage = null);

        MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxImage messageBoxImage, string detailsMessage = null);

        MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null);

        /// <summary>
        /// Takes the owner as a native window handle instead of a WPF Window object.
        /// </summary>
        MessageBoxResult Show(System.IntPtr owner, string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null);

        MessageBoxResult Show(string messageText, string detailsMessage = null);

        MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, string detailsMessage = null);

        MessageBoxResult Show(string messageText, string captionText, MessageBoxImage messageBoxImage, string detailsMessage = null);

        MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null, bool useActiveWindowAsOwner = false);

        /// <summary>
        /// Builds the message from an ErrorData object instead of separate text arguments.
        /// </summary>
        MessageBoxResult Show(ErrorData errorData);

        /// <summary>
        /// Also returns doThisForAll through an out parameter, alongside the button result.
        /// </summary>
        MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, out bool doThisForAll, string detailsMessage = null);
    }
}
