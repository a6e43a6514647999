using System.Reflection;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class AccessKeyHelper
{
    /// <summary>What an access-key action acts on: zones, devices, the panel (password levels) or nothing.</summary>
    public static ESwitchElement GetESwitchElement(EAccessKeyAction action) =>
        action is EAccessKeyAction.AccessPassword2 or EAccessKeyAction.AccessPassword3 ? ESwitchElement.Panel : FromModeGroup(action);

    /// <summary>Device or zone, from the mode-group attribute of an action or LED mode.</summary>
    internal static ESwitchElement FromModeGroup(Enum? value)
    {
        if (value == null)
            return ESwitchElement.None;
        var group = value.GetType().GetField(value.ToString())?.GetCustomAttribute<ElementModeGroupAttribute>()?.Group;
        return group?.ToString() switch
        {
            "DeviceGroup" => ESwitchElement.Device,
            "ZoneGroup" => ESwitchElement.Zone,
            _ => ESwitchElement.None
        };
    }
}
