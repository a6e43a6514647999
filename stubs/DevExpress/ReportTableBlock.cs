// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): a table of report rows
// (column captions and relative widths from the layout, cell texts from the data).
namespace DevExpress.XtraPrinting;

public sealed class ReportTableBlock(int level, string title, IReadOnlyList<string> captions,
    IReadOnlyList<double> widths, IReadOnlyList<string[]> rows) : ReportBlock(level)
{
    public string Title { get; } = title;

    public IReadOnlyList<string> Captions { get; } = captions;

    public IReadOnlyList<double> Widths { get; } = widths;

    public IReadOnlyList<string[]> Rows { get; } = rows;
}
