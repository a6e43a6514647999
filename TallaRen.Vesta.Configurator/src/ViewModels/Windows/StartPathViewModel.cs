/*
 * Lets the user create or open a configuration file through a file picker, records the file in the
 * option's configuration list and closes the window with true once a file is chosen. Setting Path
 * points the database connection string at that file. Setting Configuration does the same and also
 * rewrites appsettings.json in the application folder with the whole option object. Create and
 * Open differ only in the picker used and in Create deleting any existing file at the chosen path.
 */
using Avalonia.Platform.Storage;
using TallaRen.Vesta.Common.UI.Settings;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class StartPathViewModel : ViewModelBase
{
    public StartPathViewModel(Option option)
    {
        path = string.Empty;
        Option = option;
    }

    [ObservableProperty] private string path;
    public Option Option { get; }
    [ObservableProperty] private Configuration configuration;

    [RelayCommand]
    private async Task Create(Window window)
    {
        var file = await window.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            FileTypeChoices = [new FilePickerFileType("Файл конфигурации Melradex Vesta(*.svc)")
            {
                Patterns = ["*.svc"]
            }]
        });
        if (file is null) return;

        Path = file.Path.LocalPath;
        // A file already at the chosen path is deleted, so the new configuration starts without
        // any file on disk.
        if (File.Exists(Path))
            File.Delete(Path);

        // Entries are matched by exact FullPath string, so a path that is already listed only gets
        // its LastOpen refreshed instead of being added a second time.
        Configuration? config = Option.Configurations.FirstOrDefault(item => item.FullPath == Path);
        if (config != null)
        {
            config.LastOpen = DateTime.Now;
        }
        else
        {
            config = new Configuration
            {
                FullPath = Path,
                Name = System.IO.Path.GetFileName(Path),
                LastOpen = DateTime.Now,
                FolderPath = System.IO.Path.GetDirectoryName(Path)!
            };
            Option.Configurations.Add(config);
        }
        Configuration = config;
        window.Close(true);
    }

    [RelayCommand]
    private async Task Open(Window window)
    {
        var file = await window.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            FileTypeFilter = [new FilePickerFileType("Файл конфигурации Melradex Vesta(*.svc)")
            {
                Patterns = ["*.svc"]
            }]
        });
        // An empty result means the picker was dismissed, and only the first chosen file is used.
        if (file.Count == 0) return;

        Path = file[0].Path.LocalPath;
        Configuration? config = Option.Configurations.FirstOrDefault(item => item.FullPath == Path);
        if (config != null)
        {
            config.LastOpen = DateTime.Now;
        }
        else
        {
            config = new Configuration
            {
                FullPath = Path,
                Name = System.IO.Path.GetFileName(Path),
                LastOpen = DateTime.Now,
                FolderPath = System.IO.Path.GetDirectoryName(Path)!
            };
            Option.Configurations.Add(config);
        }
        Configuration = config;
        window.Close(true);
    }

    partial void OnPathChanged(string value) => Option.Database.ConnectionStrings = $"Data Source={value}";

    /// <summary>
    /// When a file is chosen this runs after OnPathChanged, so the connection string is set again
    /// from FullPath, which holds the same path.
    /// </summary>
    partial void OnConfigurationChanged(Configuration value)
    {
        if (value is null) return;
        Option.Database.ConnectionStrings = $"Data Source={value.FullPath}";

        value.LastOpen = DateTime.Now;
        string path = System.IO.Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        string json = JsonConvert.SerializeObject(Option, Formatting.Indented);
        File.WriteAllText(path, json);
    }
}
