using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Vesta.DB.Entities.Base;

/// <summary>Node of a script: a condition, an action or a logic operator grouping conditions.</summary>
public abstract partial class ScriptElement : Entity
{
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(MaxNumber))] private EConditionElement conditionElement;
    [ObservableProperty] private int number = 1;

    public int? ParentElementId { get; set; }
    public LogicOperatorScriptElement? ParentElement { get; set; }

    public int? TacticId { get; set; }
    public Tactic? Tactic { get; set; }

    /// <summary>The zones or devices the element refers to.</summary>
    public List<LogicalElement> Elements { get; set; } = [];

    [NotMapped]
    public List<LogicalElement> ElementsList
    {
        get => Elements;
        set
        {
            Elements = value ?? [];
            OnPropertyChanged();
            OnPropertyChanged(nameof(ElementsName));
        }
    }

    [NotMapped] public string ElementsName => string.Join(", ", Elements.Select(item => item.Name));

    /// <summary>Highest number for the numbered kinds (timers, flags).</summary>
    [NotMapped] public int MaxNumber => ConditionElement == EConditionElement.Timer ? 16 : 64;
}
