// Stand-in for DevExpress.DataAccess.Json.CustomJsonSource (DevExpress is not served here):
// report data given as a JSON string (CreateReportService builds it with Newtonsoft.Json).
namespace DevExpress.DataAccess.Json;

public class CustomJsonSource(string json)
{
    public string Json { get; } = json;
}
