using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Services.Interfaces;

public interface IDeviceService
{
    /// <summary>
    /// Метод создания отчета об устройствах
    /// </summary>
    public Task GetDeviceTypeReport();

    /// <summary>
    /// Метод редактирования свойств и подустройств устройства
    /// </summary>
    /// <param name="all">Показ формы для редактирования</param>
    /// <param name="selectedDevice">Выбранное устройство</param>
    public Task EditDeviceSettings(EEditFormShow all, Device selectedDevice);
}
