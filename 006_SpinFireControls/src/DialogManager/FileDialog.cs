/*
 * Wraps a native file dialog function so it takes an owner and is shown like any other dialog.
 */
using System.Windows;
using System.Windows.Interop;
using SpinFire.Controls.PInvoke;

namespace SpinFire.Controls.DialogManager
{
    public class FileDialog : Dialog
    {
        private readonly NativeMethods.FileDialogFunc dialogFunc;

        private nint? ownerDialogHandle;

        internal FileDialog(NativeMethods.FileDialogFunc dialogFunc)
        {
            this.dialogFunc = dialogFunc;
        }

        public override void SetOwner(Dialog ownerDialog)
        {
            ownerDialogHandle = ownerDialog.WindowHandle;
        }

        public void SetOwnerHandle(nint? ownerDialogHandle)
        {
            this.ownerDialogHandle = ownerDialogHandle;
        }

        public override bool? Show()
        {
            // Without an owner, the main window's handle is used; a result of 0 from the function
            // reports true.
            return dialogFunc.Invoke(ownerDialogHandle ?? new WindowInteropHelper(Application.Current.MainWindow).EnsureHandle()) == 0;
        }
    }
}
