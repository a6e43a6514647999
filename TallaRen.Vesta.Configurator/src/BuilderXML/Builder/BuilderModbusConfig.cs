/*
 * Turns a Modbus entity into a ModbusConfig by copying its serial, address, baud, parity and RS
 * check flags, then adding one Tag per usable register. Registers are visited in ascending Address
 * order, so the tags keep that order. A register adds no tag if it has no logical element or if
 * AddTag returns null. AddTag picks the tag kind from the element's ray, group or device.
 */
using System;
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.BuilderXML.Builder;

internal static class BuilderModbusConfig
{
    /// <summary>
    /// shouldConvertToRS is used only by the ModbusConfig constructor.
    /// </summary>
    internal static ModbusConfig BuildModbusConfig(Modbus modbus, bool shouldConvertToRS)
    {
        var modbusConfig = new ModbusConfig(shouldConvertToRS)
                           {
                               Serial = modbus.SerialNumber,
                               PanelId = modbus.AddressString,
                               ModbusAddress = modbus.AddressString,
                               ModbusBaud = EBaudRateConverter.GetBaudRateString(modbus.BaudRate),
                               ModbusParity = EParityConverter.GetBaudRateString(modbus.Parity),
                               CheckConnectRs1 = modbus.CheckConnectRs1 ? "1" : "0",
                               CheckConnectRs2 = modbus.CheckConnectRs2 ? "1" : "0"
                           };

        modbus.ModbusRegisters.OrderBy(item => item.Address)
              .ForEach(item =>
                       {
                           // This skip is needed because AddTag reads LogicalElement without a
                           // null check.
                           if (item.LogicalElement == null)
                           {
                               return;
                           }

                           var tagItem = AddTag(item);

                           if (tagItem != null)
                           {
                               modbusConfig.Tags.Add(tagItem);
                           }
                       });
        return modbusConfig;
    }

    /// <summary>
    /// Ray is checked before Group, so an element with both yields the ray's zone tag.
    /// </summary>
    private static Tag AddTag(ModbusRegister modbusRegister)
    {
        if (modbusRegister.LogicalElement.Ray != null)
        {
            return new Tag
                   {
                       Type = "zone",
                       Panel = modbusRegister.LogicalElement.Ray.ParentPanel.AddressString,
                       Address = modbusRegister.LogicalElement.Ray.Address.ToString()
                   };
        }

        if (modbusRegister.LogicalElement.Group != null)
        {
            return new Tag
                   {
                       Type = "zone",
                       Panel = modbusRegister.LogicalElement.Group.ParentPanel.AddressString,
                       Address = modbusRegister.LogicalElement.Group.Address.ToString()
                   };
        }

        // This is also true when Device is null, so such an element with no ray or group gives no
        // tag.
        if (modbusRegister.LogicalElement.Device is not { State: true, Active: true })
        {
            return null;
        }

        // With a parent, AddressString is split on '.', so "3.17" gives Panel "3" and Address
        // "17", and a string without '.' puts the whole string in both. Without a parent, the
        // whole string becomes Panel and Address is not set.
        return modbusRegister.LogicalElement.Parent != null
                   ? new Tag
                     {
                         Type = "device",
                         Panel = modbusRegister.LogicalElement.AddressString.Split('.').First(),
                         Address = modbusRegister.LogicalElement.AddressString.Split('.').Last(),
                     }
                   : new Tag
                     {
                         Type = "panel",
                         Panel = modbusRegister.LogicalElement.AddressString
                     };
    }
}
