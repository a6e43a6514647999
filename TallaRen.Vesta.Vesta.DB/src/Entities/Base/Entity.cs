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

    [ObservableProperty] private string name = string.Empty;

    /// <summary>Validation results by property name; an unknown name reads as "no error".</summary>
    [NotMapped] [JsonIgnore] public ErrorDictionary Errors { get; } = new();

    /// <summary>Lit by the "highlight" menu; every lit element is listed by <see cref="GetLightElements"/>.</summary>
    [NotMapped] [JsonIgnore]
    public bool IsLight
    {
        get => LightElements.Contains(this);
        set
        {
            if (value ? LightElements.Add(this) : LightElements.Remove(this))
                OnPropertyChanged();
        }
    }

    public static List<Entity> GetLightElements() => LightElements.ToList();

    /// <summary>Sets one error entry and notifies bound views.</summary>
    protected void SetError(string property, string text, DevExpress.XtraEditors.DXErrorProvider.ErrorType type)
    {
        Errors[property] = new CustomErrorInfo(text, type);
        OnPropertyChanged(nameof(Errors));
    }

    protected void ClearError(string property) => SetError(property, string.Empty, DevExpress.XtraEditors.DXErrorProvider.ErrorType.None);
}
