/*
 * Tracks modal dialogs and modeless windows so that each new modal dialog is owned by the topmost
 * open dialog, and the main window stays disabled while any dialog runs. Initialize must supply an
 * IDialogManager before ShowDialog with a factory or ShowWindow can work, because both call it for
 * the default owner, for disabling and enabling the main window, and for close notices. Modal
 * dialogs sit on a stack only while their blocking Show call runs, while modeless windows stay in
 * a dictionary until their Closed event removes them. Two flags, main window disabled and external
 * dialog open, combine to disable or enable all modeless windows together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;

namespace SpinFire.Controls.DialogManager
{
    public static class DialogManager
    {
        /// <summary>
        /// Holds the dialogs whose Show call is still running; the top one owns the next dialog,
        /// and an empty stack means no modal dialog is open.
        /// </summary>
        static readonly Stack<Dialog> openedDialogs = new Stack<Dialog>();
        static readonly Dictionary<Window, WindowDialog> openedWindows = new Dictionary<Window, WindowDialog>();
        /// <summary>
        /// Null until Initialize runs, so the factory overload of ShowDialog throws
        /// NullReferenceException until then.
        /// </summary>
        static IDialogManager dialogManager;

        static bool areOpenedWindowsDisabled;
        static bool isMainWindowDisabled;
        static bool isExternalDialogOpened;

        static bool areOpenedWindowsVisible = true;
        /// <summary>
        /// Kept only while windows are hidden, so a window opened by ShowWindow in that state is
        /// hidden with the same lock object; it is reset to null when windows are shown again.
        /// </summary>
        static object lockObject;

        public static bool IsAnyDialogOpened
        {
            get { return openedDialogs.Count != 0; }
        }

        static void OnWindowClosed(object sender, EventArgs e)
        {
            openedWindows.Remove((Window)sender);
            dialogManager.OnDialogClosed();
        }

        static Dialog GetDialogOwner()
        {
            return IsAnyDialogOpened
                ? openedDialogs.Peek()
                : dialogManager.DialogOwner;
        }

        static void UpdateOpenedWindowsState()
        {
            // Windows stay disabled while either source asks for it, so an external dialog closing
            // leaves them disabled if the main window is still disabled.
            var shouldDisableOpenedWindows = isMainWindowDisabled || isExternalDialogOpened;

            // Windows are touched only when the combined state actually changes.
            if (areOpenedWindowsDisabled != shouldDisableOpenedWindows)
            {
                areOpenedWindowsDisabled = shouldDisableOpenedWindows;

                foreach (var w in openedWindows.Values)
                {
                    w.IsDisabledByDialog = areOpenedWindowsDisabled;
                }
            }
        }

        static void DisableMainWindow(bool disable)
        {
            if (isMainWindowDisabled != disable)
            {
                isMainWindowDisabled = disable;
                UpdateOpenedWindowsState();
            }
        }

        public static void DisableOpenedWindowsByExternalDialog(bool disable)
        {
            if (isExternalDialogOpened != disable)
            {
                isExternalDialogOpened = disable;
                UpdateOpenedWindowsState();
            }
        }

        public static void ChangeOpenedWindowsVisibility(bool areOpenedWindowsVisible, object lockObject)
        {
            DialogManager.areOpenedWindowsVisible = areOpenedWindowsVisible;

            foreach (var window in openedWindows.Values)
            {
                window.ChangeVisibility(areOpenedWindowsVisible, lockObject);
            }

            DialogManager.lockObject = DialogManager.areOpenedWindowsVisible ? null : lockObject;
        }

        public static void ChangeOpenedWindowVisibility(Window window, bool isOpenedWindowVisible, object lockObject)
        {
            openedWindows[window]?.ChangeVisibility(isOpenedWindowVisible, lockObject);
        }

        public static bool? ShowDialog(Func<Dialog> getDialog, bool useActiveWindowAsOwner = false)
        {
            // Only the outermost dialog disables the main window, because nested dialogs find the
            // stack non-empty; the matching check after Show re-enables it once the last dialog
            // has closed.
            if (!IsAnyDialogOpened)
            {
                dialogManager.DisableMainWindow();
                DisableMainWindow(true);
            }

            bool? result = null;

            try
            {
                var dialog = getDialog();
                var owner = GetDialogOwner();

                // The top dialog or default owner is used only if its handle still names an
                // existing window; otherwise, or when asked, the active window becomes the owner.
                if (!useActiveWindowAsOwner && owner != null
                                            && SpinFire.Controls.PInvoke.NativeMethods.IsWindow(owner.WindowHandle))
                {
                    dialog.SetOwner(owner);

                    // When the owner is minimized or its left edge is negative, the dialog is
                    // centered on the screen instead of on the owner.
                    if (dialog.Window != null && owner.Window != null &&
                        (owner.Window.WindowState == WindowState.Minimized || owner.Window.Left < 0))
                        dialog.Window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                else
                {
                    dialog.SetOwner(new HWNDDialog(SpinFire.Controls.PInvoke.NativeMethods.GetActiveWindow()));

                    if (dialog.Window != null && dialog.Window.WindowStartupLocation !=
                        WindowStartupLocation.Manual)
                        dialog.Window.WindowStartupLocation =
                            WindowStartupLocation.CenterScreen;
                }

                openedDialogs.Push(dialog);

                try
                {
                    result = dialog.Show();
                }
                finally
                {
                    // The pop runs in finally, so a throwing Show cannot leave a stale owner on
                    // the stack and keep the main window disabled.
                    openedDialogs.Pop();
                }
            }
            catch (Exception ex)
            {
                // We are intentionally not using the .Resources shortcut because it
                // throws an exception instead of returning null when the resource 
                // is not found. We also are trying to get the resource via its key 
                // because there is a possibility that the window can be
                // open in a designer mode.
                MessageBox.MessageBox.Show(ex.Message,
                    Application.Current.TryFindResource("Error")?.ToString() ?? string.Empty, MessageBoxButton.OK,
                    MessageBoxImage.Error, ex.ToString(), false);
            }

            if (!IsAnyDialogOpened)
            {
                DisableMainWindow(false);
                dialogManager.EnableMainWindow();
            }

            return result;
        }

        public static bool? ShowDialog(Dialog dialog, bool useActiveWindowAsOwner = false)
        {
            // Without Initialize, the dialog is shown directly, with no owner set and the main
            // window left enabled.
            if (dialogManager == null)
                return dialog.Show();

            return ShowDialog(() => dialog, useActiveWindowAsOwner);
        }

        public static void ShowWindow(Window window, Dialog owner)
        {
            window.Closed += OnWindowClosed;

            var dialog = new WindowDialog(window);
            // Add throws if the same window is shown again while it is still open.
            openedWindows.Add(window, dialog);

            dialog.SetOwner(owner);

            // While windows are hidden, a new window takes the stored lock object instead of being
            // shown.
            if (!areOpenedWindowsVisible)
            {
                dialog.ChangeVisibility(false, lockObject);
            }
            else
            {
                window.Show();
            }

            dialog.SetOwner(owner);
        }

        public static void UpdateOpenedWindowsStates(Func<Window, bool> condition)
        {
            foreach (var item in openedWindows.Values)
            {
                item.IsEnabled = condition(item.Window);
            }
        }

        /// <summary>
        /// Returns the disabled dialog, or null when none is open.
        /// </summary>
        public static Dialog DisableTopDialog()
        {
            if (IsAnyDialogOpened)
            {
                var dialog = openedDialogs.Peek();
                dialog.IsEnabled = false;
                return dialog;
            }

            return null;
        }

        public static void EnableTopDialog()
        {
            if (IsAnyDialogOpened)
                openedDialogs.Peek().IsEnabled = true;
        }

        public static void Initialize(IDialogManager dialogManager)
        {
            DialogManager.dialogManager = dialogManager;
        }
    }
}
