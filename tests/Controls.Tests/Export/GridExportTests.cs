/*
 * Checks the grid's XLSX and PDF exports by reading the written bytes back. NPOI opens the
 * workbook and each row is flattened into a pipe-joined string. PdfSharp opens the PDF, and
 * PageText rebuilds the shown text from the content streams and the fonts' ToUnicode maps. Both
 * tests use the grid from DataGridDataTests.ShowGrid, whose rows come out in the order b, a, c.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Avalonia.Headless.XUnit;
using NPOI.XSSF.UserModel;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using Xunit;
using Controls.Tests.DataGrid;

namespace Controls.Tests.Export;

public class GridExportTests {
    // The XLSX export writes the column captions, then one sheet row per grid row with its values.
    [AvaloniaFact]
    public void ExportToXlsx_WritesHeaderAndRows() {
        var grid = DataGridDataTests.ShowGrid();
        var stream = new MemoryStream();
        grid.ExportToXlsx(stream);
        // The bytes are copied into a new stream, so the reader starts at position zero whatever
        // position the export left behind.
        using var book = new XSSFWorkbook(new MemoryStream(stream.ToArray()));
        var sheet = book.GetSheetAt(0);
        // Every row from FirstRowNum to LastRowNum is visited and absent rows are skipped; a row
        // holding b and 20 becomes "b|20".
        var cells = Enumerable.Range(sheet.FirstRowNum, sheet.LastRowNum - sheet.FirstRowNum + 1)
            .Select(sheet.GetRow).Where(r => r != null).Select(r => string.Join("|", r.Cells.Select(c => c.ToString()))).ToList();
        Assert.Equal(new[] { "Name|Flow", "b|20", "a|5", "c|12" }, cells);
    }

    // The PDF export lays the rows out on a page with the page number header.
    [AvaloniaFact]
    public void ExportToPdf_WritesRowsOnAPage() {
        var grid = DataGridDataTests.ShowGrid();
        var stream = new MemoryStream();
        grid.ExportToPdf(stream);
        using var pdf = PdfReader.Open(new MemoryStream(stream.ToArray()), PdfDocumentOpenMode.Import);
        Assert.Equal(1, pdf.PageCount);
        string text = PageText(pdf.Pages[0]);
        Assert.Contains("Flow", text);
        Assert.Contains("12", text);
        // "1 / 1" is the page number over the page count for the single page.
        Assert.Contains("1 / 1", text);
    }

    // The text shown by a page: its Tj strings mapped through the fonts' ToUnicode tables.
    static string PageText(PdfPage page) {
        // Keys are four-hex-digit glyph codes; values are the Unicode text each code shows.
        var map = new Dictionary<string, string>();
        var fonts = page.Resources.Elements.GetDictionary("/Font")!;
        foreach(var key in fonts.Elements.Keys) {
            var font = (PdfDictionary)((PdfReference)fonts.Elements[key]!).Value;
            string cmap = ((PdfDictionary)((PdfReference)font.Elements["/ToUnicode"]!).Value).Stream.ToString();
            foreach(Match m in Regex.Matches(cmap, "<([0-9A-F]{4})> <([0-9A-F]+)>"))
                map[m.Groups[1].Value] = string.Concat(Enumerable.Range(0, m.Groups[2].Value.Length / 4).Select(i => (char)Convert.ToInt32(m.Groups[2].Value.Substring(i * 4, 4), 16)));
        }
        var content = string.Concat(page.Contents.Elements.Select(x => ((PdfDictionary)((PdfReference)x).Value).Stream.ToString()));
        var text = new StringBuilder();
        // Only hex-string Tj operators are read. Each is cut into four-digit codes, codes missing
        // from the map add nothing, and every string ends with a newline.
        foreach(Match m in Regex.Matches(content, "<([0-9A-F]*)> Tj")) {
            for(int i = 0; i + 4 <= m.Groups[1].Value.Length; i += 4)
                text.Append(map.GetValueOrDefault(m.Groups[1].Value.Substring(i, 4), ""));
            text.Append('\n');
        }
        return text.ToString();
    }
}
