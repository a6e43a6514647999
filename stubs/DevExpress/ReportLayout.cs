// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): the plain .repx layout
// the stand-in reads, and its binding to the report's JSON data.
//
// <Report Title="..." Landscape="true|false" DataMember="">      rendered once per row of the root data
//   <Text Style="Title|Header|Text">Zone {Address} {Name}</Text>  one line; {Field} takes the row's field
//   <Table DataMember="Devices" Title="...">                       one table row per item of the row's list
//     <Column Caption="Address" Field="Address" Width="1"/>       (an empty list draws nothing)
//   </Table>
//   <Band DataMember="FireZones"> ... </Band>                      its content once per item of the list, indented
// </Report>
// An empty or missing DataMember means the row itself; a list member that holds one object gives that one row.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DevExpress.XtraPrinting;

public sealed partial class ReportLayout
{
    private readonly XElement root;

    private ReportLayout(XElement root)
    {
        this.root = root;
    }

    public string Title => (string)root.Attribute("Title");

    public bool Landscape => (bool?)root.Attribute("Landscape") ?? false;

    public static ReportLayout Load(Stream stream)
    {
        var document = XDocument.Load(stream);
        if (document.Root?.Name.LocalName != "Report")
        {
            throw new InvalidDataException("The report layout has no <Report> root element.");
        }

        return new ReportLayout(document.Root);
    }

    /// <summary>Binds the layout to the data and returns the report's blocks in reading order.</summary>
    public List<ReportBlock> Build(JsonNode data, string title)
    {
        var blocks = new List<ReportBlock>();
        if (!string.IsNullOrEmpty(title))
        {
            blocks.Add(new ReportTextBlock(0, title, ReportTextStyle.Title));
        }

        foreach (var row in Rows(data, (string)root.Attribute("DataMember")))
        {
            Render(root, row, 0, blocks);
        }

        return blocks;
    }

    private static void Render(XElement container, JsonNode row, int level, List<ReportBlock> blocks)
    {
        foreach (var element in container.Elements())
        {
            switch (element.Name.LocalName)
            {
                case "Text":
                    var style = Enum.TryParse<ReportTextStyle>((string)element.Attribute("Style"), out var parsed)
                        ? parsed
                        : ReportTextStyle.Text;
                    blocks.Add(new ReportTextBlock(level, FieldPattern().Replace(element.Value.Trim(),
                        match => Value(row, match.Groups[1].Value)), style));
                    break;
                case "Table":
                    var columns = element.Elements("Column").ToList();
                    var rows = Rows(row, (string)element.Attribute("DataMember"))
                        .Select(item => columns.Select(column => Value(item, (string)column.Attribute("Field"))).ToArray())
                        .ToList();
                    if (rows.Count == 0)
                    {
                        break;
                    }

                    blocks.Add(new ReportTableBlock(level, (string)element.Attribute("Title"),
                        columns.Select(column => (string)column.Attribute("Caption") ?? string.Empty).ToList(),
                        columns.Select(column => (double?)column.Attribute("Width") ?? 1d).ToList(),
                        rows));
                    break;
                case "Band":
                    foreach (var item in Rows(row, (string)element.Attribute("DataMember")))
                    {
                        Render(element, item, level + 1, blocks);
                    }

                    break;
                default:
                    throw new InvalidDataException($"Unknown report layout element <{element.Name.LocalName}>.");
            }
        }
    }

    private static IEnumerable<JsonNode> Rows(JsonNode row, string dataMember)
    {
        var node = string.IsNullOrEmpty(dataMember) ? row : (row as JsonObject)?[dataMember];
        return node switch
        {
            JsonArray array => array.Where(item => item is not null)!,
            JsonObject item => [item],
            _ => []
        };
    }

    private static string Value(JsonNode row, string field)
    {
        var node = string.IsNullOrEmpty(field) ? null : (row as JsonObject)?[field];
        if (node is not JsonValue value)
        {
            return string.Empty;
        }

        return value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
    }

    [GeneratedRegex(@"\{(\w+)\}")]
    private static partial Regex FieldPattern();
}
