/*
 * One stored configuration entry. LastOpenString is excluded from JSON and shows LastOpen as
 * day.month.two-digit-year with a 24-hour time.
 */
using Newtonsoft.Json;

namespace TallaRen.Vesta.Common.UI.Settings;

public sealed class Configuration
{
    public string Name { get; set; } = string.Empty;

    public string FolderPath { get; set; } = string.Empty;

    public string FullPath { get; set; } = string.Empty;

    public DateTime LastOpen { get; set; }

    [JsonIgnore]
    public string LastOpenString => LastOpen.ToString("dd.MM.yy HH:mm:ss");
}
