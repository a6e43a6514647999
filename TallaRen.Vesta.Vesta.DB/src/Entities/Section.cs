using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Keyboard section: one zone with its fire zones and the door, leakage and done-ok devices.</summary>
public partial class Section : KeyboardElement
{
    [ObservableProperty] private bool leakageSound;

    /// <summary>Shown name (the "Тип" column of the compare and access-key trees): the stored one, else the element's kind and number. Not copied with its settings.</summary>
    [JsonIgnore]
    public override string Name { get => base.Name is { Length: > 0 } name ? name : $"{TallaRen.Vesta.Common.ResManager.KeyboardSection} {Address}"; set => base.Name = value; }

    public int? ZoneId { get; set; }
    [JsonIgnore] public Group? Zone { get; set; }

    [JsonIgnore] public List<Ray> FireZones { get; set; } = [];
    [JsonIgnore] public List<Device> DoorDevices { get; set; } = [];
    [JsonIgnore] public List<Device> LeakageDevices { get; set; } = [];
    [JsonIgnore] public List<Device> DoneOkDevices { get; set; } = [];

    /// <summary>Back to an unused section.</summary>
    public void ClearSettings()
    {
        Zone = null;
        LeakageSound = false;
        FireZones.Clear();
        DoorDevices.Clear();
        LeakageDevices.Clear();
        DoneOkDevices.Clear();
    }

    protected override IEnumerable<string> CompareProperties(KeyboardElement other)
    {
        foreach (var item in base.CompareProperties(other)) yield return item;
        if (other is not Section section) yield break;
        if (Zone?.Address != section.Zone?.Address) yield return nameof(Zone);
        if (LeakageSound != section.LeakageSound) yield return nameof(LeakageSound);
        if (!FireZones.Select(item => item.Address).Order().SequenceEqual(section.FireZones.Select(item => item.Address).Order()))
            yield return nameof(FireZones);
    }
}
