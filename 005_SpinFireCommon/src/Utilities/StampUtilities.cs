/*
 * Reads and writes lists of stamp view models as XML, Excel (.xls or .xlsx) or semicolon-separated
 * text, picking the format from the file extension, with a default Stamps.xml beside the
 * application. The static constructor sets the default colours and builds the shared default stamp
 * list once. Load and Save resolve an empty file name to the default path and hand off to private
 * per-format W methods, each of which opens a raw handle through ZetaLongPaths and wraps it in a
 * FileStream. Load falls back to writing the defaults when the default file is missing.
 * CheckStampsSettings reads the default file's root Language attribute and rewrites the entries
 * when it is blank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using Caliburn.Micro;
using Microsoft.Win32.SafeHandles;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SpinFire.Common.Comparers;
using SpinFire.Common.Models;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using ZetaLongPaths;
using ZetaLongPaths.Native;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using NativeFileAccess = ZetaLongPaths.Native.FileAccess;
using NativeFileShare = ZetaLongPaths.Native.FileShare;

namespace SpinFire.Common.Utilities
{
    public static class StampUtilities
    {
        /// <summary>
        /// Equality rule used by SequenceEqual in SettingsDifferFromDefaults and CompareStampLists.
        /// </summary>
        private static readonly StampComparer Comparer;
        /// <summary>
        /// Set once in the static constructor and used wherever a caller passes a blank file name.
        /// </summary>
        public static readonly string DefaultPathToXmlStampsFile;
        /// <summary>
        /// Load(out) returns this exact list instance when the default file is absent, so callers
        /// may hold the same object; ReloadDefaults replaces it rather than changing it in place.
        /// </summary>
        private static List<StampViewModel> defaultStamps;
        private static readonly Color DefaultAcceptedStampColor;
        private static readonly Color DefaultApprovedStampColor;
        private static readonly Color DefaultRejectedStampColor;
        private static readonly Color DefaultConfidentialStampColor;
        private static readonly Color DefaultForReviewStampColor;
        private static readonly Color DefaultReceivedStampColor;
        private static readonly Color DefaultDraftStampColor;
        private static readonly Color DefaultPreliminaryStampColor;
        private static readonly Color DefaultFinalStampColor;
        /// <summary>
        /// Key, font and colour of one built-in stamp; GetDefaultStamps passes a null font for each
        /// of them.
        /// </summary>
        public struct StampsData
        {
            public readonly string Key; 
            public readonly FontModel Font; 
            public readonly Color Color;

            public StampsData(string key, FontModel font, Color color)
            {
                Font = font;
                Color = color;
                Key = key;
            }
        }

        public static Color AcceptedStampDefaultColor { get { return DefaultAcceptedStampColor; } }
        public static Color ApprovedStampDefaultColor { get { return DefaultApprovedStampColor; } }
        public static Color RejectedStampDefaultColor { get { return DefaultRejectedStampColor; } }
        public static Color ConfidentialStampDefaultColor { get { return DefaultConfidentialStampColor; } }
        public static Color ForReviewStampDefaultColor { get { return DefaultForReviewStampColor; } }
        public static Color ReceivedStampDefaultColor { get { return DefaultReceivedStampColor; } }
        public static Color DraftStampDefaultColor { get { return DefaultDraftStampColor; } }
        public static Color PreliminaryStampDefaultColor { get { return DefaultPreliminaryStampColor; } }
        public static Color FinalStampDefaultColor { get { return DefaultFinalStampColor; } }
        /// <summary>
        /// The colours must be assigned before GetDefaultStamps runs, because it reads them through
        /// the public properties; called any earlier, every default stamp would get default(Color).
        /// </summary>
        static StampUtilities()
        {
            DefaultAcceptedStampColor = Colors.Black;
            // Approved is the only default not taken from the named Colors palette: RGB 0, 160, 0.
            DefaultApprovedStampColor = Color.FromRgb(0, 160, 0);
            DefaultRejectedStampColor = Colors.Red;
            DefaultConfidentialStampColor = Colors.Red;
            DefaultForReviewStampColor = Colors.Black;
            DefaultReceivedStampColor = Colors.Black;
            DefaultDraftStampColor = Colors.Red;
            DefaultPreliminaryStampColor = Colors.Black;
            DefaultFinalStampColor = Colors.Red;

            Comparer = new StampComparer();

            DefaultPathToXmlStampsFile = ZlpPathHelper.Combine(ApplicationInfo.ApplicationDirectory, "Stamps.xml");
            defaultStamps = GetDefaultStamps();
        }

        /// <summary>
        /// Writes a Stamps root with Version and Language attributes and one Stamp element per
        /// model. It returns true, or false with the exception stored in errorData. CreateAlways
        /// truncates any existing file.
        /// </summary>
        private static bool SaveXmlW(string filePath, IEnumerable<StampViewModel> stampViewModels, out ErrorData errorData)
        {
            SafeFileHandle handle = null;
            System.IO.Stream stream = null;
            errorData = new ErrorData();

            try
            {
                handle = ZlpIOHelper.CreateFileHandle(
                  filePath,
                  CreationDisposition.CreateAlways,
                  NativeFileAccess.GenericWrite,
                  NativeFileShare.Write);

                // The assignment inside the using expression lets the finally block dispose the
                // FileStream if the XmlTextWriter constructor throws. Once the writer exists it
                // owns the stream, so stream is set to null to avoid a second dispose.
                using (var xmlWriter = new XmlTextWriter(stream = new FileStream(handle, System.IO.FileAccess.Write), Encoding.UTF8)
                {
                    Formatting = Formatting.Indented
                })
                {
                    stream = null;
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Stamps");

                    xmlWriter.WriteAttributeString("Version", ApplicationProperties.StringVersion);
                    xmlWriter.WriteAttributeString("Language", ApplicationProperties.CurrentLanguage);

                    foreach (var stampModel in stampViewModels)
                    {
                        xmlWriter.WriteStartElement("Stamp");
                        // With no Key attribute, LoadXmlStampsW passes a null key for this stamp.
                        if (!string.IsNullOrWhiteSpace(stampModel.Key))
                        {
                            xmlWriter.WriteAttributeString("Key", stampModel.Key);
                        }
                        xmlWriter.WriteAttributeString("Name", stampModel.Name);
                        xmlWriter.WriteAttributeString("Font", stampModel.Font.ToString());
                        // Both font forms are written. The loader prefers NullableFont when it is
                        // non-empty and otherwise falls back to Font.
                        xmlWriter.WriteAttributeString("NullableFont", stampModel.SaveFontString);
                        xmlWriter.WriteAttributeString("Color", stampModel.StampColor.ToString());
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                }
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
            finally
            {
                // On success stream is already null here, so only the handle is released.
                stream?.Dispose();
                handle?.Dispose();
            }
        }
        
        /// <summary>
        /// Fills one new sheet of the given workbook (HSSF for .xls, XSSF for .xlsx), one row per
        /// stamp in the column order name, font, colour, optional key. Unlike the XML and CSV
        /// writers, a failure here is reported through a message box. It then returns false and
        /// leaves errorData as the fresh ErrorData from the start.
        /// </summary>
        private static bool SaveXlsW(string filePath, List<StampViewModel> stampViewModels, IWorkbook workbook, out ErrorData errorData)
        {
            errorData = new ErrorData();
            SafeFileHandle handle = null;

            try
            {
                // The sheet is built in memory first, so an exception while filling cells happens
                // before the target file is created or truncated.
                var sheet = workbook.CreateSheet();

                for (int index = 0; index < stampViewModels.Count; index++)
                {
                    var stampViewModel = stampViewModels[index];

                    // Row index equals the list position, which is why the caller passes a List
                    // rather than a lazy sequence.
                    var row = sheet.CreateRow(index);
                    row.CreateCell(0).SetCellValue(stampViewModel.Name);
                    row.CreateCell(1).SetCellValue(stampViewModel.SaveFontString);
                    row.CreateCell(2).SetCellValue(stampViewModel.StampColor.ToString());
                    if (!string.IsNullOrWhiteSpace(stampViewModel.Key))
                    {
                        row.CreateCell(3).SetCellValue(stampViewModel.Key);
                    }
                }

                handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.CreateAlways,
                    NativeFileAccess.GenericWrite,
                    NativeFileShare.Write);

                using (System.IO.Stream fileStream = new FileStream(handle, System.IO.FileAccess.Write))
                {
                    workbook.Write(fileStream);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Execute.OnUIThread runs the message box on the UI thread. The text is the
                // StampsSaveError resource, a newline and the exception message; the full
                // ex.ToString() goes in as the extra detail argument.
                Execute.OnUIThread(() => MessageBox.Show(string.Format("{0}{1}{2}",
                        System.Windows.Application.Current.TryFindResource("StampsSaveError"), Environment.NewLine, ex.Message),
                        System.Windows.Application.Current.TryFindResource("Stamps").ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Hand,
                        ex.ToString()));
            }
            finally
            {
                handle?.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Reads at most one stamp per row. It scans from column maxEnumeratedCell for the first
        /// non-blank string cell, takes it as the name, and reads font, colour and key from the
        /// next three cells. Every path after a name is found ends in break, so later cells in that
        /// row are ignored.
        /// </summary>
        private static List<StampViewModel> LoadXlsXlsxSheet(ISheet excelSheet)
        {
            var stamps = new List<StampViewModel>();
            // This value only grows. Example: a name found in column index 2 on the first row
            // makes every later row start scanning at index 2, so names in columns 0 or 1 of those
            // rows are skipped.
            var maxEnumeratedCell = 0;
            var rowEnumerator = excelSheet.GetRowEnumerator();
            while (rowEnumerator.MoveNext())
            {
                var row = (IRow)rowEnumerator.Current;

                if (row == null)
                {
                    continue;
                }

                // LastCellNum is one past the last cell index, so it serves directly as the
                // exclusive upper bound of the scan.
                var numberOfCells = row.LastCellNum;

                if (numberOfCells == 0)
                {
                    continue;
                }

                for (int i = maxEnumeratedCell; i < numberOfCells; i++)
                {
                    var cell = row.GetCell(i);

                    if (cell == null || cell.CellType != CellType.String)
                    {
                        continue;
                    }

                    var name = cell.StringCellValue?.Trim();

                    if (string.IsNullOrWhiteSpace(name))
                    {
                        continue;
                    }

                    if (maxEnumeratedCell < i)
                    {
                        maxEnumeratedCell = i;
                    }

                    var fontCell = row.GetCell(i + 1);
                    var colorCell = row.GetCell(i + 2);
                    var keyCell = row.GetCell(i + 3);
                    // A missing or non-string colour cell abandons the whole row without adding a
                    // stamp; break stops the scan rather than moving on to the next column.
                    if (colorCell == null || colorCell.CellType != CellType.String)
                    {
                        break;
                    }

                    var stampViewModel = new StampViewModel(keyCell?.StringCellValue, name, fontCell.StringCellValue, colorCell.StringCellValue);
                    // Names are compared ignoring case, and only against stamps already read from
                    // this same sheet. The first occurrence wins, so a later row named "draft"
                    // after "Draft" is dropped.
                    if (stamps.Any(model => model.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
                    {
                        break;
                    }

                    stamps.Add(stampViewModel);

                    break;
                }
            }
            return stamps;
        }
        
        /// <summary>
        /// Writes one line per stamp as Name;Font;ColorName with a fourth Key field only when the
        /// key is non-blank, so keyed and unkeyed stamps give four and three fields. Values are not
        /// quoted or escaped, and LoadCsvStampsW splits on every ';'.
        /// </summary>
        private static bool SaveCsvW(string filePath, IEnumerable<StampViewModel> stampViewModels, out ErrorData errorData)
        {
            errorData = new ErrorData();
            System.IO.Stream fileStream = null;
            SafeFileHandle handle = null;

            try
            {
                // All text is built before the file is opened, so a failure while formatting
                // leaves the existing file as it was.
                var builder = new StringBuilder();
                foreach (var stampViewModel in stampViewModels)
                {
                    var line = stampViewModel.Name + ";" + stampViewModel.SaveFontString + ";" + stampViewModel.StampColorName;
                    if (!string.IsNullOrWhiteSpace(stampViewModel.Key))
                    {
                        line += ";" + stampViewModel.Key;
                    }
                    builder.AppendLine(line);
                }
                handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.CreateAlways,
                    NativeFileAccess.GenericWrite,
                    NativeFileShare.Write);

                fileStream = new FileStream(handle, System.IO.FileAccess.Write);
                using (var streamWriter = new StreamWriter(fileStream))
                {
                    // The StreamWriter now owns the FileStream and disposes it, so the local is
                    // cleared to keep the finally block from disposing it again.
                    fileStream = null;
                    streamWriter.Write(builder.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
            finally
            {
                fileStream?.Dispose();
                handle?.Dispose();
            }
        }

        /// <summary>
        /// Appends to the caller's list and catches nothing: open, read and parse errors reach Load
        /// or FindLoadStamps. A document whose root is not named Stamps adds nothing and raises no
        /// error.
        /// </summary>
        private static void LoadXmlStampsW(string filePath, List<StampViewModel> stamps)
        {
            System.IO.Stream fileStream = null;
            SafeFileHandle handle = null;
            try
            {
                handle = ZlpIOHelper.CreateFileHandle(
                      filePath,
                      CreationDisposition.OpenExisting,
                      NativeFileAccess.GenericRead,
                      NativeFileShare.Read);
                fileStream = new FileStream(handle, System.IO.FileAccess.Read);
                using (var streamReader = new StreamReader(fileStream))
                {
                    fileStream = null;
                    var xml = streamReader.ReadToEnd();
                    var xdoc = XDocument.Parse(xml);
                    if (xdoc.Root != null && xdoc.Root.Name == "Stamps")
                    {
                        // A missing attribute gives null for that argument. The font argument is
                        // NullableFont when it is non-empty and the older Font attribute
                        // otherwise.
                        stamps.AddRange(xdoc.Root.Elements("Stamp").
                            Select(element => new StampViewModel(element.Attribute("Key")?.Value, element.Attribute("Name")?.Value,
                                                 string.IsNullOrEmpty(element.Attribute("NullableFont")?.Value) ? element.Attribute("Font")?.Value : element.Attribute("NullableFont")?.Value,
                                                 element.Attribute("Color")?.Value)));
                    }
                }
            }
            finally
            {
                fileStream?.Dispose();
                handle?.Dispose();
            }
        }
        
        /// <summary>
        /// Reads every sheet of an .xlsx workbook in order. Each sheet is checked for duplicate
        /// names on its own, so the same name on two sheets is added twice.
        /// </summary>
        private static void LoadXlsxStampsW(string filePath, List<StampViewModel> stamps)
        {
            SafeFileHandle handle = null;
            try
            {
                handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.OpenExisting,
                    NativeFileAccess.GenericRead,
                    NativeFileShare.Read);

                using (System.IO.Stream stream = new FileStream(handle, System.IO.FileAccess.Read))
                {
                    var workbook = new XSSFWorkbook(stream);
                    for (int i = 0; i < workbook.Count; i++)
                    {
                        stamps.AddRange(LoadXlsXlsxSheet(workbook.GetSheetAt(i)));
                    }
                }
            }
            finally
            {
                handle?.Dispose();
            }
        }

        /// <summary>
        /// Same as LoadXlsxStampsW, but for the binary .xls workbook format.
        /// </summary>
        private static void LoadXlsStampsW(string filePath, List<StampViewModel> stamps)
        {
            SafeFileHandle handle = null;
            try
            {
                handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.OpenExisting,
                    NativeFileAccess.GenericRead,
                    NativeFileShare.Read);

                using (System.IO.Stream stream = new FileStream(handle, System.IO.FileAccess.Read))
                {
                    var workbook = new HSSFWorkbook(stream);
                    for (int i = 0; i < workbook.Count; i++)
                    {
                        stamps.AddRange(LoadXlsXlsxSheet(workbook.GetSheetAt(i)));
                    }
                }
            }
            finally
            {
                handle?.Dispose();
            }
        }
        /// <summary>
        /// Reads the text format written by SaveCsvW. Lines with fewer than three ';'-separated
        /// fields are skipped, a missing fourth field becomes an empty key, and fields after the
        /// fourth are ignored.
        /// </summary>
        private static void LoadCsvStampsW(string filePath, List<StampViewModel> stamps)
        {
            System.IO.Stream fileStream = null;
            SafeFileHandle handle = null;

            try
            {
                handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.OpenExisting,
                    NativeFileAccess.GenericRead,
                    NativeFileShare.Read);

                fileStream = new FileStream(handle, System.IO.FileAccess.Read);
                using (var streamReader = new StreamReader(fileStream))
                {
                    fileStream = null;
                    string line;
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        if (string.IsNullOrEmpty(line) || string.IsNullOrWhiteSpace(line))
                        {
                            continue;
                        }

                        var properties = line.Split(';');
                        if (properties.Length >= 3)
                        {
                            // Fields map to the constructor as key (field 3), name (0), font (1),
                            // colour (2). Example: "A;F;C" gives key "", name "A", font "F",
                            // colour "C".
                            var stampViewModel = new StampViewModel(properties.Length > 3 ? properties[3] : string.Empty, properties[0], properties[1], properties[2]);
                            stamps.Add(stampViewModel);
                        }
                    }
                }
            }
            finally
            {
                fileStream?.Dispose();
                handle?.Dispose();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match of the font name against the families installed for
        /// System.Drawing.
        /// </summary>
        private static bool IsFontAvailable(FontModel font)
        {
            return System.Drawing.FontFamily.Families.Any(a => a.Name == font.Name);
        }
        
        /// <summary>
        /// Loads through Load(out), which can write the default file as a side effect, then checks
        /// each distinct font once.
        /// </summary>
        public static bool AreAllStampFontsAvailable()
        {
            ErrorData errorData;
            return Load(out errorData).Select(a => a.Font).Distinct().ToList().All(IsFontAvailable);
        }

        /// <summary>
        /// The warning is queued on the UI thread with OnUIThreadAsync, and the method returns
        /// false without waiting for it to close. The StampFontMissing resource is a format string
        /// that receives the font name.
        /// </summary>
        public static bool IsStampFontAvailable(StampViewModel stamp)
        {
            if (IsFontAvailable(stamp.Font))
            {
                return true;
            }

            Execute.OnUIThreadAsync(() => MessageBox.Show(string.Format(System.Windows.Application.Current.TryFindResource("StampFontMissing").ToString(),
                                                stamp.Font.Name) ?? "",
                                     System.Windows.Application.Current.TryFindResource("Stamps").ToString(),
                                     MessageBoxButton.OK, MessageBoxImage.Exclamation));
            return false;
        }

        /// <summary>
        /// Builds a new list on every call, so each caller gets its own StampViewModel objects. The
        /// sort is ordinal by Name, so capital letters come before lowercase, e.g. "Zeta" before
        /// "alpha". The Accepted-first rule that Load applies is not used here.
        /// </summary>
        public static List<StampViewModel> GetDefaultStamps()
        {
            var defaultStampsData = new List<StampsData>
            {
                new StampsData("Accepted", null, AcceptedStampDefaultColor),
                new StampsData("Approved", null, ApprovedStampDefaultColor),
                new StampsData("Rejected", null, RejectedStampDefaultColor),
                new StampsData("Confidential", null, ConfidentialStampDefaultColor),
                new StampsData("ForReview", null, ForReviewStampDefaultColor),
                new StampsData("Received", null, ReceivedStampDefaultColor),
                new StampsData("Draft", null, DraftStampDefaultColor),
                new StampsData("Preliminary", null, PreliminaryStampDefaultColor),
                new StampsData("Final", null, FinalStampDefaultColor)
            };

            var result = new List<StampViewModel>(defaultStampsData.Select(data => new StampViewModel(data)));

            result.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));

            return result;
        }

        /// <summary>
        /// For keyed stamps whose saved font string equals the application's default stamp font,
        /// clears the font so the stamp follows the default from then on. Unkeyed stamps keep their
        /// explicit font. The result is saved to the default path whatever fileName was, and the
        /// save result is not checked.
        /// </summary>
        private static void UpdateCustomStamps( string fileName )
        {
            var defaultFont = ApplicationProperties.DefaultStampFont.ToString();
            List<StampViewModel> stamps;
            ErrorData errorData;
            if (!Load(fileName, out stamps, out errorData))
            {
                return;
            }

            foreach (var stampViewModel in stamps)
            {
                if (stampViewModel.SaveFontString == defaultFont && !string.IsNullOrWhiteSpace(stampViewModel.Key))
                {
                    stampViewModel.Font = null;
                }
            }
            Save(stamps, out errorData);
        }

        public static void CheckStampsSettings()
        {
            if (!ZlpIOHelper.FileExists(DefaultPathToXmlStampsFile))
            {
                return;
            }
            var correctVersion = false;
            System.IO.Stream fileStream = null;
            SafeFileHandle handle = null;

            try
            {
                handle = ZlpIOHelper.CreateFileHandle(
                      DefaultPathToXmlStampsFile,
                      CreationDisposition.OpenExisting,
                      NativeFileAccess.GenericRead,
                      NativeFileShare.Read);
                fileStream = new FileStream(handle, System.IO.FileAccess.Read);
                using (var streamReader = new StreamReader(fileStream))
                {
                    fileStream = null;
                    var xml = streamReader.ReadToEnd();
                    var xdoc = XDocument.Parse(xml);
                    if (xdoc.Root?.Name == "Stamps")
                    {
                        // Only a non-blank Language attribute counts as current; the Version
                        // attribute is not examined.
                        correctVersion = !string.IsNullOrWhiteSpace(xdoc.Root.Attribute("Language")?.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // On a read or parse failure the user is asked what to do. No leaves the file
                // alone; any other answer overwrites it with the defaults.
                if (MessageBox.ShowXmlNotLoaded(System.Windows.Application.Current.TryFindResource("Stamps").ToString(),
                                                DefaultPathToXmlStampsFile,
                                                ex.ToString()) == MessageBoxResult.No)
                {
                    return;
                }
                ErrorData errorData;
                ResetDefaults(out errorData);
                return;
            }
            finally
            {
                fileStream?.Dispose();
                handle?.Dispose();
            }

            // This runs after the finally block, so the read handle is closed before
            // UpdateCustomStamps reopens and rewrites the same file.
            if (!correctVersion)
            {
                UpdateCustomStamps(DefaultPathToXmlStampsFile);
            }
        }
        
        /// <summary>
        /// Three outcomes: the stamps from the default file when at least one loads; an empty list
        /// when the file exists but yields none or fails, keeping that error and leaving the file
        /// untouched; and, when the file is absent, the shared default list after writing it to
        /// disk, with errorData replaced by the save result.
        /// </summary>
        public static List<StampViewModel> Load(out ErrorData errorData)
        {
            List<StampViewModel> stampViewModels;
            if (Load(DefaultPathToXmlStampsFile, out stampViewModels, out errorData))
            {
                return stampViewModels;
            }

            if (ZlpIOHelper.FileExists(DefaultPathToXmlStampsFile))
            {
                return new List<StampViewModel>();
            }

            ResetDefaults(out errorData);

            return defaultStamps;
        }

        /// <summary>
        /// Returns true only when at least one stamp was read. Exceptions are caught into errorData
        /// rather than thrown, and any stamps appended before the failure are still ordered and
        /// returned. Any extension other than .xml, .xls or .xlsx is read as semicolon-separated
        /// text.
        /// </summary>
        public static bool Load(string fileName, out List<StampViewModel> stamps, out ErrorData errorData)
        {
            stamps = new List<StampViewModel>();
            errorData = new ErrorData();
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = DefaultPathToXmlStampsFile;
            }
            StampViewModel acceptedStamp;
            try
            {
                switch (ZlpPathHelper.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".xml":
                        LoadXmlStampsW(fileName, stamps);
                        break;
                    case ".xls":
                        LoadXlsStampsW(fileName, stamps);
                        break;
                    case ".xlsx":
                        LoadXlsxStampsW(fileName, stamps);
                        break;
                    default:
                        LoadCsvStampsW(fileName, stamps);
                        break;
                }
            }
            catch (Exception ex)
            {
                errorData = ex;
            }

            // The Accepted name comes from the current resource dictionary and falls back to the
            // literal when there is no application or no resource.
            var accStampName = Application.Current?.TryFindResource("Accepted")?.ToString() ?? "Accepted";

            // The first stamp named exactly Accepted is taken out, the rest are sorted ordinally,
            // and that stamp is put back at the front. Example: Draft, Accepted, Final becomes
            // Accepted, Draft, Final.
            acceptedStamp = stamps?.FirstOrDefault(stamp => stamp.Name == accStampName);
            if (acceptedStamp != null)
            {
                stamps.Remove(acceptedStamp);
            }

            stamps?.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));

            if (acceptedStamp != null)
            {
                stamps?.Insert(0, acceptedStamp);
            }

            return (stamps.Count > 0);
        }

        /// <summary>
        /// Tries the XML files in the directory from oldest to newest last-write time and stops at
        /// the first one that yields any stamps. An unreadable directory returns false, and errors
        /// in a single file are swallowed so the next file is tried.
        /// </summary>
        public static bool FindLoadStamps(string directoryName, out List<StampViewModel> stamps)
        {
            stamps = new List<StampViewModel>();
            if (string.IsNullOrWhiteSpace(directoryName))
            {
                return false;
            }
            List<ZlpFileInfo> files;
            try
            {
                var directory = new ZlpDirectoryInfo(directoryName);
                files = directory.GetFiles("*.xml").OrderBy(a => a.LastWriteTime).ToList();
            }
            catch
            {
                return false;
            }
            foreach (var file in files)
            {
                try
                {
                    LoadXmlStampsW(file.FullName, stamps);
                    if (stamps.Any())
                    {
                        return true;
                    }
                }
                catch
                {
                    //do nothing
                }
            }
            return false;
        }
        
        /// <summary>
        /// Saves to the default XML path and drops the resolved file name.
        /// </summary>
        public static bool Save(IEnumerable<StampViewModel> stampViewModels, out ErrorData errorData)
        {
            string fileName = null;
            return Save(stampViewModels, ref fileName, out errorData);
        }

        /// <summary>
        /// fileName is passed by ref so the caller sees the default path when it passed a blank
        /// one. A missing target directory is created first; failing that returns false before any
        /// format writer runs.
        /// </summary>
        public static bool Save(IEnumerable<StampViewModel> stampViewModels, ref string fileName, out ErrorData errorData)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = DefaultPathToXmlStampsFile;
            }
            try
            {
                var directory = ZlpPathHelper.GetDirectoryPathNameFromFilePath(fileName);
                if (!ZlpIOHelper.DirectoryExists(directory))
                {
                    ZlpIOHelper.CreateDirectory(directory);
                }
            }
            catch (Exception e)
            {
                errorData = e;
                return false;
            }
            // The extension choice matches Load: anything that is not .xls, .xlsx or .xml is
            // written as semicolon-separated text.
            switch (ZlpPathHelper.GetExtension(fileName).ToLowerInvariant())
            {
                case ".xls":
                    return SaveXlsW(fileName, stampViewModels.ToList(), new HSSFWorkbook(), out errorData);
                case ".xlsx":
                    return SaveXlsW(fileName, stampViewModels.ToList(), new XSSFWorkbook(), out errorData);
                case ".xml":
                    return SaveXmlW(fileName, stampViewModels, out errorData);
                default:
                    return SaveCsvW(fileName, stampViewModels, out errorData);
            }
        }

        /// <summary>
        /// Order matters: the same stamps in a different order count as different from the
        /// defaults.
        /// </summary>
        public static bool SettingsDifferFromDefaults( IList<StampViewModel> stampViewModels)
        {
            return !defaultStamps.SequenceEqual(stampViewModels, Comparer);
        }
        public static bool CompareStampLists(IList<StampViewModel> firstStamps, IList<StampViewModel> secondStamps)
        {
            return firstStamps.SequenceEqual(secondStamps, Comparer);
        }

        /// <summary>
        /// Replaces the shared list instance; lists already returned by Load(out) keep the previous
        /// objects.
        /// </summary>
        public static void ReloadDefaults()
        {
            defaultStamps = GetDefaultStamps();
        }

        /// <summary>
        /// Rebuilds the defaults and writes them over the default XML file; the save result is
        /// passed back through errorData.
        /// </summary>
        public static void ResetDefaults(out ErrorData errorData)
        {
            ReloadDefaults();
            Save(defaultStamps, out errorData);
        }
    }
}
