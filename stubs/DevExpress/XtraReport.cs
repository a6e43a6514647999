// Stand-in for DevExpress.XtraReports.UI.XtraReport (DevExpress is not served here): loads a plain
// .repx layout (the form ReportLayout reads), binds it to a filled JsonDataSource and exports the
// result as a real PDF (PDFsharp) or XLSX (NPOI) document.
using DevExpress.DataAccess.Json;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI;

public class XtraReport
{
    private ReportLayout layout;
    private string title;
    private bool landscape;

    public object DataSource { get; set; }

    /// <summary>
    /// Loads the layout's bands; with <paramref name="applySettings"/> the layout's report settings
    /// (title, page orientation) also replace this report's own.
    /// </summary>
    public void LoadLayoutFromXml(Stream stream, bool applySettings)
    {
        layout = ReportLayout.Load(stream);
        if (applySettings)
        {
            title = layout.Title;
            landscape = layout.Landscape;
        }
    }

    public Task ExportToPdfAsync(Stream stream)
    {
        return Task.Run(() => PdfReportWriter.Write(Build(), landscape, title, stream));
    }

    public Task ExportToXlsxAsync(Stream stream)
    {
        return Task.Run(() => XlsxReportWriter.Write(Build(), title, stream));
    }

    private List<ReportBlock> Build()
    {
        if (layout is null)
        {
            throw new InvalidOperationException("No report layout is loaded.");
        }

        if (DataSource is not JsonDataSource source)
        {
            throw new InvalidOperationException("The report's data source is not a JsonDataSource.");
        }

        if (source.Data is null)
        {
            source.Fill();
        }

        return layout.Build(source.Data, title);
    }
}
