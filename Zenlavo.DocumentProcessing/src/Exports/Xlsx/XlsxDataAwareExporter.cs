/*
 * Builds an xlsx file with NPOI from a series of Begin/End calls. Begin methods only create the
 * model objects and advance the next column, row or cell index. End methods copy what the caller
 * set on those objects into the NPOI sheet, so properties must be set before the matching End.
 * Open row groups are kept on a stack with the row where each started, and cell styles are cached
 * per ExcelFormat object. Calls must run BeginWorkbook first, then the worksheets, then
 * EndWorkbook.
 */
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;

namespace Zenlavo.DocumentProcessing.Exports.Xlsx {
    public class XlsxDocumentOptions {
        /// <summary>
        /// The culture whose date and time patterns replace the standard .NET date format letters.
        /// </summary>
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
    }

    /// <summary>
    /// Writes an .xlsx workbook (through NPOI) from the Begin/End calls of the Excel object
    /// model: columns with widths and formats, rows of cells, merged ranges, a frozen split and
    /// row outline groups. The file is written to the stream by EndWorkbook.
    /// </summary>
    public class XlsxDataAwareExporter : IExcelExporter {
        readonly Stream stream;
        readonly bool leaveOpen;
        /// <summary>
        /// Keyed by ExcelFormat reference, because ExcelFormat keeps default equality.
        /// </summary>
        readonly Dictionary<ExcelFormat, ICellStyle> styles = new();
        /// <summary>
        /// Open outline groups, innermost on top, each paired with the index of the first row
        /// written inside it.
        /// </summary>
        readonly Stack<(ExcelGroup Group, int FirstRow)> groups = new();
        XSSFWorkbook workbook;
        ISheet sheet;
        ExcelWorksheet worksheet;
        ExcelColumn currentColumn;
        ExcelRow currentRow;
        ExcelCell currentCell;
        /// <summary>
        /// Indexes used by the parameterless Begin calls; columns and rows restart at 0 for each
        /// worksheet, and cells restart at 0 for each row.
        /// </summary>
        int nextColumnIndex;
        int nextRowIndex;
        int nextCellIndex;

