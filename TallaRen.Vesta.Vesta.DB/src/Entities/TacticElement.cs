using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>One zone or device in a tactic, with its role.</summary>
public partial class TacticElement : Entity
{
    [ObservableProperty] private ETypeTacticElement type;

    public int? TacticId { get; set; }
    public Tactic? Tactic { get; set; }

    public int? LogicalElementId { get; set; }
    public LogicalElement? LogicalElement { get; set; }

    /// <summary>The tactic's row shows (and stores) the name of the zone or device it holds.</summary>
    public override string Name { get => LogicalElement?.Name ?? base.Name; set => base.Name = value; }
}
