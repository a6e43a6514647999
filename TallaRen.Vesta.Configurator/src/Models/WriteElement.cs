/*
 * Holds the state of one device write job. Fields marked ObservableProperty get generated
 * properties that raise change notifications for UI binding. NewConfig and RootDevice are plain
 * properties, so setting them notifies nothing.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.Models;

public sealed partial class WriteElement : ObservableObject
{
    [ObservableProperty]
    private string arguments = string.Empty;

    [ObservableProperty]
    private string filePath = string.Empty;

    [ObservableProperty]
    private bool isFail;

    [ObservableProperty]
    private bool isOk;

    [ObservableProperty]
    private EDeviceMode mode;

    [ObservableProperty]
    private string name = string.Empty;

    [ObservableProperty]
    private int progress;

    public string NewConfig { get; set; } = string.Empty;

    public Device? RootDevice { get; set; }
}
