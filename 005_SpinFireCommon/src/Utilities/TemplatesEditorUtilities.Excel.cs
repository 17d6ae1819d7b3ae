using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SpinFire.Common.Models;
using SpinFire.Common.Models.TemplatesEditor;

namespace SpinFire.Common.Utilities
{
	public static partial class TemplatesEditorUtilities
	{
		/// <summary>The name of the worksheet a template report is written to.</summary>
		public const string DocumentReportSheetName = "Document Report";

		/// <summary>
		/// Writes the label's text into the cell of the row that holds the label's X position, in the label's
		/// font and (in an .xls workbook) the palette colour nearest the label's.
		/// </summary>
		public static void AddLabel(LabelModel labelModel, IRow row, string displayText, IDrawing patriarch, bool isMainSection)
		{
			int column = ExcelUtilities.GetClientAnchor(labelModel, row, 0, 0, isMainSection, false).Col1;
			IWorkbook workbook = row.Sheet.Workbook;
			IFont font = workbook.CreateFont();
			FontModel fontModel = labelModel.Font;
			if(fontModel != null)
			{
				font.FontName = fontModel.Name;
				font.FontHeightInPoints = fontModel.Size;
				font.IsBold = fontModel.IsBold;
				font.IsItalic = fontModel.IsItalic;
				font.IsStrikeout = fontModel.IsStrikethrough;
				font.Underline = fontModel.IsUnderline ? FontUnderlineType.Single : FontUnderlineType.None;
			}

			if(workbook is HSSFWorkbook hssfWorkbook)
			{
				font.Color = hssfWorkbook.GetCustomPalette().FindSimilarColor(labelModel.FontColor.R, labelModel.FontColor.G, labelModel.FontColor.B).Indexed;
			}

			ICellStyle style = workbook.CreateCellStyle();
			style.SetFont(font);
			ICell cell = row.GetCell(column) ?? row.CreateCell(column);
			cell.CellStyle = style;
			cell.SetCellValue(displayText);
		}
	}
}
