// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): one piece of a rendered
// report (a line of text or a table), at a nesting level that the writers show as indentation.
namespace DevExpress.XtraPrinting;

public abstract class ReportBlock(int level)
{
    public int Level { get; } = level;
}
