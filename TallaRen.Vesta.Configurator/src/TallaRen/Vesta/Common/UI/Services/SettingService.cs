/*
 * Keeps the configurator's UI preferences (grid column layouts, language, diagnostics refresh
 * interval and a rights string) in one immutable record, and reads and writes that record as
 * indented JSON through one cached service. The file path is the executable's folder joined with
 * Constants.SettingFilePath, or a relative fallback when the process path is unavailable. Read
 * loads and deserializes the file, repairs two values it treats as outdated, and writes the
 * repaired record back through Save. On most failures Read logs and returns DefaultValues instead
 * of throwing. Save reports its outcome as a Result<string>, which Read inspects only to log
 * failures.
 */
#nullable enable

using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.UI.Services;

/// <summary>
/// Immutable settings snapshot changed only through with-expressions, which run the copy
/// constructor below and then assign the listed properties. Any added property must also be copied
/// there, or a with-expression resets it to its initializer, and it must be hashed in GetHashCode.
/// </summary>
public sealed record ConfiguratorUiSetting
{
    public string CommBoardColumnConfig { get; init; } = string.Empty;
    public string LgvModuleColumnConfig { get; init; } = string.Empty;
    public string CommModuleColumnConfig { get; init; } = string.Empty;
    public string ParserModuleColumnConfig { get; init; } = string.Empty;
    public string EntriesGridTreeColumnConfig { get; init; } = string.Empty;

    public Language UserLanguage { get; init; } = Language.En;

    /// <summary>
    /// This is the starting value, and Read also writes it in when a stored file holds 0.
    /// </summary>
    public int DiagnosticsRefreshTimeMs { get; init; } = 500;

    /// <summary>
    ///     Rights stored as "int,string"
    /// </summary>
    public string Right { get; init; } = $"{TallaRen.Vesta.Common.Rights.Library},AdminAccount";

    /// <summary>
    /// System.Text.Json deserializes through this parameterless constructor, so properties absent
    /// from the JSON keep the initializers above.
    /// </summary>
    public ConfiguratorUiSetting() {}

    // copy-ctor
    public ConfiguratorUiSetting(ConfiguratorUiSetting source)
    {
        this.CommBoardColumnConfig       = source.CommBoardColumnConfig;
        this.LgvModuleColumnConfig       = source.LgvModuleColumnConfig;
        this.CommModuleColumnConfig      = source.CommModuleColumnConfig;
        this.ParserModuleColumnConfig    = source.ParserModuleColumnConfig;
        this.EntriesGridTreeColumnConfig = source.EntriesGridTreeColumnConfig;
        this.UserLanguage                = source.UserLanguage;
        this.DiagnosticsRefreshTimeMs    = source.DiagnosticsRefreshTimeMs;
        this.Right                       = source.Right;
    }

    /// <summary>
    /// Folds the eight properties in a fixed order using ordinal string hashes. This matches the
    /// ordinal string equality of the record's generated Equals, so equal records hash alike. The
    /// multiply-and-add makes order matter, so swapping two column configs changes the hash.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = 486187739;
        hash = hash * -1521134295 + this.CommBoardColumnConfig.GetHashCode(StringComparison.Ordinal);
        hash = hash * -1521134295 + this.LgvModuleColumnConfig.GetHashCode(StringComparison.Ordinal);
        hash = hash * -1521134295 + this.CommModuleColumnConfig.GetHashCode(StringComparison.Ordinal);
        hash = hash * -1521134295 + this.ParserModuleColumnConfig.GetHashCode(StringComparison.Ordinal);
        hash = hash * -1521134295 + this.EntriesGridTreeColumnConfig.GetHashCode(StringComparison.Ordinal);
        hash = hash * -1521134295 + this.UserLanguage.GetHashCode();
        hash = hash * -1521134295 + this.DiagnosticsRefreshTimeMs.GetHashCode();
        hash = hash * -1521134295 + this.Right.GetHashCode(StringComparison.Ordinal);
        return hash;
    }
}

public sealed class SettingService : IDataService<ConfiguratorUiSetting>
{
    private readonly JsonSerializerOptions _jsonSerializerOptions;

    private readonly string settingPath;

    private static readonly UTF8Encoding UTF8NoBOM = new(false);

    private static SettingService? _instance;