        public XlsxDataAwareExporter(Stream stream, bool leaveOpen) {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public XlsxDocumentOptions DocumentOptions { get; } = new XlsxDocumentOptions();

        /// <summary>
        /// Must be called before any worksheet; each call starts a new, empty workbook.
        /// </summary>
        public IExcelWorkbook BeginWorkbook() {
            workbook = new XSSFWorkbook();
            return new ExcelWorkbook(this);
        }

        public void EndWorkbook() {
            // A workbook with no worksheets still gets one empty sheet.
            if(workbook.NumberOfSheets == 0)
                workbook.CreateSheet("Sheet1");
            using(var buffer = new MemoryStream()) {
                // Writing with leaveOpen true keeps the buffer open so it can be rewound and
                // copied, and only finished bytes reach the target stream.
                workbook.Write(buffer, true);
                buffer.Position = 0;
                buffer.CopyTo(stream);
            }
            workbook.Close();
            stream.Flush();
            // The target stream is disposed only when the exporter was not asked to leave it open.
            if(!leaveOpen)
                stream.Dispose();
        }

        public IExcelWorksheet BeginWorksheet() {
            // Ids count up from the sheets already made, so the names run Sheet1, Sheet2 and so
            // on; the NPOI sheet takes its name when it is created.
            worksheet = new ExcelWorksheet(this) { Id = workbook.NumberOfSheets + 1 };
            worksheet.Name = "Sheet" + worksheet.Id;
            sheet = workbook.CreateSheet(worksheet.Name);
            nextColumnIndex = 0;
            nextRowIndex = 0;
            return worksheet;
        }

        public void EndWorksheet() {
            // Groups still open are closed first, so their rows are grouped even without a final
            // EndGroup.
            while(groups.Count > 0)
                EndGroup();
            // CellRangeAddress takes first row, last row, first column and last column, so the
            // range's column-first positions are reordered here.
            foreach(var range in worksheet.MergedCells)
                sheet.AddMergedRegion(new CellRangeAddress(range.TopLeft.Row, range.BottomRight.Row, range.TopLeft.Column, range.BottomRight.Column));
            var split = worksheet.SplitPosition;
            // Panes are frozen only when at least one column or row is split off.
            if(split.Column > 0 || split.Row > 0)
                sheet.CreateFreezePane(split.Column, split.Row);
            // The cast needs the worksheet object to implement IExcelOutlineProperties itself.
            var outline = (IExcelOutlineProperties)worksheet;
            sheet.RowSumsBelow = outline.SummaryBelow;
            sheet.RowSumsRight = outline.SummaryRight;
            // Hidden and VeryHidden map to the NPOI sheet states of the same names.
            if(worksheet.Visibility != ExcelSheetVisibility.Visible)
                workbook.SetSheetHidden(workbook.GetSheetIndex(sheet), worksheet.Visibility == ExcelSheetVisibility.Hidden ? SheetState.Hidden : SheetState.VeryHidden);
        }

        public IExcelColumn BeginColumn() => BeginColumn(nextColumnIndex);
        /// <summary>
        /// An explicit index moves the counter, so a following BeginColumn() opens columnIndex + 1.
        /// </summary>
        public IExcelColumn BeginColumn(int columnIndex) {
            currentColumn = new ExcelColumn(this, worksheet) { ColumnIndex = columnIndex };
            worksheet.UpdateColumnRange(currentColumn);
            nextColumnIndex = columnIndex + 1;
            return currentColumn;
        }
        public void SkipColumns(int count) => nextColumnIndex += count;
        public void EndColumn() {
            var column = currentColumn;
            // The width is WidthInCharacters plus 5 pixels of padding in character units, given in
            // the 1/256-character units NPOI takes. With 10 characters and a maximum digit width
            // of 7 pixels, (10 + 5/7) × 256 ≈ 2742.9, which rounds to 2743.
            if(column.WidthInPixels >= 0)
                sheet.SetColumnWidth(column.ColumnIndex, (int)Math.Round((column.WidthInCharacters + 5f / worksheet.DefaultMaxDigitWidthInPixels) * 256));
            // A column format becomes the column's default style in NPOI.
            if(column.Format != null)
                sheet.SetDefaultColumnStyle(column.ColumnIndex, GetStyle(column.Format));
            if(column.IsHidden)
                sheet.SetColumnHidden(column.ColumnIndex, true);
        }

        public IExcelRow BeginRow() => BeginRow(nextRowIndex);
        public IExcelRow BeginRow(int rowIndex) {
            currentRow = new ExcelRow(this) { RowIndex = rowIndex };
            nextRowIndex = rowIndex + 1;
            nextCellIndex = 0;
            return currentRow;
        }
        public void SkipRows(int count) => nextRowIndex += count;
        public void EndRow() {
            // EndCell may already have created the row, so an existing row is reused instead of
            // being replaced.
            var row = sheet.GetRow(currentRow.RowIndex) ?? sheet.CreateRow(currentRow.RowIndex);
            if(currentRow.HeightInPoints >= 0)
                row.HeightInPoints = currentRow.HeightInPoints;
            if(currentRow.Format != null)
                row.RowStyle = GetStyle(currentRow.Format);
            // A hidden row is written with zero height.
            if(currentRow.IsHidden)
                row.ZeroHeight = true;
        }

        public IExcelCell BeginCell() => BeginCell(nextCellIndex);
        public IExcelCell BeginCell(int columnIndex) {
            // A cell takes the row of the latest BeginRow, so BeginCell needs an open row.
            currentCell = new ExcelCell(this) { RowIndex = currentRow.RowIndex, ColumnIndex = columnIndex };
            nextCellIndex = columnIndex + 1;
            return currentCell;
        }
        public void SkipCells(int count) => nextCellIndex += count;
        public void EndCell() {
            var source = currentCell;
            worksheet.UpdateDataRange(source);
            var row = sheet.GetRow(source.RowIndex) ?? sheet.CreateRow(source.RowIndex);
            var cell = row.CreateCell(source.ColumnIndex);
            var value = source.Value;
            // An empty value writes nothing, leaving a blank cell that can still carry a style.
            switch(value.Type) {
                case ExcelVariantValueType.Numeric:
                    cell.SetCellValue(value.NumericValue);
                    break;
                case ExcelVariantValueType.Boolean:
                    cell.SetCellValue(value.BooleanValue);
                    break;
                case ExcelVariantValueType.DateTime:
                    cell.SetCellValue(value.DateTimeValue);
                    break;
                case ExcelVariantValueType.Text:
                    cell.SetCellValue(value.TextValue);
                    break;
            }
            // A date without a format gets the shared short-date format, so it shows as a date
            // rather than as its serial number.
            var format = source.Format ?? (value.Type == ExcelVariantValueType.DateTime ? DefaultDateFormat : null);
            if(format != null)
                cell.CellStyle = GetStyle(format);
        }

        /// <summary>
        /// One shared instance, so all such cells reuse a single cached style.
        /// </summary>
        static readonly ExcelFormat DefaultDateFormat = new ExcelFormat { NetFormatString = "d", IsDateTimeFormatString = true };

        /// <summary>
        /// A group covers the rows written between BeginGroup and EndGroup; its level is one below
        /// the group it is opened in.
        /// </summary>
        public IExcelGroup BeginGroup(bool isCollapsed) => BeginGroup(groups.Count + 1, isCollapsed);
        /// <summary>
        /// The group's first row is the row index that the next BeginRow() will use.
        /// </summary>
        public IExcelGroup BeginGroup(int outlineLevel, bool isCollapsed) {
            var group = new ExcelGroup(this) { OutlineLevel = outlineLevel, IsCollapsed = isCollapsed };
            groups.Push((group, nextRowIndex));
            return group;
        }
        public void EndGroup() {
            // Ending when no group is open does nothing.
            if(groups.Count == 0)
                return;
            var (group, firstRow) = groups.Pop();
            // The group spans from its first row to the last row opened so far. Opened at row 3
            // with rows 3, 4 and 5 written, nextRowIndex is 6 and rows 3 to 5 are grouped. If no
            // rows were written, the group is dropped.
            int lastRow = nextRowIndex - 1;
            if(lastRow < firstRow)
                return;
            sheet.GroupRow(firstRow, lastRow);
            // A group is collapsed only after its rows have been grouped.
            if(group.IsCollapsed)
                sheet.SetRowGroupCollapsed(firstRow, true);
        }

        ICellStyle GetStyle(ExcelFormat format) {
            // A format seen before returns its existing style, so a workbook holds one style per
            // ExcelFormat object.
            if(styles.TryGetValue(format, out var style))
                return style;
            style = workbook.CreateCellStyle();
            if(format.Alignment != null) {
                // General is the fallback for General and for any unlisted value; vertical
                // alignment falls back to Bottom the same way.
                style.Alignment = format.Alignment.HorizontalAlignment switch {
                    ExcelHorizontalAlignment.Left => HorizontalAlignment.Left,
                    ExcelHorizontalAlignment.Center => HorizontalAlignment.Center,
                    ExcelHorizontalAlignment.Right => HorizontalAlignment.Right,
                    ExcelHorizontalAlignment.Fill => HorizontalAlignment.Fill,
                    _ => HorizontalAlignment.General
                };
                style.VerticalAlignment = format.Alignment.VerticalAlignment switch {
                    ExcelVerticalAlignment.Top => VerticalAlignment.Top,
                    ExcelVerticalAlignment.Center => VerticalAlignment.Center,
                    _ => VerticalAlignment.Bottom
                };
                style.WrapText = format.Alignment.WrapText;
            }
            if(format.Border != null) {
                var border = format.Border;
                style.BorderTop = ToBorder(border.TopLineStyle);
                style.BorderBottom = ToBorder(border.BottomLineStyle);
                style.BorderLeft = ToBorder(border.LeftLineStyle);
                style.BorderRight = ToBorder(border.RightLineStyle);
                // Border colors need the XSSF style type, and a side's color is set only when that
                // side has a line.
                var xssfStyle = (XSSFCellStyle)style;
                if(border.TopLineStyle != ExcelBorderLineStyle.None) xssfStyle.SetTopBorderColor(ToColor(border.TopColor));
                if(border.BottomLineStyle != ExcelBorderLineStyle.None) xssfStyle.SetBottomBorderColor(ToColor(border.BottomColor));
                if(border.LeftLineStyle != ExcelBorderLineStyle.None) xssfStyle.SetLeftBorderColor(ToColor(border.LeftColor));
                if(border.RightLineStyle != ExcelBorderLineStyle.None) xssfStyle.SetRightBorderColor(ToColor(border.RightColor));
            }
            if(format.Font != null) {
                // Each new style gets its own font object.
                var font = (XSSFFont)workbook.CreateFont();
                if(!string.IsNullOrEmpty(format.Font.Name))
                    font.FontName = format.Font.Name;
                if(format.Font.Size > 0)
                    font.FontHeightInPoints = format.Font.Size;
                font.IsBold = format.Font.Bold;
                font.IsItalic = format.Font.Italic;
                if(!format.Font.Color.IsEmpty)
                    font.SetColor(ToColor(format.Font.Color));
                style.SetFont(font);
            }
            // An explicit Excel code wins over the .NET string, which is converted only when no
            // code is given.
            string formatCode = format.NumberFormat?.FormatCode ?? ConvertNetFormat(format.NetFormatString, format.IsDateTimeFormatString);
            // With no code, the style keeps its default number format.
            if(!string.IsNullOrEmpty(formatCode))
                style.DataFormat = workbook.CreateDataFormat().GetFormat(formatCode);
            styles.Add(format, style);
            return style;
        }

        /// <summary>
        /// Turns a .NET format string into an Excel format code: standard date/time letters take
        /// the culture's patterns, "{0:...}" is unwrapped, and custom patterns pass through.
        /// </summary>
        string ConvertNetFormat(string netFormat, bool isDateTime) {
            if(string.IsNullOrEmpty(netFormat))
                return null;
            // A composite wrapper is stripped before any other check, so "{0:N2}" becomes "N2".
            if(netFormat.StartsWith("{0:") && netFormat.EndsWith("}"))
                netFormat = netFormat.Substring(3, netFormat.Length - 4);
            var dateFormat = DocumentOptions.Culture.DateTimeFormat;
            // A single letter with the date flag set is a standard date/time format taken from
            // DocumentOptions.Culture. With the invariant culture, "d" becomes MM/dd/yyyy, and any
            // letter not listed gives the short date plus the long time.
            if(isDateTime && netFormat.Length == 1) {
                netFormat = netFormat switch {
                    "d" => dateFormat.ShortDatePattern,
                    "D" => dateFormat.LongDatePattern,
                    "t" => dateFormat.ShortTimePattern,
                    "T" => dateFormat.LongTimePattern,
                    "g" => dateFormat.ShortDatePattern + " " + dateFormat.ShortTimePattern,
                    "G" => dateFormat.ShortDatePattern + " " + dateFormat.LongTimePattern,
                    _ => dateFormat.ShortDatePattern + " " + dateFormat.LongTimePattern
                };
                // Excel writes the AM/PM designator as AM/PM rather than tt, so "h:mm tt" becomes
                // "h:mm AM/PM".
                return netFormat.Replace("tt", "AM/PM");
            }
            // N and F followed by an optional digit count are number formats. "N2" and "n" give
            // #,##0.00, "F0" gives 0 and "F3" gives 0.000; a missing count means 2.
            if(!isDateTime && netFormat.Length >= 1 && "NnFf".Contains(netFormat[0]) && (netFormat.Length == 1 || char.IsDigit(netFormat[1]))) {
                int digits = netFormat.Length > 1 ? int.Parse(netFormat.Substring(1)) : 2;
                string fraction = digits > 0 ? "." + new string('0', digits) : "";
                return (char.ToUpperInvariant(netFormat[0]) == 'N' ? "#,##0" : "0") + fraction;
            }
            // Everything else, such as custom patterns like 0.00 or yyyy-MM-dd, passes through
            // unchanged.
            return netFormat;
        }

        /// <summary>
        /// Unlisted styles, None included, give no border.
        /// </summary>
        static BorderStyle ToBorder(ExcelBorderLineStyle style) => style switch {
            ExcelBorderLineStyle.Thin => BorderStyle.Thin,
            ExcelBorderLineStyle.Medium => BorderStyle.Medium,
            ExcelBorderLineStyle.Thick => BorderStyle.Thick,
            ExcelBorderLineStyle.Dashed => BorderStyle.Dashed,
            ExcelBorderLineStyle.Dotted => BorderStyle.Dotted,
            ExcelBorderLineStyle.Double => BorderStyle.Double,
            _ => BorderStyle.None
        };

        /// <summary>
        /// Only red, green and blue are kept; alpha is dropped.
        /// </summary>
        static XSSFColor ToColor(System.Drawing.Color color) => new XSSFColor(new byte[] { color.R, color.G, color.B });
    }
}
