using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SpinFire.Core.Diagnostics;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Copies and saves the floating-licence server status: a header block (title, version,
    /// status) followed by the table of licence users.
    /// </summary>
    public static class LicenseServerStatusUtilities
    {
        public static void CopyText(DataTable table, string delimiter, string description)
        {
            Clipboard.SetText(description + Environment.NewLine + ToText(table, delimiter));
        }

        /// <summary>
        /// Saves by the file's extension: .csv comma-separated, .xml as XML, .xls/.xlsx as a
        /// workbook, anything else tab-separated. False with the error when writing fails.
        /// </summary>
        public static bool Save(string path, DataTable table, string versionLabel, string version, string title, string description, out ErrorData error)
        {
            error = default;
            try
            {
                string extension = Path.GetExtension(path).ToLowerInvariant();
                string[] header = { title, versionLabel + ": " + version, description };
                if (extension == ".xml")
                {
                    table.TableName = string.IsNullOrEmpty(table.TableName) ? "LicenseServerStatus" : table.TableName;
                    table.WriteXml(path, XmlWriteMode.WriteSchema);
                }
                else if (extension == ".xls" || extension == ".xlsx")
                {
                    IWorkbook workbook = extension == ".xls" ? new HSSFWorkbook() : (IWorkbook)new XSSFWorkbook();
                    ISheet sheet = workbook.CreateSheet("LicenseServerStatus");
                    var lines = header.Select(h => new[] { h }).Concat(new[] { new string[0], table.Columns.Cast<DataColumn>().Select(c => c.Caption).ToArray() })
                        .Concat(table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => Convert.ToString(v)).ToArray())).ToList();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        IRow row = sheet.CreateRow(i);
                        for (int j = 0; j < lines[i].Length; j++)
                            row.CreateCell(j).SetCellValue(lines[i][j]);
                    }
                    using (var stream = File.Create(path))
                        workbook.Write(stream);
                }
                else
                {
                    File.WriteAllText(path, string.Join(Environment.NewLine, header) + Environment.NewLine + Environment.NewLine
                        + ToText(table, extension == ".csv" ? "," : "\t"), Encoding.UTF8);
                }
                return true;
            }
            catch (Exception exception)
            {
                error = exception;
                return false;
            }
        }

        private static string ToText(DataTable table, string delimiter)
        {
            var text = new StringBuilder();
            text.AppendLine(string.Join(delimiter, table.Columns.Cast<DataColumn>().Select(c => c.Caption)));
            foreach (DataRow row in table.Rows)
                text.AppendLine(string.Join(delimiter, row.ItemArray.Select(v => Convert.ToString(v))));
            return text.ToString();
        }
    }
}
