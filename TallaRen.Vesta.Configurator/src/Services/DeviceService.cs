/*
 * Builds a device-type report and opens a device-settings editor, both as dialogs over repository
 * data. GetDeviceTypeReport reads every device from the repository manager twice: once for totals
 * per type, once for rows per panel. Both passes leave out multi-input modules and power supplies.
 * The results, plus the database options, go into a report view model shown through the dialog
 * service. EditDeviceSettings wraps the chosen device and form mode in an edit view model and
 * shows it the same way.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Microsoft.Extensions.Options;

namespace TallaRen.Vesta.Configurator.Services
{
    public sealed class DeviceService : IDeviceService
    {
        private readonly IRepositoryManager _manager;
        private readonly IDialogService _dialogService;
        private readonly IOptions<Database> _options;

        public DeviceService(IRepositoryManager manager, IDialogService dialogService, IOptions<Database> options)
        {
            _manager = manager;
            _dialogService = dialogService;
            _options = options;
        }

        public async Task GetDeviceTypeReport()
        {
            // Maps each remaining type to how many devices in the whole repository have it. For
            // example, three devices of one type give a count of 3.
            var deviceDictionary = _manager
                .AllDevices
                .GroupBy(item => item.Type)
                .Where(item => !item.Key.IsMultiInputModule() && !item.Key.IsPowerSupply())
                .ToDictionary(item => item.Key, item => item.ToList().Count);

            // Only devices without a keyboard are listed. A top-level device keeps its own element
            // id and address in the key, so it forms its own row. Child devices have a null id and
            // an empty address, so all children of one panel with the same type and busy-address
            // count merge into one row.
            var panelDeivces = _manager
                .AllDevices
                .Where(item => item.Keyboard is null)
                .GroupBy(
                    item => new
                    {
                        ParentId = item.ParentPanelGuid,
                        ItemId = item.ParentGuid is null
                            ? (Guid?)item.ElementGuid
                            : null,
                        Type = item.Type,
                        Number = item.BusyAddressCount,
                        Address = item.ParentGuid is null
                            ? item.AddressString
                            : string.Empty
                    })
                .Where(item => !item.Key.Type.IsMultiInputModule() && !item.Key.Type.IsPowerSupply())
                .Select(item => new PanelDevice
                {
                    Type = item.Key.Type,
                    ParentId = item.Key.ParentId,
                    ElementId = item.Key.ItemId ?? Guid.NewGuid(),
                    Number = item.Key.ParentId is null
                        ? item.Key.Number
                        : item.ToList().Count,
                    Address = item.Key.Address
                })
                .ToList();

            // Passes the options through, so the report gets the database settings without this
            // service reading them.
            var viewModel = new DeviceTypeReportViewModel(deviceDictionary, panelDeivces, _options);
            var window = new DeviceTypeReportWindow
            {
                DataContext = viewModel
            };
            await _dialogService.ShowDialog(window, null);
        }

        public async Task EditDeviceSettings(EEditFormShow formShow, Vesta.DB.Entities.Devices.Device selectedDevice)
        {
            var editWindow = new EditDeviceSettingsViewModel(_manager)
            {
                EditFormShow = formShow,
                SelectedDevice = selectedDevice
            };

            // The TextForLoading mode also turns on the view model's unique-text flag. Other modes
            // leave it at its default.
            if (formShow == EEditFormShow.TextForLoading)
            {
                editWindow.IsUniqTextForLoading = true;
            }

            var window = new EditDeviceSettingsWindow
            {
                DataContext = editWindow
            };

            await _dialogService.ShowDialog(window, null);
        }
    }
}
