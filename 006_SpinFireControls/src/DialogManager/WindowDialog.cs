/*
 * Adapts a WPF Window to the dialog abstraction and remembers the last owner, so UpdateOwner can
 * apply it again and Show can tell whether one was set.
 */
using System.Windows;
using System.Windows.Interop;

namespace SpinFire.Controls.DialogManager
{
    public class WindowDialog : Dialog
    {
        readonly Window window;
        Dialog owner;

        public override Window Window
        {
            get { return window; }
        }

        public override nint WindowHandle
        {
            // EnsureHandle creates the native window if needed, so the handle is valid before the
            // window is shown.
            get { return new WindowInteropHelper(window).EnsureHandle(); }
        }

        public WindowDialog(Window window)
        {
            this.window = window;
        }

        public override void SetOwner(Dialog ownerDialog)
        {
            // A WPF owner is set through Window.Owner; an owner known only by handle is set
            // through WindowInteropHelper.
            if (ownerDialog.Window != null)
            {
                SetWindowOwner(ownerDialog.Window);
            }
            else
            {
                SetWindowOwner(ownerDialog.WindowHandle);
            }

            owner = ownerDialog;
        }

        public void UpdateOwner()
        {
            SetOwner(owner);
        }

        public override bool? Show()
        {
            // A window with no owner gets its own taskbar entry.
            if (owner == null)
                window.ShowInTaskbar = true;

            return window.ShowDialog();
        }

        void SetWindowOwner(Window newOwner)
        {
            window.Owner = newOwner;
        }

        void SetWindowOwner(nint newOwner)
        {
            // Window.Owner is cleared first so that a previous WPF owner does not remain beside
            // the native owner.
            window.Owner = null;
            new WindowInteropHelper(window).Owner = newOwner;
        }
    }
}
