using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.Media;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Keyboard LED: mode, colour and the devices or zones it shows.</summary>
public partial class Led : KeyboardElement
{
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(Status))] private ELedColor ledColor;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(ESwitchElement), nameof(Status))] private ELedMode? mode;
    [ObservableProperty] private bool sound;

    /// <summary>Shown name (the "Тип" column of the compare and access-key trees): the stored one, else the element's kind and number. Not copied with its settings.</summary>
    [JsonIgnore]
    public override string Name { get => base.Name is { Length: > 0 } name ? name : $"{TallaRen.Vesta.Common.ResManager.Led} {Address}"; set => base.Name = value; }

    [JsonIgnore] public List<LogicalElement> DeviceLogicalElements { get; set; } = [];
    [JsonIgnore] public List<LogicalElement> ZoneLogicalElements { get; set; } = [];

    /// <summary>What the LED's mode links it to (devices, zones or nothing).</summary>
    [NotMapped] [JsonIgnore] public ESwitchElement ESwitchElement => AccessKeyHelper.FromModeGroup(Mode);

    /// <summary>
    /// The lamp's three segments on the keyboard views, one per <see cref="ELedColor"/> (red, green, yellow): an LED
    /// given a mode shows the colour it lights in, an unused one stays dark (transparent).
    /// </summary>
    [NotMapped] [JsonIgnore]
    public IBrush[] Status => Enum.GetValues<ELedColor>().Select(color => Mode != null && color == LedColor ? ColorBrushes[color] : Brushes.Transparent).ToArray();

    private static readonly Dictionary<ELedColor, IBrush> ColorBrushes = new()
    {
        [ELedColor.Red] = Brushes.Red, [ELedColor.Green] = Brushes.LimeGreen, [ELedColor.Yellow] = Brushes.Yellow
    };

    [NotMapped] [JsonIgnore] public List<object> EntriesLogicalElementsList { get => LinkedLists.Get(DeviceLogicalElements, LinkedLists.IsEntry); set => LinkedLists.Set(DeviceLogicalElements, LinkedLists.IsEntry, value); }
    [NotMapped] [JsonIgnore] public List<object> ExitsLogicalElementsList { get => LinkedLists.Get(DeviceLogicalElements, LinkedLists.IsExit); set => LinkedLists.Set(DeviceLogicalElements, LinkedLists.IsExit, value); }
    [NotMapped] [JsonIgnore] public List<object> RaysLogicalElementsList { get => LinkedLists.Get(ZoneLogicalElements, LinkedLists.IsRay); set => LinkedLists.Set(ZoneLogicalElements, LinkedLists.IsRay, value); }
    [NotMapped] [JsonIgnore] public List<object> GroupsLogicalElementsList { get => LinkedLists.Get(ZoneLogicalElements, LinkedLists.IsGroup); set => LinkedLists.Set(ZoneLogicalElements, LinkedLists.IsGroup, value); }

    /// <summary>Back to an unused LED: no mode, no sound, nothing linked.</summary>
    public void ClearSetting()
    {
        Mode = null;
        Sound = false;
        DeviceLogicalElements.Clear();
        ZoneLogicalElements.Clear();
    }

    protected override IEnumerable<string> CompareProperties(KeyboardElement other)
    {
        foreach (var item in base.CompareProperties(other)) yield return item;
        if (other is not Led led) yield break;
        if (Mode != led.Mode) yield return nameof(Mode);
        if (LedColor != led.LedColor) yield return nameof(LedColor);
        if (Sound != led.Sound) yield return nameof(Sound);
        if (!SameElements(DeviceLogicalElements, led.DeviceLogicalElements) || !SameElements(ZoneLogicalElements, led.ZoneLogicalElements))
            yield return "Elements";
    }

    internal static bool SameElements(List<LogicalElement> a, List<LogicalElement> b) =>
        a.Select(item => item.AddressString).Order().SequenceEqual(b.Select(item => item.AddressString).Order());
}
