using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Models;

namespace TallaRen.Vesta.Vesta.DB.Entities.Base;

/// <summary>
/// Base of every stored element: key, element GUID and name. Raises PropertyChanged so views can bind two-way.
/// </summary>
public abstract partial class Entity : ObservableObject, IEntity
{
    private static readonly HashSet<Entity> LightElements = [];

    /// <summary>Developer mode (set by the main window); shows internal data.</summary>
    public static bool IsDevMode { get; set; }

    [JsonIgnore] public int Id { get; set; }

    [ObservableProperty] [property: JsonIgnore] private Guid elementGuid = Guid.NewGuid();

    private string name = string.Empty;

    /// <summary>Element name; virtual so a row that stands for another element (a tactic's zone) shows that one's name.</summary>
    public virtual string Name { get => name; set => SetProperty(ref name, value); }

    /// <summary>Validation results by property name; an unknown name reads as "no error".</summary>
    [NotMapped] [JsonIgnore] public ErrorDictionary Errors { get; protected set; } = new();

    /// <summary>Lit by the "highlight" menu; every lit element is listed by <see cref="GetLightElements"/>.</summary>
    [NotMapped] [JsonIgnore]
    public bool IsLight
    {
        get => LightElements.Contains(this);
        set
        {
            if (value ? LightElements.Add(this) : LightElements.Remove(this))
            {
                OnPropertyChanged();
                OnPropertyChanged(nameof(LightCell));
            }
        }
    }

    /// <summary>Background of the element's row cells (tactics, global tactics, scripts, keyboards, access keys): the highlight while lit, else none.</summary>
    [NotMapped] [JsonIgnore] public Avalonia.Media.IBrush LightCell => IsLight ? LightBrush : Avalonia.Media.Brushes.Transparent;
    private static readonly Avalonia.Media.IBrush LightBrush = new Avalonia.Media.Immutable.ImmutableSolidColorBrush(0xA0FFD54F);

    public static List<Entity> GetLightElements() => LightElements.ToList();

    /// <summary>True when the last validation left a warning or a critical error.</summary>
    [NotMapped] [JsonIgnore]
    public bool HasErrors => Errors.Values.Any(item => item.ErrorType != DevExpress.XtraEditors.DXErrorProvider.ErrorType.None);

    /// <summary>
    /// CRC-32 of the element's own stored values (names, numbers, flags, modes), leaving out keys,
    /// links and GUIDs, so an element read back from the device compares equal to the stored one.
    /// </summary>
    public uint GetCRC()
    {
        var text = string.Join("|", GetType().GetProperties()
            .Where(item => item.CanRead && item.CanWrite && item.GetIndexParameters().Length == 0
                           && item.Name != nameof(Id) && item.Name != nameof(ElementGuid) && !item.Name.EndsWith("Id")
                           && !Attribute.IsDefined(item, typeof(NotMappedAttribute)) && !Attribute.IsDefined(item, typeof(JsonIgnoreAttribute)))
            .Where(item => (Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType) is var type
                           && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)))
            .OrderBy(item => item.Name, StringComparer.Ordinal)
            .Select(item => $"{item.Name}={item.GetValue(this)}"));
        var crc = 0xFFFFFFFFu;
        foreach (var b in System.Text.Encoding.UTF8.GetBytes(text))
        {
            crc ^= b;
            for (var bit = 0; bit < 8; bit++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
        }
        return ~crc;
    }

    /// <summary>Sets one error entry and notifies bound views.</summary>
    protected void SetError(string property, string text, DevExpress.XtraEditors.DXErrorProvider.ErrorType type)
    {
        Errors[property] = new CustomErrorInfo(text, type);
        OnPropertyChanged(nameof(Errors));
    }

    protected void ClearError(string property) => SetError(property, string.Empty, DevExpress.XtraEditors.DXErrorProvider.ErrorType.None);
}
