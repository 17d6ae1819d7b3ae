/*
 * Exports a DataTable to a file whose kind follows the extension of SavePath: space-separated
 * text, semicolon-separated CSV, XML, or an .xls/.xlsx workbook laid out from a page template.
 * Export is the entry point and dispatches to one writer. Each writer builds its output in a
 * temporary path made from DataFolderName and passes that path, with SavePath, to
 * IOUtilities.DoActionWithFile. Subclasses fill DataFolderName, XmlStartElement and
 * ExportDataSource in their constructors, and SavePath must be set, for example by
 * GetExportSavePath, before Export runs. One CancellationTokenSource is checked between steps, and
 * Export deletes SavePath when it sees cancellation at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Xml;

using SpinFire.Common.Models.TemplatesEditor;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Diagnostics;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ZetaLongPaths;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SpinFire.Graphics.Models.Export
{
    using LabelModel = SpinFire.Common.Models.TemplatesEditor.LabelModel;

    public class ExportDataTableBaseModel : ImportExportModel
    {
        private string _dataFolderName;
        private string _infomationHeader;
        private string _xmlStartElement;
        private DataSource _dataSource;
        private string _savePath;

        #region Properties
        /// <summary>
        /// Browsable(false) keeps these members out of property grids, so only the options of a
        /// subclass appear there. DataFolderName, InformationHeader and XmlStartElement can be set
        /// only by subclasses and read only in this class.
        /// </summary>
        [Browsable(false)]
        protected string DataFolderName { private get => _dataFolderName; set => _dataFolderName = value; }
        [Browsable(false)]
        protected string InformationHeader { private get => _infomationHeader;  set => _infomationHeader = value; }
        [Browsable(false)]
        protected string XmlStartElement { private get => _xmlStartElement; set => _xmlStartElement = value; }
        [Browsable(false)]
        public DataSource ExportDataSource { get => _dataSource; set => _dataSource = value; }
        [Browsable(false)]
        public string SavePath { get => _savePath; set => _savePath = value; }
        [Browsable(false)]
        public virtual string DisplayTitle => DisplayName;
        /// <summary>
        /// True only for a non-blank SavePath whose extension is .xls or .xlsx in any letter case,
        /// e.g. "Report.XLSX"; text, CSV and XML paths give false.
        /// </summary>
        [Browsable(false)]
        public bool ShowOptions
        {
            get
            {
                if (string.IsNullOrWhiteSpace(SavePath))
                {
                    return false;
                }

                string ext = ZlpPathHelper.GetExtension(SavePath);

                return ext.Equals(".xls", StringComparison.OrdinalIgnoreCase) ||
                    ext.Equals(".xlsx", StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion
        /// <summary>
        /// Adds an element to a row.
        /// </summary>
        /// <param name="element">Element to add.</param>
        /// <param name="row">The row to which the element will be added.</param>
        /// <param name="contentByType">Dictionary of element content values by type as string.</param>
        /// <param name="drawing">Rows drawing.</param>
        /// <param name="dataTable">Table containing table content values.</param>
        /// <param name="isExcel">Shows if it is an excel document, relevant for formatting content.</param>
        /// <returns>The last row index where the element was added.</returns>
        private static int AddElement(BaseElementModel element, IRow row, Dictionary<string, object> contentByType,
            IDrawing drawing, DataTable dataTable = null, bool isExcel = false)
        {
            // -1 marks that nothing was placed; BuildExcel always passes an existing or newly
            // created row.
            if (row == null)
            {
                return -1;
            }

            // Get last row number
            int lastRowNumber = row.RowNum;

            // Each kind of element is placed through TemplatesEditorUtilities. Unmatched kinds,
            // and CAD or table elements whose conditions fail, are skipped, and the row's own
            // number is returned.
            switch (element)
            {
                case LabelModel labelModel:
                    // The DateTime entry of the caller's dictionary is overwritten with the
                    // current time in this label's format before the lookup below. A dynamic
                    // DateTime label therefore shows the export time, and the dictionary keeps the
                    // last value written.
                    contentByType[LabelModel.DynamicValues.DateTime.ToString()] =
                        DateTime.Now.ToString(TemplatesEditorUtilities.GetDateTimeStringPattern(labelModel.DateTimeFormat));
                    // Static labels use their own text. Dynamic labels look up the name of their
                    // DynamicValue and fall back to an empty string when the key is absent.
                    string text = labelModel.Type == LabelModel.LabelType.Static 
                        ? labelModel.StaticText  
                        : contentByType.ContainsKey(labelModel.DynamicValue.ToString()) 
                            ? contentByType[labelModel.DynamicValue.ToString()].ToString()  
                            : string.Empty;
                    TemplatesEditorUtilities.AddLabel(labelModel, row, text, drawing, isExcel);
                    return lastRowNumber;
                case ImageModel imageModel:
                    TemplatesEditorUtilities.AddImage(imageModel, row, drawing, isExcel);
                    return lastRowNumber;
                // A CAD element is drawn only when contentByType has a "CADModel" entry holding an
                // ImageSource.
                case CADModel cadModel
                    when contentByType.ContainsKey(nameof(CADModel)) && contentByType[nameof(CADModel)] is ImageSource:
                    TemplatesEditorUtilities.AddCADModel(cadModel, row, 
                            (ImageSource)contentByType[nameof(CADModel)], drawing, isExcel);
                    return lastRowNumber;
                // A table is added only when the DataTable carries a "DataSource" extended
                // property equal to the element's DataSourceValue. AddTable returns the last row
                // it filled, which lets the caller track how far the content reaches.
                case TableModel tableModel when dataTable != null
                                                && dataTable.ExtendedProperties.ContainsKey("DataSource")
                                                && dataTable.ExtendedProperties["DataSource"].Equals(tableModel.DataSourceValue):
                    lastRowNumber = TemplatesEditorUtilities.AddTable(tableModel, row, dataTable, drawing, isExcel);
                    return lastRowNumber;
            }

            return lastRowNumber;
        }
        /// <summary>
        /// Adds elements to specific rows in excel document.
        /// </summary>
        /// <param name="dataTable">Table containing table content values.</param>
        /// <param name="contentByType">Dictionary of element content values by type as string.</param>
        /// <param name="allElements">Enumerable list of all elements to be added to the excel document.</param>
        /// <param name="rowsRatio">Ratio between the addition of rows in the excel document and the heights of the elements.</param>
        /// <param name="offset">Offset for the rows from which to be added the elements.</param>
        /// <param name="sheetToExport">Worksheet to write the elements to.</param>
        /// <param name="drawing">Row draw to write images in.</param>
        /// <param name="lastIndex">The last modified row index.</param>
        /// <param name="cancellationTokenSource">The token to cancel export.</param>
        /// <returns>The last modified row index.</returns>
        private static int BuildExcel(DataTable dataTable, Dictionary<string, object> contentByType,
            IEnumerable<object> allElements, float rowsRatio, int offset, ISheet sheetToExport, IDrawing drawing, int lastIndex, CancellationTokenSource cancellationTokenSource)
        {
            // Each item is cast to BaseElementModel, so every item must be one. The result is the
            // largest of lastIndex and every row index that AddElement reports.
            foreach (BaseElementModel element in allElements)
            {
                // Cancellation returns 0, not the index reached so far.
                if (cancellationTokenSource?.IsCancellationRequested == true)
                {
                    return 0;
                }

                // Negative Y is clamped on the element model itself, so the change stays after the
                // export.
                if (element.Y < 0)
                {
                    element.Y = 0;
                }

                // Get index of desired row
                int desiredRowIndex = (int)(Math.Ceiling(element.Y / rowsRatio) + offset);
                // The row is ceil(Y / rowsRatio) + offset. With rowsRatio 15 and offset 3, Y 46
                // gives ceil(3.07) = 4 and row 7, while Y 45 gives row 6. An existing row is
                // reused, so several elements can share it.
                desiredRowIndex = AddElement(element, sheetToExport.GetRow(desiredRowIndex) ?? sheetToExport.CreateRow(desiredRowIndex), 
                    contentByType, drawing, dataTable, true);

                if (desiredRowIndex > lastIndex)
                {
                    lastIndex = desiredRowIndex;
                }
            }

            return lastIndex;
        }
        /// <summary>
        /// Exports a data table to an excel workbook.
        /// </summary>
        /// <param name="dataTable">The table to be exported.</param>
        /// <param name="pageModel">The page model associated with the data table.</param>
        /// <param name="contentByType">The dictionary of page content by type.</param>
        /// <param name="workbook">The excel workbook.</param>
        /// <param name="cancellationTokenSource">The token to cancel export.</param>
        private void ExportExcelData(DataTable dataTable, PageModel pageModel, Dictionary<string, object> contentByType
            , IWorkbook workbook, CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }

            // The workbook is written only to the temporary path given to the lambda; each early
            // return inside the lambda leaves that file unwritten.
            string tempPath = IOUtilities.GetTemporaryFilePath(DataFolderName);

            IOUtilities.DoActionWithFile(temporaryFilePath =>
            {
                ISheet sheetToExport = workbook.GetSheet(TemplatesEditorUtilities.DocumentReportSheetName);
                sheetToExport = sheetToExport ?? workbook.CreateSheet(TemplatesEditorUtilities.DocumentReportSheetName);

                if (cancellationTokenSource?.IsCancellationRequested == true)
                {
                    return;
                }

                // rowHeight is the Y divisor used by BuildExcel. A page height of 600 over a
                // default row height of 20 gives 30, so an element at Y 95 lands ceil(95 / 30) = 4
                // rows below its offset.
                float rowHeight = pageModel.Height / SettingsModel.DefaultRowHeight; // height
                float columnWidth = pageModel.Width / SettingsModel.DefaultColumnWidth; // width

                // NPOI widths are in 1/256 of a character, so column 0 gets 12 characters (3072)
                // divided by the width ratio and rounded up; a ratio of 2.5 gives 1229.
                sheetToExport.SetColumnWidth(0, (int)Math.Ceiling((12 * 256f) / columnWidth));

                if (cancellationTokenSource?.IsCancellationRequested == true)
                {
                    return;
                }

                // One drawing is shared by every element placed on the sheet.
                IDrawing drawing = sheetToExport.CreateDrawingPatriarch();

                // Get headers offset
                int lastIndex = 0;

                if (cancellationTokenSource?.IsCancellationRequested == true)
                {
                    return;
                }

                // Add build content
                try
                {
                    // Build first headers.
                    lastIndex = BuildExcel(dataTable, contentByType, pageModel.Headers.Where(x => x.GetType() != typeof(TableModel)), rowHeight, 0, sheetToExport, drawing, lastIndex, cancellationTokenSource);

                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        return;
                    }

                    // then footers.
                    lastIndex = BuildExcel(dataTable, contentByType, pageModel.Footers.Where(x => x.GetType() != typeof(TableModel)), rowHeight, lastIndex, sheetToExport, drawing, lastIndex, cancellationTokenSource);

                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        return;
                    }

                    // add the data table
                    IEnumerable<object> enumerateData = pageModel.Headers.Where(x => x.GetType() == typeof(TableModel));

                    // The order is: non-table header elements from row 0, then non-table footer
                    // elements offset by the last row used so far, then table elements offset by
                    // the last row again. Tables come from the headers when the headers have any;
                    // only otherwise are footer tables used.
                    if (enumerateData.Count() > 0)
                    {
                        lastIndex = BuildExcel(dataTable, contentByType, enumerateData, rowHeight, lastIndex, sheetToExport, drawing, lastIndex, cancellationTokenSource);
                    }
                    else
                    {
                        enumerateData = pageModel.Footers.Where(x => x.GetType() == typeof(TableModel));
                        lastIndex = BuildExcel(dataTable, contentByType, enumerateData, rowHeight, lastIndex, sheetToExport, drawing, lastIndex, cancellationTokenSource);
                    }

                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        return;
                    }

                    // Exit if no search found
                    if (lastIndex <= 0)
                    {
                        // When the last row reported is 0 or less, including a cancelled build
                        // that returned 0, no workbook is written.
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // A build exception is only logged. Control falls through past the lastIndex
                    // check, and the workbook is still written with whatever content was added.
                    LogUtilities.LogError("Excel Export: " + ex);
                }

                using (FileStream file = new FileStream(temporaryFilePath, FileMode.Create))
                {
                    workbook.Write(file);
                    file.Close();
                }

            }, tempPath, SavePath, true);
        }

        /// <summary>
        /// Quotes a field in CSV style when it holds the delimiter, a double quote or a line feed,
        /// doubling the inner quotes, so say "hi" becomes "say ""hi""". A null or empty value gives
        /// an empty field.
        /// </summary>
        private static string Encode(string data, string delimiter)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            if (data.Contains(delimiter) || data.Contains("\"") || data.Contains("\n"))
            {
                return "\"" + data.Replace("\"", "\"\"") + "\"";
            }

            return data;
        }

        /// <summary>
        /// Writes the items as one line joined by the delimiter, or nothing once cancelled. Items
        /// are written as they are, so callers must encode them first.
        /// </summary>
        private static void WriteItems(TextWriter tw, IEnumerable<string> items, string delimiter, CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }

            tw.WriteLine(string.Join<string>(delimiter, items));
        }

        private void ExportTextCSVData(DataTable dataTable, string delimiter, bool addFirstLine = false,
            CancellationTokenSource cancellationTokenSource = null)
        {
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }

            string tempPath = IOUtilities.GetTemporaryFilePath(DataFolderName);

            IOUtilities.DoActionWithFile(temporaryFilePath =>
            {
                StreamWriter tw = new StreamWriter(temporaryFilePath, false);

                // Only the CSV case of Export asks for this sep= line, which names the delimiter
                // for Excel.
                if (addFirstLine)
                {
                    // See https://support.microsoft.com/en-us/kb/215591 for details.
                    tw.WriteLine("sep=" + delimiter);
                }

                // Header cells are the column captions as they are; only data cells go through
                // Encode.
                WriteItems(tw, dataTable.Columns.Cast<DataColumn>().Select(a => a.Caption), delimiter, cancellationTokenSource);

                // Cancellation after the header closes the writer, leaving a file with only the
                // header lines.
                if (cancellationTokenSource?.IsCancellationRequested == true)
                {
                    tw.Close();
                    return;
                }

                int count = dataTable.Columns.Count;

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Cancelling during the loop stops before the next row, and the writer is
                    // still closed, so the rows already written remain.
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        break;
                    }

                    // DBNull cells become empty fields. Other cells are converted with ToString
                    // and quoted by Encode when needed: with ';', the value a;b is written as
                    // "a;b".
                    WriteItems(tw, Enumerable.Range(0, count).Select(i => DBNull.Value.Equals(dataRow[i])
                        ? string.Empty
                        : Encode(dataRow[i].ToString(), delimiter)), delimiter, cancellationTokenSource);
                }

                tw.Close();
            }, tempPath, SavePath, true);
        }

        private void ExportTextXMLData(DataTable dataTable, CancellationTokenSource cancellationTokenSource = null)
        {
            if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            string tempPath = IOUtilities.GetTemporaryFilePath(DataFolderName);

            IOUtilities.DoActionWithFile(temporaryFilePath =>
            {
                // The declaration and an empty root named by XmlStartElement are written and
                // closed first. The file is then reloaded as an XmlDocument, so rows can be
                // appended under that root.
                XmlTextWriter xmlFile = new XmlTextWriter(temporaryFilePath, System.Text.Encoding.UTF8) { Formatting = System.Xml.Formatting.Indented };
                xmlFile.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xmlFile.WriteStartElement(XmlStartElement);
                xmlFile.Close();

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(temporaryFilePath);
                System.Xml.XmlNode rootNode = xmlDoc.DocumentElement;

                foreach (DataRow row in dataTable.Rows)
                {
                    if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    System.Xml.XmlNode xmlNode = xmlDoc.CreateElement("Item");

                    for (int i = 0; i < dataTable.Columns.Count; i++)
                    {
                        // A break here leaves a partly filled Item, which is still appended. The
                        // outer check then stops the loop, and the partial document is saved.
                        if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }

                        // Attribute names are the column names with spaces removed, so "Part Name"
                        // gives PartName. A DBNull cell leaves its attribute with an empty value.
                        string columName = dataTable.Columns[i].ColumnName.Replace(" ", string.Empty);
                        System.Xml.XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(columName);

                        if (!DBNull.Value.Equals(row[i]))
                        {
                            xmlAttribute.Value = row[i].ToString();
                        }

                        xmlNode.Attributes?.Append(xmlAttribute);
                    }

                    rootNode?.AppendChild(xmlNode);
                }

                xmlDoc.Save(temporaryFilePath);
            }, tempPath, SavePath, true);
        }
        
        /// <summary>
        /// Proposes a save name from the model's file name cut at its first dot, plus the localized
        /// name of ExportDataSource: "engine.asm.1" gives "engine - " followed by that name. A name
        /// that starts with a dot goes through GetFileNameWithoutExtension instead. The result is
        /// true only when the dialog leaves a non-blank SavePath.
        /// </summary>
        protected internal bool GetExportSavePath(string filePath)
        {
            IOUtilities.InitialFileData fileData = IOUtilities.GetInitialValues(filePath);

            int dotIndex = fileData.FileName.IndexOf(".", StringComparison.Ordinal);
            string finalFileName = dotIndex > 0
                ? fileData.FileName.Substring(0, dotIndex)
                : ZlpPathHelper.GetFileNameWithoutExtension(fileData.FileName);

            string initialFileName = $"{finalFileName} - {Application.Current.TryFindResource(ExportDataSource.ToString())}";
            string initialDirectory = fileData.Directory;
            string title = Application.Current.TryFindResource("Export").ToString();

            SavePath = FileFolderPicker.SaveFile(initialFileName, initialDirectory, null,
                FileFiltersUtilities.ExportDataFilter, title, 1, true);
            
            return !string.IsNullOrWhiteSpace(SavePath);
        }

        /// <summary>
        /// Puts the table on the clipboard as delimiter-separated text: one caption line, then one
        /// line per row. DBNull gives an empty field, byte[] columns are Base64 encoded, and other
        /// values are appended in their string form. Unlike the file export, fields are not quoted,
        /// and SavePath is not used.
        /// </summary>
        public static void CopyText(DataTable data, string delimiter)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            int columns = data.Columns.Count;

            for (int i = 0; i < columns; i++)
            {
                sb.Append(data.Columns[i].Caption);

                if (i < columns - 1)
                {
                    sb.Append(delimiter);
                }
            }

            sb.AppendLine();

            foreach (DataRow dr in data.Rows)
            {
                for (int i = 0; i < columns; i++)
                {
                    if (!Convert.IsDBNull(dr[i]))
                    {
                        if (data.Columns[i].DataType == typeof(byte[]))
                        {
                            sb.Append(Convert.ToBase64String((byte[])dr[i]));
                        }
                        else
                        {
                            sb.Append(dr[i]);
                        }
                    }

                    if (i < columns - 1)
                    {
                        sb.Append(delimiter);
                    }
                }

                sb.AppendLine();
            }

            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Picks the writer from the lowercased SavePath extension: .txt uses one space with no sep
        /// line, .csv uses ';' with a sep line, and .xls or .xlsx gets a new HSSF or XSSF workbook.
        /// A SavePath with no extension matches no case and returns true without writing.
        /// Unsupported extensions and thrown exceptions return false with errorData set. Errors
        /// inside the Excel writer are logged there and never reach this catch.
        /// </summary>
        public bool Export(DataTable dataTable, PageModel pageModel, Dictionary<string, object> contentByTypeName, out ErrorData errorData,
            CancellationTokenSource cancellationTokenSource = null)
        {
            errorData = new ErrorData();

            try
            {
                string extension = ZlpPathHelper.GetExtension(SavePath);

                if (!string.IsNullOrWhiteSpace(extension))
                {
                    switch (extension.ToLowerInvariant())
                    {
                        case ".txt":
                            ExportTextCSVData(dataTable, new string(' ', 1), false, cancellationTokenSource);
                            break;
                        case ".csv":
                            ExportTextCSVData(dataTable, new string(';', 1), true, cancellationTokenSource);
                            break;
                        case ".xml":
                            ExportTextXMLData(dataTable, cancellationTokenSource);
                            break;
                        case ".xls":
                            ExportExcelData(dataTable, pageModel, contentByTypeName, new HSSFWorkbook(), cancellationTokenSource);
                            break;
                        case ".xlsx":
                            ExportExcelData(dataTable, pageModel, contentByTypeName, new XSSFWorkbook(), cancellationTokenSource);
                            break;
                        default:
                            errorData = new ErrorData(Application.Current.TryFindResource("FileFormatIsNotSupported").ToString(), "");
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is assigned directly, through a conversion from Exception to
                // ErrorData.
                errorData = ex;
                return false;
            }

            // When cancellation is seen after the writer returns, the result reports
            // ExportCancelled and any file at SavePath is deleted. If the delete fails, its
            // message is appended to the cancellation message; the result is false either way.
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                errorData = new ErrorData(Application.Current.TryFindResource("ExportCancelled").ToString(), "");

                try
                {
                    if (ZlpIOHelper.FileExists(SavePath))
                    {
                        ZlpIOHelper.DeleteFile(SavePath);
                    }
                }
                catch (Exception ex)
                {
                    errorData = new ErrorData(errorData.Message + Environment.NewLine + ex.Message, "");
                }

                return false;
            }

            return true;
        }
    }
}
