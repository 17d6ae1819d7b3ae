using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using SpinFire.Core.Diagnostics;
using ZetaLongPaths;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// The licence server status table as text: copied to the clipboard or saved to a file.
    /// </summary>
    public static class LicenseServerStatusUtilities
    {
        /// <summary>
        /// The header line, the column captions and one line per row, cells joined by the
        /// separator.
        /// </summary>
        public static string GetText(DataTable dataTable, string separator, string header)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(header))
            {
                text.AppendLine(header);
            }

            if (dataTable != null)
            {
                text.AppendLine(string.Join(separator, dataTable.Columns.Cast<DataColumn>().Select(c => c.Caption)));
                foreach (DataRow row in dataTable.Rows)
                {
                    text.AppendLine(string.Join(separator, row.ItemArray.Select(v => v?.ToString())));
                }
            }

            return text.ToString();
        }

        public static void CopyText(DataTable dataTable, string separator, string header)
        {
            Clipboard.SetText(GetText(dataTable, separator, header));
        }

        /// <summary>
        /// Writes the title, the version line and the table (comma separated for .csv files,
        /// tab separated otherwise); false with the error when the file can't be written.
        /// </summary>
        public static bool Save(string path, DataTable dataTable, string versionName, string version, string title, string header, out ErrorData error)
        {
            error = default(ErrorData);
            try
            {
                string separator = string.Equals(ZlpPathHelper.GetExtension(path), ".csv", StringComparison.OrdinalIgnoreCase) ? "," : "\t";
                string text = title + Environment.NewLine + versionName + separator + version + Environment.NewLine + GetText(dataTable, separator, header);
                ZlpIOHelper.WriteAllText(path, text);
                return true;
            }
            catch (Exception exception)
            {
                error = new ErrorData(exception);
                return false;
            }
        }
    }
}
