using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

/// <summary>AND/OR over the conditions and operators under it; the root one belongs to the script.</summary>
public partial class LogicOperatorScriptElement : ScriptElement
{
    [ObservableProperty] private EOperatorScript operatorScript;

    public int? ScriptId { get; set; }
    public Script? Script { get; set; }

    public System.Collections.ObjectModel.ObservableCollection<ScriptElement> ScriptElements { get; set; } = [];
}
