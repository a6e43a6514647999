/*
 * Tests the report and export library. CreateReport builds a report with one page kind: a page
 * header with page number over page count, and a detail band bound to Item records.
 * GenerateDocument paginates the report, and the result is checked through PDF export read back
 * with PdfSharp and PdfText, directly on the page objects, and through PNG export decoded with
 * SkiaSharp. A separate test drives the data-aware XLSX exporter by hand and reads the workbook
 * back with NPOI, and FontDescriptorParser is checked on a family name followed by style words.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using NPOI.XSSF.UserModel;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SkiaSharp;
using Xunit;
using Zenlavo.DocumentProcessing.Exports;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;
using Zenlavo.DocumentProcessing.Exports.Image;
using Zenlavo.DocumentProcessing.Exports.Pdf;
using Zenlavo.DocumentProcessing.Exports.Xlsx;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Printing;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.Drawing.Internal;

namespace DocumentProcessing.Tests;

public class DocumentProcessingTests {
    /// <summary>
    /// Row type for the detail band; its Name and Count properties are what the {Name} and {Count}
    /// expressions refer to.
    /// </summary>
    public record Item(string Name, int Count);

    // A report of one page kind: page header with the page numbers, a detail band showing Name and Count.
    static MxReport CreateReport(IEnumerable<object> rows) {
        // One 20-unit row split into a star column that takes the remaining width and an 80-unit
        // column on the right; each control is placed by RowIndex and ColumnIndex.
        var detail = new MxBand {
            BandType = MxBandType.Detail,
            ControlRows = { new RowDefinition { Height = new MxLength(20) } },
            ControlColumns = { new ColumnDefinition { Width = new MxLength(1, MxUnitType.Star) }, new ColumnDefinition { Width = new MxLength(80) } },
            Controls = {
                new MxTextControl { RowIndex = 0, ColumnIndex = 0, Expression = "{Name}" },
                new MxTextControl { RowIndex = 0, ColumnIndex = 1, Expression = "{Count}" }
            }
        };
        var pageHeader = new MxBand {
            BandType = MxBandType.PageHeader,
            ControlRows = { new RowDefinition { Height = new MxLength(20) } },
            ControlColumns = { new ColumnDefinition { Width = new MxLength(1, MxUnitType.Star) } },
            Controls = { new MxTextControl { RowIndex = 0, ColumnIndex = 0, Expression = "{PageNumber} / {TotalPageCount}" } }
        };
        // One A4 page kind with 36-point margins and a single star cell. The report band in that
        // cell repeats the detail band for each object in rows, and the page header band is listed
        // beside it.
        return new MxReport {
            Pages = { new MxPage {
                PaperKind = PaperKind.A4,
                Margins = new MxMargins(36, 36, 36, 36, MxUnitType.Point),
                BandRows = { new RowDefinition { Height = new MxLength(1, MxUnitType.Star) } },
                BandColumns = { new ColumnDefinition { Width = new MxLength(1, MxUnitType.Star) } },
                Bands = {
                    pageHeader,
                    new MxReportBand { RowIndex = 0, ColumnIndex = 0, Bands = { detail }, DataSource = rows }
                }
            } }
        };
    }

    [Fact]
    public void FontDescriptionIsParsed() {
        // The trailing Bold and Italic words become the weight and style, leaving Arial as the
        // family name.
        var descriptor = FontDescriptorParser.ParseDescriptor("Arial Bold Italic", Zenlavo.Drawing.Internal.FontStyle.Regular);
        Assert.Equal("Arial", descriptor.FamilyName);
        Assert.Equal(FontWeight.Bold, descriptor.Weight);
        Assert.Equal(GraphicsFontStyle.Italic, descriptor.Style);
    }

    [Fact]
    public void ReportExportedToPdfHoldsTheText() {
        var document = CreateReport([new Item("Smoke detector", 7), new Item("Heat sensor", 3)]).GenerateDocument();
        using var stream = new MemoryStream();
        // The range runs from 1 to PageCount, so here pages are counted from 1.
        new PdfExporter().Export(document, stream, [new Range(1, document.PageCount)]);
        using var pdf = PdfReader.Open(new MemoryStream(stream.ToArray()), PdfDocumentOpenMode.Import);
        Assert.Equal(1, pdf.PageCount);
        string text = PdfText.Extract(pdf.Pages[0]);
        Assert.Contains("Smoke detector", text);
        Assert.Contains("Heat sensor", text);
        Assert.Contains("1 / 1", text);
    }

    [Fact]
    public void LongReportBreaksIntoNumberedPages() {
        // A hundred rows are more than one page holds, so pagination must produce several pages.
        var rows = Enumerable.Range(1, 100).Select(i => (object)new Item("Row " + i, i)).ToList();
        var document = CreateReport(rows).GenerateDocument();
        Assert.True(document.PageCount > 1);
        // GetPage is zero-based, so PageCount - 1 is the last page.
        var last = document.GetPage(document.PageCount - 1);
        var texts = last.Objects.OfType<RemTextObject>().Select(x => x.Text).ToList();
        // The header on the last page reads N / N; with three pages that is "3 / 3".
        Assert.Contains($"{document.PageCount} / {document.PageCount}", texts);
        Assert.Contains("Row 100", texts);
        // Every object on every page must end above the bottom margin; the 0.01 allows for float
        // rounding.
        Assert.All(Enumerable.Range(0, document.PageCount).Select(document.GetPage), page =>
            Assert.All(page.Objects, obj => Assert.True(obj.Bottom <= page.Height - page.Margins.Bottom + 0.01f)));
    }

    [Fact]
    public void ReportExportedToImagesGivesPngOfPageSize() {
        var document = CreateReport([new Item("Smoke detector", 7)]).GenerateDocument();
        using var stream = new MemoryStream();
        // Only the first page is rendered; the stream is rewound before decoding.
        new ImageExporter(MxImageFormat.Png, 100).Export(document.GetPage(0), stream);
        stream.Position = 0;
        using var bitmap = SKBitmap.Decode(stream);
        // Paper size in points scaled to 96 pixels per inch and rounded up; A4's 595.28-point
        // width gives ceil(793.7) = 794 pixels.
        Assert.Equal((int)Math.Ceiling(PaperKind.A4.GetPaperWidth() * 96 / 72), bitmap.Width);
        Assert.Equal((int)Math.Ceiling(PaperKind.A4.GetPaperHeight() * 96 / 72), bitmap.Height);
        // Every second pixel in each direction is sampled; a red channel below 128 counts as dark,
        // and more than 20 dark samples shows that text was drawn.
        int dark = 0;
        for(int y = 0; y < bitmap.Height; y += 2)
            for(int x = 0; x < bitmap.Width; x += 2)
                if(bitmap.GetPixel(x, y).Red < 128) dark++;
        Assert.True(dark > 20, "the text is drawn");
    }

    [Fact]
    public void XlsxExportHoldsCellsMergedBandRowAndGroup() {
        using var stream = new MemoryStream();
        var exporter = new XlsxDataAwareExporter(stream, true);
        // Columns, rows and cells are each opened and closed in sheet order by using blocks nested
        // inside the worksheet's block.
        using(var sheet = exporter.BeginWorkbook().CreateWorksheet()) {
            // Two columns, each 100 pixels wide.
            for(int i = 0; i < 2; i++)
                using(var column = sheet.BeginColumn())
                    column.WidthInPixels = 100;
            using(var band = sheet.BeginRow()) {
                using(var cell = band.CreateCell())
                    cell.Value = ExcelVariantValue.FromObject("Devices");
                // An empty second cell so the band row spans both columns that are merged below.
                using(band.CreateCell()) { }
                // Left 0, top 0, right 1, bottom 0 covers A1 and B1, as asserted after reading
                // back.
                sheet.MergedCells.Add(ExcelCellRange.FromLTRB(0, 0, 1, 0));
            }
            void Row(string name, int count) {
                using var row = sheet.BeginRow();
                using(var cell = row.CreateCell())
                    cell.Value = ExcelVariantValue.FromObject(name);
                using(var cell = row.CreateCell())
                    cell.Value = ExcelVariantValue.FromObject(count);
            }
            Row("Panel", 1);
            // Rows written inside the group get outline level 1; the Panel row before it stays at
            // level 0.
            using(sheet.BeginGroup(false)) {
                Row("Smoke detector", 7);
                Row("Heat sensor", 3);
            }
            sheet.SplitPosition = new ExcelCellPosition(0, 1);
        }
        // Called after the worksheet's using block has ended; the stream is then rewound for NPOI.
        exporter.EndWorkbook();

        stream.Position = 0;
        using var workbook = new XSSFWorkbook(stream);
        var read = workbook.GetSheetAt(0);
        Assert.Equal("Devices", read.GetRow(0).GetCell(0).StringCellValue);
        Assert.Equal(1, read.NumMergedRegions);
        Assert.Equal("A1:B1", read.GetMergedRegion(0).FormatAsString());
        // Sheet row 2 is Smoke detector, since row 0 is the merged band row and row 1 is Panel.
        Assert.Equal("Smoke detector", read.GetRow(2).GetCell(0).StringCellValue);
        Assert.Equal(7, read.GetRow(2).GetCell(1).NumericCellValue);
        Assert.Equal(0, read.GetRow(1).OutlineLevel);
        Assert.Equal(1, read.GetRow(2).OutlineLevel);
        Assert.Equal(1, read.GetRow(3).OutlineLevel);
    }
}

/// <summary>
/// Reads the text of a page written with Type0 fonts: the hex strings of its Tj operators,
/// mapped through each font's ToUnicode CMap.
/// </summary>
static class PdfText {
    /// <summary>
    /// Builds a single code-to-text map from every font before decoding, so a later font's entry
    /// for the same code overwrites an earlier one.
    /// </summary>
    public static string Extract(PdfPage page) {
        var map = new Dictionary<string, string>();
        var fonts = page.Resources.Elements.GetDictionary("/Font");
        foreach(var key in fonts.Elements.Keys) {
            var font = (PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)fonts.Elements[key]).Value;
            var cmap = (PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)font.Elements["/ToUnicode"]).Value;
            string text = cmap.Stream.ToString();
            foreach(Match m in Regex.Matches(text, "<([0-9A-F]{4})> <([0-9A-F]+)>"))
                map[m.Groups[1].Value] = string.Concat(Enumerable.Range(0, m.Groups[2].Value.Length / 4).Select(i => (char)Convert.ToInt32(m.Groups[2].Value.Substring(i * 4, 4), 16)));
        }
        var content = string.Concat(page.Contents.Elements.Select(x => ((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)x).Value).Stream.ToString()));
        var result = new System.Text.StringBuilder();
        // Each Tj hex string is cut into four-digit codes; unmapped codes add nothing and each
        // string ends with a newline.
        foreach(Match m in Regex.Matches(content, "<([0-9A-F]*)> Tj")) {
            var hex = m.Groups[1].Value;
            for(int i = 0; i + 4 <= hex.Length; i += 4)
                result.Append(map.TryGetValue(hex.Substring(i, 4), out var s) ? s : "");
            result.Append('\n');
        }
        return result.ToString();
    }
}
