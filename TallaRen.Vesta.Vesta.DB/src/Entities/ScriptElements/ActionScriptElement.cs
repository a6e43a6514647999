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

    public ActionScriptElement() =>
        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ConditionElement))
                OnPropertyChanged(nameof(ActionScripts));
        };

    public int? ActionScriptId { get; set; }

    /// <summary>The element kinds an action row offers: those with panel actions (ScriptParser.BuildActions) that its editor handles.</summary>
    [NotMapped]
    public List<EConditionElement> ConditionElements =>
    [
        EConditionElement.Device, EConditionElement.Ray, EConditionElement.Panel,
        EConditionElement.GlobalTactic, EConditionElement.ScriptFlag, EConditionElement.Timer
    ];

    /// <summary>The actions of the row's element kind.</summary>
    [NotMapped]
    public List<EActionScript> ActionScripts => Enum.GetValues<EActionScript>().Where(item => KindOf(item) == ConditionElement).ToList();

    /// <summary>The element kind an action belongs to (the panel's actions); null for others.</summary>
    public static EConditionElement? KindOf(EActionScript action) => action switch
    {
        EActionScript.SetDeviceActive => EConditionElement.Device,
        EActionScript.SetZoneStartNow or EActionScript.SetZoneFire or EActionScript.SetZoneFire2 or EActionScript.SetZoneStartDelay2
            or EActionScript.SetZoneStartDelay3 or EActionScript.SetZoneActive or EActionScript.SetZoneFire2Group => EConditionElement.Ray,
        EActionScript.ResetAll or EActionScript.StopSound or EActionScript.StopSmoke => EConditionElement.Panel,
        EActionScript.SetTactic => EConditionElement.GlobalTactic,
        EActionScript.SetFlag or EActionScript.StopFlag => EConditionElement.ScriptFlag,
        EActionScript.StartTimer or EActionScript.StopTimer => EConditionElement.Timer,
        _ => null
    };
    public Script? ActionScript { get; set; }

    /// <summary>Only timer actions take an interval.</summary>
    [NotMapped] public bool IsEditInterval => ConditionElement == EConditionElement.Timer;

    /// <summary>
    /// Device and zone actions concern a panel only when one of their elements lies under it (first address
    /// part); panel, tactic and timer actions concern every panel.
    /// </summary>
    public bool IsNeedPanelAction(IAddress panel) => ConditionElement switch
    {
        _ when ConditionElement.Is("Device", "Zone", "ClosedZone", "ClosingZone", "Ray", "Group", "OnOff") =>
            Elements.Any(item => item.Address.Split('.').First() == panel.AddressString),
        _ => true
    };
}
