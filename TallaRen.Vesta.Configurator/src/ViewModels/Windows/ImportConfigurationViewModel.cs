/*
 * Imports device configurations from one or more XML files into the repository. GetPath fills
 * Paths and the display string, which enables ImportConfig, and Clear resets both and disables it
 * again. ImportConfig parses each file through GetConfig, asks for a password when the file
 * carries one, and looks for an existing device with the same serial number. If there is none, or
 * the existing device is a keyboard-mode device without a keyboard, or it has a name warning, the
 * matching builder replaces it directly. Otherwise NeedCompareConfig shows a comparison tree and
 * replaces the device only after the user confirms.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using TallaRen.Vesta.Common.BuilderXML;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DevExpress.XtraEditors.DXErrorProvider;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class ImportConfigurationViewModel : ViewModelBase
{
    private readonly IDialogService _dialogService;
    private readonly IRepositoryManager _repositoryManager;
    /// <summary>
    /// Setting Paths makes ImportConfigCommand re-check CanImportConfig, which only requires Paths
    /// to be non-null.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ImportConfigCommand))]
    private string[]? paths;
    /// <summary>
    /// Holds the selected file names joined by semicolons for display, not the full paths stored in
    /// Paths.
    /// </summary>
    [ObservableProperty] private string pathsString;

    public ImportConfigurationViewModel(IDialogService dialogService,
        IRepositoryManager manager)
    {
        _dialogService = dialogService;
        _repositoryManager = manager;
        pathsString = string.Empty;
    }

    private bool CanImportConfig() => Paths != null;

    /// <summary>
    /// Returns the view model to its empty state, and with Paths null the import command is
    /// disabled.
    /// </summary>
    internal void Clear()
    {
        Paths = null;
        PathsString = string.Empty;
    }

    #region CommandsClass

    [RelayCommand]
    private async Task GetPath(Window window)
    {
        // Opens a multi-select picker owned by the given window and limited to *.xml files.
        var res = await _dialogService.MultiOpenDialog(new FilePickerOpenOptions
        {
            AllowMultiple = true,
            FileTypeFilter =
            [
                new FilePickerFileType("XML files(*.xml)")
                {
                    Patterns = ["*.xml"],
                }
            ]
        }, window);

        // An empty selection keeps any earlier selection in place.
        if (!res.Any()) return;

        // Local file system paths are kept for reading, while only names are shown: picking a.xml
        // and b.xml gives PathsString "a.xml;b.xml".
        Paths = res.Select(item => item.Path.LocalPath).ToArray();
        PathsString = string.Join(";", res.Select(item => item.Name));
    }

    [RelayCommand(CanExecute = nameof(CanImportConfig))]
    private async Task ImportConfig(Window? window)
    {
        // Each file is read and parsed only when the loop reaches it, so a file that cannot be
        // read or parsed throws partway through and files imported before it stay saved.
        foreach (var config in Paths.Select(item => GetConfig(item)))
        {
            if (!string.IsNullOrEmpty(config.lun))
            {
                // Cancelling the password dialog ends the whole import and leaves the window open.
                var pas = new PasswordWindowViewModel(config.lun, false);
                var res = await _dialogService.ShowDialog(new PasswordWindow { DataContext = pas }, window);
                if (!res) return;
            }

            if (config.config == null) continue;

            // The serial number of the config's root decides whether this import adds a new device
            // or replaces an existing one.
            var rootDeviceInConfig = _repositoryManager.AllDevices
                .FirstOrDefault(i => i.SerialNumber == config.config.Serial);

            // Because && binds tighter than ||, this replaces directly when no device has the
            // serial, when a keyboard-mode device has no keyboard to compare against, or when its
            // Name error is a warning.
            if (rootDeviceInConfig == null ||
                (rootDeviceInConfig.DeviceType.Mode == Common.Enums.EDeviceMode.Keyboard &&
                 rootDeviceInConfig.Keyboard == null ||
                 rootDeviceInConfig.Errors["Name"].ErrorType.Equals(ErrorType.Warning)))
                switch (config.config)
                {
                    case PanelConfig panelConfig:
                    {
                        var panelBuilder = new PanelBuilderConfiguration(_repositoryManager);
                        // The first device the builder returns is taken as the replacement root,
                        // and First throws if it returns none.
                        var device = panelBuilder.GetCompareDevices(panelConfig).First();
                        if (rootDeviceInConfig != null)
                        {
                            // Panels that list the old device in ShowMsgDevices get the new device
                            // added before the old one is removed.
                            _repositoryManager.AllDevices
                                .Where(it => it is Panel p && p.ShowMsgDevices.Contains(rootDeviceInConfig)).ForEach(it =>
                                    ((Panel)it).ShowMsgDevices.Add(device));

                            _repositoryManager.RemoveDevices([rootDeviceInConfig]);
                        }

                        // Save runs whether or not an old device was removed, so a config with a
                        // new serial is simply added.
                        panelBuilder.Save();

                        break;
                    }
                    case KeyboardConfig keyboardConfig:
                    {
                        var keyboardBuilder = new KeyboardBuilderConfiguration(_repositoryManager);
                        var device = keyboardBuilder.GetCompareKeyboard(keyboardConfig);
                        if (rootDeviceInConfig != null)
                        {
                            _repositoryManager.AllDevices
                                .Where(it => it is Panel p && p.ShowMsgDevices.Contains(rootDeviceInConfig)).ForEach(it =>
                                    ((Panel)it).ShowMsgDevices.Add(device));

                            _repositoryManager.RemoveDevices([rootDeviceInConfig]);
                        }

                        keyboardBuilder.Save();

                        break;
                    }
                    case PooConfig pooConfig:
                    {
                        var pooBuilder = new PooBuilderConfiguration(_repositoryManager);
                        pooBuilder.GetComparePoo(pooConfig);
                        if (rootDeviceInConfig != null)
                        {
                            _repositoryManager.RemoveDevices([rootDeviceInConfig]);
                        }

                        pooBuilder.Save();

                        break;
                    }
                }
            else
                await NeedCompareConfig(config.config, rootDeviceInConfig);
        }

        // The window closes with a true result only after every file has been processed.
        window?.Close(true);
    }

    /// <summary>
    /// Returns the root config and the password value. Device modes other than panel, keyboard
    /// and poo yield (null, null).
    /// </summary>
    private static (RootConfig? config, string? lun) GetConfig(string path)
    {
        // Reads the whole file with the application's default encoding and parses it as a single
        // XML element.
        var element = XElement.Parse(File.ReadAllText(path, encoding: App.DefaultEncoding));

        // ImportXML works out the device mode from the element, and the matching reader returns
        // the config and the password as a pair.
        switch (ImportXML.GetTypeConfig(element))
        {
            case Common.Enums.EDeviceMode.Panel:
                var panel = ImportXML.GetPanelConfig(element);
                return (panel.Item1, panel.Item2);
            case Common.Enums.EDeviceMode.Keyboard:
                var keyboard = ImportXML.GetKeyboardConfig(element);
                return (keyboard.Item1, keyboard.Item2);
            case Common.Enums.EDeviceMode.Poo:
                var poo = ImportXML.GetPooConfig(element);
                return (poo.Item1, poo.Item2);
        }

        return (null, null);
    }

    /// <summary>
    /// Shows the stored device next to a preview built from the config, and replaces the device
    /// only when ShowCompare returns true.
    /// </summary>
    private async Task NeedCompareConfig(RootConfig config, Device rootDevice)
    {
        switch (config)
        {
            case PanelConfig panelConfig:
            {
                var compareBuilder = new PanelBuilderConfiguration(_repositoryManager);
                // Passing true builds a comparison preview. A fresh builder below rebuilds the
                // devices for saving, so the preview itself is never saved.
                var itemsSource = compareBuilder.GetCompareDevices(panelConfig, true);
                var compare = new CompareTreeViewModel(itemsSource, rootDevice);
                var result = await ShowCompare(compare);
                if (result)
                {
                    var panelBuilder = new PanelBuilderConfiguration(_repositoryManager);
                    var device = panelBuilder.GetCompareDevices(panelConfig).First();
                    _repositoryManager.AllDevices
                        .Where(item => item is Panel p && p.ShowMsgDevices.Contains(rootDevice))
                        .ForEach(item => ((Panel)item).ShowMsgDevices.Add(device));
                    _repositoryManager.RemoveDevices([rootDevice]);
                    panelBuilder.Save();
                }

                break;
            }
            case KeyboardConfig keyboardConfig:
            {
                var compareBuilder = new KeyboardBuilderConfiguration(_repositoryManager);
                // Only the keyboard part of the preview and of the stored device is compared.
                var itemsSource = compareBuilder.GetCompareKeyboard(keyboardConfig, true).Keyboard;
                var compare = new CompareTreeViewModel(itemsSource, rootDevice.Keyboard);
                var result = await ShowCompare(compare);
                if (result)
                {
                    // The preview keyboard collection is cleared on both outcomes.
                    itemsSource.Clear();
                    var keyboardBuilder = new KeyboardBuilderConfiguration(_repositoryManager);
                    var device = keyboardBuilder.GetCompareKeyboard(keyboardConfig);
                    _repositoryManager.AllDevices
                        .Where(item => item is Panel p && p.ShowMsgDevices.Contains(rootDevice))
                        .ForEach(item => ((Panel)item).ShowMsgDevices.Add(device));
                    _repositoryManager.RemoveDevices([rootDevice]);
                    keyboardBuilder.Save();
                }
                else
                {
                    itemsSource.Clear();
                }

                break;
            }
            case PooConfig pooConfig:
            {
                var pooBuilder = new PooBuilderConfiguration(_repositoryManager);
                // The builder that produced the preview is the one saved on confirmation, and
                // rootDevice must be a PooDevice or the cast throws.
                var compare = new CompareTreeViewModel(pooBuilder.GetComparePoo(pooConfig), (PooDevice)rootDevice);
                var result = await ShowCompare(compare);
                if (result)
                {
                    _repositoryManager.RemoveDevices([rootDevice]);
                    pooBuilder.Save();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Returns true only when the dialog closes with true and the comparison view model reports
    /// IsNew. The dialog has no owner window and opens centred on screen.
    /// </summary>
    private async Task<bool> ShowCompare(CompareTreeViewModel vm) =>
        await _dialogService.ShowDialog(new СompareTree
            {
                DataContext = vm,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            },
            null) && vm.IsNew;

    #endregion
}
