/*
 * Converts one Modbus register into display strings for a report. The constructor reads the
 * register's logical element and picks a register type, a panel address and an element address,
 * checking the element's device first, then its ray, then its group. Those three values go to
 * ModbusHelper.CalcValue to form the shown register value.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class ICMapElementReport
{
    public string RegisterAddress { get; }

    public string Description { get; }

    public string Name { get; }

    public string Address { get; }

    public string RegisterValue { get; }

    public ICMapElementReport(ModbusRegister modbusRegister)
    {
        // Shown with a 40000 offset, so register 5 appears as 40005.
        RegisterAddress = (modbusRegister.Address + 40000).ToString();
        Description = modbusRegister.LogicalElement.DisplayText;
        // Zones show their kind (ray, technological group or group) rather than their own name.
        Name = modbusRegister.LogicalElement.IsZone
            ? GetZoneType(modbusRegister.LogicalElement)
            : modbusRegister.LogicalElement.Name;
        Address = modbusRegister.LogicalElement.AddressString;
        RegisterValue = $"{ModbusHelper.CalcValue(
            GetRegisterType(modbusRegister.LogicalElement),
            GetPanelAddress(modbusRegister.LogicalElement),
            GetAddress(modbusRegister.LogicalElement))}";
    }

    /// <summary>
    /// A device takes precedence over the zone flag: root devices map to Device and child devices
    /// to ExternalZone. Without a device, zones map to InternalZone and everything else to State.
    /// </summary>
    private static ERegisterType GetRegisterType(LogicalElement logicalElement)
    {
        if (logicalElement.Device is not null)
        {
            return logicalElement.Device.DeviceType.IsRootDevice ? ERegisterType.Device : ERegisterType.ExternalZone;
        }

        return logicalElement.IsZone ? ERegisterType.InternalZone : ERegisterType.State;
    }

    private static int? GetPanelAddress(LogicalElement logicalElement)
    {
        if (logicalElement.Device is not null)
        {
            return logicalElement.Device.DeviceType.IsRootDevice ? logicalElement.Device.Address : logicalElement.Device.ParentPanel.Address;
        }

        // With no device, ray or group, the panel address comes out null.
        return logicalElement.Ray is null ? logicalElement.Group?.ParentPanel.Address : logicalElement.Ray.ParentPanel.Address;
    }

    private static int? GetAddress(LogicalElement logicalElement)
    {
        return logicalElement.Device is not null ? logicalElement.Device.Address
            : logicalElement.Ray is null ? logicalElement.Group?.Address : logicalElement.Ray.Address;
    }

    private static string GetZoneType(LogicalElement logicalElement)
    {
        if (logicalElement.Ray is not null)
        {
            return ResManager.Ray;
        }

        if (logicalElement.Group is null)
        {
            // A zone with neither a ray nor a group gets empty kind text.
            return string.Empty;
        }

        return logicalElement.Group.Type switch
        {
            EZoneExitType.Technological => ResManager.TechnologicalGroup,
            _ => ResManager.Group
        };
    }
}
