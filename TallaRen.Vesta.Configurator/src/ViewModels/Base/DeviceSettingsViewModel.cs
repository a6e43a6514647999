/*
 * Base view model for a device settings dialog that allows saving only while the counted addresses
 * stay within MaxDeviceCount. A collection handler attaches a property handler to each setting
 * added to DeviceSettings. Edits to the fields that affect the count then re-evaluate the save
 * command. The count uses power-supply weights or active non-fake devices, depending on
 * IsVisiblePowerSupplySettings. Saving detaches all handlers before closing the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public partial class DeviceSettingsViewModel : ViewModelBase
{
    protected DeviceSettingsViewModel()
    {
        // The collection starts empty, so every setting added later passes through
        // OnChangedSettings and gets its property handler.
        DeviceSettings.CollectionChanged += OnChangedSettings;
    }

    /// <summary>
    /// Changing the limit re-evaluates whether saving is allowed.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveDevicesSettingsCommand))]
    private int maxDeviceCount;
    [ObservableProperty] private SilentObservableCollection<DeviceSetting> deviceSettings = [];

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveDevicesSettingsCommand))]
    private IDeviceInfo? deviceInfo;

    [ObservableProperty] private List<Device> devices = [];

    /// <summary>
    /// With this false in the base, CalculateUsedDevices counts active non-fake devices instead of
    /// power-supply addresses.
    /// </summary>
    public virtual bool IsVisiblePowerSupplySettings => false;

    /// <summary>
    /// Weights: 1 for main without backup, 3 for main with backup, 4 for backup, plus 1 when case
    /// opening is set. Example: main-with-backup plus case opening (4) and one backup device (4)
    /// give 8. Any other mode throws.
    /// </summary>
    protected static int CountAddressesForPowerSupply(IEnumerable<DeviceSetting> deviceSettingsCollection)
    {
        var count = 0;
        deviceSettingsCollection.ForEach(
                                         item =>
                                         {
                                             count += item.PowerSupplyMode switch
                                             {
                                                 EPowerSupplyMode.MainWithoutBackupDevice => 1,
                                                 EPowerSupplyMode.MainWithBackupDevice => 3,
                                                 EPowerSupplyMode.BackupDevice => 4,
                                                 _ => throw new ArgumentOutOfRangeException(),
                                             };

                                             if (item.PsCaseOpening)
                                                 count++;
                                         });
        return count;
    }

    private void DeviceSetting_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only these properties change the address count or the serial check, so other edits skip
        // re-evaluating the save command.
        if (e.PropertyName is not (nameof(DeviceSetting.PowerSupplyMode) or nameof(DeviceSetting.PsCaseOpening) or nameof(DeviceSetting.Active) or nameof(DeviceSetting.SerialError)))
            return;

        SaveDevicesSettingsCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(CanSaveDevicesSettings));
    }

    protected virtual int CalculateUsedDevices(IEnumerable<DeviceSetting> deviceSettingsCollection)
    {
        if (IsVisiblePowerSupplySettings)
            return CountAddressesForPowerSupply(deviceSettingsCollection);

        // Only settings whose Active is exactly true are counted, so false or null are left out.
        return DeviceSettings.Count(item => !DeviceTypeHelper.IsFakeDevice(item.DeviceType) && item.Active == true);
    }

    /// <summary>
    /// Example: with MaxDeviceCount 10, a count of 10 allows saving and 11 disables it.
    /// </summary>
    protected virtual bool CanSaveDevicesSettings => CalculateUsedDevices(DeviceSettings) <= MaxDeviceCount;

    protected virtual void SaveDeviceSettingsBody(Window? window)
    {
        // Handlers are detached before closing, so the settings objects no longer reference this
        // view model through their events.
        Unsubscribe();
        window?.Close(true);
    }

    [RelayCommand(CanExecute = nameof(CanSaveDevicesSettings))]
    private void SaveDevicesSettings(Window? window) => SaveDeviceSettingsBody(window);

    private void OnChangedSettings(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Removed settings lose the property handler and added ones gain it, so each setting in
        // the collection has exactly one subscription.
        if (e.OldItems is not null)
            foreach (var item in e.OldItems)
                if (item is DeviceSetting deviceSetting)
                    deviceSetting.PropertyChanged -= DeviceSetting_PropertyChanged;

        if (e.NewItems is null)
            return;

        foreach (var item in e.NewItems)
            if (item is DeviceSetting deviceSetting)
                deviceSetting.PropertyChanged += DeviceSetting_PropertyChanged;
    }

    private void Unsubscribe()
    {
        foreach (var item in DeviceSettings)
            item.PropertyChanged -= DeviceSetting_PropertyChanged;

        // Also removes the collection handler that the constructor added, so later changes to the
        // collection are no longer tracked.
        DeviceSettings.CollectionChanged -= OnChangedSettings;
    }
}
