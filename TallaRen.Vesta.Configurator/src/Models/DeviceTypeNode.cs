/*
 * Builds JSON-serialisable tree nodes for device types. A group node uses the group's enum name as
 * its Id. A type node points to its group node through ParentId, which holds that same name. A
 * type's group is read from the DeviceGroupAttribute on its enum field.
 */
using Newtonsoft.Json;
using System;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;

namespace TallaRen.Vesta.Configurator.Models;

[JsonObject]
public sealed class DeviceTypeNode
{
    internal DeviceTypeNode(EDeviceType type, string mask)
    {
        Type = type;
        Name = type.GetDisplayValue();
        Description = type.GetDisplayDescriptionValue();
        Id = Type.ToString();
        Group = GetGroup(type);
        ParentId = Group.ToString();
        Mask = mask;
    }

    /// <summary>
    /// A group node leaves ParentId null, which makes it a root; its Mask and Description stay
    /// null.
    /// </summary>
    internal DeviceTypeNode(EDeviceGroup group)
    {
        Group = group;
        Name = group.GetDisplayValue();
        Id = group.ToString();
    }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Mask { get; set; }

    public EDeviceType Type { get; set; }

    public EDeviceGroup Group { get; set; }

    public string Id { get; set; }

    public string ParentId { get; }

    /// <summary>
    /// Reads the attribute by reflection on the enum field whose name matches the value. When no
    /// field has that name, the lookup yields null and the method throws InvalidOperationException.
    /// </summary>
    internal static EDeviceGroup GetGroup(EDeviceType type)
    {
        var casesGroup = (type.GetType()
                .GetField(type.ToString())?.GetCustomAttributes(typeof(DeviceGroupAttribute), false)) as
            DeviceGroupAttribute[];

        if (casesGroup != null)
        {
            return casesGroup[0].Group;
        }

        throw new InvalidOperationException();
    }
}
