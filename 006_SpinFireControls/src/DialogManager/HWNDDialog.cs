/*
 * Represents an existing native window by its handle, so it can own a dialog or take an owner.
 */
using SpinFire.Controls.PInvoke;

namespace SpinFire.Controls.DialogManager
{
    public class HWNDDialog : Dialog
    {
        readonly nint windowHandle;

        public override nint WindowHandle
        {
            get { return windowHandle; }
        }

        public HWNDDialog(nint windowHandle)
        {
            this.windowHandle = windowHandle;
        }

        public override void SetOwner(Dialog ownerDialog)
        {
            // Writing GWL_HWNDPARENT makes the given dialog's window the owner.
            NativeMethods.SetWindowLong(windowHandle, (int)NativeMethods.WindowLongIndex.GWL_HWNDPARENT, (uint)ownerDialog.WindowHandle);
        }
    }
}
