using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.UI.Models;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

/// <summary>Condition of a script (state of devices, zones, panel, flags or timers).</summary>
public partial class ConditionScriptElement : ScriptElement
{
    [ObservableProperty] private EConditionType conditionType;
    [ObservableProperty] private bool inverse;

    public ConditionScriptElement() =>
        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ConditionElement))
                OnPropertyChanged(nameof(ConditionTypes));
        };

    /// <summary>
    /// The condition types of this element kind under their groups (the type picker's tree): the types the panel
    /// script reads back as this kind (EConditionTypeConverter).
    /// </summary>
    [NotMapped]
    public List<ConditionTypeNode> ConditionTypes
    {
        get
        {
            var types = Enum.GetValues<EConditionType>()
                .Where(type => typeof(EConditionType).GetField(type.ToString())!.IsDefined(typeof(ConditionGroupAttribute), false))
                .Where(type =>
                {
                    var (condition, state) = EConditionTypeConverter.GetEConditionTypeString(type, false, true);
                    var read = EConditionTypeConverter.GetEConditionTypeEnum(condition, state);
                    return read.Condition != null && read.Element == ConditionElement;
                })
                .Select(type => new ConditionTypeNode(type))
                .ToList();
            return [..Enum.GetValues<EConditionGroup>().Where(group => types.Any(type => type.ParentId == group.ToString()))
                        .Select(group => new ConditionTypeNode(group)), ..types];
        }
    }

    /// <summary>A condition on devices or zones with none chosen says nothing.</summary>
    public bool IsEmpty() => ConditionElement.Is("Device", "Zone", "ClosedZone", "ClosingZone", "Ray", "Group", "OnOff") && Elements.Count == 0;

    /// <summary>Tells bound views to read the condition again (after the developer mode changed what they show).</summary>
    public void UpdateConditionScripts()
    {
        OnPropertyChanged(nameof(ConditionElement));
        OnPropertyChanged(nameof(ConditionType));
        OnPropertyChanged(nameof(ElementsName));
    }
}
