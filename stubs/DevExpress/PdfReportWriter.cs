// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): writes the report's
// blocks as a PDF document (A4, page breaks, table headers repeated on each page) with PDFsharp.
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace DevExpress.XtraPrinting;

public sealed class PdfReportWriter
{
    private const double Margin = 36;
    private const double Indent = 14;
    private const double CellPadding = 3;

    private readonly PdfDocument document = new();
    private readonly bool landscape;
    private readonly XFont titleFont;
    private readonly XFont headerFont;
    private readonly XFont textFont;
    private readonly XFont boldFont;
    private XGraphics graphics;
    private PdfPage page;
    private double y;

    private PdfReportWriter(bool landscape)
    {
        ReportFontResolver.Register();
        this.landscape = landscape;
        titleFont = new XFont(ReportFontResolver.FamilyName, 14, XFontStyleEx.Bold);
        headerFont = new XFont(ReportFontResolver.FamilyName, 10, XFontStyleEx.Bold);
        textFont = new XFont(ReportFontResolver.FamilyName, 8.5);
        boldFont = new XFont(ReportFontResolver.FamilyName, 8.5, XFontStyleEx.Bold);
    }

    private double Bottom => page.Height.Point - Margin;

    public static void Write(IReadOnlyList<ReportBlock> blocks, bool landscape, string title, Stream stream)
    {
        var writer = new PdfReportWriter(landscape);
        writer.document.Info.Title = title ?? string.Empty;
        writer.NewPage();
        foreach (var block in blocks)
        {
            switch (block)
            {
                case ReportTextBlock text:
                    writer.WriteText(text);
                    break;
                case ReportTableBlock table:
                    writer.WriteTable(table);
                    break;
            }
        }

        writer.graphics.Dispose();
        writer.document.Save(stream, false);
    }

    private void NewPage()
    {
        graphics?.Dispose();
        page = document.AddPage();
        page.Size = PageSize.A4;
        page.Orientation = landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
        graphics = XGraphics.FromPdfPage(page);
        y = Margin;
    }

    private void WriteText(ReportTextBlock block)
    {
        var font = block.Style switch
        {
            ReportTextStyle.Title => titleFont,
            ReportTextStyle.Header => headerFont,
            _ => textFont
        };
        var x = Margin + block.Level * Indent;
        var lines = Wrap(block.Text, font, page.Width.Point - Margin - x);
        var lineHeight = font.GetHeight();
        // A header keeps the start of what follows (a table's captions and first row) on its page.
        var needed = lines.Count * lineHeight + (block.Style == ReportTextStyle.Text ? 0 : 5 * textFont.GetHeight());
        if (y + needed > Bottom && y > Margin)
        {
            NewPage();
        }

        y += block.Style == ReportTextStyle.Text ? 0 : lineHeight / 2;
        foreach (var line in lines)
        {
            graphics.DrawString(line, font, XBrushes.Black, x, y, XStringFormats.TopLeft);
            y += lineHeight;
        }
    }

    private void WriteTable(ReportTableBlock block)
    {
        var x = Margin + block.Level * Indent;
        var width = page.Width.Point - Margin - x;
        var total = block.Widths.Sum();
        var widths = block.Widths.Select(item => width * item / total).ToArray();
        var lineHeight = textFont.GetHeight();

        var header = block.Captions.ToArray();
        // The title, the column captions and the first row stay together on one page.
        var hasTitle = !string.IsNullOrEmpty(block.Title);
        var needed = (hasTitle ? lineHeight * 4 / 3 : 0) + RowHeight(header, widths, boldFont) +
                     RowHeight(block.Rows[0], widths, textFont);
        if (y + needed > Bottom && y > Margin)
        {
            NewPage();
        }

        if (hasTitle)
        {
            y += lineHeight / 3;
            graphics.DrawString(block.Title, boldFont, XBrushes.Black, x, y, XStringFormats.TopLeft);
            y += lineHeight;
        }

        DrawRow(header, widths, x, boldFont, XBrushes.LightGray);
        foreach (var row in block.Rows)
        {
            if (y + RowHeight(row, widths, textFont) > Bottom)
            {
                NewPage();
                DrawRow(header, widths, x, boldFont, XBrushes.LightGray);
            }

            DrawRow(row, widths, x, textFont, null);
        }

        y += lineHeight / 2;
    }

    private double RowHeight(string[] cells, double[] widths, XFont font)
    {
        var lines = cells.Select((cell, index) => Wrap(cell, font, widths[index] - 2 * CellPadding).Count).Max();
        return Math.Max(1, lines) * font.GetHeight() + 2 * CellPadding;
    }

    private void DrawRow(string[] cells, double[] widths, double x, XFont font, XBrush background)
    {
        var height = RowHeight(cells, widths, font);
        for (var index = 0; index < cells.Length; index++)
        {
            if (background is not null)
            {
                graphics.DrawRectangle(background, x, y, widths[index], height);
            }

            graphics.DrawRectangle(XPens.Gray, x, y, widths[index], height);
            var lineY = y + CellPadding;
            foreach (var line in Wrap(cells[index], font, widths[index] - 2 * CellPadding))
            {
                graphics.DrawString(line, font, XBrushes.Black, x + CellPadding, lineY, XStringFormats.TopLeft);
                lineY += font.GetHeight();
            }

            x += widths[index];
        }

        y += height;
    }

    /// <summary>Breaks the text into lines that fit the width (at spaces; a word too long is cut).</summary>
    private List<string> Wrap(string text, XFont font, double width)
    {
        var lines = new List<string>();
        foreach (var paragraph in (text ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
        {
            var line = string.Empty;
            foreach (var word in paragraph.Split(' '))
            {
                var candidate = line.Length == 0 ? word : line + " " + word;
                if (graphics.MeasureString(candidate, font).Width <= width)
                {
                    line = candidate;
                    continue;
                }

                if (line.Length != 0)
                {
                    lines.Add(line);
                }

                line = word;
                while (line.Length > 1 && graphics.MeasureString(line, font).Width > width)
                {
                    var cut = line.Length - 1;
                    while (cut > 1 && graphics.MeasureString(line[..cut], font).Width > width)
                    {
                        cut--;
                    }

                    lines.Add(line[..cut]);
                    line = line[cut..];
                }
            }

            lines.Add(line);
        }

        return lines;
    }
}
