/*
 * Builds a report for one Modbus device from its entity: the loading text as Name, the address
 * string and the serial number. It also holds one ICMapElementReport per register, kept in the
 * order the register collection yields them.
 */
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class ICDeviceReport
{
    public string Address { get; set; }

    public string Name { get; set; }

    public string Serial { get; set; }

    public List<ICMapElementReport> DevicesMap { get; set; }

    public ICDeviceReport(Modbus modbus)
    {
        Name = modbus.TextForLoading;
        Address = modbus.AddressString;
        Serial = modbus.SerialNumber;
        DevicesMap = modbus.ModbusRegisters.Select(register => new ICMapElementReport(register)).ToList();
    }
}
