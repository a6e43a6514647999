using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>Device written to on its own (panel, POO, interface converter): keeps the last written configuration.</summary>
public partial class RootDevice : Device
{
    [ObservableProperty] private uint version;
    [ObservableProperty] private bool checkConnectRs1;
    [ObservableProperty] private bool checkConnectRs2;
    [ObservableProperty] private string? oldConfig;

    /// <summary>Configuration just built for writing.</summary>
    [NotMapped] public string? NewConfig { get; set; }

    /// <summary>True when the configuration built now equals the one last written to the device.</summary>
    public bool CompareConfig() => OldConfig == NewConfig;
}
