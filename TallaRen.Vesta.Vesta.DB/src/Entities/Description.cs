using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Entry of the descriptions reference (loop and device descriptions), in a two-level tree.</summary>
public partial class Description : Entity
{
    [ObservableProperty] private string abbreviation = string.Empty;
    [ObservableProperty] private string notation = string.Empty;
    [ObservableProperty] private bool isDefaultDescription;

    [JsonIgnore] public int? ParentId { get; set; }
    [JsonIgnore] public Description? Parent { get; set; }
    public List<Description> Children { get; set; } = [];

    [NotMapped] [JsonIgnore] public Guid? ParentGuid => Parent?.ElementGuid;
    /// <summary>A group (no parent): the descriptions page shows it in bold.</summary>
    [NotMapped] [JsonIgnore] public bool IsRoot => Parent == null;
}
