/*
 * Loads an existing device's children into DeviceSetting entries for editing, then writes the
 * edited values back on save. The constructor fills the settings, restores each child's values by
 * matching device type, and for CR bus or power-supply parents works out the power mode from the
 * child count. It also records how many children were active at load. CalculateUsedDevices
 * subtracts that count, so it reports only the change in used addresses. On save, power supplies
 * are handed to DeviceHelper as a whole; other parents get their settings copied onto the matching
 * children, which are collected in Devices before the base save runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB.Models;
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

/// <summary> Модель представления для EditDevice. </summary>
internal sealed class EditDeviceViewModel : DeviceSettingsViewModel
{
	/// <summary> Изначальное количество дочерних устройств у родительского устройства. </summary>
	private readonly int existingSubDevicesCount;

	/// <summary> Все корневые устройства. </summary>
	private readonly List<Device> rootDevices;

	public EditDeviceViewModel(Device parent, IRepositoryManager manager)
	{
		GeneralSetting generalSetting = manager.GeneralSetting;
		Parent = parent;
		Devices = [];
		rootDevices = manager.AllDevices.Where(item => item.DeviceType.IsRootDevice).ToList();
		List<Device> allDevice = manager.AllDevices.ToList();
		// Expand walks the parent and all its descendants recursively, so allDevice ends up
		// holding only devices outside this subtree.
		EnumerableEx.Return(parent).Expand(item => item.Children).ForEach(item => allDevice.Remove(item));
		// The parent must have a parent panel with a known busy-address count; a null panel or a
		// null count throws here.
		MaxDeviceCount = parent.ParentPanel!.ChildrenBusyAddressCount!.Value;
		DeviceInfo = DeviceInfoHelper.DeviceInfos[parent.Type];
		if (parent.DeviceType.Mode != EDeviceMode.PowerSupply)
		{
			// The returned instance is not kept; the loop below works only through DeviceSettings.
			_ = new DeviceSetting(parent.Type, 1, parent.SerialNumber, generalSetting, () => DeviceSettings, parent, rootDevices, allDevice);
			parent.Children.ForEach(
				device =>
				{
					// Children are matched to settings by device type and the first setting of
					// that type is used; a child with no matching setting is skipped.
					DeviceSetting? deviceSetting = DeviceSettings.FirstOrDefault(item => item.DeviceType == device.Type);
					if (deviceSetting is null)
					{
						return;
					}

					if (device is EntryDevice entryDevice)
					{
						deviceSetting.TypeEntry = entryDevice.TypeEntry;
						deviceSetting.TypeEntrySignal = entryDevice.TypeSignal;
					}

					if (device is ExitDevice exitDevice)
					{
						deviceSetting.TypeExitSignal = exitDevice.Signal;
						deviceSetting.PowerOff = exitDevice.PowerOff;
					}

					deviceSetting.Active = device.Active;
					deviceSetting.Address = device.Address;
					deviceSetting.Serial = device.SerialNumber;
				});
		}

		// A CR bus parent that is not a power supply runs both this block and the one above.
		if (parent.Type is EDeviceType.CrBus or EDeviceType.PsCrBus || parent.DeviceType.Mode == EDeviceMode.PowerSupply)
		{
			// First() throws if the parent has no children.
			DeviceSetting deviceSetting = new(parent.Type, 1, parent.Children.First().SerialNumber,
				generalSetting, () => DeviceSettings, parent, rootDevices, allDevice)
			{
				PsCaseOpening = parent.Children.Any(item => item.Type is EDeviceType.PsCrBusUk or EDeviceType.PS_Vzlom)
			};
			// The mode comes from the number of children that are not case-opening types. For
			// example, four such children plus a PsCrBusUk give R24Reserve with PsCaseOpening
			// true, while counts of 0 or 2 throw.
			deviceSetting.PowerSupplyMode = parent.Children.Count(item => item.Type is not (EDeviceType.PsCrBusUk or EDeviceType.PS_Vzlom)) switch
			{
				1 => EPowerSupplyMode.R12,
				3 => EPowerSupplyMode.R24,
				4 => EPowerSupplyMode.R24Reserve,
				_ => throw new ArgumentOutOfRangeException()
			};
		}

		// This is the baseline of children that were active at load.
		existingSubDevicesCount = Parent.Children.Count(childrenItem => childrenItem is { Active: true });
	}

	/// <summary> Родительское устройство. </summary>
	private Device Parent { get; }

	/// <summary> Отображается ли блок настроек питания Приборного Шкафа. </summary>
	public override bool IsVisiblePowerSupplySettings
	{
		// This is the same test as the constructor's power-supply branch, but it reads the mode
		// from DeviceInfo, so it stays false while DeviceInfo is null.
		get =>
			DeviceInfo is not null &&
			(Parent.Type is EDeviceType.CrBus or EDeviceType.PsCrBus || DeviceInfo.Mode == EDeviceMode.PowerSupply);
	}

	protected override int CalculateUsedDevices(IEnumerable<DeviceSetting> deviceSettingsCollection)
	{
		if (!IsVisiblePowerSupplySettings)
		{
			// Active non-fake settings minus the baseline: with 3 children active at load and 5
			// active settings now, the result is 2. Switching devices off can make it negative.
			return DeviceSettings.Count(item => !DeviceTypeHelper.IsFakeDevice(item.DeviceType) &&
												item.Active == true) - existingSubDevicesCount;
		}

		return CountAddressesForPowerSupply(deviceSettingsCollection) - existingSubDevicesCount;
	}

	protected override void SaveDeviceSettingsBody(Window window)
	{
		if (Parent.DeviceType.Mode == EDeviceMode.PowerSupply)
		{
			// A power-supply parent is saved from the first setting alone.
			DeviceHelper.UpdatePowerSupply(Parent, rootDevices, DeviceSettings.First());
		}
		else
		{
			Parent.Children.ForEach(item =>
			{
				DeviceSetting? deviceSetting = DeviceSettings.FirstOrDefault(it => it.DeviceType == item.Type);

				if (deviceSetting is null)
				{
					return;
				}

				// Null values become false or the enum default, so a setting with a null Active
				// deactivates the child.
				item.Active = deviceSetting.Active ?? false;
				item.Address = deviceSetting.Address;
				item.SerialNumber = deviceSetting.Serial;

				if (item is EntryDevice entryDevice)
				{
					entryDevice.TypeEntry = deviceSetting.TypeEntry ?? default;
					entryDevice.TypeSignal = deviceSetting.TypeEntrySignal ?? default;
				}

				if (item is ExitDevice exitDevice)
				{
					exitDevice.Signal = deviceSetting.TypeExitSignal ?? default;
					exitDevice.PowerOff = deviceSetting.PowerOff ?? default;
				}

				// Every matched child is added to Devices, whether or not it changed.
				Devices.Add(item);
			});
		}

		// The parent's address string is refreshed after the children get their new addresses and
		// before the base save runs.
		Parent.ChangeAddressString();
		base.SaveDeviceSettingsBody(window);
	}

	/// <summary> Получить допустимые варианты подключения. </summary>
	public List<ETypeEntry> TypeEntries =>
		Parent.Type is EDeviceType.IrSabotageEntry or EDeviceType.Pcron ? [ETypeEntry.nC, ETypeEntry.nO] :
		[.. Enum.GetValues<ETypeEntry>()];
}
