/*
 * Builds ray zones under a parent logical element from the entry devices found beneath the
 * parent's device. Candidates are active, enabled Lite or Smart entry devices that are common
 * alarm or fire alarm inputs, excluding DigitalInputACL. AddZone makes one ray per signal type,
 * and when forming by room name or room number it makes one ray per room group instead. Each ray
 * gets a logical element that is attached to the parent and recorded in both Rays and
 * LogicalElements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using Device = TallaRen.Vesta.Vesta.DB.Entities.Devices.Device;
using Entities = TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class AddRayWindowViewModel : AddZoneWindowViewModelBase
{
	[ObservableProperty]
	private bool isFormZoneByName;

	[ObservableProperty]
	private bool isFormZoneByNumberRoom;

	public List<Entities.Ray> Rays { get; private set; } = new();

	public AddRayWindowViewModel(LogicalElement parent, IRepositoryManager manager) : base(parent, manager)
	{
		// The offered device types match the mode filter in GetAllDevices: every Lite type and
		// every Smart type except DigitalInputACL.
		this.DeviceTypes = new ObservableCollection<EDeviceType>(DeviceInfoHelper.DeviceInfos
			.Where(item => item.Value.Mode == EDeviceMode.Lite || (item.Value.Mode == EDeviceMode.Smart && item.Key != EDeviceType.DigitalInputACL))
			.Select(item => item.Key));
	}

	protected override List<Device> GetAllDevices()
	{
		// Expand walks the parent's device and all of its descendants. If the parent has no
		// device, the result is an empty list.
		return this.Parent.Device != null 
            ? EnumerableEx.Return(this.Parent.Device).Expand(item => item.Children).Where(item =>
				item.Active && item.State && (item.DeviceType.Mode == EDeviceMode.Lite ||
				(item.DeviceType.Mode == EDeviceMode.Smart && item.Type != EDeviceType.DigitalInputACL)) &&
				item is EntryDevice entryDevice &&
				(entryDevice.TypeEntry == ETypeEntry.CommonAlarmUsual ||
				entryDevice.TypeSignal == EEntryTypeSignal.FireAlarm)).ToList()
            : [];
	}

	protected override void AddZone(List<Device> searchDeviceList)
	{
		// Rays is reset on each call, so ray names and addresses are counted from zero for this
		// run.
		this.Rays = new List<Entities.Ray>();

		// When no devices match, one empty ray named after Name is still created.
		if (searchDeviceList.Count == 0)
		{
			Entities.Ray ray = this.AddRay(this.Name);

			LogicalElement newLogicalElement = new ()
			{
				Ray = ray,
				Name = ray.Name,
				Parent = this.Parent,
				AddressString = ray.AddressString
			};

			this.Parent.Children.Add(newLogicalElement);
			this.Rays.Add(ray);
			this.LogicalElements.Add(newLogicalElement);

			return;
		}

		// Devices are grouped by signal type, and non-entry devices fall under a null key. The
		// first ray takes the plain Name, and later rays add the current count as a suffix, so
		// Name "R" gives "R", "R1", "R2".
		searchDeviceList
			.GroupBy(item => (item as EntryDevice)?.TypeSignal)
			.ForEach(item =>
			{
				Entities.Ray newRay = this.Rays.Count > 0 ? this.AddRay($"{this.Name}{this.Rays.Count}") : this.AddRay(this.Name);
				LogicalElement newLogicalElement = new()
				{
					Ray = newRay,
					Name = newRay.Name,
					Parent = this.Parent,
					AddressString = newRay.AddressString
				};

				this.Parent.Children.Add(newLogicalElement);
				this.Rays.Add(newRay);
				this.LogicalElements.Add(newLogicalElement);

				if (this.IsFormZoneByName || this.IsFormZoneByNumberRoom)
				{
					// Room keys are lowercased, so "Hall" and "hall" share a ray, while devices
					// with no room form their own group. The first group fills the ray that was
					// just made.
					List<IGrouping<string, Device>> groups = item
						.AsEnumerable()
						.GroupBy(it =>
						{
							return this.IsFormZoneByName
								? it.NameRoom?.ToLowerInvariant()
								: it.NumberRoom?.ToLowerInvariant();
						}).ToList();

					BuildLogicalElementsGroups(groups.First().ToList(), newLogicalElement);
					_ = groups.Remove(groups.First());

					while (groups.Count > 0)
					{
						Entities.Ray ray = this.AddRay($"{this.Name}{this.Rays.Count}");
						LogicalElement logicalElement = new()
						{
							Ray = ray,
							Name = ray.Name,
							Parent = this.Parent,
							AddressString = ray.AddressString
						};

						this.Parent.Children.Add(logicalElement);
						this.Rays.Add(ray);
						this.LogicalElements.Add(logicalElement);

						BuildLogicalElementsGroups(groups.First().ToList(), logicalElement);
						_ = groups.Remove(groups.First());
					}

					// This return only leaves the lambda, so ForEach continues with the next
					// signal group.
					return;
				}

				BuildLogicalElementsGroups(item.ToList(), newLogicalElement);
			});

	}

	protected override List<Device> AddDevicesByCriteria()
	{
		List<Device> searchDeviceList = base.AddDevicesByCriteria();
		// When forming by room and the criteria match nothing, all candidate devices are used
		// instead.
		if (!searchDeviceList.Any() && (this.IsFormZoneByName || this.IsFormZoneByNumberRoom))
		{
			searchDeviceList.AddRange(this.GetAllDevices());
		}

		return searchDeviceList;
	}

	private void BuildLogicalElementsGroups(List<Device> searchDevices, LogicalElement firstLogicalElement)
	{
		this.AddNewLogicalElementsWithLimitCheck(searchDevices, this.Parent, firstLogicalElement);
	}

	protected override IEnumerable<LogicalElement> GetZonesWithDevice(Device item, LogicalElement parentElement)
	{
		// A zone is any ray child of the parent that has a child element pointing at the device.
		return parentElement.Children.Where(zone => zone.Ray != null && zone.Children.Any(deviceLogElement => deviceLogElement.Device == item));
	}

	private Entities.Ray AddRay(string nameRay)
	{
		// The address is computed from the rays made so far, before this ray is added to Rays. The
		// ray is also registered on the parent device, cast to a Panel.
		Entities.Ray ray = new ()
		{
			ERayType = ERayType.X,
			Address = this.GetRayAddress(),
			Name = nameRay,
			ParentPanel = this.Parent.Device as Panel
		};

		ray.ParentPanel.Rays.Add(ray);

		return ray;
	}

	/// <summary>
	/// Room-number filtering is turned off while zones are formed by room number, and room-name
	/// filtering likewise.
	/// </summary>
	protected override bool CheckRoomNumber(string numberRoom) => !this.IsFormZoneByNumberRoom && !string.IsNullOrEmpty(numberRoom);

	protected override bool CheckRoomName(string nameRoom) => !this.IsFormZoneByName && !string.IsNullOrEmpty(nameRoom);

	private int? GetRayAddress()
	{
		return LogicalElementHelper.GetAddress(this.Parent, this.Rays);
	}
	/// <summary>
	/// Setting either forming flag to true clears the other, so at most one of them is set at a
	/// time.
	/// </summary>
	partial void OnIsFormZoneByNameChanged(bool value)
	{
		if (value)
		{
			this.IsFormZoneByNumberRoom = false;
		}
	}
	partial void OnIsFormZoneByNumberRoomChanged(bool value)
	{
		if (value)
		{
			this.IsFormZoneByName = false;
		}
	}
}
