using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.UI.Models;

namespace TallaRen.Vesta.Vesta.DB.Entities.Base;

/// <summary>
/// The mode pickers' trees (key actions, LED modes, access key actions): the groups as roots and under them the
/// modes that carry a group (ElementModeGroup), each once (a mode may have two names); the picked node's ElementMode is the mode.
/// </summary>
internal static class ModeTypes
{
    internal static List<ModeElementNode> Tree<TGroup, TMode>() where TGroup : struct, Enum where TMode : struct, Enum =>
    [
        ..Enum.GetValues<TGroup>().Select(group => new ModeElementNode(group)),
        ..Enum.GetValues<TMode>().Distinct()
            .Where(mode => typeof(TMode).GetField(mode.ToString())!.IsDefined(typeof(ElementModeGroupAttribute), false))
            .Select(mode => new ModeElementNode(mode))
    ];
}
