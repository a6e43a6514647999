/*
 * Sets up one RS485 configuration write for an IC_MB device and hands it to the shared progress
 * window. The write command stays disabled until a COM port is chosen and the serial number lies
 * in the IC_MB serial range. Running the command holds a named per-port mutex, builds the device
 * XML through the XML service, and loads one WriteElement into WriteProgressViewModel. It then
 * shows the progress dialog and closes this window afterwards.
 */
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using System.Threading.Tasks;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common;
using System.Collections.ObjectModel;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using System.Threading;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.Helpers;
using System.Collections.Generic;
using System;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows
{
    /// <summary>
    /// ViewModel для WriteICRS485ConfigurationWindow.xaml
    /// </summary>

    public sealed partial class WriteICRS485ConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="WriteICRS485ConfigurationViewModel"/>.
        /// </summary>
        public WriteICRS485ConfigurationViewModel(WriteProgressViewModel writeProgress, IBuildXMLService buildXMLService, IDialogService dialogService)
        {
            _writeProgress = writeProgress;
            _buildXMLService = buildXMLService;
            _dialogService = dialogService;
            // The port starts empty, so the command is disabled until one is picked; fast write
            // starts on, which adds /V2 to the tool arguments.
            comPort = string.Empty;
            isFastWrite = true;
            comPorts = new ObservableCollection<string>();
        }

        /// <summary>
        /// Both bounds are the serial-number range registered for IC_MB in DeviceInfoHelper, read
        /// on each access.
        /// </summary>
        public static int MinAddress => DeviceInfoHelper.DeviceInfos[EDeviceType.IC_MB].MinSerialNumber;

        public static int MaxAddress => DeviceInfoHelper.DeviceInfos[EDeviceType.IC_MB].MaxSerialNumber;

        /// <summary>
        /// Запись конфигурации.
        /// </summary>
        /// <param name="window">Окно.</param>
        /// <returns>Задача.</returns>
        [RelayCommand(CanExecute = nameof(CanWriteConfiguration))]
        private async Task WriteConfiguration(Window window)
        {
            // The mutex name comes from the port, with '/' mapped to '_', so COM3 gives
            // LockComPortCOM3 and any writer using the same named mutex for that port waits in
            // WaitOne.
            var sem = new Mutex(false, "LockComPort" + ComPort.Replace('/', '_'));
            try
            {
                sem.WaitOne();
                Modbus rootDevice = new Modbus { SerialNumber = SerialNumber.ToString(), Type = EDeviceType.IC_MB };
                var filepath = _buildXMLService.GetWriteFileName(SerialNumber.ToString(), AppDomain.CurrentDomain.BaseDirectory);
                var xmldoc = _buildXMLService.CreateModbusConfig(rootDevice, AppDomain.CurrentDomain.BaseDirectory, shouldSetRS: true);

                // Replaces any earlier elements with exactly one. For COM3 with fast write and
                // file C:\app\5.xml the arguments become /COM3 /V2 /F "C:\app\5.xml".
                // WriteProgressViewModel strips " /V2" on exit code 11.
                _writeProgress.WriteElements = new ObservableCollection<WriteElement>(new List<WriteElement>()
                {
                    new WriteElement()
                    {
                        Name = BuildXMLService.GetProgressName(rootDevice),
                        Arguments = $"/{ComPort}{(IsFastWrite ? " /V2" : string.Empty)} /F \"{filepath}\"",
                        RootDevice = rootDevice,
                        NewConfig = xmldoc.InnerXml,
                        FilePath = filepath,
                    },
                });
                _writeProgress.Output = string.Empty;
                await _dialogService.ShowDialog(new ProgressWindow
                {
                    Title = ResManager.WriteProgressDevice,
                    DataContext = _writeProgress,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                }, null);
                // Reached after the progress dialog closes, whether or not the write succeeded; an
                // exception skips it, but the finally block still releases the mutex.
                window.Close(true);
            }
            finally
            {
                sem.ReleaseMutex();
            }
        }

        private bool CanWriteConfiguration()
        {
            // A null SerialNumber fails the range checks, because lifted comparisons with null are
            // false; 0 is rejected even if the range included it.
            return !string.IsNullOrEmpty(ComPort)
                && SerialNumber != 0
                && SerialNumber >= MinAddress
                && SerialNumber <= MaxAddress;
        }

        /// <summary>
        /// Changing the port or the serial number re-evaluates CanWriteConfiguration; IsFastWrite
        /// does not take part in it.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(WriteConfigurationCommand))]
        private string comPort;

        [ObservableProperty]
        private bool isFastWrite;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(WriteConfigurationCommand))]
        private int? serialNumber;

        [ObservableProperty]
        private ObservableCollection<string> comPorts;

        private readonly WriteProgressViewModel _writeProgress;
        private readonly IBuildXMLService _buildXMLService;
        private readonly IDialogService _dialogService;
    }
}
