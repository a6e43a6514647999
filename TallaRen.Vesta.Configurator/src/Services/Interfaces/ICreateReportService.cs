/*
 * Creates reports relative to a TopLevel window: zone reports chosen by EReportType, Modbus
 * reports for one Modbus device.
 */
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Services.Interfaces;

public interface ICreateReportService
{
    public Task MakeReportZones(TopLevel window, EReportType reportType, EReportOutputType reportOutputType);

    public Task MakeReportModbus(TopLevel window, EReportOutputType reportOutputType, Modbus modbusElement);
}
