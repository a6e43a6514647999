using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Keyboard public (general) LED: its type, failure type and the devices it shows.</summary>
public partial class PublicLed : KeyboardElement
{
    [ObservableProperty] private ELedType type;
    [ObservableProperty] private EFailType failType;
    [ObservableProperty] private bool use;
    [ObservableProperty] private bool sound;

    /// <summary>Shown name (the "Тип" column of the compare and access-key trees): the stored one, else the element's kind and number. Not copied with its settings.</summary>
    [JsonIgnore]
    public override string Name
    {
        get => base.Name is { Length: > 0 } name ? name : $"{TallaRen.Vesta.Common.ResManager.Led} {typeof(ELedType).GetFields().Where(item => item.IsStatic && Equals(item.GetValue(null), Type)).SelectMany(item => item.GetCustomAttributes(false).OfType<System.ComponentModel.DataAnnotations.DisplayAttribute>()).FirstOrDefault()?.GetName() ?? Type.ToString()}";
        set => base.Name = value;
    }

    [JsonIgnore] public List<LogicalElement> Devices { get; set; } = [];

    /// <summary>Back to an unused public LED.</summary>
    public void ClearSettings()
    {
        Use = false;
        Sound = false;
        FailType = default;
        Devices.Clear();
    }

    protected override IEnumerable<string> CompareProperties(KeyboardElement other)
    {
        foreach (var item in base.CompareProperties(other)) yield return item;
        if (other is not PublicLed led) yield break;
        if (Type != led.Type) yield return nameof(Type);
        if (Use != led.Use) yield return nameof(Use);
        if (Sound != led.Sound) yield return nameof(Sound);
        if (FailType != led.FailType) yield return nameof(FailType);
        if (!Led.SameElements(Devices, led.Devices)) yield return nameof(Devices);
    }
}