    /// <summary>
    /// Created on first access and cached in _instance afterwards. When the executable path or its
    /// directory can't be found, the constructor gets no path, repeats the same lookup and ends on
    /// its relative fallback. Otherwise the path under the executable's folder is passed in
    /// directly. Every branch starts from a fresh default record.
    /// </summary>
    public static SettingService Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            else
            {
                var exePath = Process.GetCurrentProcess().MainModule?.FileName;

                if (exePath is null)
                {
                    var defaultValue = new ConfiguratorUiSetting();
                    _instance = new SettingService(defaultValue);

                    return _instance;
                }

                var exeDir = Path.GetDirectoryName(exePath);

                if (exeDir is null)
                {
                    var defaultValue = new ConfiguratorUiSetting();
                    _instance = new SettingService(defaultValue);

                    return _instance;
                }

                var settingPath = Path.Combine(exeDir, Constants.SettingFilePath);

                var defaultSetting = new ConfiguratorUiSetting();
                _instance = new SettingService(defaultSetting, settingPath);

                return _instance;
            }
        }
    }

    public SettingService(ConfiguratorUiSetting defaultValue, string? settingPath = null)
    {
        // Relative fallback, resolved against the process's current working directory when used.
        const string path = $@"Configurator\SettingForConfigurator.json";

        // Enums such as UserLanguage are written and read as camelCase names rather than numbers,
        // and output is indented.
        this._jsonSerializerOptions = new()
                                      {
                                          Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) },
                                          WriteIndented = true
                                      };

        // A path passed by the caller wins. Otherwise the file is Constants.SettingFilePath under
        // the executable's folder, or the relative fallback when that folder can't be determined.
        if (settingPath is null)
        {
            var exePath = Process.GetCurrentProcess().MainModule?.FileName;

            if (exePath is not null)
            {
                var exeDir = Path.GetDirectoryName(exePath);

                if (exeDir is not null)
                {
                    this.settingPath = Path.Combine(exeDir, Constants.SettingFilePath);
                }
                else
                {
                    this.settingPath = path;
                }
            }
            else
            {
                this.settingPath = path;
            }
        }
        else
        {
            this.settingPath = settingPath;
        }

        this.DefaultValues = defaultValue;
    }

    public string SettingPath => this.settingPath;

    public ConfiguratorUiSetting DefaultValues { get; }

    /// <summary>
    /// Never throws. It returns the stored record, possibly repaired, or DefaultValues when the
    /// file is absent, unreadable or invalid. Save runs only for a null payload, a repair or a
    /// DirectoryNotFoundException. A missing file goes to the general catch and is only logged, so
    /// no file is created on that path.
    /// </summary>
    public ConfiguratorUiSetting Read()
    {
        try
        {
            // Because the folder is created first, a missing file then fails with
            // FileNotFoundException rather than DirectoryNotFoundException.
            var directoryPath = Path.GetDirectoryName(this.settingPath);

            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            var file = File.ReadAllText(this.settingPath, Encoding.UTF8);

            var setting = JsonSerializer.Deserialize<ConfiguratorUiSetting>(file, this._jsonSerializerOptions);

            // Null only when the file's JSON is the literal null. The defaults are then written
            // over it and returned even if that write fails.
            if (setting is null)
            {
                var defaultValues = this.DefaultValues;
                var saveResult = this.Save(defaultValues);

                switch (saveResult)
                {
                    case Result<string>.Success:
                    {
                        break;
                    }
                    case Result<string>.Failure failureResult:
                    {
                        Logger.Instance.Error($"{failureResult.Message}, {this.settingPath}");
                        break;
                    }
                }

                return defaultValues;
            }

            // Both checks below rewrite values in memory and share this flag, so a file needing
            // both repairs is still saved only once.
            var isOldVersionOfFile = false;

            // Any rights string other than this exact list is replaced by the record's default
            // rights, so an edited or differing list never survives a Read.
            if (setting.Right != "1,CoreAccess,1,AgvDiagnostics,1,BoardsDiagnostics,1,BiddersManager,1,CoreSettings,1,LoadingUnitsManager,1,VestaEditorAccess,1,DevelopTools,1,AdminAccount")
            {
                setting = setting with { Right = $"{TallaRen.Vesta.Common.Rights.Library},AdminAccount" };
                isOldVersionOfFile = true;
            }

            // A stored 0 is replaced by the same 500 ms default the record starts with.
            if (setting.DiagnosticsRefreshTimeMs == 0)
            {
                setting = setting with { DiagnosticsRefreshTimeMs = 500 };
                isOldVersionOfFile = true;
            }

            // The repaired record is returned whether or not the write succeeds; a failed write is
            // only logged.
            if (isOldVersionOfFile)
            {
                var result = this.Save(setting);
                switch (result)
                {
                    case Result<string>.Success:
                    {
                        break;
                    }
                    case Result<string>.Failure failureResult:
                    {
                        Logger.Instance.Error($"{failureResult.Message}, {this.settingPath}");
                        break;
                    }
                }
            }

            return setting;
        }
        catch (DirectoryNotFoundException)
        {
            // Reached when a DirectoryNotFoundException escapes the steps above. A Configurator
            // folder is created relative to the working directory, then the defaults are saved to
            // settingPath. Any failure here is logged, and Read still returns the defaults.
            try
            {
                Directory.CreateDirectory(@"Configurator");
                var result = this.Save(this.DefaultValues);
                switch (result)
                {
                    case Result<string>.Success :
                    {
                        break;
                    }
                    case Result<string>.Failure failureResult:
                    {
                        Logger.Instance.Error($"{failureResult.Message}, {this.settingPath}");
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"{e.Message}, {this.settingPath}");
            }

            return this.DefaultValues;
        }
        catch (Exception e)
        {
            // Covers a missing file, malformed JSON and I/O errors: the error is logged with the
            // path and nothing is written.
            Logger.Instance.Error($"{e.Message}, {this.settingPath}");
        }

        return this.DefaultValues;
    }

    /// <summary>
    /// Serializes with the same options Read uses, creates the target folder if needed and
    /// overwrites the whole file. Success carries the text SettingUpdatedSuccess. Failure carries
    /// the exception message followed by the localized error resource, and no exception escapes.
    /// </summary>
    public Result<string> Save(ConfiguratorUiSetting item)
    {
        try
        {
            var serializedItem = JsonSerializer.Serialize(item, this._jsonSerializerOptions);

            var directoryPath = Path.GetDirectoryName(this.settingPath);

            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // Written as UTF-8 without a byte order mark; Read's File.ReadAllText accepts the file
            // with or without one.
            File.WriteAllText(this.settingPath, serializedItem, UTF8NoBOM);

            return Result<string>.Ok("SettingUpdatedSuccess");
        }
        catch (Exception e)
        {
            return Result<string>.Fail($"{e.Message} {Resources.SettingUpdatedError}");
        }
    }
}
