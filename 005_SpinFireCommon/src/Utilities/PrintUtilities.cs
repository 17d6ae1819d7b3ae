/*
 * Converts between the System.Drawing.Printing PaperKind and the System.Printing PageMediaSizeName
 * paper-size enumerations, and gathers helpers for WPF printing. The conversions read two static
 * dictionaries: a hand-written forward table, and a reverse table that the static constructor
 * builds from it once when the type is initialized. Both are only read after that. The other
 * helpers are independent of the tables. They scale a page into the printer's imageable area, show
 * a PrintDialog under a chosen owner window, look up an installed print queue by name, shrink an
 * element by print margins, and order page dimensions by orientation.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Static utility class used to easily manage the print operations.
    /// </summary>
    public static class PrintUtilities
    {
        /// <summary>
        /// Forward table from PaperKind to PageMediaSizeName. It is many-to-one: Letter and
        /// LetterSmall both give NorthAmericaLetter, Ledger and Standard11x17 both give
        /// NorthAmericaTabloid, and every kind without a direct counterpart gives Unknown. A
        /// PaperKind missing from this list makes ToPageMediaSizeName throw KeyNotFoundException,
        /// so adding a kind here is the only way to make it convertible.
        /// </summary>
        private static readonly Dictionary<PaperKind, PageMediaSizeName> mPDFContentNames =
            new Dictionary<PaperKind, PageMediaSizeName>
                {
                    { PaperKind.Custom, PageMediaSizeName.Unknown },
                    { PaperKind.Letter, PageMediaSizeName.NorthAmericaLetter },
                    { PaperKind.LetterSmall, PageMediaSizeName.NorthAmericaLetter },
                    { PaperKind.Tabloid, PageMediaSizeName.NorthAmericaTabloid },
                    { PaperKind.Ledger, PageMediaSizeName.NorthAmericaTabloid },
                    { PaperKind.Legal, PageMediaSizeName.NorthAmericaLegal },
                    { PaperKind.Statement, PageMediaSizeName.NorthAmericaStatement },
                    { PaperKind.Executive, PageMediaSizeName.NorthAmericaExecutive },
                    { PaperKind.A3, PageMediaSizeName.ISOA3 },
                    { PaperKind.A4, PageMediaSizeName.ISOA4 },
                    { PaperKind.A4Small, PageMediaSizeName.ISOA4 },
                    { PaperKind.A5, PageMediaSizeName.ISOA5 },
                    { PaperKind.B4, PageMediaSizeName.ISOB4 },
                    { PaperKind.B5, PageMediaSizeName.JISB5 },
                    { PaperKind.Folio, PageMediaSizeName.OtherMetricFolio },
                    { PaperKind.Quarto, PageMediaSizeName.NorthAmericaQuarto },
                    { PaperKind.Standard10x14, PageMediaSizeName.NorthAmerica10x14 },
                    { PaperKind.Standard11x17, PageMediaSizeName.NorthAmericaTabloid },
                    { PaperKind.Note, PageMediaSizeName.NorthAmericaNote },
                    { PaperKind.Number9Envelope, PageMediaSizeName.NorthAmericaNumber9Envelope },
                    { PaperKind.Number10Envelope, PageMediaSizeName.NorthAmericaNumber10Envelope },
                    { PaperKind.Number11Envelope, PageMediaSizeName.NorthAmericaNumber11Envelope },
                    { PaperKind.Number12Envelope, PageMediaSizeName.NorthAmericaNumber12Envelope },
                    { PaperKind.Number14Envelope, PageMediaSizeName.NorthAmericaNumber14Envelope },
                    { PaperKind.CSheet, PageMediaSizeName.NorthAmericaCSheet },
                    { PaperKind.DSheet, PageMediaSizeName.NorthAmericaDSheet },
                    { PaperKind.ESheet, PageMediaSizeName.NorthAmericaESheet },
                    { PaperKind.DLEnvelope, PageMediaSizeName.ISODLEnvelope },
                    { PaperKind.C5Envelope, PageMediaSizeName.ISOC5Envelope },
                    { PaperKind.C3Envelope, PageMediaSizeName.ISOC3Envelope },
                    { PaperKind.C4Envelope, PageMediaSizeName.ISOC4Envelope },
                    { PaperKind.C6Envelope, PageMediaSizeName.ISOC6Envelope },
                    { PaperKind.C65Envelope, PageMediaSizeName.ISOC6C5Envelope },
                    { PaperKind.B4Envelope, PageMediaSizeName.ISOB4Envelope },
                    { PaperKind.B5Envelope, PageMediaSizeName.ISOB5Envelope },
                    { PaperKind.B6Envelope, PageMediaSizeName.Unknown },
                    { PaperKind.ItalyEnvelope, PageMediaSizeName.OtherMetricItalianEnvelope },
                    { PaperKind.MonarchEnvelope, PageMediaSizeName.NorthAmericaMonarchEnvelope },
                    { PaperKind.PersonalEnvelope, PageMediaSizeName.NorthAmericaPersonalEnvelope },
                    { PaperKind.USStandardFanfold, PageMediaSizeName.Unknown },
                    { PaperKind.GermanStandardFanfold, PageMediaSizeName.NorthAmericaGermanStandardFanfold },
                    { PaperKind.GermanLegalFanfold, PageMediaSizeName.NorthAmericaGermanLegalFanfold },
                    { PaperKind.IsoB4, PageMediaSizeName.ISOB4 },
                    { PaperKind.JapanesePostcard, PageMediaSizeName.JapanHagakiPostcard },
                    { PaperKind.Standard9x11, PageMediaSizeName.Unknown },
                    { PaperKind.Standard10x11, PageMediaSizeName.Unknown },
                    { PaperKind.Standard15x11, PageMediaSizeName.Unknown },
                    { PaperKind.InviteEnvelope, PageMediaSizeName.OtherMetricInviteEnvelope },
                    { PaperKind.LetterExtra, PageMediaSizeName.NorthAmericaLetterExtra },
                    { PaperKind.LegalExtra, PageMediaSizeName.NorthAmericaLegalExtra },
                    { PaperKind.TabloidExtra, PageMediaSizeName.NorthAmericaTabloidExtra },
                    { PaperKind.A4Extra, PageMediaSizeName.ISOA4Extra },
                    { PaperKind.LetterTransverse, PageMediaSizeName.Unknown },
                    { PaperKind.A4Transverse, PageMediaSizeName.Unknown },
                    { PaperKind.LetterExtraTransverse, PageMediaSizeName.Unknown },
                    { PaperKind.APlus, PageMediaSizeName.Unknown },
                    { PaperKind.BPlus, PageMediaSizeName.Unknown },
                    { PaperKind.LetterPlus, PageMediaSizeName.NorthAmericaLetterPlus },
                    { PaperKind.A4Plus, PageMediaSizeName.OtherMetricA4Plus },
                    { PaperKind.A5Transverse, PageMediaSizeName.Unknown },
                    { PaperKind.B5Transverse, PageMediaSizeName.Unknown },
                    { PaperKind.A3Extra, PageMediaSizeName.ISOA3Extra },
                    { PaperKind.A5Extra, PageMediaSizeName.ISOA5Extra },
                    { PaperKind.B5Extra, PageMediaSizeName.ISOB5Extra },
                    { PaperKind.A2, PageMediaSizeName.ISOA2 },
                    { PaperKind.A3Transverse, PageMediaSizeName.Unknown },
                    { PaperKind.A3ExtraTransverse, PageMediaSizeName.Unknown },
                    { PaperKind.JapaneseDoublePostcard, PageMediaSizeName.JapanDoubleHagakiPostcard },
                    { PaperKind.A6, PageMediaSizeName.ISOA6 },
                    { PaperKind.JapaneseEnvelopeKakuNumber2, PageMediaSizeName.JapanKaku2Envelope },
                    { PaperKind.JapaneseEnvelopeKakuNumber3, PageMediaSizeName.JapanKaku3Envelope },
                    { PaperKind.JapaneseEnvelopeChouNumber3, PageMediaSizeName.JapanChou3Envelope },
                    { PaperKind.JapaneseEnvelopeChouNumber4, PageMediaSizeName.JapanChou4Envelope },
                    { PaperKind.LetterRotated, PageMediaSizeName.NorthAmericaLetterRotated },
                    { PaperKind.A3Rotated, PageMediaSizeName.ISOA3Rotated },
                    { PaperKind.A4Rotated, PageMediaSizeName.ISOA4Rotated },
                    { PaperKind.A5Rotated, PageMediaSizeName.ISOA5Rotated },
                    { PaperKind.B4JisRotated, PageMediaSizeName.JISB4Rotated },
                    { PaperKind.B5JisRotated, PageMediaSizeName.JISB5Rotated },
                    { PaperKind.JapanesePostcardRotated, PageMediaSizeName.JapanHagakiPostcardRotated },
                    { PaperKind.JapaneseDoublePostcardRotated, PageMediaSizeName.JapanHagakiPostcardRotated },
                    { PaperKind.A6Rotated, PageMediaSizeName.ISOA6Rotated },
                    { PaperKind.JapaneseEnvelopeKakuNumber2Rotated, PageMediaSizeName.JapanKaku2EnvelopeRotated },
                    { PaperKind.JapaneseEnvelopeKakuNumber3Rotated, PageMediaSizeName.JapanKaku3EnvelopeRotated },
                    { PaperKind.JapaneseEnvelopeChouNumber3Rotated, PageMediaSizeName.JapanChou3EnvelopeRotated },
                    { PaperKind.JapaneseEnvelopeChouNumber4Rotated, PageMediaSizeName.JapanChou4EnvelopeRotated },
                    { PaperKind.B6Jis, PageMediaSizeName.JISB6 },
                    { PaperKind.B6JisRotated, PageMediaSizeName.JISB6Rotated },
                    { PaperKind.Standard12x11, PageMediaSizeName.Unknown },
                    { PaperKind.JapaneseEnvelopeYouNumber4, PageMediaSizeName.JapanYou4Envelope },
                    { PaperKind.JapaneseEnvelopeYouNumber4Rotated, PageMediaSizeName.JapanYou4EnvelopeRotated },
                    { PaperKind.Prc16K, PageMediaSizeName.PRC16K },
                    { PaperKind.Prc32K, PageMediaSizeName.PRC32K },
                    { PaperKind.Prc32KBig, PageMediaSizeName.PRC32KBig },
                    { PaperKind.PrcEnvelopeNumber1, PageMediaSizeName.PRC1Envelope },
                    { PaperKind.PrcEnvelopeNumber2, PageMediaSizeName.PRC2Envelope },
                    { PaperKind.PrcEnvelopeNumber3, PageMediaSizeName.PRC3Envelope },
                    { PaperKind.PrcEnvelopeNumber4, PageMediaSizeName.PRC4Envelope },
                    { PaperKind.PrcEnvelopeNumber5, PageMediaSizeName.PRC5Envelope },
                    { PaperKind.PrcEnvelopeNumber6, PageMediaSizeName.PRC6Envelope },
                    { PaperKind.PrcEnvelopeNumber7, PageMediaSizeName.PRC7Envelope },
                    { PaperKind.PrcEnvelopeNumber8, PageMediaSizeName.PRC8Envelope },
                    { PaperKind.PrcEnvelopeNumber9, PageMediaSizeName.PRC9Envelope },
                    { PaperKind.PrcEnvelopeNumber10, PageMediaSizeName.PRC10Envelope },
                    { PaperKind.Prc16KRotated, PageMediaSizeName.PRC16KRotated },
                    { PaperKind.Prc32KRotated, PageMediaSizeName.PRC32KRotated },
                    { PaperKind.Prc32KBigRotated, PageMediaSizeName.Unknown },
                    { PaperKind.PrcEnvelopeNumber1Rotated, PageMediaSizeName.PRC1EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber2Rotated, PageMediaSizeName.PRC2EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber3Rotated, PageMediaSizeName.PRC3EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber4Rotated, PageMediaSizeName.PRC4EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber5Rotated, PageMediaSizeName.PRC5EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber6Rotated, PageMediaSizeName.PRC6EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber7Rotated, PageMediaSizeName.PRC7EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber8Rotated, PageMediaSizeName.PRC8EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber9Rotated, PageMediaSizeName.PRC9EnvelopeRotated },
                    { PaperKind.PrcEnvelopeNumber10Rotated, PageMediaSizeName.PRC10EnvelopeRotated }
                };

        /// <summary>
        /// Reverse table filled only by the static constructor. Its keys are exactly the distinct
        /// values of the forward table, so it has fewer entries than the forward table.
        /// </summary>
        private static readonly Dictionary<PageMediaSizeName, PaperKind> mPaperKind;

        static PrintUtilities()
        {
            mPaperKind = new Dictionary<PageMediaSizeName, PaperKind>();
            // The indexer assignment is used instead of Add because the forward table has repeated
            // values; Add would throw ArgumentException on the second NorthAmericaLetter and stop
            // type initialization.
            foreach (KeyValuePair<PaperKind, PageMediaSizeName> pair in mPDFContentNames)
            {
                // When several kinds share a media name, the pair enumerated last overwrites the
                // earlier ones. Unknown, for example, is written many times but keeps one
                // PaperKind, so converting Unknown back yields that single kind. A round trip such
                // as LetterSmall to NorthAmericaLetter and back need not return the starting kind.
                mPaperKind[pair.Value] = pair.Key;
            }
        }

        /// <summary>
        /// Converts the instance of <see cref="PageMediaSizeName"/> to an instance of <see cref="PaperKind"/>.
        /// </summary>
        /// <param name="pageMediaSizeName">The instance used for the conversion.</param>
        /// <returns>A new <see cref="PaperKind"/> instance.</returns>
        public static PaperKind ToPaperKind(this PageMediaSizeName pageMediaSizeName)
        {
            // A media name that never appears as a value in the forward table, for instance one
            // with no PaperKind entry, is not a key here and the indexer throws
            // KeyNotFoundException rather than returning a default.
            return mPaperKind[pageMediaSizeName];
        }

        /// <summary>
        /// Converts the instance of <see cref="PaperKind"/> to an instance of <see cref="PageMediaSizeName"/>.
        /// </summary>
        /// <param name="paperKind">The instance used for the conversion.</param>
        /// <returns>A new <see cref="PageMediaSizeName"/> instance.</returns>
        public static PageMediaSizeName ToPageMediaSizeName(this PaperKind paperKind)
        {
            // Plain lookup in the forward table; a PaperKind value not listed there throws
            // KeyNotFoundException.
            return mPDFContentNames[paperKind];
        }

        /// <summary>
        /// Gets the value of <see cref="Transform"/> used to display a preview of the result.
        /// </summary>
        /// <param name="printCapabilities">The capabilities of the printer.</param>
        /// <param name="pageWidth">The width of the printed page.</param>
        /// <param name="pageHeight">The height of the printed page.</param>
        public static Transform PageMediaScaleTransform(PrintCapabilities printCapabilities, double pageWidth, double pageHeight)
        {
            // Stays 1.0, meaning no scaling, when the printer reports no imageable area.
            double resultScale = 1.0;

            if (printCapabilities.PageImageableArea != null)
            {
                // Taking the smaller of the two ratios makes the whole page fit in both directions
                // while keeping its aspect ratio. For example, an imageable extent of 720 by 960
                // and a page of 816 by 1056 give ratios of about 0.882 and 0.909, so 0.882 is used
                // for both axes.
                resultScale = System.Math.Min(printCapabilities.PageImageableArea.ExtentWidth / pageWidth, printCapabilities.PageImageableArea.ExtentHeight / pageHeight);
            }

            // The same factor goes on both axes, so the preview is shrunk or enlarged uniformly,
            // never stretched.
            return new ScaleTransform(resultScale, resultScale);
        }

        /// <summary>
        /// Sets the specified window to be the parent of the dialog
        /// when the dialog is rendered.
        /// </summary>
        /// <param name="parent"><see cref="Window"/> object that represents the window
        /// that will own this dialog box.</param>
        /// <returns><c>true</c> if the user clicks the OK button of the print dialog box
        /// before expiration of the time-out value; otherwise <c>false</c> if the user clicks the 
        /// Cancel button.</returns>
        public static bool? ShowPrintDialog(PrintDialog printDialog, Window parent = null)
        {
            // Remembers the current main window so it can be put back after the dialog closes; it
            // stays null when there is no application or no main window.
            Window backupMainWindow = null;

            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                backupMainWindow = Application.Current.MainWindow;
            }

            try
            {
                // The parent is applied only when a main window already existed. With no main
                // window, the parent argument is ignored and the dialog is shown with whatever
                // owner WPF picks by default.
                if (parent != null && backupMainWindow != null)
                {
                    // The dialog is shown while Application.Current.MainWindow temporarily points
                    // at the requested parent window.
                    Application.Current.MainWindow = parent;
                }

                // Returns the dialog's nullable result unchanged; the finally block still runs
                // before the value reaches the caller.
                return printDialog.ShowDialog();
            }
            finally
            {
                // The restore sits in finally so the real main window comes back even if
                // ShowDialog throws. It is skipped when nothing was saved, which also means no
                // swap happened.
                if (backupMainWindow != null)
                {
                    Application.Current.MainWindow = backupMainWindow;
                }
            }
        }

        /// <summary>
        /// Gets an instance of the installed printer with the specified name.
        /// </summary>
        /// <param name="printerName">The name of the requested printer.</param>
        /// <returns>A new instance of the installed printer with the specified name,
        /// or <c>null</c> if no printer was found.</returns>
        public static PrintQueue GetInstalledPrinter(string printerName)
        {
            // Queries the local print server for both locally installed queues and connections to
            // shared printers, so network printers the user has connected to are also found.
            var printServer = new LocalPrintServer();
            // Matches on FullName with ordinal, case-sensitive string equality and returns the
            // first hit. A name with no match, including a null name, yields null instead of
            // throwing.
            return printServer.GetPrintQueues(
                    new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections })
                    .FirstOrDefault(a => a.FullName.Equals(printerName));
        }

        /// <summary>
        /// Applies margins to the PDF document content.
        /// </summary>
        /// <param name="frameworkElement">The WPF element to apply margins to.</param>
        /// <param name="printMargins">The margins to user.</param>
        public static void ApplyPrintMarginsToDocument(FrameworkElement frameworkElement, Margins printMargins)
        {
            // Conversion factors from the hundredths of an inch used by
            // System.Drawing.Printing.Margins to pixels at the DPI reported by
            // TemplatesEditorUtilities.
            double pxTruMargin;
            double pyTruMargin;

            // Dividing a margin by 100/DpiX is the same as multiplying it by DpiX/100. At 96 DPI,
            // a left margin of 100 (one inch) becomes 100 / (100/96) = 96 pixels.
            pxTruMargin = 100d / TemplatesEditorUtilities.DpiX;
            pyTruMargin = 100d / TemplatesEditorUtilities.DpiY;

            // Replaces any existing margin rather than adding to it. The width and height steps
            // below read this new Margin, so they must run after this assignment.
            frameworkElement.Margin = new System.Windows.Thickness(printMargins.Left / pxTruMargin, printMargins.Top / pyTruMargin,
                                                        printMargins.Right / pxTruMargin, printMargins.Bottom / pyTruMargin);

            double width;
            // Shrinks the element by the new horizontal margins so that the element plus its
            // margins still occupies the original width. For example, a width of 816 with margins
            // of 96 on each side becomes 624.
            width = frameworkElement.Width - frameworkElement.Margin.Left - frameworkElement.Margin.Right;
            // Negative results are clamped to zero because WPF rejects a negative Width. An unset
            // Width (NaN) fails the greater-than test and is set to 0.
            frameworkElement.Width = width > 0 ? width : 0;
            // Height is clamped at zero for the same reason; an unset Height stays NaN.
            double height = frameworkElement.Height - frameworkElement.Margin.Top - frameworkElement.Margin.Bottom;
            frameworkElement.Height = height < 0 ? 0 : height;
        }

        /// <summary>
        /// Gets the size ordered by width and height for the document.
        /// </summary>
        /// <param name="orientation">The orientation of the document</param>
        /// <param name="pageMediaSize">The size of the document</param>
        /// <returns>A new <see cref="System.Drawing.SizeF"/> instance</returns>
        public static System.Drawing.SizeF GetSizeByOrientation(PageOrientation orientation, PageMediaSize pageMediaSize)
        {
            // A missing media height falls back to 1 so the result is never built from a null; the
            // double is narrowed to float.
            float height = pageMediaSize.Height != null ? (float)pageMediaSize.Height : 1;
            // Same fallback of 1 for a missing media width.
            float width = pageMediaSize.Width != null ? (float)pageMediaSize.Width : 1;

            switch (orientation)
            {
                // Portrait keeps the media's width and height as given.
                case PageOrientation.Portrait:
                    return new System.Drawing.SizeF(width, height);
                // Landscape swaps the two dimensions, so a media size of 816 by 1056 comes back as
                // 1056 wide by 816 high.
                case PageOrientation.Landscape:
                    return new System.Drawing.SizeF(height, width);
                // Every other orientation, such as ReversePortrait, ReverseLandscape or Unknown,
                // gets an infinite size in both directions instead of a swapped or unswapped page
                // size.
                default:
                    return new System.Drawing.SizeF(float.PositiveInfinity, float.PositiveInfinity);
            }
        }
    }
}
