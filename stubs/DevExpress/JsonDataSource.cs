// Stand-in for DevExpress.DataAccess.Json.JsonDataSource (DevExpress is not served here):
// Fill() parses the JSON of its source; the XtraReport stand-in binds its layout to the parsed rows.
using System.Text.Json.Nodes;

namespace DevExpress.DataAccess.Json;

public class JsonDataSource
{
    public CustomJsonSource JsonSource { get; set; }

    /// <summary>The parsed data: an array of rows or a single row (null until filled).</summary>
    internal JsonNode Data { get; private set; }

    public void Fill()
    {
        Data = JsonNode.Parse(JsonSource.Json);
    }
}
