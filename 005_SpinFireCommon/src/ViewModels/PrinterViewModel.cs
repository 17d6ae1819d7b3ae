using System.Linq;
using System.Printing;
using SpinFire.Common.Utilities;
using SpinFire.Controls.DialogManager;
using System.Windows.Documents;
using System.Drawing.Printing;
using System;
using System.Windows;
using Caliburn.Micro;
using PageOrientation = System.Printing.PageOrientation;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// A View Model for a print queue, contains ability to print and change print settings
    /// </summary>
    public class PrinterViewModel : PropertyChangedBase
    {
        #region Types

        /// <summary>
        /// Device type flags
        /// </summary>
        [Flags]
        public enum DeviceType
        {
            /// <summary>
            /// Regular printer
            /// </summary>
            None = 0,

            /// <summary>
            /// Default printer
            /// </summary>
            Default = 1,

            /// <summary>
            /// Printer located in a different computer
            /// </summary>
            Network = 1 << 1,

            /// <summary>
            /// Default printer located in a different computer
            /// </summary>
            DefaultNetwork = 3
        };

        /// <summary>
        /// A struct holding print data and description
        /// </summary>
        public struct PrintJob
        {
            /// <summary>
            /// Actual data to be printed
            /// </summary>
            public readonly FixedDocument PrintData;
            public readonly string Description;
            public PrintJob(FixedDocument printData, string description)
            {
                this.PrintData = printData;
                this.Description = description;
            }
        }
        #endregion

        private readonly PrintQueue printQueue;
        private readonly PrinterSettings printer;
        private readonly DeviceType type;

        /// <summary>
        /// Contains the name of the printer and the server where it is located
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Network queues show the queue name with the hosting server name, leading
                // backslashes trimmed; local queues show the full name.
                return (type & DeviceType.Network) != 0
                           ? String.Format(Application.Current.TryFindResource("PrinterOnServer").ToString(), printQueue.Name, printQueue.HostingPrintServer.Name.Trim('\\'))
                           : printQueue.FullName;
            }
        }

        /// <summary>
        /// Contains machine-readable printer and network information
        /// </summary>
        public DeviceType Type => type;

        /// <summary>
        /// Check if printer is the default printer
        /// </summary>
        public bool IsDefault => printer.IsDefaultPrinter;

        /// <summary>
        /// Check if printer is a fax service
        /// </summary>
        public bool IsFax { get; private set; }

        /// <summary>
        /// The system print queue of this printer
        /// </summary>
        public PrintQueue PrintQueue => printQueue;

        /// <summary>
        /// Contains information about what paper sizes this printer supports
        /// </summary>
        public PrinterSettings.PaperSizeCollection PaperSizes => printer.PaperSizes;

        /// <summary>
        /// Information about the printer capabilities
        /// </summary>
        public PrintCapabilities PrintCapabilities => printQueue.GetPrintCapabilities(printQueue.CurrentJobSettings.CurrentPrintTicket);

        /// <summary>
        /// Number of copies to print
        /// </summary>
        public int CopiesCount 
        { 
            // A ticket with no copy count is given 1 before it is read, so the cast never meets a
            // null value and reading also writes the ticket.
            get
            {
                if (printQueue.CurrentJobSettings.CurrentPrintTicket.CopyCount == null)
                {
                    printQueue.CurrentJobSettings.CurrentPrintTicket.CopyCount = 1;
                }
                return (int) printQueue.CurrentJobSettings.CurrentPrintTicket.CopyCount;
            }
            set
            {
                printQueue.CurrentJobSettings.CurrentPrintTicket.CopyCount = value;
            }
        }

        /// <summary>
        /// Contains Page orientation: null, portrait and landscape
        /// </summary>
        public PageOrientation? Orientation
        {
            get { return printQueue.CurrentJobSettings.CurrentPrintTicket.PageOrientation; }
            set { printQueue.CurrentJobSettings.CurrentPrintTicket.PageOrientation = value; }
        }

        /// <summary>
        /// Default paper size for the printer
        /// </summary>
        public PaperSize DefaultPaperSize
        {
            get { return printer.DefaultPageSettings.PaperSize; }
        }

        /// <summary>
        /// Identifies dimensions and the corresponding standard media size name that will be used for printing
        /// </summary>
        public PageMediaSize PageMediaSize
        {
            get { return printQueue.CurrentJobSettings.CurrentPrintTicket.PageMediaSize; }
        }

        /// <summary>
        /// The margins are kept only here; nothing in this class pushes them onto the print ticket.
        /// </summary>
        private Margins _margins;
        
        /// <summary>
        /// Page margins
        /// </summary>
        public Margins Margins { get { return _margins; } set{ _margins = value; }}

        /// <summary>
        /// The hard margin on X is used for left and right, and on Y for top and bottom; the
        /// fractional part is truncated by the int cast.
        /// </summary>
        private Margins GetMinimumMargins()
        {
            return
                new Margins((int) printer.DefaultPageSettings.HardMarginX, (int) printer.DefaultPageSettings.HardMarginX,
                            (int) printer.DefaultPageSettings.HardMarginY, (int) printer.DefaultPageSettings.HardMarginY);
        }

        /// <summary>
        /// Ensures the margins are not smaller than the printer can accept
        /// </summary>
        /// <returns>true if the margins were already valid, false if they had to be enlarged</returns>
        public bool ValidateMargins(Margins margins)
        {
            // taken from http://msdn.microsoft.com/en-us/library/ms971345.aspx  2.2
            Margins minMargins = GetMinimumMargins();
            // Each side that falls below the printer's hard margin is raised to it on the passed
            // object, so callers see the corrected values even when false is returned.
            bool result = true;
            if (minMargins.Left > margins.Left)
            {
                margins.Left = minMargins.Left;
                result = false;
            }
            if (minMargins.Right > margins.Right)
            {
                margins.Right = minMargins.Right;
                result = false;
            }
            if (minMargins.Top > margins.Top)
            {
                margins.Top = minMargins.Top;
                result = false;
            }
            if (minMargins.Bottom > margins.Bottom)
            {
                margins.Bottom = minMargins.Bottom;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Change the printer's paper size on the print ticket
        /// </summary>
        /// <param name="paperSize">The new paper size</param>
        public void SetPaperSize(PaperSize paperSize)
        {
            // The paper kind is mapped to a media size name and matched against what the printer
            // reports; with no match the queue's default ticket size is used instead.
            var selectedPageMediaSize = PrintUtilities.ToPageMediaSizeName(paperSize.Kind);
            printQueue.CurrentJobSettings.CurrentPrintTicket.PageMediaSize =
                PrintCapabilities.PageMediaSizeCapability.FirstOrDefault(
                    a => a.PageMediaSizeName.Equals(selectedPageMediaSize)) ?? printQueue.DefaultPrintTicket.PageMediaSize;
        }

        /// <summary>
        /// Open a page setup dialog with this printer loaded
        /// </summary>
        /// <param name="selectedPaperSize">Paper size to pre-select</param>
        /// <returns>A dialog</returns>
        public System.Windows.Forms.PageSetupDialog CreatePageSetupDialog(PaperSize selectedPaperSize)
        {
            // The dialog's minimum margins come from the same hard margins that ValidateMargins
            // enforces.
            var pageSetup = new System.Windows.Forms.PageSetupDialog
                            {
                                MinMargins = GetMinimumMargins(),
                                EnableMetric = System.Globalization.RegionInfo.CurrentRegion.IsMetric
                            };
            // Landscape is true only for an explicit landscape orientation, so a null orientation
            // opens as portrait.
            var pageSettings = new PageSettings(printer) {Landscape = Orientation == PageOrientation.Landscape, Margins = Margins};
            pageSetup.PageSettings = pageSettings;
            // The paper size is set after the page settings are attached, so it overrides the
            // printer default that PageSettings starts with.
            pageSetup.PageSettings.PaperSize = selectedPaperSize;
            return pageSetup;
        }

        /// <summary>
        /// Displays printer properties dialog, settings could be saved within print queue
        /// </summary>
        public void ShowPrinterPropertiesDialog()
        {
            DialogManager.ShowDialog(new PrinterPropertiesDialog(printQueue), false);
        }

        /// <summary>
        /// Dispatch something to be printed
        /// </summary>
        public void Print(PrintJob printJob)
        {
            // The description is set on the queue's job settings before writing, so it names the
            // job that follows.
            printQueue.CurrentJobSettings.Description = printJob.Description;
            // WriteAsync returns before printing finishes, and the current ticket carries the
            // copies, orientation and media size set through this class.
            PrintQueue.CreateXpsDocumentWriter(printQueue).WriteAsync(printJob.PrintData, printQueue.CurrentJobSettings.CurrentPrintTicket);
        }

        /// <summary>
        /// Constructor, links VM to the system print server
        /// </summary>
        /// <param name="printQueue">Systems message Queue to send the print jobs to</param>
        /// <param name="isFax">Check if this printer queue is associated with a fax</param>
        /// <param name="isNetwork">Check if this printer is located in a different computer</param>
        public PrinterViewModel(PrintQueue printQueue, bool isFax, bool isNetwork)
        {
            IsFax = isFax;
            this.printQueue = printQueue;
            printer = new PrinterSettings();
            // A new PrinterSettings points at the system default printer, so it is redirected to
            // this queue's full name; IsDefaultPrinter and the paper and margin data then describe
            // this queue.
            if (!printer.PrinterName.Equals(this.printQueue.FullName))
            {
                printer.PrinterName = this.printQueue.FullName;
            }
            // Network and default are independent flags, so a default network printer ends up as
            // DefaultNetwork, 3.
            type = DeviceType.None;
            if (isNetwork)
            {
                type |= DeviceType.Network;
            }
            if (printer.IsDefaultPrinter)
            {
                type |= DeviceType.Default;
            }
        }
    }
}
