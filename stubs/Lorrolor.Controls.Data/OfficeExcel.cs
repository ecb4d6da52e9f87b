// Stand-in for the Lorrolor platform: the Excel writer of Lorrolor.Office.Excel (real .xls/.xlsx files through NPOI).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Lorrolor.Office.Excel
{
    public enum Horizontal
    {
        Left,
        Center,
        Right
    }

    public enum Vertical
    {
        Top,
        Center,
        Bottom
    }

    public enum CellDataType
    {
        Text
    }

    public enum BorderLineStyle
    {
        None,
        Thin
    }

    public class BorderThickness
    {
        public BorderThickness(BorderLineStyle lineStyle)
        {
            LineStyle = lineStyle;
        }

        public BorderLineStyle LineStyle { get; }
    }

    /// <summary>A cell's look. FontSize 0 keeps the default size; a null Background leaves no fill; a null BorderThickness gives thin borders.</summary>
    public class CellStyle
    {
        public Horizontal HorizontalAlignment { get; set; }

        public Vertical VerticalAlignment { get; set; }

        public double FontSize { get; set; }

        public bool FontBold { get; set; }

        /// <summary>"#RRGGBB"</summary>
        public string Background { get; set; }

        public BorderThickness BorderThickness { get; set; }
    }

    /// <summary>The style of the cell at RowIndex, ColumnIndex (both 0-based); DataType Text writes its value as text.</summary>
    public class DataStyle
    {
        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public CellStyle CellStyle { get; set; }

        public CellDataType? DataType { get; set; }
    }

    /// <summary>A merged range, 1-based rows and columns, both ends included.</summary>
    public class MergePoint
    {
        public MergePoint(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        public int FirstRow { get; }

        public int FirstColumn { get; }

        public int LastRow { get; }

        public int LastColumn { get; }
    }

    /// <summary>The height in points of the row at RowIndex (0-based).</summary>
    public class RowHeight
    {
        public int RowIndex { get; set; }

        public double Height { get; set; }
    }

    /// <summary>A sheet to write: the table's rows from the top-left cell (its column names are not written), with styles, merges and row heights.</summary>
    public class SheetDataSource
    {
        public SheetDataSource()
        {
        }

        /// <summary>A table placed at a sheet, row and column of a report.</summary>
        public SheetDataSource(int sheet, int row, int column, DataTable data)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
            Data = data;
        }

        public int Sheet { get; set; }

        public int Row { get; set; }

        public int Column { get; set; }

        public string SheetName { get; set; }

        public bool AutoColumnWidth { get; set; }

        public DataTable Data { get; set; }

        public IList<RowHeight> RowHeights { get; set; } = new List<RowHeight>();

        public IList<DataStyle> DataStyles { get; set; } = new List<DataStyle>();

        public IList<MergePoint> MergePoints { get; set; } = new List<MergePoint>();
    }

    public static class ExcelHelper
    {
        /// <summary>Writes the sheet to fileName: .xlsx as an Office Open XML workbook, anything else as an .xls workbook.</summary>
        public static void WriterExcel(SheetDataSource source, string fileName)
        {
            bool xlsx = string.Equals(Path.GetExtension(fileName), ".xlsx", StringComparison.OrdinalIgnoreCase);
            IWorkbook workbook = xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(string.IsNullOrEmpty(source.SheetName) ? "Sheet1" : source.SheetName));
            DataTable data = source.Data ?? new DataTable();
            var styles = new StyleCache(workbook);

            var cellStyles = new Dictionary<(int, int), DataStyle>();
            foreach (DataStyle style in source.DataStyles ?? new List<DataStyle>())
            {
                cellStyles[(style.RowIndex, style.ColumnIndex)] = style;
            }

            for (int r = 0; r < data.Rows.Count; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                for (int c = 0; c < data.Columns.Count; c++)
                {
                    cellStyles.TryGetValue((r, c), out DataStyle style);
                    WriteCell(row.CreateCell(c), data.Rows[r][c], style, styles);
                }
            }
            foreach (DataStyle style in cellStyles.Values.Where(s => s.RowIndex >= data.Rows.Count || s.ColumnIndex >= data.Columns.Count))
            {
                NPOI.SS.UserModel.IRow row = sheet.GetRow(style.RowIndex) ?? sheet.CreateRow(style.RowIndex);
                WriteCell(row.GetCell(style.ColumnIndex) ?? row.CreateCell(style.ColumnIndex), null, style, styles);
            }

            var merged = new List<CellRangeAddress>();
            foreach (MergePoint point in source.MergePoints ?? new List<MergePoint>())
            {
                var range = new CellRangeAddress(point.FirstRow - 1, point.LastRow - 1, point.FirstColumn - 1, point.LastColumn - 1);
                if (range.FirstRow < 0 || range.FirstColumn < 0 || range.LastRow < range.FirstRow || range.LastColumn < range.FirstColumn
                    || range.NumberOfCells < 2 || merged.Any(m => m.Intersects(range)))
                {
                    continue;
                }
                sheet.AddMergedRegion(range);
                merged.Add(range);
            }

            foreach (RowHeight height in source.RowHeights ?? new List<RowHeight>())
            {
                (sheet.GetRow(height.RowIndex) ?? sheet.CreateRow(height.RowIndex)).HeightInPoints = (float)height.Height;
            }

            if (source.AutoColumnWidth)
            {
                for (int c = 0; c < data.Columns.Count; c++)
                {
                    int width = 4;
                    for (int r = 0; r < data.Rows.Count; r++)
                    {
                        if (!merged.Any(m => m.FirstColumn != m.LastColumn && m.IsInRange(r, c)))
                        {
                            width = Math.Max(width, DisplayWidth(Convert.ToString(data.Rows[r][c], CultureInfo.InvariantCulture)));
                        }
                    }
                    sheet.SetColumnWidth(c, Math.Min(255, width + 2) * 256);
                }
            }

            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        private static void WriteCell(ICell cell, object value, DataStyle style, StyleCache styles)
        {
            bool asText = style != null && style.DataType == CellDataType.Text;
            switch (value)
            {
                case null:
                case DBNull _:
                    break;
                case decimal _:
                case double _:
                case float _:
                case int _:
                case long _:
                case short _:
                    if (asText)
                    {
                        cell.SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    break;
                default:
                    cell.SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
            cell.CellStyle = styles.Get(style?.CellStyle);
        }

        /// <summary>Width in character units; East Asian characters count double.</summary>
        private static int DisplayWidth(string text)
        {
            return (text ?? "").Sum(ch => ch > 0x2E80 ? 2 : 1);
        }

        /// <summary>One workbook style per distinct look (.xls allows only about 4000).</summary>
        private sealed class StyleCache
        {
            private readonly IWorkbook workbook;
            private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

            public StyleCache(IWorkbook workbook)
            {
                this.workbook = workbook;
            }

            public ICellStyle Get(CellStyle look)
            {
                bool custom = look != null;
                bool border = !custom || look.BorderThickness == null || look.BorderThickness.LineStyle != BorderLineStyle.None;
                string key = custom
                    ? string.Join("|", look.HorizontalAlignment, look.VerticalAlignment, look.FontSize, look.FontBold, look.Background, border)
                    : "default";
                if (styles.TryGetValue(key, out ICellStyle style))
                {
                    return style;
                }

                style = workbook.CreateCellStyle();
                BorderStyle line = border ? BorderStyle.Thin : BorderStyle.None;
                style.BorderLeft = line;
                style.BorderTop = line;
                style.BorderRight = line;
                style.BorderBottom = line;
                if (custom)
                {
                    style.Alignment = look.HorizontalAlignment == Horizontal.Center ? HorizontalAlignment.Center
                        : look.HorizontalAlignment == Horizontal.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    style.VerticalAlignment = look.VerticalAlignment == Vertical.Center ? VerticalAlignment.Center
                        : look.VerticalAlignment == Vertical.Bottom ? VerticalAlignment.Bottom : VerticalAlignment.Top;
                    if (look.FontBold || look.FontSize > 0)
                    {
                        IFont font = workbook.CreateFont();
                        font.IsBold = look.FontBold;
                        if (look.FontSize > 0)
                        {
                            font.FontHeightInPoints = look.FontSize;
                        }
                        style.SetFont(font);
                    }
                    if (TryParseColor(look.Background, out byte red, out byte green, out byte blue))
                    {
                        SetFill(style, red, green, blue);
                    }
                }
                styles.Add(key, style);
                return style;
            }

            private void SetFill(ICellStyle style, byte red, byte green, byte blue)
            {
                if (style is XSSFCellStyle xssfStyle)
                {
                    xssfStyle.SetFillForegroundColor(new XSSFColor(new[] { red, green, blue }));
                }
                else
                {
                    HSSFPalette palette = ((HSSFWorkbook)workbook).GetCustomPalette();
                    NPOI.HSSF.Util.HSSFColor color = palette.FindColor(red, green, blue);
                    if (color == null)
                    {
                        try
                        {
                            color = palette.AddColor(red, green, blue);
                        }
                        catch (Exception)
                        {
                            color = palette.FindSimilarColor(red, green, blue);
                        }
                    }
                    style.FillForegroundColor = color.Indexed;
                }
                style.FillPattern = FillPattern.SolidForeground;
            }

            private static bool TryParseColor(string text, out byte red, out byte green, out byte blue)
            {
                red = green = blue = 0;
                if (string.IsNullOrEmpty(text) || !text.StartsWith("#") || text.Length < 7
                    || !int.TryParse(text.Substring(text.Length - 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
                {
                    return false;
                }
                red = (byte)(rgb >> 16);
                green = (byte)(rgb >> 8);
                blue = (byte)rgb;
                return true;
            }
        }
    }
}

namespace Lorrolor.Office.Excel.Style
{
    /// <summary>Header cell styles with a background colour; options["fontbold"] = "true" makes the font bold.</summary>
    public static class Factory
    {
        public static CellStyle GetCellStyleLeft(System.Windows.Media.Color color, Dictionary<string, string> options)
        {
            return Create(Horizontal.Left, color, options);
        }

        public static CellStyle GetCellStyleRight(System.Windows.Media.Color color, Dictionary<string, string> options)
        {
            return Create(Horizontal.Right, color, options);
        }

        public static CellStyle GetCellStyleCenter(System.Windows.Media.Color color, Dictionary<string, string> options)
        {
            return Create(Horizontal.Center, color, options);
        }

        private static CellStyle Create(Horizontal alignment, System.Windows.Media.Color color, Dictionary<string, string> options)
        {
            string bold = null;
            options?.TryGetValue("fontbold", out bold);
            return new CellStyle
            {
                HorizontalAlignment = alignment,
                VerticalAlignment = Vertical.Center,
                FontBold = string.Equals(bold, "true", StringComparison.OrdinalIgnoreCase),
                Background = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B)
            };
        }
    }
}
