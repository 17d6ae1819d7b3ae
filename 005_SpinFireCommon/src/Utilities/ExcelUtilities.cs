using System;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SpinFire.Common.Models.TemplatesEditor;
using Color = System.Windows.Media.Color;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Sizes, places and styles report template elements in an Excel sheet. Excel measures column
    /// widths in 1/256 of a character (about 7 pixels at 96 dpi) and row heights in twips (1/20 of
    /// a point, 15 per pixel at 96 dpi).
    /// </summary>
    public static class ExcelUtilities
    {
        private const double PixelsPerCharacter = 7.0;
        private const double TwipsPerPixel = 15.0;

        /// <summary>Column width units for a width in pixels.</summary>
        public static int Pixel2WidthtUnits(int pixels)
        {
            return (int)Math.Round(pixels * 256 / PixelsPerCharacter);
        }

        /// <summary>Row height units (twips) for a height in pixels.</summary>
        public static int Pixel2HeightUnits(double pixels)
        {
            return (int)Math.Round(pixels * TwipsPerPixel);
        }

        public static double GetColumnWidthInPixels(ISheet sheet, int columnIndex)
        {
            return sheet.GetColumnWidth(columnIndex) * PixelsPerCharacter / 256;
        }

        /// <summary>
        /// An anchor at the element's row. Outside a cell the column is the one that holds the
        /// element's X position (in pixels from the sheet's left edge); in a cell the caller sets
        /// the column. The far corner is left to the picture's Resize.
        /// </summary>
        public static IClientAnchor GetClientAnchor(BaseElementModel model, IRow row, double width, double height, bool isMainSection, bool isInCell)
        {
            IClientAnchor anchor = row.Sheet.Workbook.GetCreationHelper().CreateClientAnchor();
            int column = 0;
            if (!isInCell)
            {
                double x = model.X;
                double columnWidth;
                while ((columnWidth = GetColumnWidthInPixels(row.Sheet, column)) > 0 && x >= columnWidth)
                {
                    x -= columnWidth;
                    column++;
                }
            }

            anchor.Row1 = anchor.Row2 = row.RowNum;
            anchor.Col1 = anchor.Col2 = column;
            return anchor;
        }

        /// <summary>
        /// The style of the table's header or data cells: the font, the border (thin, medium or
        /// thick by thickness) and, in an .xls workbook, the colours nearest the table's.
        /// </summary>
        public static ICellStyle SetCellStyle(TableModel tableModel, IWorkbook workbook, bool isHeader)
        {
            ICellStyle style = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            var fontModel = isHeader ? tableModel.HeaderFont : tableModel.CellFont;
            if (fontModel != null)
            {
                font.FontName = fontModel.Name;
                font.FontHeightInPoints = fontModel.Size;
                font.IsBold = fontModel.IsBold;
                font.IsItalic = fontModel.IsItalic;
                font.IsStrikeout = fontModel.IsStrikethrough;
                font.Underline = fontModel.IsUnderline ? FontUnderlineType.Single : FontUnderlineType.None;
            }

            BorderStyle border = tableModel.BorderThickness <= 0 ? BorderStyle.None
                : tableModel.BorderThickness < 2 ? BorderStyle.Thin
                : tableModel.BorderThickness < 3 ? BorderStyle.Medium
                : BorderStyle.Thick;
            style.BorderTop = style.BorderBottom = style.BorderLeft = style.BorderRight = border;

            if (workbook is HSSFWorkbook hssfWorkbook)
            {
                HSSFPalette palette = hssfWorkbook.GetCustomPalette();
                short Index(Color color) => palette.FindSimilarColor(color.R, color.G, color.B).Indexed;

                font.Color = Index(isHeader ? tableModel.HeaderForegroundColor : tableModel.CellForegroundColor);
                style.TopBorderColor = style.BottomBorderColor = style.LeftBorderColor = style.RightBorderColor = Index(tableModel.BorderColor);
                Color background = isHeader ? tableModel.HeaderFontBackgroundColor : tableModel.CellFontBackgroundColor;
                if (background.A > 0)
                {
                    style.FillForegroundColor = Index(background);
                    style.FillPattern = FillPattern.SolidForeground;
                }
            }

            style.SetFont(font);
            return style;
        }
    }
}
