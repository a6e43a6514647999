/*
 * Flattens a stored device or a logical element into four strings: name, address, loading text and
 * serial.
 */
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class DeviceReport
{
    public DeviceReport()
    {
    }
    public DeviceReport(Vesta.DB.Entities.Devices.Device device)
    {
        Name = device.Name;
        Address = device.AddressString;
        TextForLoading = device.TextForLoading;
        Serial = device.SerialNumber;
    }

    /// <summary>
    /// A logical element may have no Device; then the name, loading text and serial become empty
    /// strings, while the address still comes from the element.
    /// </summary>
    public DeviceReport(LogicalElement logicalElement)
    {
        Name = logicalElement.Device?.Name ?? string.Empty;
        Address = logicalElement.AddressString;
        TextForLoading = logicalElement.Device?.TextForLoading ?? string.Empty;
        Serial = logicalElement.Device?.SerialNumber ?? string.Empty;
    }

    public string Name { get; set; }

    public string Address { get; set; }

    public string TextForLoading { get; set; }

    public string Serial { get; set; }
}
