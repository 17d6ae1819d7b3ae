using System;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Models;
using SpinFire.IO.Centro.Results;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.Managers
{
    /// <summary>
    /// Abstract Caliburn window manager that hides every WindowManager message box overload and
    /// sends each call to the SpinFire MessageBox, so owner selection is made by that library
    /// rather than by the Caliburn base.
    /// </summary>
    public abstract class BaseCustomMainWindowManager : WindowManager, ICustomMainWindowManager
    {
        /// <summary>
        /// Each derived manager supplies its own handler for minimizable windows; this class never
        /// creates one.
        /// </summary>
        public abstract MinimizableWindowsHandler MinimizableWindowsHandler { get; }

        /// <summary>
        /// Paired with DisableMainWindow; callers that disable the main window are expected to
        /// enable it again when their work ends.
        /// </summary>
        public abstract void EnableMainWindow();

        public abstract void DisableMainWindow();

        /// <summary>
        /// Returns the open outcome as a task so callers can await a long file load without
        /// blocking the UI thread.
        /// </summary>
        public abstract Task<OpenFileResult> OpenFile(string filePath);

        /// <summary>
        /// Only reports whether a cloud save is possible for the given part and version; it does
        /// not save anything.
        /// </summary>
        public abstract Task<OperationResult<bool>> CanSaveToCloudAsync(string partKey, string resourceVersionKey, string centroFolder);

        /// <summary>
        /// shareLink is passed on unchanged; this class does not act on it.
        /// </summary>
        public abstract Task<OperationResult<bool>> SaveToCloudAsync(IScreen screen, string partKey, string resourceVersionKey, bool shareLink);

        public abstract void DeleteRecentFile(string filePath);

        public abstract void SetConsoleVisibility(bool isVisible);

        public abstract void CancelFocusAndMeasurements();

        #region WindowManager's message box methods
        /* We need to override these methods for 2 reasons.
         * 1: We don't want to show an owner-less message box window that doesn't exist on the taskbar and, 
         * we might need to limit the height and size of the message box at this level if the chosen owner is maximized and uses the full screen real state.
         * Therefore we push the owner selection to the message box library and we ask the SpinFire window manager to find the new owner
         * who is currently the overlay window, and pass it's owner as the owner of the message box.
         * 2: WindowManager (and the base platform windowManager that this implements) that we also want to modify comes from Caliburn which we 
         * don't want to update and modify at the end of the day.
         */
        public new MessageBoxResult Show(MessageBox messageBox, bool useActiveWindowAsOwner = false)
        {
            // These methods use "new", not override, so they run only when the call is made
            // through this type or a derived type. A call made through a WindowManager reference
            // still reaches the Caliburn base method.
            return MessageBox.Show(messageBox, useActiveWindowAsOwner);
        }

        public new MessageBoxResult Show(Window owner, string messageText, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, detailsMessage);
        }

        public new MessageBoxResult Show(Window owner, string messageText, string captionText, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, captionText, detailsMessage);
        }

        public new MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxButton messageBoxButton, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, captionText, messageBoxButton, detailsMessage);
        }

        public new MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, captionText, messageBoxImage, detailsMessage);
        }

        public new MessageBoxResult Show(Window owner, string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage);
        }

        /// <summary>
        /// A raw window handle is accepted as the owner for windows that are not WPF Window
        /// objects.
        /// </summary>
        public new MessageBoxResult Show(IntPtr owner, string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return MessageBox.Show(owner, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage);
        }

        /// <summary>
        /// Overloads with no owner leave the choice of owner to the MessageBox library.
        /// </summary>
        public new MessageBoxResult Show(string messageText, string detailsMessage = null)
        {
            return MessageBox.Show(messageText, detailsMessage);
        }

        public new MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, string detailsMessage = null)
        {
            return MessageBox.Show(messageText, captionText, messageBoxButton, detailsMessage);
        }

        public new MessageBoxResult Show(string messageText, string captionText, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return MessageBox.Show(messageText, captionText, messageBoxImage, detailsMessage);
        }

        /// <summary>
        /// When useActiveWindowAsOwner is true, the library uses the active window as the owner.
        /// </summary>
        public new MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null, bool useActiveWindowAsOwner = false)
        {
            return MessageBox.Show(messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage, useActiveWindowAsOwner);
        }

        /// <summary>
        /// ErrorData carries the text and details together, so no caption or buttons are passed.
        /// </summary>
        public new MessageBoxResult Show(ErrorData errorData)
        {
            return MessageBox.Show(errorData);
        }

        public new MessageBoxResult Show(string messageText, string captionText, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, out bool doThisForAll,
            string detailsMessage = null)
        {
            // doThisForAll returns the user's "apply to all" choice, so a caller can skip asking
            // again for the remaining items.
            return MessageBox.Show(messageText, captionText, messageBoxButton, messageBoxImage, out doThisForAll, detailsMessage);
        }
        #endregion
    }

}
