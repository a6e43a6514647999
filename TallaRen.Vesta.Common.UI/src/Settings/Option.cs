/*
 * Holds application options for Newtonsoft.Json and helpers that read the data source from a
 * Database connection string. Both helpers return an empty string unless Type is exactly "SQLite".
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Common.UI.Settings;

public sealed class Option
{
public Database Database { get; set; } = null!;
    public List<Configuration> Configurations { get; set; } = [];
    public string LastUpdateVersion { get; set; } = null!;
    public string Theme { get; set; }
    public WindowSettings Settings { get; set; } = new();
    public bool LogAnalogValue { get; set; }
    public bool ShouldCollectDeviceTypesAutomatically { get; set; }
    public bool ShouldCollectDeviceNamesAutomatically { get; set; }

    public static string GetConnectionStrings(Database database)
    {
        return database.Type switch
        {
            "SQLite" => GetSqLiteConnection(database.ConnectionStrings),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Keeps the text after the last backslash, so data\app.db yields app.db.
    /// </summary>
    public static string GetDbName(Database database)
    {
        return database.Type switch
        {
            "SQLite" => GetSqLiteConnection(database.ConnectionStrings).Split(@"\").Last(),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Matches key=value pairs separated by semicolons and returns the value for the exact key Data
    /// Source, so Data Source=data\app.db;Cache=Shared gives data\app.db. A missing key gives an
    /// empty string, and SingleOrDefault throws if the key appears twice.
    /// </summary>
    private static string GetSqLiteConnection(string connectionStrings)
    {
        Regex regex = new("([^=]*)=([^;]*)[;]?");
        return regex.Matches(connectionStrings)
            .SingleOrDefault(item => string.Equals(item.Groups[1].Value, "Data Source",
                StringComparison.Ordinal))
            ?.Groups[2].Value ?? string.Empty;
    }
}

public sealed class Database
{
    public string Type { get; set;}
    public string ConnectionStrings { get; set; }
}
