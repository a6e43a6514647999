using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

/// <summary>Action a script runs.</summary>
public partial class ActionScriptElement : ScriptElement
{
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsEditInterval))] private EActionScript eActionScript;
    [ObservableProperty] private int interval;

    public int? ActionScriptId { get; set; }
    public Script? ActionScript { get; set; }

    /// <summary>Only timer actions take an interval.</summary>
    [NotMapped] public bool IsEditInterval => ConditionElement == EConditionElement.Timer;

    /// <summary>
    /// Device and zone actions concern a panel only when one of their elements lies under it (first address
    /// part); panel, tactic and timer actions concern every panel.
    /// </summary>
    public bool IsNeedPanelAction(IAddress panel) => ConditionElement switch
    {
        _ when ConditionElement.Is("Device", "Zone", "ClosedZone", "ClosingZone") =>
            Elements.Any(item => item.Address.Split('.').First() == panel.AddressString),
        _ => true
    };
}
