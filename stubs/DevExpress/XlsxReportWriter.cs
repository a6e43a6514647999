// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): writes the report's
// blocks as an XLSX workbook (one sheet; text lines, then tables with bordered cells) with NPOI.
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraPrinting;

public static class XlsxReportWriter
{
    private const int MaxColumnChars = 60;

    public static void Write(IReadOnlyList<ReportBlock> blocks, string title, Stream stream)
    {
        using var workbook = new XSSFWorkbook();
        var sheet = workbook.CreateSheet(SheetName(title));
        var titleStyle = Style(workbook, 14, true, false, false);
        var headerStyle = Style(workbook, 11, true, false, false);
        var textStyle = Style(workbook, 10, false, false, false);
        var captionStyle = Style(workbook, 10, true, true, true);
        var cellStyle = Style(workbook, 10, false, true, false);
        var widths = new Dictionary<int, int>();
        var rowIndex = 0;

        foreach (var block in blocks)
        {
            switch (block)
            {
                case ReportTextBlock text:
                    var style = text.Style switch
                    {
                        ReportTextStyle.Title => titleStyle,
                        ReportTextStyle.Header => headerStyle,
                        _ => textStyle
                    };
                    // Text lines may run over the cells to their right, so they do not widen the column.
                    SetCell(sheet.CreateRow(rowIndex++), text.Level, text.Text, style, null);
                    break;
                case ReportTableBlock table:
                    if (!string.IsNullOrEmpty(table.Title))
                    {
                        SetCell(sheet.CreateRow(rowIndex++), table.Level, table.Title, headerStyle, null);
                    }

                    var captions = sheet.CreateRow(rowIndex++);
                    for (var index = 0; index < table.Captions.Count; index++)
                    {
                        SetCell(captions, table.Level + index, table.Captions[index], captionStyle, widths);
                    }

                    foreach (var cells in table.Rows)
                    {
                        var row = sheet.CreateRow(rowIndex++);
                        for (var index = 0; index < cells.Length; index++)
                        {
                            SetCell(row, table.Level + index, cells[index], cellStyle, widths);
                        }
                    }

                    rowIndex++;
                    break;
            }
        }

        foreach (var (column, chars) in widths)
        {
            sheet.SetColumnWidth(column, Math.Min(MaxColumnChars, Math.Max(chars, 4) + 2) * 256);
        }

        workbook.Write(stream, true);
    }

    private static void SetCell(IRow row, int column, string value, ICellStyle style, Dictionary<int, int> widths)
    {
        var cell = row.CreateCell(column);
        cell.SetCellValue(value);
        cell.CellStyle = style;
        if (widths is not null)
        {
            widths[column] = Math.Max(widths.GetValueOrDefault(column), (value ?? string.Empty).Length);
        }
    }

    private static ICellStyle Style(IWorkbook workbook, short points, bool bold, bool bordered, bool filled)
    {
        var font = workbook.CreateFont();
        font.FontHeightInPoints = points;
        font.IsBold = bold;
        var style = workbook.CreateCellStyle();
        style.SetFont(font);
        if (bordered)
        {
            style.BorderTop = style.BorderBottom = style.BorderLeft = style.BorderRight = BorderStyle.Thin;
            style.WrapText = true;
            style.VerticalAlignment = VerticalAlignment.Top;
        }

        if (filled)
        {
            style.FillForegroundColor = IndexedColors.Grey25Percent.Index;
            style.FillPattern = FillPattern.SolidForeground;
        }

        return style;
    }

    private static string SheetName(string title)
    {
        var name = new string((title ?? string.Empty).Where(ch => !"[]:*?/\\".Contains(ch)).ToArray()).Trim();
        return name.Length == 0 ? "Report" : name[..Math.Min(31, name.Length)];
    }
}
