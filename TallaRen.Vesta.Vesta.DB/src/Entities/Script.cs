using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Script: a tree of conditions under one root operator, and the actions it runs.</summary>
public partial class Script : Entity
{
    [ObservableProperty] private string code = string.Empty;

    public LogicOperatorScriptElement? OperatorScriptElement { get; set; }

    public System.Collections.ObjectModel.ObservableCollection<ActionScriptElement> Actions { get; set; } = [];

    /// <summary>Every condition in the script's tree.</summary>
    public IEnumerable<ConditionScriptElement> GetConditionScriptElements() =>
        OperatorScriptElement == null ? [] : Flatten(OperatorScriptElement).OfType<ConditionScriptElement>();

    private static IEnumerable<ScriptElement> Flatten(LogicOperatorScriptElement element) =>
        element.ScriptElements.SelectMany(item => item is LogicOperatorScriptElement logic ? Flatten(logic).Prepend(item) : [item]);

    /// <summary>A script needs a name, at least one condition and one action.</summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name))
            SetError(nameof(Name), ResManager.Empty, ErrorType.Critical);
        else if (!GetConditionScriptElements().Any() || Actions.Count == 0)
            SetError(nameof(Name), ResManager.EmptyScriptElements, ErrorType.Warning);
        else
            ClearError(nameof(Name));
    }
}
