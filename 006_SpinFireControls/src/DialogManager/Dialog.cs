using System.Windows;
using SpinFire.Controls.PInvoke;

namespace SpinFire.Controls.DialogManager
{
    /// <summary>
    /// A window that the dialog manager can show modally, own and enable or disable: a WPF window
    /// (WindowDialog), a native window handle (HWNDDialog) or a common file dialog (FileDialog).
    /// </summary>
    public abstract class Dialog
    {
        bool isEnabled = true;
        bool isDisabledByDialog;
        object visibilityLockObject;

        /// <summary>The WPF window behind the dialog, or null when it is a native window.</summary>
        public virtual Window Window
        {
            get { return null; }
        }

        /// <summary>The native handle of the dialog's window.</summary>
        public virtual nint WindowHandle
        {
            get { return 0; }
        }

        /// <summary>Whether the dialog accepts input; applied together with IsDisabledByDialog.</summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                ApplyEnabled();
            }
        }

        /// <summary>Whether a modal dialog elsewhere currently disables this one.</summary>
        public bool IsDisabledByDialog
        {
            get { return isDisabledByDialog; }
            set
            {
                isDisabledByDialog = value;
                ApplyEnabled();
            }
        }

        public abstract void SetOwner(Dialog ownerDialog);

        /// <summary>Shows the dialog modally and returns its result.</summary>
        public virtual bool? Show()
        {
            return Window?.ShowDialog();
        }

        /// <summary>
        /// Hides or shows the dialog's window. A window hidden with a lock object is shown again only
        /// with that same object (or when it was hidden without one).
        /// </summary>
        public void ChangeVisibility(bool isVisible, object lockObject)
        {
            if (Window == null)
                return;
            if (!isVisible)
            {
                visibilityLockObject = lockObject;
                Window.Hide();
            }
            else if (visibilityLockObject == null || ReferenceEquals(visibilityLockObject, lockObject))
            {
                visibilityLockObject = null;
                Window.Show();
            }
        }

        void ApplyEnabled()
        {
            bool enabled = isEnabled && !isDisabledByDialog;
            if (Window != null)
                Window.IsEnabled = enabled;
            else if (WindowHandle != 0)
                NativeMethods.EnableWindow(WindowHandle, enabled);
        }
    }
}
