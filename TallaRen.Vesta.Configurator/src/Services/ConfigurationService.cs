/*
 * Opens the device and file configuration dialogs. Each method prepares the given view model, sets
 * it as the DataContext of a new matching window, and awaits the injected dialog service's
 * ShowDialog with null as the second argument. Dialogs that talk to a device first get the current
 * serial port names, and the import dialogs reset their view model before showing.
 */
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.Services
{
    public sealed class ConfigurationService : IConfigurationService
    {
        private readonly IDialogService _dialogService;

        public ConfigurationService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public async Task ExportConfiguration(WriteConfigurationDeviceViewModel writeConfiguration)
        {
            // The port list is a snapshot taken when this call runs, so ports attached afterwards
            // do not appear until the dialog is opened again.
            writeConfiguration.ComPorts = new ObservableCollection<string>(SerialPort.GetPortNames().ToList());

            await _dialogService.ShowDialog(new WriteConfigurationDeviceWindow() 
            { 
                DataContext = writeConfiguration
            }, null);
        }

        public async Task ImportConfiguration(ReadConfigurationDeviceViewModel readConfiguration)
        {
            readConfiguration.ComPorts = new ObservableCollection<string>(SerialPort.GetPortNames().ToList());
            // Empties Panels before showing so no entries already held in this view model are
            // displayed.
            readConfiguration.Panels.Clear();

            await _dialogService.ShowDialog(new ReadConfigurationDeviceWindow()
            {
                DataContext = readConfiguration
            }, null);
        }

        public async Task ExportConfiguration(ExportConfigurationViewModel exportConfiguration)
        {
            await _dialogService.ShowDialog(new ExportConfigurationWindow()
            {
                DataContext = exportConfiguration
            }, null);
        }

        public async Task ImportConfiguration(ImportConfigurationViewModel importConfiguration)
        {
            // Clear resets the view model's state so the dialog starts empty.
            importConfiguration.Clear();

            await _dialogService.ShowDialog(new ImportConfigurationWindow()
            {
                DataContext = importConfiguration
            }, null);
        }

        public async Task WriteICRS485Config(WriteICRS485ConfigurationViewModel model)
        {
            // Ports come from the same snapshot call as the other device dialogs.
            model.ComPorts = new ObservableCollection<string>(SerialPort.GetPortNames().ToList());

            await _dialogService.ShowDialog(new WriteICRS485ConfigurationWindow()
            {
                DataContext = model
            }, null);
        }

        public async Task GetVersion(GetVersionViewModel version)
        {
            // Ports are read again on each call rather than cached.
            version.ComPorts = new ObservableCollection<string>(SerialPort.GetPortNames().ToList());

            await _dialogService.ShowDialog(new GetVersionWindow()
            {
                DataContext = version
            }, null);
        }
    }
}
