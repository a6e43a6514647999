/*
 * Builds a new group under a logical element. The user picks an exit type from a filtered list,
 * and Description shows text chosen by that type. On add, a Group is attached to the parent panel
 * and wrapped in a LogicalElement that has two children, one for entry devices and one for exit
 * devices. All of these are recorded in Groups and LogicalElements. Devices are then placed into
 * the group through AddNewLogicalElementsWithLimitCheck.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class AddGroupWindowViewModel : AddZoneWindowViewModelBase
{
	public List<Group> Groups { get; private set; } = [];

	/// <summary>
	/// Changing the selection raises a change notice for Description, so its text refreshes.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(Description))]
	private ZoneExitTypeNode selectedType;

	public AddGroupWindowViewModel(LogicalElement parent, IRepositoryManager manager)
		: base(parent, manager)
	{
		// Only device types whose mode is Controlled or ControlledAndStandby are offered.
		DeviceTypes = new ObservableCollection<EDeviceType>(
			DeviceInfoHelper
				.DeviceInfos
				.Where(item => item.Value.Mode is EDeviceMode.Controlled or EDeviceMode.ControlledAndStandby)
				.Select(item => item.Key));

		FullTypes = new ObservableCollection<ZoneExitTypeNode>(ListConverterToKey.GetAddZoneExitTypesList());
		// Only nodes with a non-empty ParentId are selectable, while FullTypes also keeps the
		// parent nodes.
		Types = new ObservableCollection<ZoneExitTypeNode>(FullTypes.Where(item => !string.IsNullOrEmpty(item.ParentId)));

		// First() throws if no node has a ParentId, so that list must not be empty.
		SelectedType = Types.First();
	}

	public ObservableCollection<ZoneExitTypeNode> FullTypes { get; }

	public ObservableCollection<ZoneExitTypeNode> Types { get; }

	public string Description
	{
		get
		{
			// Every type except Off puts the turning-on text and a blank line before its own text.
			return SelectedType.Type switch
			{
				EZoneExitType.PostBoard =>
					ResManager.TurningOnZonesDescription + Environment.NewLine + Environment.NewLine + ResManager.ZoneStartingDescription,

				EZoneExitType.Off =>
					ResManager.ZoneOffDescription,

				EZoneExitType.TriggeredOnPost =>
					ResManager.TurningOnZonesDescription + Environment.NewLine + Environment.NewLine + ResManager.ZoneStartingTrimmedDescription,

				EZoneExitType.Config =>
					ResManager.TurningOnZonesDescription + Environment.NewLine + Environment.NewLine + ResManager.ZoneSFSZDescription,

				_ =>
					ResManager.TurningOnZonesDescription + Environment.NewLine + Environment.NewLine + ResManager.ZoneNotificationDescription
			};
		}
	}

	protected override List<Device> GetAllDevices()
	{
		if (Parent.Device is not null)
		{
			// Keeps exit devices whose signal is outside the listed kinds and entry devices with
			// an entry type, from the parent device and its children, dropping any device already
			// linked under a general group.
			return new[] { Parent.Device }
				.Expand(item => item.Children)
				.Where(item => (item is ExitDevice { Signal: not (EExitTypeSignal.Open or EExitTypeSignal.Short or EExitTypeSignal.Failure or EExitTypeSignal.DamagingBreak or EExitTypeSignal.NotificationLowLevel or EExitTypeSignal.NotificationMidLevel) } or EntryDevice { TypeEntry: not ETypeEntry.None }) && item.LogicalElements.All(it => it.Parent?.Parent?.Group?.IsGeneralGroup != true))
				.ToList();
		}

		return [];
	}

	protected override void AddZone(List<Device> searchDeviceList)
	{
		// Groups is reset on each add, so GetZoneAddress computes the address against an empty
		// list.
		Groups = [];
		var newGroup = new Group
		{
			Address = GetZoneAddress(),
			Name = Name,
			ParentPanel = Parent.Device as Panel,
			IsSoundZone = false,
			Type = SelectedType.Type,
			AutoOnInit = EAutoOnInit.No,
			IgnoreReset = SelectedType.Type == EZoneExitType.Off,
		};

		newGroup.ParentPanel.Groups.Add(newGroup);

		var group = new LogicalElement
		{
			Group = newGroup,
			Name = newGroup.Name,
			Parent = Parent,
			AddressString = newGroup.AddressString,
		};

		group.Parent.Children.Add(group);

		var entryDevices = new LogicalElement { Name = ResManager.EntryDevices, GroupDevice = EGroupDevice.EntryDevices, Parent = group };
		var exitDevices = new LogicalElement { Name = ResManager.ExitDevices, GroupDevice = EGroupDevice.ExitDevices, Parent = group };
		group.Children.Add(entryDevices);
		group.Children.Add(exitDevices);

		Groups.Add(newGroup);
		LogicalElements.AddRange([group, entryDevices, exitDevices]);

		AddNewLogicalElementsWithLimitCheck(searchDeviceList, Parent, group, entryDevices, exitDevices);
	}

	protected override IEnumerable<LogicalElement> GetZonesWithDevice(Device item, LogicalElement parentElement)
	{
		// Yields child elements that hold a Group and whose entry or exit sub-elements contain the
		// given device.
		return parentElement
			.Children
			.Where(zone => zone.Group is not null && zone
				.Children
				.Any(subGroup => subGroup.Children.Any(deviceLogElement => deviceLogElement.Device == item)));
	}

	private int? GetZoneAddress()
	{
		return LogicalElementHelper.GetAddress(Parent, Groups);
	}
}
