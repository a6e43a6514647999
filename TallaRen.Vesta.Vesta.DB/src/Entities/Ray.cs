using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Fire zone (ray) of a panel: the entries in it and the exits it drives.</summary>
public partial class Ray : Entity
{
    [ObservableProperty] private int? address;
    [ObservableProperty] private string addressString = string.Empty;
    [ObservableProperty] private EAlgorithm algorithm;
    [ObservableProperty] private ERayType? eRayType;
    [ObservableProperty] private EStateWhileReask reask;
    [ObservableProperty] private int reaskTime;
    [ObservableProperty] private EStateBlocked blocked;

    public int? ParentPanelId { get; set; }
    private Panel? parentPanel;
    /// <summary>Owning panel; the add windows set it after the address, which gives the fire zone its dotted address.</summary>
    public Panel? ParentPanel
    {
        get => parentPanel;
        set { parentPanel = value; if (value != null && Address != null) AddressString = $"{value.Address}.{Address}"; }
    }

    public LogicalElement? LogicalElement { get; set; }

    public List<Device> ExitsDevices { get; set; } = [];

    /// <summary>Devices placed in this fire zone (the device rows under its tree).</summary>
    private IEnumerable<Device> DevicesInZone =>
        LogicalElement == null ? [] : Flatten(LogicalElement).Select(item => item.Device).OfType<Device>().Distinct();

    [NotMapped] public List<Entity> FireDevicesList => DevicesInZone.OfType<EntryDevice>().Where(item => item.TypeEntry.Is("Fire")).Cast<Entity>().ToList();
    [NotMapped] public List<Entity> AttentionDevicesList => DevicesInZone.OfType<EntryDevice>().Where(item => !item.TypeEntry.Is("Fire", "Failure")).Cast<Entity>().ToList();
    [NotMapped] public List<Entity> DefectDevicesList => DevicesInZone.OfType<EntryDevice>().Where(item => item.TypeEntry.Is("Failure")).Cast<Entity>().ToList();
    [NotMapped] public int CountDetector => DevicesInZone.Count();

    public int GetDevicesInZone() => DevicesInZone.Count();

    /// <summary>Takes the settings (not name, address or links) of another fire zone.</summary>
    public void CopySetting(Ray source)
    {
        Algorithm = source.Algorithm;
        ERayType = source.ERayType;
        Reask = source.Reask;
        ReaskTime = source.ReaskTime;
        Blocked = source.Blocked;
    }

    private static IEnumerable<LogicalElement> Flatten(LogicalElement element) =>
        element.Children.SelectMany(item => Flatten(item).Prepend(item));
}
