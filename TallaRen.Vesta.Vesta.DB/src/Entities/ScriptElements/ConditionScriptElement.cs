using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

/// <summary>Condition of a script (state of devices, zones, panel, flags or timers).</summary>
public partial class ConditionScriptElement : ScriptElement
{
    [ObservableProperty] private EConditionType conditionType;
    [ObservableProperty] private bool inverse;

    /// <summary>A condition on devices or zones with none chosen says nothing.</summary>
    public bool IsEmpty() => ConditionElement.Is("Device", "Zone", "ClosedZone", "ClosingZone") && Elements.Count == 0;

    /// <summary>Tells bound views to read the condition again (after the developer mode changed what they show).</summary>
    public void UpdateConditionScripts()
    {
        OnPropertyChanged(nameof(ConditionElement));
        OnPropertyChanged(nameof(ConditionType));
        OnPropertyChanged(nameof(ElementsName));
    }
}
