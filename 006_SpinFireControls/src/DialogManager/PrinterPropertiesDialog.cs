using System;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SpinFire.Controls.DialogManager
{
    /// <summary>
    /// The printer driver's own properties dialog for a print queue (winspool). Without Windows the
    /// calls fail (DllNotFoundException).
    /// </summary>
    public class PrinterPropertiesDialog : Dialog
    {
        private readonly PrintQueue printQueue;

        private nint? ownerDialogHandle;

        public PrinterPropertiesDialog(PrintQueue printQueue)
        {
            this.printQueue = printQueue;
        }

        public override void SetOwner(Dialog ownerDialog)
        {
            ownerDialogHandle = ownerDialog.WindowHandle;
        }

        /// <summary>True when the printer could be opened and its dialog was closed with OK.</summary>
        public override bool? Show()
        {
            if (!OpenPrinter(printQueue.FullName, out IntPtr printerHandle, IntPtr.Zero))
                return false;
            try
            {
                return PrinterProperties(ownerDialogHandle ?? new WindowInteropHelper(Application.Current.MainWindow).EnsureHandle(), printerHandle);
            }
            finally
            {
                ClosePrinter(printerHandle);
            }
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PrinterProperties(IntPtr hWnd, IntPtr hPrinter);
    }
}
