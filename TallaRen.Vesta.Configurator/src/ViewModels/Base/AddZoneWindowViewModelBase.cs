/*
 * Base view model for a dialog that builds a zone from devices picked by up to three search forms.
 * When the add command runs, each search form with at least one field set filters the device list
 * from GetAllDevices, and the results are joined into one list. That list goes to the AddZone
 * hook, which subclasses fill in, usually by calling AddNewLogicalElementsWithLimitCheck. The base
 * class returns no devices and no existing zones, so derived classes must supply both for anything
 * to be added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public partial class AddZoneWindowViewModelBase : ViewModelBase
{
    /// <summary>
    /// Stored from the constructor for derived classes; the base class itself never reads it.
    /// </summary>
    protected readonly LogicalElement Parent;

    protected AddZoneWindowViewModelBase(LogicalElement parent, IRepositoryManager manager)
    {
        Parent = parent;
        Floors = DeviceHelper.GetFloors(manager.GeneralSetting);
        FullDescriptions = new ObservableCollection<Description>(manager.AllDescriptions);
        // FullDescriptions keeps every description from the manager, while Descriptions keeps only
        // those whose Parent is set.
        Descriptions = new ObservableCollection<Description>(FullDescriptions.Where(item => item.Parent != null));
    }

    public ObservableCollection<EDeviceType> DeviceTypes { get; set; } = [];
    /// <summary>
    /// Holds the elements created during the latest add run; it is replaced with an empty list
    /// before AddZone, so earlier runs leave nothing behind.
    /// </summary>
    public List<LogicalElement> LogicalElements { get; private set; } = [];
    /// <summary>
    /// Each change to Name re-evaluates AddElement, which is enabled only while Name is non-empty.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(AddElementCommand))]
    private string name = string.Empty;
    /// <summary>
    /// The three forms are searched independently and their results concatenated, so a device
    /// matching two forms is listed twice.
    /// </summary>
    [ObservableProperty] private SearchDevices search1 = new();
    [ObservableProperty] private SearchDevices search2 = new();
    [ObservableProperty] private SearchDevices search3 = new();

    public ObservableCollection<string> Floors { get; set; }
    public ObservableCollection<Description> FullDescriptions { get; }
    public ObservableCollection<Description> Descriptions { get; set; }

    private bool CanAddElement() => !string.IsNullOrEmpty(Name);

    [RelayCommand(CanExecute = nameof(CanAddElement))]
    private void AddElement(Window? window)
    {
        var searchDeviceList = AddDevicesByCriteria();
        LogicalElements = [];
        AddZone(searchDeviceList);
        // The window closes with a true result only after AddZone has finished adding elements.
        window?.Close(true);
    }

    protected virtual void AddZone(List<Device> searchDeviceList) { }

    /// <summary>
    /// A form with every field empty is skipped rather than matching all devices; with only Search2
    /// filled in, only its matches are returned.
    /// </summary>
    protected virtual List<Device> AddDevicesByCriteria()
    {
        var searchDeviceList = new List<Device>();
        if (!CheckEmptySearch(Search1)) searchDeviceList.AddRange(SearchDevicesByCriteria(Search1));
        if (!CheckEmptySearch(Search2)) searchDeviceList.AddRange(SearchDevicesByCriteria(Search2));
        if (!CheckEmptySearch(Search3)) searchDeviceList.AddRange(SearchDevicesByCriteria(Search3));
        return searchDeviceList;
    }

    /// <summary>
    /// Each field that is set narrows the list further, so criteria combine as AND. Floor, room
    /// number and room name compare ignoring case, and description uses Equals. Example: type X and
    /// floor "2" keep only type-X devices whose Floor is "2" in any letter case.
    /// </summary>
    private IEnumerable<Device> SearchDevicesByCriteria(SearchDevices searchDevices)
    {
        var searchDeviceList = GetAllDevices();

        if (searchDevices.EDeviceType is not null)
            searchDeviceList = searchDeviceList.Where(item => item.Type == searchDevices.EDeviceType).ToList();

        if (!string.IsNullOrEmpty(searchDevices.Floor))
            searchDeviceList
                = searchDeviceList.Where(item => string.Equals(item.Floor, searchDevices.Floor, StringComparison.OrdinalIgnoreCase)).ToList();

        // Overridable checks decide whether room number and name count as set, so a subclass can
        // treat some values as empty.
        if (CheckRoomNumber(searchDevices.NumberRoom))
            searchDeviceList
                = searchDeviceList.Where(item => string.Equals(item.NumberRoom, searchDevices.NumberRoom, StringComparison.OrdinalIgnoreCase))
                                  .ToList();

        if (CheckRoomName(searchDevices.NameRoom))
            searchDeviceList
                = searchDeviceList.Where(item => string.Equals(item.NameRoom, searchDevices.NameRoom, StringComparison.OrdinalIgnoreCase)).ToList();

        if (searchDevices.Description is null)
            return searchDeviceList;

        searchDeviceList = searchDeviceList.Where(item => Equals(item.Description, searchDevices.Description)).ToList();

        return searchDeviceList;
    }

    /// <summary>
    /// With this base result every search returns nothing until a subclass overrides it.
    /// </summary>
    protected virtual List<Device> GetAllDevices() => [];

    /// <summary>
    /// True only when all five fields are unset, which is what lets AddDevicesByCriteria skip the
    /// form.
    /// </summary>
    private static bool CheckEmptySearch(SearchDevices searchDevices)
        => searchDevices.EDeviceType is null && string.IsNullOrEmpty(searchDevices.Floor) && string.IsNullOrEmpty(searchDevices.NumberRoom)
                                             && string.IsNullOrEmpty(searchDevices.NameRoom) && searchDevices.Description is null;
    
    protected virtual bool CheckRoomNumber(string numberRoom) => !string.IsNullOrEmpty(numberRoom);

    protected virtual bool CheckRoomName(string nameRoom) => !string.IsNullOrEmpty(nameRoom);

    /// <summary>
    /// A device that already belongs to four or more zones under parentElement is skipped, and its
    /// address is collected. After the loop, one message lists every skipped address, joined with
    /// ", ". Each other device is added under the group chosen by GetParentLogicalElement.
    /// </summary>
    protected void AddNewLogicalElementsWithLimitCheck(
        List<Device> searchDevices,
        LogicalElement parentElement,
        LogicalElement mainLogicalElement,
        LogicalElement? entryGroup = null,
        LogicalElement? exitGroup = null)
    {
        List<string?> errors = [];

        foreach (var item in searchDevices)
            if (GetZonesWithDevice(item, parentElement).Count() >= 4)
            {
                errors.Add(item.AddressString);
                continue;
            }
            else
                AddNewLogicalElement(item, GetParentLogicalElement(item, mainLogicalElement, entryGroup, exitGroup));

        if (errors.Any())
            Ask.Info(string.Format(ResManager.ErrorAutoformingZone, string.Join(", ", errors)));
    }

    /// <summary>
    /// The base returns no zones, so the four-zone limit never triggers unless a subclass overrides
    /// this.
    /// </summary>
    protected virtual IEnumerable<LogicalElement> GetZonesWithDevice(Device item, LogicalElement parentElement) => [];

    private void AddNewLogicalElement(Device device, LogicalElement parentElement)
    {
        LogicalElement newLogicalElement = new()
        {
            Device = device,
            Name = device.Name,
            Parent = parentElement,
            AddressString = device.AddressString
        };
        // The new element is linked both ways: through its Parent reference and through the
        // parent's Children list.
        newLogicalElement.Parent.Children.Add(newLogicalElement);

        LogicalElements.Add(newLogicalElement);
    }

    private static LogicalElement GetParentLogicalElement(Device device, LogicalElement mainLogicalElement, LogicalElement? entryGroup = null,
                                                          LogicalElement? exitGroup = null)
    {
        // Groups are used only when both are given; if only one is supplied, every device goes
        // under mainLogicalElement. EntryDevice instances go to the entry group and all other
        // devices to the exit group.
        if (entryGroup is not null && exitGroup is not null) 
            return device is EntryDevice ? entryGroup : exitGroup;

        return mainLogicalElement;
    }
}
