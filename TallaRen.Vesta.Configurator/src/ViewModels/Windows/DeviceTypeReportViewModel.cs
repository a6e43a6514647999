/*
 * Builds a device-count report by system type and by panel, and lets the user keep edited numbers
 * between sessions. The constructor loads a saved JSON file if one exists; otherwise it builds the
 * lists from the live counts it was given. Save writes the current collections back to that same
 * file. Leaving edit mode deletes the file, so the next time the report opens it is built from
 * live data again. The summary strings are computed on demand from the two collections.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class DeviceTypeReportViewModel : ViewModelBase
{
    private readonly string deviceTypeFilePath;

    [ObservableProperty]
    private ObservableCollection<DeviceSystemItem> systems;

    [ObservableProperty]
    private ObservableCollection<PanelDevice> panels;

    [ObservableProperty]
    private bool allowEditingNumbers;

    #region ctor

    public DeviceTypeReportViewModel(Dictionary<EDeviceType, int> systems, List<PanelDevice> panels, IOptions<Database> options)
    {
        // The saved-report path is the connection string value with ".json" appended, so saved
        // edits belong to that connection string.
        deviceTypeFilePath = Option.GetConnectionStrings(options.Value) + ".json";

        // When the file exists, its contents replace the systems and panels arguments entirely; a
        // JSON null yields an empty report.
        var deserializedData = File.Exists(deviceTypeFilePath)
                            ? JsonSerializer.Deserialize<DeviceTypeData>(File.ReadAllText(deviceTypeFilePath)) ?? new DeviceTypeData()
                            : new DeviceTypeData
                              {
                                  Systems = systems.OrderByDescending(item => DeviceHelper.GetDevicePriority(item.Key))
                                                   .Select(item => new DeviceSystemItem(item.Key, item.Value)).ToList(),
                                  Panels = panels
                              };
        Systems = new(deserializedData.Systems);
        Panels = new(deserializedData.Panels);
    }

    #endregion

    #region Properities

    public string SystemCountDeviceType => string.Format(ResManager.CountDeviceType, Systems.Count);

    public string SystemTotalCount => string.Format(ResManager.CountDevices, Systems.Sum(item => item.Value));

    public string PanelCountDeviceType => string.Format(ResManager.CountDeviceType, Panels.Select(item => item.Type).Distinct().Count());

    /// <summary>
    /// Child panels (ParentId set) add their Number, and each root panel counts as one. For
    /// example, one root with children numbered 3 and 4 gives 3 + 4 + 1 = 8.
    /// </summary>
    public string PanelTotalCount => string.Format(ResManager.CountDevices, Panels.Where(item => item.ParentId != null)
                                                                                  .Sum(item => item.Number)
                                                                     + Panels.Count(item => item.ParentId == null));

    #endregion

    #region Command

    [RelayCommand]
    private void TurnOnEditMode() => AllowEditingNumbers = true;

    [RelayCommand]
    private void TurnOffEditMode()
    {
        AllowEditingNumbers = false;
        if (File.Exists(deviceTypeFilePath))
        {
            // Removing the file discards saved edits, so the next constructor call rebuilds from
            // the arguments it receives.
            File.Delete(deviceTypeFilePath);
        }
    }

    [RelayCommand]
    private void Save()
    {
        var serializedData = JsonSerializer.Serialize(new DeviceTypeData
                                                      {
                                                          Systems = Systems.ToList(),
                                                          Panels = Panels.ToList()
                                                      }, new JsonSerializerOptions { WriteIndented = true });

        File.WriteAllText(deviceTypeFilePath, serializedData);
    }

    #endregion
}
