// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): a line of report text.
namespace DevExpress.XtraPrinting;

public sealed class ReportTextBlock(int level, string text, ReportTextStyle style) : ReportBlock(level)
{
    public string Text { get; } = text;

    public ReportTextStyle Style { get; } = style;
}
