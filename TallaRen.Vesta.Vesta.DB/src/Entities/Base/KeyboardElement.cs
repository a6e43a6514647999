using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Vesta.DB.Entities.Base;

/// <summary>
/// Element drawn on a keyboard (key, LED, section, public LED) and the keyboard itself.
/// Elements belong to their keyboard through <see cref="Keyboard"/>.
/// </summary>
public abstract partial class KeyboardElement : Entity, IDescribed
{
    [ObservableProperty] [property: JsonIgnore] private int address;
    [ObservableProperty] private string description = string.Empty;
    [ObservableProperty] private double fontSize = 12;
    [ObservableProperty] private EOrientation orientation;

    [ObservableProperty] [property: NotMapped, JsonIgnore] [NotifyPropertyChangedFor(nameof(StatusElement))] private bool isSelected;

    /// <summary>
    /// Background of the element on the keyboard views: the selected element stands out, a lit one ("Высветить")
    /// shows the highlight, the others are transparent (and still take clicks).
    /// </summary>
    [NotMapped] [JsonIgnore]
    public IBrush StatusElement => IsSelected ? SelectedBrush : LightCell;

    private static readonly IBrush SelectedBrush = new ImmutableSolidColorBrush(0xA03399FF);

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.PropertyName == nameof(IsLight))
            OnPropertyChanged(nameof(StatusElement));
    }

    [JsonIgnore] public int? KeyboardId { get; set; }

    /// <summary>Keyboard holding this element (null on the keyboard itself).</summary>
    [JsonIgnore] public Keyboard? Keyboard { get; set; }

    /// <summary>ElementGuid of the owning element (the keyboard's device for a keyboard).</summary>
    [NotMapped] [JsonIgnore]
    public virtual string ParentElementId => Keyboard?.ElementGuid.ToString() ?? string.Empty;

    /// <summary>Message naming what differs from the same element read from the device; empty when equal.</summary>
    public string GetNoCompareMessage(KeyboardElement other)
    {
        var diff = CompareProperties(other).ToList();
        return diff.Count == 0 ? string.Empty : string.Join(", ", diff);
    }

    protected virtual IEnumerable<string> CompareProperties(KeyboardElement other)
    {
        if (Address != other.Address) yield return nameof(Address);
        if (GetType() != other.GetType()) yield return "Type";
    }
}
