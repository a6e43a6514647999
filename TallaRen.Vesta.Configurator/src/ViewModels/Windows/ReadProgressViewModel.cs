/*
 * Reads device configurations by running an external reader executable once for each selected
 * element, then imports the XML the reader leaves in the application directory into the
 * repository. WorkConfigurations sets the order of runs: panels first, then keyboards, then Modbus
 * and POO devices, polling once a second until each group's elements are marked OK or failed.
 * Write starts the process, streams percent progress and log text to the UI, then parses the file
 * with GetConfig. It may ask for the device password, then either saves the configuration directly
 * or posts NeedCompareConfig to show a comparison dialog. SaveConfig builds the new device tree,
 * removes the old device and saves the repository.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration;
using TallaRen.Vesta.Common.BuilderXML;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Zenlavo.AvaloniaUI.Controls;
using DevExpress.XtraEditors;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed class ReadProgressViewModel : ProgressViewModel
{
    /// <summary>
    /// The reader process is expected to write this file. GetConfig reads it after each successful
    /// run, and a declined password moves it into FailPath.
    /// </summary>
    private static readonly string PathReadFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReadDoc.xml");

    /// <summary>
    /// Receives copies of read files, named FailDoc plus the device serial, when the password
    /// prompt is not confirmed.
    /// </summary>
    private static readonly string FailPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FailDocs");

    private readonly IRepositoryManager manager;

    private readonly IDialogService dialogService;

    /// <summary>
    /// Serializes every repository-manager lookup, comparison build and save made by this class,
    /// including those run inside UI dispatcher callbacks.
    /// </summary>
    private readonly object lockObject = new();

    public ReadProgressViewModel(IRepositoryManager manager, IDialogService dialogService)
    {
        // FileName is the base-class property that GetProcess launches for every element.
        FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "D2_read.exe");
        App.Logger.Info("D2_read path " + FileName);
        this.manager = manager;
        this.dialogService = dialogService;
    }

    /// <summary>
    /// Each Write awaits its process, but the import step can be posted to the UI thread and finish
    /// later. The element flags, not the awaited calls, therefore tell when a group is done.
    /// </summary>
    protected override async Task WorkConfigurations(RoutedEventArgs e, CancellationTokenSource token)
    {
        var panels = WriteElements.Where(item => item.Mode == EDeviceMode.panel).ToList();
        foreach (var writeElement in panels)
        {
            await Write(writeElement, token);
        }

        // Keyboards start only after every panel is OK or failed.
        while (!panels.All(item => item.IsOk || item.IsFail))
        {
            await Task.Delay(1000);
        }

        var keyboards = WriteElements.Where(item => item.Mode == EDeviceMode.keyboard).ToList();
        foreach (var writeElement in keyboards)
        {
            await Write(writeElement, token);
        }

        while (!keyboards.All(item => item.IsOk || item.IsFail))
        {
            await Task.Delay(1000);
        }

        // Modbus and POO runs get no wait of their own between groups; the final loop covers them.
        foreach (var writeElement in WriteElements.Where(item => item.Mode == EDeviceMode.Modbus))
        {
            await Write(writeElement, token);
        }

        foreach (var poo in WriteElements.Where(item => item.Mode == EDeviceMode.POO))
        {
            await Write(poo, token);
        }

        // Waits for every element, including those whose import is still inside a posted
        // comparison dialog.
        while (!WriteElements.All(item => item.IsOk || item.IsFail))
        {
            await Task.Delay(1000);
        }

        // The success message and window close happen only when no element failed; otherwise the
        // window stays open with its output.
        if (WriteElements.All(item => !item.IsFail))
        {
            Avalonia.Threading.Dispatcher.UIThread.Invoke(
                delegate
                {
                    Ask.Info(SuccessMessage());
                    (e.Source as Window)?.Close();
                });
        }
    }

    /// <summary>
    /// Runs one device read. A cancelled token skips the read and marks the element failed, so the
    /// wait loops above still finish.
    /// </summary>
    private async Task Write(WriteElement element, CancellationTokenSource token)
    {
        if (token.IsCancellationRequested)
        {
            Avalonia.Threading.Dispatcher.UIThread.Invoke(() => element.IsFail = true);
            return;
        }

        // Cmd and SelectedWriteElement are shared with the base class and overwritten for each
        // element, which holds because each run is awaited before the next starts.
        SelectedWriteElement = element;
        Cmd = GetProcess(element.Arguments);
        // A line such as "Reading 42%" becomes progress: the first match "42%" is stripped to "42"
        // and parsed, and the line is not logged.
        var reg = new Regex("([0-9]{1,3})%");
        var localOutput = string.Empty;
        Cmd.OutputDataReceived += delegate(object _, DataReceivedEventArgs arg)
        {
            if (reg.IsMatch(arg.Data ?? string.Empty))
            {
                var progress = reg.Match(arg.Data ?? string.Empty).Value.Replace("%", "");
                Avalonia.Threading.Dispatcher.UIThread.Invoke(() => element.Progress = int.Parse(progress));
            }
            else
            {
                // Other lines go to the visible output and to localOutput, which is logged as one
                // entry after exit. A null end-of-stream line becomes an empty one.
                Avalonia.Threading.Dispatcher.UIThread.Invoke(() => Output += arg.Data + Environment.NewLine);
                localOutput += arg.Data + Environment.NewLine;
            }
        };
        Cmd.Start();
        // Output reading has to begin after Start; the handler then fires once per line until the
        // stream closes.
        Cmd.BeginOutputReadLine();
        await Cmd.WaitForExitAsync();
        if (!string.IsNullOrEmpty(localOutput))
        {
            Avalonia.Threading.Dispatcher.UIThread.Invoke(() => App.Logger.Info(localOutput));
        }

        // Separates consecutive element logs in the shared Output.
        Output += "----------------------------------------\n";
        var exitCode = Cmd.ExitCode;
        // Exit code 0 leads to parsing ReadDoc.xml; any other code goes to the failure prompt in
        // the else branch.
        if (exitCode == 0)
        {
            var config = GetConfig();
            // An unrecognized config type yields a null RootConfig. The element is then flagged
            // both OK and failed, so it ends the wait loops but blocks the final success message.
            if (config.RootConfig == null)
            {
                Avalonia.Threading.Dispatcher.UIThread.Invoke(delegate
                {
                    element.IsOk = true;
                    element.IsFail = true;
                });
                return;
            }
            // A non-empty second value from GetConfig triggers the password prompt before anything
            // is imported.
            if (!string.IsNullOrEmpty(config.PasswordDevice))
            {
                if (!await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(async delegate
                    {
                        try
                        {
                            var vm = new PasswordWindowViewModel(config.PasswordDevice, isChangePassword: false);
                            var flag = await dialogService.ShowDialog(
                                new PasswordWindow { DataContext = vm });
                            if (flag)
                            {
                                return true;
                            }

                            // On a declined prompt the read file is kept under FailPath with the
                            // device serial in its name, overwriting an earlier copy, and removed
                            // from the application folder.
                            var text = Path.Combine(FailPath, "FailDoc" + config.RootConfig.Serial + ".xml");
                            Directory.CreateDirectory(Path.GetDirectoryName(text) ?? string.Empty);
                            File.Copy(PathReadFile, text, true);
                            File.Delete(PathReadFile);
                            await Ask.FailedAsync(ResManager.NotRememberPassword);
                            return false;
                        }
                        catch
                        {
                            // Any exception in the prompt or the file handling counts as a
                            // declined password.
                            return false;
                        }
                    }))
                {
                    // A declined password ends the element as OK without importing, so it does not
                    // block the success message.
                    Avalonia.Threading.Dispatcher.UIThread.Invoke(() => element.IsOk = true);
                    return;
                }
            }

            Device root;
            lock (lockObject)
            {
                // Matches the stored device by serial number; the first match wins.
                root = manager.AllDevices.FirstOrDefault(item => item.SerialNumber == config.RootConfig.Serial);
            }

            // With no usable stored device (none found, a keyboard-mode device without its
            // keyboard, or a warning on its Name), the read config is imported directly with no
            // comparison. In that case root may be null, and SaveConfig then only builds and
            // saves.
            if (root == null || (root.DeviceType.Mode == EDeviceMode.keyboard && root.Keyboard == null) ||
                root.Errors["Name"].ErrorType == DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning)
            {
                Avalonia.Threading.Dispatcher.UIThread.Invoke(delegate
                {
                    switch (config.RootConfig)
                    {
                        case PanelConfig panelConfig:
                            lock (lockObject)
                            {
                                SaveConfig(new PanelBuilderConfiguration(manager), panelConfig, root);
                            }

                            break;
                        case KeyboardConfig keyboardConfig:
                            lock (lockObject)
                            {
                                SaveConfig(new KeyboardBuilderConfiguration(manager), keyboardConfig, root);
                            }

                            break;
                        case ModbusConfig modbusConfig:
                            lock (lockObject)
                            {
                                SaveConfig(new ModbusBuilderConfiguration(manager), modbusConfig, root);
                            }

                            break;
                        case PooConfig pooConfig:
                            lock (lockObject)
                            {
                                SaveConfig(new PooBuilderConfiguration(manager), pooConfig, root);
                            }

                            break;
                    }

                    element.IsOk = true;
                });
                return;
            }

            // Post does not wait, so Write returns at once and the element stays pending until
            // NeedCompareConfig or the catch marks it OK.
            Avalonia.Threading.Dispatcher.UIThread.Post(async void () =>
            {
                try
                {
                    await NeedCompareConfig(config.RootConfig, root, element);
                }
                catch(Exception ex)
                {
                    App.Logger.Error(ex, ex.Message);
                    element.IsOk = true;
                }
            });
        }
        else
        {
            Avalonia.Threading.Dispatcher.UIThread.Invoke(delegate
            {
                element.IsOk = true;
                // The element is always marked OK here, and it is also marked failed when the user
                // answers OK or Cancel to the failure prompt.
                element.IsFail = Ask.FailedOkCancel(FailMessage()) is MessageBoxResult.OK or MessageBoxResult.Cancel;
            });
        }
    }

    private static (RootConfig RootConfig, string PasswordDevice) GetConfig()
    {
        // Parses ReadDoc.xml with the application's default encoding; a missing or malformed file
        // throws out of Write.
        var xElement = System.Xml.Linq.XElement.Parse(File.ReadAllText(PathReadFile, App.DefaultEncoding));
        switch (ImportXML.GetTypeConfig(xElement))
        {
            case EDeviceMode.panel:
            {
                var tuple = ImportXML.GetPanelConfig(xElement);
                // For panels the second value comes from DeviceVersion, and for the other modes
                // from existFirmware. Write passes it to the password window when it is non-empty.
                return (tuple.config, tuple.DeviceVersion);
            }
            case EDeviceMode.keyboard:
            {
                var tuple = ImportXML.GetKeyboardConfig(xElement);
                return (tuple.config, tuple.existFirmware);
            }
            case EDeviceMode.Modbus:
            {
                var tuple = ImportXML.GetModbusConfig(xElement);
                return (tuple.config, tuple.existFirmware);
            }
            case EDeviceMode.POO:
            {
                var tuple = ImportXML.GetPooConfig(xElement);
                return (tuple.config, tuple.existFirmware);
            }
            default:
                return (null, null);
        }
    }

    /// <summary>
    /// Saves only when ShowCompare returns true, except Modbus configs, which are saved with no
    /// dialog. Each path that completes marks the element OK; an exception leaves that to the
    /// caller's catch.
    /// </summary>
    private async Task NeedCompareConfig(RootConfig config, Device rootDevice, WriteElement element)
    {
        CompareTreeViewModel vm;
        switch (config)
        {
            case PanelConfig panelConfig:
            {
                lock (lockObject)
                {
                    vm = new CompareTreeViewModel(
                        new PanelBuilderConfiguration(manager).GetCompareDevices(panelConfig, true),
                        rootDevice);
                }

                if (await ShowCompare(vm))
                {
                    lock (lockObject)
                    {
                        SaveConfig(new PanelBuilderConfiguration(manager), panelConfig, rootDevice);
                    }
                }

                break;
            }
            case KeyboardConfig keyboardConfig:
            {
                Keyboard keyboard;
                lock (lockObject)
                {
                    keyboard = new KeyboardBuilderConfiguration(manager)
                        .GetCompareKeyboard(keyboardConfig, true).Keyboard;
                    vm = new CompareTreeViewModel(keyboard, rootDevice.Keyboard);
                }

                var isAccepted = await ShowCompare(vm);
                // The temporary keyboard built for the comparison is cleared whether or not the
                // user accepted.
                keyboard.Clear();
                if (isAccepted)
                {
                    lock (lockObject)
                    {
                        SaveConfig(new KeyboardBuilderConfiguration(manager), keyboardConfig, rootDevice);
                    }
                }

                break;
            }
            case ModbusConfig modbusConfig:
            {
                lock (lockObject)
                {
                    SaveConfig(new ModbusBuilderConfiguration(manager), modbusConfig, rootDevice);
                }

                break;
            }
            case PooConfig pooConfig:
            {
                lock (lockObject)
                {
                    vm = new CompareTreeViewModel(
                        new PooBuilderConfiguration(manager).GetComparePoo(pooConfig), (PooDevice)rootDevice!);
                }

                if (await ShowCompare(vm))
                {
                    lock (lockObject)
                    {
                        SaveConfig(new PooBuilderConfiguration(manager), pooConfig, rootDevice);
                    }
                }

                break;
            }
        }

        element.IsOk = true;
    }

    protected override string SuccessMessage()
    {
        return ResManager.ReadSuccess;
    }

    protected override string FailMessage()
    {
        return ResManager.ReadFail;
    }

    private async Task<bool> ShowCompare(CompareTreeViewModel vm)
    {
        // Returns true only when the dialog returns true and the comparison model reports IsNew;
        // with IsNew false nothing is saved.
        return await dialogService.ShowDialog(new СompareTree
        {
            DataContext = vm,
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        }) && vm.IsNew;
    }

    private Process GetProcess(string arguments)
    {
        var process = new Process();
        // Standard output is redirected for the progress handler, shell execution is off as
        // redirection requires, and no console window opens.
        var processStartInfo = new ProcessStartInfo
        {
            FileName = FileName,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardInput = true,
            CreateNoWindow = true,
            Arguments = arguments
        };
        process.StartInfo = processStartInfo;
        App.Logger.Info(FileName + " " + arguments);
        return process;
    }

    private void SaveConfig(DefaultBuilderElement builderElement, RootConfig config, Device rootDevice)
    {
        // Build runs before the old device is removed, so it still receives rootDevice. Removal
        // and Save then update the repository.
        builderElement.Build(config, rootDevice);
        if (rootDevice != null)
        {
            manager.RemoveDevices([rootDevice]);
        }

        builderElement.Save();
    }
}
