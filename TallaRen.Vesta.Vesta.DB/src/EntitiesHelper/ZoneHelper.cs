using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class ZoneHelper
{
    /// <summary>Byte of the panel's aux data holding the flags of zone <paramref name="address"/> (zones are 1-based): from 510 on, after the devices' pairs (as the importer reads them).</summary>
    public static int CalcZoneAuxDataIndex(int address) => 510 + address - 1;

    /// <summary>A device may go into a fire zone if it is an entry not yet in it, belonging to the zone's panel.</summary>
    public static bool IsDeviceDropFireZone(Device device, Ray ray) =>
        device is EntryDevice && !device.Type.IsNoDragDeviceInZone()
        && (ray.ParentPanel == null || device.ParentPanel == ray.ParentPanel || device == ray.ParentPanel)
        && device.LogicalElements.All(item => item.GetMainLogicalElement().Ray != ray);

    /// <summary>
    /// A service zone takes devices that are in no other zone: entries only into the failure zone, exits into
    /// every service zone.
    /// </summary>
    public static bool IsDeviceDropGeneralGroup(Device device, Group group)
    {
        if (device.Type.IsNoDragDeviceInZone() || device.LogicalElements.Any(item => item.GetMainLogicalElement().Group == group))
            return false;
        return device is ExitDevice || device is EntryDevice && group.GeneralGroupType == EGeneralGroupType.Failure;
    }
}
