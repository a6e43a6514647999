using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Tactic (partition) of a panel, or a global tactic when it has no panel.</summary>
public partial class Tactic : Entity
{
    /// <summary>Most output zones one tactic may hold.</summary>
    public static int MaxCountOutputZone => 32;

    [ObservableProperty] private int flagNumber;
    [ObservableProperty] private EGlobalTactic globalTactic;
    [ObservableProperty] private ETacticType type;

    public int? ParentPanelId { get; set; }
    public Panel? ParentPanel { get; set; }

    public List<TacticElement> TacticElements { get; set; } = [];

    /// <summary>A tactic is a leaf of the Tactics page's panel tree.</summary>
    [NotMapped] public bool HasChildren => false;
    [NotMapped] public string LocalName => ParentPanel == null ? Name : $"{ParentPanel.AddressString} {Name}";
}
