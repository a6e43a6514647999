// Stand-in for Salaros.Configuration (the INI reader/writer SyvaRa uses), which is not served here.
// It holds only the members SyvaRa calls and hands the file work on to the served ini-parser package.
using System.Globalization;
using IniParser;
using IniParser.Model;

namespace Salaros.Configuration
{
    [Flags]
    public enum MultiLineValues
    {
        NotAllowed = 0,
        Simple = 1,
        QuoteDelimitedValues = 2,
        AllowValuelessKeys = 4,
        AllowEmptyTopSection = 8,
    }

    public class ConfigParserSettings
    {
        /// <summary>
        /// This setting is stored but never read here, so it does not change how files are parsed,
        /// unlike in Salaros.Configuration.
        /// </summary>
        public MultiLineValues MultiLineValues { get; set; }

        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;
    }

    public class ConfigParser
    {
        private readonly string path;
        private readonly ConfigParserSettings settings;
        private readonly FileIniDataParser parser = new FileIniDataParser();
        private readonly IniData data;

        public ConfigParser(string path, ConfigParserSettings settings = null)
        {
            this.path = path;
            this.settings = settings ?? new ConfigParserSettings();
            parser.Parser.Configuration.AllowDuplicateKeys = true;
            parser.Parser.Configuration.OverrideDuplicateKeys = true;
            parser.Parser.Configuration.SkipInvalidLines = true;
            data = File.Exists(path) ? parser.ReadFile(path) : new IniData();
        }

        public string GetValue(string section, string key) =>
            data.Sections.ContainsSection(section) ? data[section][key] : null;

        public string[] GetArrayValue(string section, string key) =>
            GetValue(section, key)?.Split(new[] { '\n', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            ?? Array.Empty<string>();

        public void SetValue(string section, string key, string value)
        {
            if (!data.Sections.ContainsSection(section))
                data.Sections.AddSection(section);
            data[section][key] = value;
        }

        public void SetValue(string section, string key, bool value) => SetValue(section, key, value.ToString(settings.Culture));

        public void SetValue(string section, string key, double value) => SetValue(section, key, value.ToString(settings.Culture));

        public void Save() => parser.WriteFile(path, data);
    }
}
