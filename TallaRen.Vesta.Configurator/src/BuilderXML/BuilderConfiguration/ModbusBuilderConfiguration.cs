/*
 * Turns a parsed ModbusConfig into one IC-MB device and maps each of its tags to a Modbus register
 * that points at a logical element already in the repository. Build casts the config and hands it
 * to GetCompareModbus, which adds the finished device to Devices. Save then writes Devices and
 * LogicalElements through the manager and commits, so it only has something to store after Build
 * has run.
 */
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration;

internal sealed class ModbusBuilderConfiguration : DefaultBuilderElement
{
    public ModbusBuilderConfiguration(IRepositoryManager manager) : base(manager)
    {
    }

    private void GetCompareModbus(ModbusConfig config)
    {
        var rootDevice = (Modbus)DeviceTypeHelper.CreateDevice(EDeviceType.IC_MB);
        // An IC-MB put in transparent mode (RS-485 modes change) is written with an empty panel id:
        // it reads back with no address. int.Parse throws on a panel id that is not a whole number.
        rootDevice.Address = string.IsNullOrEmpty(config.PanelId) ? null : int.Parse(config.PanelId);
        rootDevice.SerialNumber = config.Serial;
        rootDevice.Type = EDeviceType.IC_MB;
        rootDevice.Active = true;
        rootDevice.State = true;
        rootDevice.IsUniqTextForLoading = true;

        rootDevice.BaudRate = EBaudRateConverter.GetBaudRateEnum(config.ModbusBaud);
        rootDevice.Parity = EParityConverter.GetBaudRateEnum(config.ModbusParity);
        // Only the exact string "1" turns a check on; any other value, including null, leaves it
        // off.
        rootDevice.CheckConnectRs1 = config.CheckConnectRs1 == "1";
        rootDevice.CheckConnectRs2 = config.CheckConnectRs2 == "1";

        // Register addresses start at 1 and grow only when a tag is matched, so skipped tags leave
        // no gaps: panel (found), device (missing), zone (found) gives addresses 1 and 2.
        var index = 1;
        config.Tags.ForEach(item =>
        {
            switch (item.Type)
            {
                case "panel":
                    // A panel tag resolves to the root device whose address string equals the
                    // tag's panel.
                    var logicalElement = Manager.AllLogicalElements.FirstOrDefault(el => el.Device != null && el.Device.DeviceType.IsRootDevice && el.Device.AddressString == item.Panel);
                    // Returning from the lambda skips only this tag; the loop goes on.
                    if (logicalElement == null)
                        return;
                    rootDevice.ModbusRegisters.Add(new ModbusRegister {Address = index, Modbus = rootDevice, LogicalElement = logicalElement});
                    index++;
                    break;
                case "device": {
                    // Child devices are found by the composite "panel.address" string, so Panel
                    // "2" and Address "5" match "2.5".
                    var device = Manager.AllDevices.FirstOrDefault(d => !d.DeviceType.IsRootDevice && d.AddressString == item.Panel + "." + item.Address);
                    if (device == null)
                        return;
                    rootDevice.ModbusRegisters.Add(new ModbusRegister {Address = index, Modbus = rootDevice, LogicalElement = device.LogicalElements.First()});
                    index++;
                    break;
                }
                case "zone":
                {
                    // A zone is a driver ray or a non-general group; a null Ray or Group makes
                    // that side of the test false.
                    var zone = Manager.AllLogicalElements.FirstOrDefault(el => (el.Ray?.ERayType == ERayType.Driver || el.Group?.IsGeneralGroup == false) && el.AddressString == item.Panel + "." + item.Address);
                    if (zone == null)
                        return;
                    rootDevice.ModbusRegisters.Add(new ModbusRegister {Address = index, Modbus = rootDevice, LogicalElement = zone});
                    index++;
                    break;
                }
            }
        });

        Devices.Add(rootDevice);
    }

    public override void Save()
    {
        // Devices go in before logical elements, and a single Save commits both.
        Manager.AddNewDevices(Devices);
        Manager.AddLogicalElements(LogicalElements, true);
        Manager.Save();
    }

    public override void Build(RootConfig config, Device rootDevice)
    {
        GetCompareModbus((ModbusConfig)config);
    }
}
