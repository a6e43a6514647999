/*
 * Builds tree nodes for zone exit types. The enum constructor makes a leaf whose Id is the enum
 * name and whose ParentId is its group caption. The string constructor makes a group node whose Id
 * is that caption and whose ParentId stays null, so leaves attach to groups by matching text.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;

namespace TallaRen.Vesta.Configurator.Models;

public sealed class ZoneExitTypeNode
{
    public ZoneExitTypeNode(EZoneExitType type)
    {
        Name = type.GetDisplayValue();
        Type = type;
        Id = Type.ToString();
        Group = GetGroup(type);
        ParentId = Group;
    }

    public ZoneExitTypeNode(string group)
    {
        Name = group;
        Id = group;
        Group = group;
    }

    public string Name { get; set; }

    public EZoneExitType Type { get; }

    public string Group { get; }

    public string Id { get; set; }

    public string ParentId { get; }

    /// <summary>
    /// Four exit types go to TurningOnZones, and every other value, including undefined ones, goes
    /// to TechnologicalZones.
    /// </summary>
    public static string GetGroup(EZoneExitType type) =>
        type is EZoneExitType.NoExit or EZoneExitType.Disabled or EZoneExitType.EnrollGuardCardsPersonSide
            or EZoneExitType.EnrollGuardCardsIdentiferSide
            ? ResManager.TurningOnZones
            : ResManager.TechnologicalZones;
}
