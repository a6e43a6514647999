// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): how a text line is drawn.
namespace DevExpress.XtraPrinting;

public enum ReportTextStyle
{
    Text,
    Header,
    Title
}
