using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using SpinFire.Common.ViewModels;

namespace SpinFire.Viewer.Utilities
{
    /// <summary>
    /// The printers of this machine and their paper sizes and orientations, as the print dialogs
    /// of the viewer list them.
    /// </summary>
    public static class PrintUtilities
    {
        /// <summary>
        /// The local and connected printers (fax queues marked as such).
        /// </summary>
        public static List<PrinterViewModel> GetInstalledPrinters()
        {
            using var printServer = new LocalPrintServer();
            var faxNames = new HashSet<string>(printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Fax }).Select(queue => queue.FullName));
            var printers = printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local })
                .Select(queue => new PrinterViewModel(queue, faxNames.Contains(queue.FullName), false)).ToList();
            printers.AddRange(printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Connections })
                .Select(queue => new PrinterViewModel(queue, faxNames.Contains(queue.FullName), true)));
            return printers;
        }

        /// <summary>
        /// The system's default printer among the given ones, else the first one (null for none).
        /// </summary>
        public static PrinterViewModel GetDefaultPrinter(List<PrinterViewModel> printers)
        {
            return printers?.FirstOrDefault(printer => printer.IsDefault) ?? printers?.FirstOrDefault();
        }

        /// <summary>
        /// The paper size of the given name (null when the printer has none of that name).
        /// </summary>
        public static PaperSize GetPaperSize(this IEnumerable<PaperSize> paperSizes, string paperSizeName)
        {
            return paperSizes?.FirstOrDefault(paperSize => string.Equals(paperSize.PaperName, paperSizeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A print ticket's orientation as the templates' orientation (landscape kinds are
        /// landscape, anything else portrait).
        /// </summary>
        public static Common.Utilities.PageOrientation GetConvertedPageOrientation(PageOrientation? orientation)
        {
            return orientation is PageOrientation.Landscape or PageOrientation.ReverseLandscape
                ? Common.Utilities.PageOrientation.Landscape
                : Common.Utilities.PageOrientation.Portrait;
        }
    }
}
