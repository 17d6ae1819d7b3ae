/*
 * Reads and writes lists of packing containers, each a name plus inner length, width, height, tare
 * weight and maximum net weight, as XML, Excel workbooks (through NPOI) or semicolon-separated
 * text. Load and Save pick a reader or writer by file extension. For both, a blank file name
 * stands for a per-user XML file under the local application data path, and when that file is
 * missing the built-in defaults are written to it before reading. FindLoadPacking3DContainers
 * scans a folder and takes the first file that yields any containers. The default list is built
 * once and used both to restore the user file and to tell whether edited settings differ.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Caliburn.Micro;
using Microsoft.Win32.SafeHandles;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SpinFire.Controls.Comparers;
using SpinFire.Core.Diagnostics;
using SpinFire.Common.ViewModels;
using ZetaLongPaths;

namespace SpinFire.Common.Utilities
{
    public static class Packing3DContainerUtilities
    {
        /// <summary>
        /// Plain value record passed to Packing3DContainerViewModel; each loader builds one per
        /// container, and the default table is a list of them.
        /// </summary>
        public readonly struct Packing3DContainerData
        {
            public readonly string Name;
            public readonly double InnerWidth;
            public readonly double InnerLength;
            public readonly double InnerHeight;
            public readonly double TareWeight;
            public readonly double MaxNetWeight;
            /// <summary>
            /// Arguments go length first, then width, unlike the field order above; e.g. new
            /// Packing3DContainerData("A", 300, 200, 100, 1, 10) sets InnerLength 300 and
            /// InnerWidth 200, so callers must keep this order.
            /// </summary>
            public Packing3DContainerData(string name, double innerLength, double innerWidth, double innerHeight, double tareWeight, double maxNetWeight)
            {
                Name = name;
                InnerLength = innerLength;
                InnerWidth = innerWidth;
                InnerHeight = innerHeight;
                TareWeight = tareWeight;
                MaxNetWeight = maxNetWeight;
            }
        }

        /// <summary>
        /// Full path of the per-user XML file; Load and Save fall back to it whenever they get a
        /// blank file name, and ResetDefaults always writes here.
        /// </summary>
        private static readonly string USER_FILE;
        /// <summary>
        /// Unnamed mutex, so it serializes deletion of USER_FILE only among threads of this
        /// process.
        /// </summary>
        private static readonly Mutex FILE_MUTEX;
        /// <summary>
        /// Built once with no parent dialog; it is the reference set for ResetDefaults and
        /// SettingsDifferFromDefaults.
        /// </summary>
        private static readonly List<Packing3DContainerViewModel> DefaultPacking3DContainers;

        static Packing3DContainerUtilities()
        {
            FILE_MUTEX = new Mutex();
            USER_FILE = ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, "Packing3DContainers.xml");
            DefaultPacking3DContainers = GetDefaultPacking3DContainers().ToList();
        }

        public const char ValueStoreSeparator = ';';
        /// <summary>
        /// Produces one line in the layout LoadContainersFromText expects: name, length, width,
        /// height, tare and max net weight joined by ';'. The numbers are already invariant
        /// strings, so the G specifiers leave them as they are; e.g. "Box", 300, 200.5, 100, 1.2,
        /// 15 gives "Box;300;200.5;100;1.2;15". A name containing ';' makes more than six fields,
        /// and the reader skips that line.
        /// </summary>
        private static string RecordObjectToString(Packing3DContainerViewModel viewModel)
        {
            return string.Format(CultureInfo.InvariantCulture.NumberFormat, "{1}{0}{2:G}{0}{3:G}{0}{4:G}{0}{5:G}{0}{6:G}", ValueStoreSeparator,
                viewModel.Name,
                viewModel.InnerLength.ToString(CultureInfo.InvariantCulture),
                viewModel.InnerWidth.ToString(CultureInfo.InvariantCulture),
                viewModel.InnerHeight.ToString(CultureInfo.InvariantCulture),
                viewModel.TareWeight.ToString(CultureInfo.InvariantCulture),
                viewModel.MaxNetWeight.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Overwrites USER_FILE with the built-in defaults; its extension is .xml, so they are
        /// written by SaveXml.
        /// </summary>
        private static void ResetDefaults(out ErrorData errorData)
        {
            Save(USER_FILE, DefaultPacking3DContainers, out errorData);
        }

        /// <summary>
        /// Sorts the given list by name, case-insensitively, and compares it position by position
        /// with the defaults in their listed order, using GenericComparer for item equality. The
        /// result is false only when both have the same count and each sorted item equals the
        /// default at the same index.
        /// </summary>
        public static bool SettingsDifferFromDefaults(BindableCollection<Packing3DContainerViewModel> packing3DContainerViewModels)
        {
            return !DefaultPacking3DContainers.SequenceEqual(packing3DContainerViewModels.OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase), GenericComparer<Packing3DContainerViewModel>.Default);
        }

        /// <summary>
        /// Returns true with the containers of the first file that yields at least one. XML files
        /// are tried before text and CSV files, each group oldest first by last write time. A file
        /// that throws while loading is passed over, and a directory that cannot be listed returns
        /// false with containers null.
        /// </summary>
        public static bool FindLoadPacking3DContainers(string directoryName, out List<Packing3DContainerViewModel> containers, Packing3DContainersDialogViewModel parentDialog = null)
        {
            containers = null;
            var xmlFiles = new List<ZlpFileInfo>();
            var txtFiles = new List<ZlpFileInfo>();

            try
            {
                var zlpDirectoryInfo = new ZlpDirectoryInfo(directoryName);
                xmlFiles = zlpDirectoryInfo.GetFiles("*.xml").OrderBy(f => f.LastWriteTime).ToList();
                txtFiles = zlpDirectoryInfo.GetFiles("*.txt").OrderBy(f => f.LastWriteTime).ToList();
                // CSV files are appended after all .txt files, so every .txt file is tried before
                // any .csv file regardless of age.
                txtFiles.AddRange(zlpDirectoryInfo.GetFiles("*.csv").OrderBy(f => f.LastWriteTime));
            }
            catch
            {
                return false;
            }

            // Scratch list shared by both loops; a successful load is copied out with ToList
            // before returning.
            var tempContainerViewModels = new BindableCollection<Packing3DContainerViewModel>();

            foreach (var xmlFile in xmlFiles)
            {
                try
                {
                    LoadContainersFromXml(xmlFile.FullName, tempContainerViewModels, parentDialog);
                    if (tempContainerViewModels.Any())
                    {
                        containers = tempContainerViewModels.ToList();
                        return true;
                    }
                }
                catch
                {
                }
            }
            foreach (var txtFile in txtFiles)
            {
                try
                {
                    // Cleared before each text file because the text reader adds line by line, so
                    // a file that threw partway through may have left rows that must not carry
                    // into the next one.
                    tempContainerViewModels.Clear();
                    LoadContainersFromText(txtFile.FullName, tempContainerViewModels, parentDialog);
                    if (tempContainerViewModels.Any())
                    {
                        containers = tempContainerViewModels.ToList();
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }


        /// <summary>
        /// Tries the user file first; if it is missing, unreadable or holds no containers, it
        /// rewrites the file with the defaults and reads once more, returning null if that also
        /// fails. errorData reflects the last attempt.
        /// </summary>
        public static List<Packing3DContainerViewModel> Load(out ErrorData errorData)
        {
            try
            {
                // First attempt to load the container settings.
                var fileName = USER_FILE;
                if (Load(ref fileName, out var returnList, out errorData))
                {
                    return returnList;
                }
                // Failed to load so reset to the default file.
                ResetDefaults(out errorData);
                // Second attempt to load the container settings.
                return Load(ref fileName, out returnList, out errorData) ? returnList : null;
            }
            finally
            {
                // In all cases, attempt to delete the file
                DeletePacking3DContainersFile();
            }
        }
        /// <summary>
        /// fileName is passed by ref so the caller learns the resolved path when a blank name
        /// became USER_FILE. Returns true only if at least one container was read. On an exception
        /// errorData holds it and returnList is null, while an empty result leaves an empty list.
        /// </summary>
        public static bool Load(ref string fileName, out List<Packing3DContainerViewModel> returnList, out ErrorData errorData, Packing3DContainersDialogViewModel parentDialog = null)
        {
            returnList = new List<Packing3DContainerViewModel>();
            errorData = default;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = USER_FILE;
            }

            // When fileName is USER_FILE this creates it, so the read below finds the defaults;
            // for any other missing path the defaults still go to USER_FILE and the reader below
            // throws, which comes back through errorData.
            if (!ZlpIOHelper.FileExists(fileName))
            {
                ResetDefaults(out errorData);
            }

            try
            {
                // The extension is lower-cased, so ".XLSX" and ".xlsx" both reach the XSSF reader;
                // any unlisted extension, including .txt and .csv, goes to the semicolon text
                // reader.
                switch (ZlpPathHelper.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".xml":
                        LoadContainersFromXml(fileName, returnList, parentDialog);
                        break;
                    case ".xls":
                        LoadContainersFromXls(fileName, returnList, parentDialog);
                        break;
                    case ".xlsx":
                        LoadContainersFromXlsx(fileName, returnList, parentDialog);
                        break;
                    default:
                        LoadContainersFromText(fileName, returnList, parentDialog);
                        break;
                }

                return returnList.Any();
            }
            catch (Exception ex)
            {
                errorData = ex;
                returnList = null;
                return false;
            }
            finally
            {
                DeletePacking3DContainersFile();
            }
        }
        /// <summary>
        /// Opens the file read-only with read sharing and feeds every sheet into the same list, so
        /// the sheet loader's duplicate-name check spans all sheets.
        /// </summary>
        private static void LoadContainersFromXlsx(string fileName, IList<Packing3DContainerViewModel> returnList, Packing3DContainersDialogViewModel parentDialog)
        {
            using var fileHandle = ZlpIOHelper.CreateFileHandle(fileName, ZetaLongPaths.Native.CreationDisposition.OpenExisting, ZetaLongPaths.Native.FileAccess.GenericRead, ZetaLongPaths.Native.FileShare.Read);
            using Stream fileStream = new FileStream(fileHandle, FileAccess.Read);
            // XSSFWorkbook reads the zipped .xlsx format.
            var workbook = new XSSFWorkbook(fileStream);
            for (var sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex++)
            {
                LoadContainersFromSheet(workbook.GetSheetAt(sheetIndex), returnList, parentDialog);
            }
        }
        /// <summary>
        /// Same as the .xlsx path but for the legacy binary format; all sheets accumulate into one
        /// list.
        /// </summary>
        private static void LoadContainersFromXls(string fileName, List<Packing3DContainerViewModel> returnList, Packing3DContainersDialogViewModel parentDialog)
        {
            using var fileHandle = ZlpIOHelper.CreateFileHandle(fileName, ZetaLongPaths.Native.CreationDisposition.OpenExisting, ZetaLongPaths.Native.FileAccess.GenericRead, ZetaLongPaths.Native.FileShare.Read);
            using Stream fileStream = new FileStream(fileHandle, FileAccess.Read);

            // HSSFWorkbook reads the binary .xls format.
            var workbook = new HSSFWorkbook(fileStream);
            for (var sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex++)
            {
                LoadContainersFromSheet(workbook.GetSheetAt(sheetIndex), returnList, parentDialog);
            }
        }
        /// <summary>
        /// In each row, the first non-blank string cell is the name and the next five cells are
        /// length, width, height, tare and max net weight. Only one container is read per row. A
        /// name whose value cells are missing is passed over, and a text cell throws from NPOI,
        /// which aborts the whole sheet load.
        /// </summary>
        private static void LoadContainersFromSheet(ISheet sheet, IList<Packing3DContainerViewModel> returnList, Packing3DContainersDialogViewModel parentDialog)
        {
            // Kept across rows and only moves right: once a container is found in some column,
            // later rows start their search there. E.g. after a name in column 2, a later row
            // whose name sits in column 0 is not read.
            var nameCellIndex = 0;
            var rows = sheet.GetRowEnumerator();

            while (rows.MoveNext())
            {
                var row = (IRow)rows.Current;
                var lastCellNum = row.LastCellNum;
                // Rows with no cells hold nothing to read.
                if (lastCellNum == 0)
                {
                    continue;
                }

                // Walks the row left to right; the first usable string cell becomes the name.
                for (var cellIndex = nameCellIndex; cellIndex < lastCellNum; cellIndex++)
                {
                    var functionalLabel = new
                    {
                        name = string.Empty
                    };

                    var cell = row.GetCell(cellIndex);
                    if (cell == null || cell.CellType != CellType.String)
                    {
                        continue;
                    }

                    functionalLabel = new
                    {
                        name = cell.StringCellValue.Trim()
                    };
                    if (string.IsNullOrWhiteSpace(functionalLabel.name))
                    {
                        continue;
                    }

                    // All five value cells must exist; if one is absent the search moves on to the
                    // next cell of the same row, so a later string cell may still be taken as the
                    // name.
                    if (row.GetCell(cellIndex + 1) == null || row.GetCell(cellIndex + 2) == null || row.GetCell(cellIndex + 3) == null || row.GetCell(cellIndex + 4) == null || row.GetCell(cellIndex + 5) == null)
                    {
                        continue;
                    }

                    // The column is recorded only once a full set of cells has been found.
                    if (nameCellIndex < cellIndex)
                    {
                        nameCellIndex = cellIndex;
                    }

                    var innerLengthCell = row.GetCell(cellIndex + 1);
                    var innerWidthCell = row.GetCell(cellIndex + 2);
                    var innerHeightCell = row.GetCell(cellIndex + 3);
                    var tareWeightCell = row.GetCell(cellIndex + 4);
                    var maxNetWeightCell = row.GetCell(cellIndex + 5);
                    var model = new Packing3DContainerViewModel(new Packing3DContainerData(functionalLabel.name, innerLengthCell.NumericCellValue, innerWidthCell.NumericCellValue, innerHeightCell.NumericCellValue, tareWeightCell.NumericCellValue, maxNetWeightCell.NumericCellValue), parentDialog);
                    // A name already in the list, compared case-insensitively, ends the row
                    // without adding, so the first occurrence wins.
                    if (returnList.Any(t => t.Name.Equals(functionalLabel.name, StringComparison.OrdinalIgnoreCase)))
                    {
                        break;
                    }

                    returnList.Add(model);
                    break;
                }
            }
        }
        /// <summary>
        /// Reads the whole file into memory and parses it; a root other than Packing3DContainers
        /// adds nothing, which callers treat as no containers.
        /// </summary>
        private static void LoadContainersFromXml(string fileName, IList<Packing3DContainerViewModel> returnList, Packing3DContainersDialogViewModel parentDialog = null)
        {
            using var fileHandle = ZlpIOHelper.CreateFileHandle(fileName, ZetaLongPaths.Native.CreationDisposition.OpenExisting, ZetaLongPaths.Native.FileAccess.GenericRead, ZetaLongPaths.Native.FileShare.Read);
            Stream fileStream = new FileStream(fileHandle, FileAccess.Read);
            using StreamReader streamReader = new StreamReader(fileStream);
            // The StreamReader disposes the stream; the local is cleared so only the reader refers
            // to it.
            fileStream = null;
            var xDocument = XDocument.Parse(streamReader.ReadToEnd());
            if (xDocument.Root?.Name != "Packing3DContainers")
            {
                return;
            }

            // Each element needs all five numeric attributes, parsed with the invariant culture
            // (e.g. "1110.5"); an element with any missing or unparsable value is skipped without
            // error. A missing Name attribute gives a null name.
            foreach (var unit in xDocument.Root.Elements("Packing3DContainer"))
            {
                if (!double.TryParse(unit.Attribute("InnerLength")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var innerLength))
                {
                    continue;
                }
                if (!double.TryParse(unit.Attribute("InnerWidth")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var innerWidth))
                {
                    continue;
                }
                if (!double.TryParse(unit.Attribute("InnerHeight")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var innerHeight))
                {
                    continue;
                }
                if (!double.TryParse(unit.Attribute("TareWeight")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var tareWeight))
                {
                    continue;
                }
                if (!double.TryParse(unit.Attribute("MaxNetWeight")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var maxNetWeight))
                {
                    continue;
                }
                var viewModel = new Packing3DContainerViewModel(new Packing3DContainerData(unit.Attribute("Name")?.Value, innerLength, innerWidth, innerHeight, tareWeight, maxNetWeight), parentDialog);
                returnList.Add(viewModel);
            }
        }
        private static void LoadContainersFromText(string fileName, IList<Packing3DContainerViewModel> returnList, Packing3DContainersDialogViewModel parentDialog = null)
        {
            using var fileHandle = ZlpIOHelper.CreateFileHandle(fileName, ZetaLongPaths.Native.CreationDisposition.OpenExisting, ZetaLongPaths.Native.FileAccess.GenericRead, ZetaLongPaths.Native.FileShare.Read);
            Stream fileStream = new FileStream(fileHandle, FileAccess.Read);
            using StreamReader streamReader = new StreamReader(fileStream);
            fileStream = null;
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                if (!string.IsNullOrEmpty(line) && !string.IsNullOrWhiteSpace(line))
                {
                    var fields = line.Split(';');
                    if (fields.Length == 6)
                    {
                        var viewModel = new Packing3DContainerViewModel(new Packing3DContainerData(fields[0], Convert.ToDouble(fields[1], CultureInfo.InvariantCulture), Convert.ToDouble(fields[2], CultureInfo.InvariantCulture), Convert.ToDouble(fields[3], CultureInfo.InvariantCulture), Convert.ToDouble(fields[4], CultureInfo.InvariantCulture), Convert.ToDouble(fields[5], CultureInfo.InvariantCulture)), parentDialog);
                        returnList.Add(viewModel);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a new collection on each call, wrapping the fixed table in view models tied to
        /// the given dialog, so callers can edit it without touching DefaultPacking3DContainers.
        /// Integer literals such as 907 widen to double.
        /// </summary>
        public static BindableCollection<Packing3DContainerViewModel> GetDefaultPacking3DContainers(Packing3DContainersDialogViewModel dialogViewModel = null)
        {
            return new BindableCollection<Packing3DContainerViewModel>(new List<Packing3DContainerData>
            {
                new Packing3DContainerData("Orbis FPB101208", 1110.0, 919.0, 863.0, 48.0, 400.0),
                new Packing3DContainerData("Orbis FPB101210", 1110.0, 919.0, 1000.0, 48.0, 400.0),
                new Packing3DContainerData("Orbis FPB1149807", 1050.0, 900.0, 730.0, 43.0, 600.0),
                new Packing3DContainerData("Orbis FPB11498109", 900.0, 980.0, 1020.0, 45.0, 600.0),
                new Packing3DContainerData("Orbis GP4048-34", 1143.0, 927.0, 704.0, 62.0, 907),
                new Packing3DContainerData("Orbis GP4048-39", 1143.0, 927.0, 831.0, 69.0, 907),
                new Packing3DContainerData("Orbis GP4048-46", 1143.0, 927.0, 1008.0, 71.0, 680.0),
                new Packing3DContainerData("Orbis GP4048-50", 1143.0, 927.0, 1110.0, 80.0, 680.0),
                new Packing3DContainerData("Orbis HDB1208-960", 1120.0, 720.0, 776.0, 65.0, 900.0),
                new Packing3DContainerData("Orbis HDI4745-53", 1114.0, 1060.0, 838.0, 47.0, 900.0),
                new Packing3DContainerData("Orbis HDR4048-25", 1107.0, 914.0, 470.0, 59.0, 907),
                new Packing3DContainerData("Orbis HDR4048-29", 1107.0, 914.0, 587.0, 64.0, 907),
                new Packing3DContainerData("Orbis HDR4048-34", 1107.0, 914.0, 701.0, 72.0, 907),
                new Packing3DContainerData("Orbis HDR4048-39", 1107.0, 914.0, 833.0, 77.0, 907),
                new Packing3DContainerData("Orbis HDR4048-42", 1107.0, 914.0, 904.0, 82.0, 794.0),
                new Packing3DContainerData("Orbis HDR4048-47", 1107.0, 914.0, 1039.0, 88.0, 794.0),
                new Packing3DContainerData("Orbis HDR4048-50", 1107.0, 914.0, 1102.0, 93.0, 794.0),
                new Packing3DContainerData("Orbis NSO1615-7", 330.0, 328.0, 160.0, 1.5, 15.0),
                new Packing3DContainerData("Orbis NXO1215-7", 239.0, 330.0, 160.0, 1.2, 15.0),
                new Packing3DContainerData("Orbis NXO1215-9", 239.0, 330.0, 211.0, 1.4, 15.0),
                new Packing3DContainerData("Orbis NXO2415-7", 544.0, 330.0, 160.0, 1.8, 15.0),
                new Packing3DContainerData("Orbis NXO2415-9", 544.0, 330.0, 211.0, 2.1, 15.0),
                new Packing3DContainerData("Orbis NXO2422-9", 544.0, 521.0, 211.0, 2.4, 15.0),
                new Packing3DContainerData("Orbis NXO3215-7", 747.0, 330.0, 160.0, 2.6, 11.0),
                new Packing3DContainerData("Orbis SO4815-7", 1153.0, 330.0, 160.0, 3.8, 11.0),
                new Packing3DContainerData("Schaefer AF120705", 239.0, 135.0, 109, 0.59, 15.0),
                new Packing3DContainerData("Schaefer NF121507", 333.0, 241.0, 175, 1.0, 15.0),
                new Packing3DContainerData("VDA-RL-KLT 3147", 243.0, 162.0, 129.5, 0.6, 20.0),
                new Packing3DContainerData("VDA-RL-KLT 4147", 345.0, 260.0, 192.5, 1.1, 20.0),
                new Packing3DContainerData("VDA-RL-KLT 4213", 345.0, 260.0, 196.0, 1.4, 20.0),
                new Packing3DContainerData("VDA-RL-KLT 4280", 345.0, 260.0, 262.0, 1.7, 20.0),
                new Packing3DContainerData("VDA-RL-KLT 6147", 544.0, 359.0, 129.5, 1.8, 20.0)
            }.Select(d => new Packing3DContainerViewModel(d, dialogViewModel)));
        }

        /// <summary>
        /// Resolves a blank name to USER_FILE and reports it back through ref before delegating.
        /// </summary>
        public static bool Save(ref string fileName, IEnumerable<Packing3DContainerViewModel> packing3DContainerViewModels, out ErrorData errorData)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = USER_FILE;
            }
            return Save(fileName, packing3DContainerViewModels, out errorData);
        }
        /// <summary>
        /// Chooses a writer by the extension exactly as given; anything not listed is written as
        /// semicolon text.
        /// </summary>
        public static bool Save(string fileName, IEnumerable<Packing3DContainerViewModel> viewModels, out ErrorData errorData)
        {
            switch (ZlpPathHelper.GetExtension(fileName))
            {
                case ".xls":
                    // Both workbook kinds share SaveXls through IWorkbook; the sequence is turned
                    // into a list so rows can be indexed.
                    return SaveXls(fileName, viewModels.ToList(), new HSSFWorkbook(), out errorData);
                case ".xlsx":
                    return SaveXls(fileName, viewModels.ToList(), new XSSFWorkbook(), out errorData);
                case ".xml":
                    return SaveXml(fileName, viewModels, out errorData);
                default:
                    return SaveText(fileName, viewModels, out errorData);
            }
        }
        /// <summary>
        /// Writes one new sheet with a row per container in list order, starting at row 0: name in
        /// column 0 and the five values in columns 1 to 5, the layout LoadContainersFromSheet reads
        /// back. The workbook is built before the file is opened, so a failure while filling rows
        /// leaves an existing file untouched.
        /// </summary>
        private static bool SaveXls(string fileName, List<Packing3DContainerViewModel> viewModels, IWorkbook workbook, out ErrorData exceptionObject)
        {
            exceptionObject = default;
            SafeFileHandle safeHandle = null;
            try
            {
                var sheet = workbook.CreateSheet();
                for (var i = 0; i < viewModels.Count; i++)
                {
                    var viewModel = viewModels[i];
                    var row = sheet.CreateRow(i);
                    row.CreateCell(0).SetCellValue(viewModel.Name);
                    SetCellNumericValue(row, 1, viewModel.InnerLength);
                    SetCellNumericValue(row, 2, viewModel.InnerWidth);
                    SetCellNumericValue(row, 3, viewModel.InnerHeight);
                    SetCellNumericValue(row, 4, viewModel.TareWeight);
                    SetCellNumericValue(row, 5, viewModel.MaxNetWeight);
                }

                // CreateAlways creates the file or truncates an existing one.
                safeHandle = ZlpIOHelper.CreateFileHandle(fileName, ZetaLongPaths.Native.CreationDisposition.CreateAlways, ZetaLongPaths.Native.FileAccess.GenericWrite, ZetaLongPaths.Native.FileShare.Write);
                // The stream is closed here, before the finally releases the handle.
                using (Stream stream = new FileStream(safeHandle, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                exceptionObject = ex;
                return false;
            }
            finally
            {
                safeHandle?.Dispose();
            }
        }
        /// <summary>
        /// A null value leaves the cell absent, and the sheet loader then skips that row because it
        /// needs all five value cells.
        /// </summary>
        private static void SetCellNumericValue(IRow row, int index, double? value)
        {
            if (!value.HasValue)
            {
                return;
            }
            var cell = row.CreateCell(index);
            cell.SetCellType(CellType.Numeric);
            cell.SetCellValue(value.Value);
        }
        /// <summary>
        /// Builds the whole text first, so a formatting failure happens before the file is
        /// truncated.
        /// </summary>
        private static bool SaveText(string filename, IEnumerable<Packing3DContainerViewModel> viewModels, out ErrorData exceptionObject)
        {
            exceptionObject = default;
            Stream safeStream = null;
            SafeFileHandle safeHandle = null;
            try
            {
                var sb = new System.Text.StringBuilder();
                foreach (var model in viewModels)
                {
                    sb.AppendLine(RecordObjectToString(model));
                }

                safeHandle = ZlpIOHelper.CreateFileHandle(filename, ZetaLongPaths.Native.CreationDisposition.CreateAlways, ZetaLongPaths.Native.FileAccess.GenericWrite, ZetaLongPaths.Native.FileShare.Write);
                // safeStream holds the stream only until the StreamWriter exists; if the writer's
                // constructor throws, the finally disposes the stream.
                Stream fileStream = safeStream = new FileStream(safeHandle, FileAccess.Write);
                using var streamWriter = new StreamWriter(fileStream);
                // From here the writer owns the stream; it is flushed and closed when its using
                // scope ends with the try block, before the finally releases the handle.
                safeStream = null;
                streamWriter.Write(sb.ToString());
                return true;
            }
            catch (Exception ex)
            {
                exceptionObject = ex;
                return false;
            }
            finally
            {
                safeStream?.Dispose();
                safeHandle?.Dispose();
            }
        }
        /// <summary>
        /// Writes indented UTF-8 XML: a Packing3DContainers root with the application version and
        /// one Packing3DContainer element per item, with the attributes LoadContainersFromXml
        /// reads. The Version attribute is not read back, and the file is truncated before any item
        /// is written.
        /// </summary>
        private static bool SaveXml(string fileName, IEnumerable<Packing3DContainerViewModel> viewModels, out ErrorData exceptionObject)
        {
            exceptionObject = default;
            Stream safeStream = null;
            SafeFileHandle safeHandle = null;
            try
            {
                safeHandle = ZlpIOHelper.CreateFileHandle(fileName, ZetaLongPaths.Native.CreationDisposition.CreateAlways, ZetaLongPaths.Native.FileAccess.GenericWrite, ZetaLongPaths.Native.FileShare.Write);
                Stream fileStream = safeStream = new FileStream(safeHandle, FileAccess.Write);
                // The writer owns the stream once created; safeStream covers only a failure inside
                // this constructor.
                using var xmlTextWriter = new XmlTextWriter(fileStream, System.Text.Encoding.UTF8)
                {
                    Formatting = Formatting.Indented
                };
                safeStream = null;
                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("Packing3DContainers");
                xmlTextWriter.WriteAttributeString("Version", ApplicationProperties.StringVersion);
                foreach (var viewModel in viewModels)
                {
                    xmlTextWriter.WriteStartElement("Packing3DContainer");
                    xmlTextWriter.WriteAttributeString("Name", viewModel.Name);
                    xmlTextWriter.WriteAttributeString("InnerLength", viewModel.InnerLength.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteAttributeString("InnerWidth", viewModel.InnerWidth.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteAttributeString("InnerHeight", viewModel.InnerHeight.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteAttributeString("TareWeight", viewModel.TareWeight.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteAttributeString("MaxNetWeight", viewModel.MaxNetWeight.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
                // Pushes buffered output to the stream before the using scope closes it and the
                // finally releases the handle.
                xmlTextWriter.Flush();
                return true;
            }
            catch (Exception ex)
            {
                exceptionObject = ex;
                return false;
            }
            finally
            {
                safeStream?.Dispose();
                safeHandle?.Dispose();
            }
        }

        /// <summary>
        /// Checks for the file before taking the lock, then waits up to two seconds for the mutex
        /// and checks again before deleting. If the wait times out, nothing is deleted. Deletion
        /// errors are swallowed so callers never see them, and the mutex is released after the try.
        /// </summary>
        public static void DeletePacking3DContainersFile()
        {
            if (!ZlpIOHelper.FileExists(USER_FILE))
            {
                return;
            }
            if (FILE_MUTEX.WaitOne(2000))
            {
                try
                {
                    if (ZlpIOHelper.FileExists(USER_FILE))
                    {
                        ZlpIOHelper.DeleteFile(USER_FILE);
                    }
                }
                catch (Exception)
                {
                }
                FILE_MUTEX.ReleaseMutex();
            }
        }
    }
}
