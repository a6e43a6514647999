/*
 * Builds the device list for one scan, compared against the stored tree of one panel, and then
 * writes the user's choices back. The constructor runs BuildModules and then BuildPowerSupply for
 * each grouped power-supply type. BuildModules seeds Items with the panel's stored descendants as
 * lost, then marks each scanned serial as already added or adds it as new. BuildPowerSupply looks
 * up its groups and parts among the items BuildModules made. Items is the shared tree read by the
 * counts, the grid sort and Apply. Apply deletes marked items, then adds new root-level items,
 * then radio parts under their controls, then detectors, and closes the window.
 */
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class DeviceListViewModel : ViewModelBase
{
	/// <summary>
	/// Scanned serials with their mark byte. BuildModules takes those outside the power-supply
	/// serial ranges and BuildPowerSupply takes those inside them.
	/// </summary>
	private readonly List<(uint serialNumber, byte mark)> serials;
	private readonly bool useExDevices;
	private readonly IRepositoryManager manager;
	/// <summary>
	/// Serial of the panel whose stored tree is compared with the scan. Apply creates that panel
	/// when none is stored.
	/// </summary>
	private readonly string rootSerial;

	public GridUpdateService GridUpdateService { get; } = new();

	public DeviceListViewModel(List<(uint, byte)> serials, string rootSerial, IRepositoryManager manager, bool useExDevices)
	{
		this.serials = serials;
		this.useExDevices = useExDevices;
		this.rootSerial = rootSerial;
		this.manager = manager;
		Items = [];
		BuildConfiguration();
	}

	public ObservableCollection<DeviceItem> Items { get; }

	[RelayCommand]
	private void Loaded() => GridUpdateService.RefreshData();

	/// <summary>
	/// Sum of the three counts below, so power supplies and multi-input modules are never counted,
	/// and fake devices are left out of the lost count. Each count walks Items on every read.
	/// </summary>
	public int CountDevices
		=> CountNewDevices + CountAlreadyAddedDevices + CountLostDevices;

	public int CountNewDevices => Items.Count(item => item.DeviceSearchState == EDeviceSearchState.NewDevice && !DeviceTypeHelper.IsPowerSupply(item.DeviceType) && !DeviceTypeHelper.IsMultiInputModule(item.DeviceType));

	public int CountLostDevices => Items.Count(item => item.DeviceSearchState == EDeviceSearchState.LostDevices && !DeviceTypeHelper.IsFakeDevice(item.DeviceType) && !DeviceTypeHelper.IsPowerSupply(item.DeviceType) && !DeviceTypeHelper.IsMultiInputModule(item.DeviceType));

	public int CountAlreadyAddedDevices => Items.Count(item => item.DeviceSearchState == EDeviceSearchState.AlreadyAddedDevices && !DeviceTypeHelper.IsPowerSupply(item.DeviceType) && !DeviceTypeHelper.IsMultiInputModule(item.DeviceType));

	/// <summary>
	/// The order matters: BuildModules fills Items from the stored tree and the scan first, and
	/// BuildPowerSupply then finds existing roots and parts among those items.
	/// </summary>
	private void BuildConfiguration()
	{
		// Build MultiInput
		BuildModules();
		// Build HK (Root 145) 5/registers 22
		BuildPowerSupply(EDeviceType.PS, 5);
		// Build HK (Root 106) 3/registers 11
		BuildPowerSupply(EDeviceType.AM_PC, 3);
	}

	private void BuildModules()
	{
		// When no panel is stored, the stored tree is skipped and every scanned device starts as
		// new.
		Device panel = manager.Panels.FirstOrDefault(item => item.SerialNumber == rootSerial);

		if (panel != null)
		{
			// Stored descendants of the panel with State set start as lost, and the scan below
			// promotes the found ones. Ordering by "parent is the panel" puts false first, so
			// deeper devices are added before the panel's direct children, which then gather them
			// into Children by ParentId.
			EnumerableEx.Return(panel)
				.Expand(item => item.Children)
				.Where(item => item.SerialNumber != rootSerial && item.State)
				.OrderBy(item => item.Parent.SerialNumber == rootSerial)
				.ForEach(item =>
				{
					// Vesta detector children and radio parts hold a serial offset from their
					// parent, so their id and number are parent plus own, e.g. parent 1200 and
					// child 5 give Device1205 and 1205. Other serials have any X replaced by 0,
					// e.g. 123456X becomes 1234560.
					var deviceItem = new DeviceItem
					{
						DeviceType = item.Type,
						Serial = item.SerialNumber ?? "",
						DeviceSearchState = EDeviceSearchState.LostDevices,
						Id = DeviceTypeHelper.IsVestaDetectorChild(item.Type) || item.Type is EDeviceType.RadArcticRadio or EDeviceType.RadArcticGsm ? $"Device{Convert.ToInt32(item.Parent.SerialNumber) + Convert.ToInt32(item.SerialNumber)}" : "Device" + item.SerialNumber,
						ParentId = "Device" + item.Parent.SerialNumber,
						SerialNumber = DeviceTypeHelper.IsVestaDetectorChild(item.Type) || item.Type is EDeviceType.RadArcticRadio or EDeviceType.RadArcticGsm ? Convert.ToUInt32(item.Parent.SerialNumber) + Convert.ToUInt32(item.SerialNumber) : Convert.ToUInt32(item.SerialNumber.Replace("X", "0")),
						Address = item.Address,
						Children = [.. Items.Where(c => c.ParentId == "Device" + item.SerialNumber)],
					};

					Items.Add(deviceItem);
				});

			// Links each item to its parent item by id. Items directly under the panel get null,
			// because the panel itself is not in Items.
			Items.ForEach(ch =>
			{
				if (!string.IsNullOrEmpty(ch.ParentId))
				{
					ch.Parent = Items.FirstOrDefault(p => p.Id == ch.ParentId);
				}
			});
		}

		// Each scanned serial outside both power-supply ranges either marks the item with the same
		// number as already added or becomes a new item.
		serials.Where(item =>
				(item.serialNumber < DeviceInfoHelper.DeviceInfos[EDeviceType.AM_PC].MinSerialNumber || item.serialNumber > DeviceInfoHelper.DeviceInfos[EDeviceType.AM_PC].MaxSerialNumber) // ignore HK
				&& (item.serialNumber < DeviceInfoHelper.DeviceInfos[EDeviceType.PS].MinSerialNumber || item.serialNumber > DeviceInfoHelper.DeviceInfos[EDeviceType.PS].MaxSerialNumber)) // ignore HK2
			.ForEach(item =>
			{
				var existDevice = Items.FirstOrDefault(di => di.SerialNumber == item.serialNumber);

				if (existDevice != null)
				{
					existDevice.DeviceSearchState = EDeviceSearchState.AlreadyAddedDevices;

					if (DeviceTypeHelper.IsMultiInputModule(DeviceTypeHelper.GetDeviceType(item.serialNumber, item.mark)))
					{
						// A multi-input part's group node has the id of its serial without the
						// last digit plus X, e.g. 1234567 gives Device123456X, and that node is
						// marked as well.
						Items.First(it => it.Id == $"Device{item.serialNumber / 10}X").DeviceSearchState = EDeviceSearchState.AlreadyAddedDevices;
					}
				}
				else
				{
					// если multiinput то надо делать новый узел
					if (DeviceTypeHelper.IsMultiInputModule(DeviceTypeHelper.GetDeviceType(item.serialNumber, item.mark)))
					{
						// The first scanned part of a group creates the group node, and later
						// parts with the same serial prefix reuse it.
						var parent = Items.FirstOrDefault(it => it.Id == $"Device{item.serialNumber / 10}X");

						if (parent is null)
						{
							Items.Add(parent = new DeviceItem(item.serialNumber / 10 + "X", item.serialNumber, item.mark));
						}

						var child = new DeviceItem(item.serialNumber, item.mark, useExDevices);

						// When a part is MultiVersionA, the group becomes the Ex or the plain
						// version A module, depending on useExDevices.
						if (child.DeviceType == EDeviceType.MultiVersionA)
						{
							parent.DeviceType = useExDevices ? EDeviceType.MultiExModuleVersionA : EDeviceType.MultiModuleVersionA;
						}

						parent.Children.Add(child);

						Items.Add(child);
					}
					else
					{
						Items.Add(new DeviceItem(item.serialNumber, item.mark, useExDevices));
					}
				}
			});

		// A found POO (or another root device) is stored at the root, not under the panel: one stored with its serial is already added.
		Items.ForEach(it => manager.AllDevices.Where(d => d.DeviceType.IsRootDevice && d.SerialNumber == it.Serial)
			.ForEach(d => (it.DeviceSearchState, it.Address) = (EDeviceSearchState.AlreadyAddedDevices, d.Address)));

		// A VestaFlash collects the items whose ParentId is its id. Any other Vesta detector gets
		// its Parent looked up by ParentId.
		Items.Where(it => DeviceTypeHelper.IsVestaDetector(it.DeviceType)).ForEach(it =>
		{
			if (it.DeviceType == EDeviceType.VestaFlash)
			{
				var ch = Items.Where(ch => ch.ParentId == it.Id);
				it.Children.AddRange(ch);
			}
			else
			{
				var parent = Items.FirstOrDefault(p => p.Id == it.ParentId);
				it.Parent = parent;
			}
		});

		// A radio or GSM part is attached to each control whose number is 1 to 9 below its own,
		// e.g. control 500 takes 503. With several matches, every matching control lists the part
		// and Parent ends as the last one.
		Items.Where(item => item.DeviceType is EDeviceType.RadArcticGsm or EDeviceType.RadArcticRadio)
			.ForEach(item => Items.Where(id => id.DeviceType == EDeviceType.RadArcticControl)
				.Where(shu => item.SerialNumber - shu.SerialNumber <= 9 && item.SerialNumber - shu.SerialNumber >= 1)
				.ForEach(shu =>
					{
						item.Parent = shu;
						item.ParentId = shu.Id;
						shu.Children.Add(item);
					}));
	}

	[RelayCommand]
	private void CustomSort(TreeListCustomColumnSortEventArgs args)
	{
		// Nodes without a DeviceItem leave Result as the grid set it.
		if (args.Node1.Content is not DeviceItem item1 || args.Node2.Content is not DeviceItem item2)
		{
			return;
		}

		// Sorts by search-state priority first, then by address, with a missing address taken as
		// 0.
		args.Result = item1.DeviceSearchStatePriority == item2.DeviceSearchStatePriority
			? CustomSortDeviceGrid.IntCompare(item1.Address ?? 0, item2.Address ?? 0)
			: CustomSortDeviceGrid.IntCompare(item1.DeviceSearchStatePriority, item2.DeviceSearchStatePriority);
	}

	/// <summary>
	/// Build HK 5ps\21 or HK 3ps\11 reg.
	/// </summary>
	private void BuildPowerSupply(EDeviceType rootType, int chunk)
	{
		// Serials in the root type's range, inclusive at both ends, are cut in scan order into
		// groups of chunk size. The last group may be shorter.
		serials.Where(item =>
				(long)item.serialNumber >= DeviceInfoHelper.DeviceInfos[rootType].MinSerialNumber
				&& !((long)item.serialNumber > DeviceInfoHelper.DeviceInfos[rootType].MaxSerialNumber))
			.Chunk(chunk)
			.ForEach(item =>
			{
				// A scanned group shares its serial apart from the last digit, so the root is
				// looked up by the group's id, that serial without its last digit and "X", e.g.
				// 1234567 gives Device123456X (its part at offset 0 has the group's number).
				var root = Items.FirstOrDefault(di => di.Id == $"Device{item[0].serialNumber / 10}X");

				if (root != null)
				{
					root.DeviceSearchState = EDeviceSearchState.AlreadyAddedDevices;
				}
				else
				{
					// A group with no stored root becomes a new root item without a ParentId, so
					// Apply adds it in its root-level pass.
					root = new DeviceItem
					{
						DeviceType = rootType,
						Serial = $"{(item[0].serialNumber / 10)}X",
						DeviceSearchState = EDeviceSearchState.NewDevice,
						Id = $"RootDevice{item[0]}"
					};
					Items.Add(root);
				}

				// Each part type of the root has its MinSerialNumber added as an offset to the
				// group's first serial to give the part's number.
				DeviceHelper.GetMultiModulesList(rootType, true).ForEach(it =>
				{
					var deviceInfo = DeviceInfoHelper.DeviceInfos[it];
					var serialNumber = (uint)((long)item[0].serialNumber + deviceInfo.MinSerialNumber);
					var existDevice = Items.FirstOrDefault(di => di.SerialNumber == serialNumber);

					if (existDevice != null)
					{
						existDevice.DeviceSearchState = EDeviceSearchState.AlreadyAddedDevices;
						existDevice.Parent = root;
						root.DeviceSearchState = EDeviceSearchState.AlreadyAddedDevices;
					}
					else
					{
						// Missing parts are only created while the root is still new, so once a
						// stored part is found, later missing types are not added. Apply treats
						// address 255 as "keep the settings' default".
						if (root.DeviceSearchState == EDeviceSearchState.NewDevice)
						{
							var device = new DeviceItem
							{
								DeviceType = it,
								Serial = $"{serialNumber}",
								DeviceSearchState = EDeviceSearchState.NewDevice,
								Id = $"Device{serialNumber}",
								ParentId = root.Id,
								Parent = root,
								Address = 255,
								SerialNumber = serialNumber
							};

							root.Children.Add(device);
							Items.Add(device);
						}
					}
				});
			});
	}

	[RelayCommand]
	private void Apply(Window window)
	{
		var panel = manager.Panels.FirstOrDefault(item => item.SerialNumber == rootSerial);

		// Without a stored panel, an FP_01 with the scanned root serial is created and saved
		// first, so the new devices below have a parent.
		if (panel == null)
		{
			var viewModel = new AddDeviceWindowViewModel(null, manager);
			viewModel.SelectedDeviceType = viewModel.DeviceTypes.First(it => it.Type == EDeviceType.FP_01);
			viewModel.DeviceSettings.ForEach(it => it.Serial = rootSerial);
			viewModel.SaveDevicesSettingsCommand.Execute(null);
			manager.AddNewDevices(viewModel.Devices);
			panel = viewModel.Devices.First() as Panel;
		}

		// Deletion pass, limited to items that have a ParentId, are already added or lost, and are
		// marked ToDelete. The stored device is matched by both serial and address.
		Items.Where(item => !string.IsNullOrEmpty(item.ParentId)).ForEach(dev =>
		{
			if (dev.DeviceSearchState is EDeviceSearchState.AlreadyAddedDevices or EDeviceSearchState.LostDevices && dev.ToDelete == true)
			{
				var deviceForDt = manager.AllDevices.FirstOrDefault(item => item.SerialNumber == dev.Serial && item.Address == dev.Address);
				var devicesForDb = new List<Device>();
				if (deviceForDt != null)
				{
					// A part of a multi-input module removes the whole module only when its group
					// item is also marked; otherwise the part is only made inactive. Any other
					// device is removed together with its direct children.
					if (deviceForDt.Parent is { Type: EDeviceType.MultiModuleVersionA or EDeviceType.MultiExModuleVersionA })
					{
						if (Items.FirstOrDefault(it => it.Id == dev.ParentId)?.ToDelete == true)
						{
							devicesForDb.Add(deviceForDt.Parent);
						}
						else
						{
							deviceForDt.Active = false;
						}
					}
					else
					{
						devicesForDb.Add(deviceForDt);
						devicesForDb.AddRange(deviceForDt.Children);
					}

					manager.RemoveDevices(devicesForDb);
				}
			}
		});

		// Root-level pass: only new items whose IsAdded is not false are added, each through an
		// add-device view model under the panel.
		Items.Where(item => string.IsNullOrEmpty(item.ParentId)).ForEach(dev =>
		{
			if (dev.DeviceSearchState != EDeviceSearchState.NewDevice || dev.IsAdded == false)
			{
				return;
			}

			var viewModel = new AddDeviceWindowViewModel(panel, manager);
			viewModel.SelectedDeviceType = viewModel.DeviceTypes.FirstOrDefault(it => it.Type == dev.DeviceType);

			if (dev.DeviceType is EDeviceType.AM_PC or EDeviceType.PS)
			{
				viewModel.DeviceSettings.ForEach(item =>
				{
					item.PsCaseOpening = dev.Children.Any(i => i is { IsAdded: true } && i.DeviceType == EDeviceType.PS_Vzlom);

					// The mode comes from the count of added parts other than the case-opening
					// one: 3 gives 2P2H, 4 gives 3P1H, and any other count gives 2P1H, e.g. 2
					// added parts give 2P1H.
					item.PowerSupplyMode = dev.Children.Count(it => it.DeviceType != EDeviceType.PS_Vzlom && it.IsAdded == true) switch
					{
						3 => EPowerSupplyMode.PowerSupplyMode_2P2H,
						4 => EPowerSupplyMode.PowerSupplyMode_3P1H,
						_ => EPowerSupplyMode.PowerSupplyMode_2P1H,
					};

					// The root serial comes from its first child, so a power-supply root needs at
					// least one child, as First throws on none.
					item.Serial = dev.Children.First().Serial;
					// A part is active when it was found and kept (as a panel read gives it); an active part takes
					// its own free address under the panel.
					if (item.Parent != null)
					{
						item.Active = dev.Children.Any(i => i.IsAdded == true && i.DeviceType == item.DeviceType);
						if (item.Active == true) item.UpdateAddress();
					}
				});
			}
			else
			{
				// For a fake device, the top-level settings become active. Each child setting
				// takes its serial, active flag and non-255 address from the item's child of the
				// same type, and a type with no such child is made inactive.
				if (DeviceTypeHelper.IsFakeDevice(dev.DeviceType))
				{
					viewModel.DeviceSettings.Where(item => string.IsNullOrEmpty(item.ParentId)).ForEach(it =>
					{
						it.Active = true;
						it.Children.ForEach(i =>
						{
							var child = dev.Children.FirstOrDefault(ch => ch.DeviceType == i.DeviceType);
							if (child == null)
							{

								i.Active = false;
							}
							else
							{
								i.Serial = child.Serial;
								i.Active = child.IsAdded;
								if (child.Address != 255)
								{
									i.Address = child.Address;
								}
							}
						});
					});
				}
				else
				{
					viewModel.DeviceSettings.ForEach(item =>
					{
						item.Serial = dev.Serial;
						// Address 255 keeps the address the settings already hold.
						item.Address = dev.Address != 255 ? dev.Address : item.Address;
					});
				}
			}

			viewModel.SaveDevicesSettingsCommand.Execute(null);

			manager.AddNewDevices(viewModel.Devices);
		});

		// Radio and GSM parts are added under the stored control that has their parent's serial.
		// They are skipped when the parent is null or marked for deletion, and First throws when
		// no stored device has that serial.
		foreach (var dev in Items.Where(it => it.DeviceType is EDeviceType.RadArcticRadio or EDeviceType.RadArcticGsm))
		{
			if (dev.DeviceSearchState != EDeviceSearchState.NewDevice || dev.IsAdded == false || dev.Parent == null || dev.Parent.ToDelete == true)
			{
				continue;
			}

			var viewModel = new AddDeviceWindowViewModel(manager.AllDevices.First(i => i.SerialNumber == dev.Parent.Serial), manager);
			viewModel.SelectedDeviceType = viewModel.DeviceTypes.First(it => it.Type == dev.DeviceType);

			viewModel.DeviceSettings.ForEach(item =>
			{
				// The stored serial is the offset from the control, the reverse of the sum in
				// BuildModules, e.g. 503 under 500 is saved as "3".
				item.Serial = $"{dev.SerialNumber - dev.Parent.SerialNumber}";
				item.Address = dev.Address != 255 ? dev.Address : item.Address;
			});

			viewModel.SaveDevicesSettingsCommand.Execute(null);

			manager.AddNewDevices(viewModel.Devices);
		}

		// Vesta detectors other than VestaFlash are added under the stored device whose serial is
		// the detector's number rounded down to hundreds, e.g. 1205 goes under 1200. They are
		// skipped when their parent item is marked for deletion, and First throws if no such
		// device is stored.
		Items.Where(item => DeviceTypeHelper.IsVestaDetector(item.DeviceType) && item.DeviceType != EDeviceType.VestaFlash).ForEach(dev =>
		{
			if (dev.DeviceSearchState != EDeviceSearchState.NewDevice || dev.IsAdded == false)
			{
				return;
			}

			if (Items.Any(it => it.Id == dev.ParentId && it.ToDelete == true))
			{
				return;
			}

			var cmSerial = ((dev.SerialNumber / 100) * 100).ToString();
			var viewModel = new AddDeviceWindowViewModel(manager.AllDevices.First(i => i.SerialNumber == cmSerial), manager);
			viewModel.SelectedDeviceType = viewModel.DeviceTypes.First(it => it.Type == dev.DeviceType);

			viewModel.DeviceSettings.ForEach(item =>
			{
				item.Serial = dev.Serial;
				item.Address = dev.Address != 255 ? dev.Address : item.Address;
			});

			viewModel.SaveDevicesSettingsCommand.Execute(null);

			manager.AddNewDevices(viewModel.Devices);
		});

		// Closes with true as the window result once all passes have run.
		window.Close(true);
	}
}
