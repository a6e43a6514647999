/*
 * Handles drag-and-drop of devices and existing logical elements onto a group node of the logical
 * tree. IsElementDrop decides whether a drop is allowed, UpdateDragInfo turns that decision into
 * the drag preview, and OnDropElements performs the drop. A target that is a SIRS or UOO child is
 * first replaced by its parent group, and entry-type items go under the SIRS child while the rest
 * go under the UOO child. New logical elements are persisted through the repository manager, while
 * moved ones are only re-parented in memory.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = TallaRen.Vesta.Vesta.DB.Entities.Base.Entity;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Services;

internal sealed class GroupDragAndDropService : ZoneDragAndDropService
{
    /// <summary>
    /// Used only to persist logical elements newly created in OnDropElements.
    /// </summary>
    private IRepositoryManager repositoryManager;

    public GroupDragAndDropService(IRepositoryManager manager)
    {
        repositoryManager = manager;
    }

    public override void OnDropElements(List<Entity> dragElements, LogicalElement element)
    {
        // A drop on the SIRS or UOO child is treated as a drop on the group that owns both.
        var element2 = element;
        if (element2.GroupDevice is EGroupDevice.SIRS or EGroupDevice.UOO)
            element2 = element2.Parent;

        // First throws if the group has no UOO child, so a UOO child is required here, while the
        // SIRS child may be absent.
        var exitElement = element2.Children.First(i => i.GroupDevice == EGroupDevice.UOO);
        var entryElement = element2.Children.FirstOrDefault(i => i.GroupDevice == EGroupDevice.SIRS);

        // Only the first dragged item's type selects the branch, and the whole list is then cast
        // to that type.
        switch (dragElements.FirstOrDefault())
        {
            case Device:
                var entryElements = new List<LogicalElement>();
                var exitElements = new List<LogicalElement>();

                var panel = element2.GetMainLogicalElement().Device as Panel;
                // Breaking out skips the device drop but still reaches the entry check at the end
                // of the method.
                if (!CheckAddedDevices(panel, dragElements.OfType<Device>()))
                    break;

                dragElements.Cast<Device>().ForEach(device =>
                {
                    // IsOnePanelDevice is true when the panels differ, so this is true only when
                    // the root element's device is the device's own parent panel.
                    var isSamePanel = !IsOnePanelDevice(element2, device);
                    // A fake device that is not dragged as a whole is expanded into its children,
                    // and each qualifying child gets its own logical element.
                    if (DeviceTypeHelper.IsFakeDevice(device.Type) && !DeviceTypeHelper.IsDragDeviceAndChildren(device.Type))
                    {
                        device.Children.Where(item =>
                        {
                            // Inactive children and entries whose TypeEntry is None are skipped,
                            // as is any child already linked anywhere under this group.
                            if (item.Active is false || (item is EntryDevice entryDevice && entryDevice.TypeEntry == ETypeEntry.None))
                                return false;

                            return EnumerableEx.Return(element2).Expand(it => it.Children).Where(it => it.Device != null)
                                .All(it => it.Device?.ElementGuid != item.ElementGuid);
                        })
                        .ForEach(item =>
                        {
                            // Exit devices in the General category are accepted only by a general
                            // group.
                            if (IsNoGeneralSignal(item))
                                if (element2.Group?.IsGeneralGroup is not true)
                                    return;

                            // In a general group, a child with at most one existing logical
                            // element is skipped.
                            if ((element2.Group?.IsGeneralGroup ?? false) && item.LogicalElements.Count <= 1)
                                return;

                            if (IsFireZoneSignal(item))
                                return;

                            // From another panel only entry devices are accepted, up to
                            // MaxLogicalElement links counted under this panel. On the same panel
                            // the device's LinkZoneCount is the limit.
                            if (!isSamePanel)
                            {
                                if (item is not EntryDevice || item.LogicalElements.Count(it => it.Parent.GetMainLogicalElement().Device?.ElementGuid == panel?.ElementGuid) >= item.MaxLogicalElement)
                                    return;
                            }
                            else
                            {
                                if (item.LinkZoneCount >= item.MaxLogicalElement)
                                    return;
                            }

                            var logicalElement = new LogicalElement
                            {
                                Parent = item is EntryDevice ? entryElement : exitElement,
                                Device = item,
                                Name = item.Name,
                                AddressString = item.AddressString
                            };

                            (item is EntryDevice ? entryElements : exitElements).Add(logicalElement);
                        });
                        return;
                    }

                    // A real device, or a fake one dragged with its children, is added directly
                    // with no per-item checks beyond CheckAddedDevices.
                    var logicEl = new LogicalElement
                    {
                        Parent = device is EntryDevice || DeviceTypeHelper.IsDragDeviceAndChildren(device.Type) ? entryElement : exitElement,
                        Device = device,
                        Name = device.Name,
                        AddressString = device.AddressString
                    };

                    (device is EntryDevice || DeviceTypeHelper.IsDragDeviceAndChildren(device.Type) ? entryElements : exitElements).Add(logicEl);
                });

                // New elements are attached to the tree before being saved, and entry elements are
                // saved only when a SIRS child exists.
                entryElement?.Children.AddRange(entryElements);
                exitElement.Children.AddRange(exitElements);

                if (entryElement != null)
                    repositoryManager.AddLogicalElements(entryElements);
                repositoryManager.AddLogicalElements(exitElements);

                element2.Validate();

                // Runs after the elements are attached so the panel's link count includes them.
                panel?.UpdateLinkCount();
                break;

            case LogicalElement:
                dragElements.Cast<LogicalElement>().ForEach(logicalElement =>
                {
                    if (logicalElement.Device is null)
                        return;

                    // An element goes to SIRS when its device is an EntryDevice or an input-mode
                    // device, and to UOO otherwise.
                    var addElement = logicalElement.Device is EntryDevice || logicalElement.Device.DeviceType.Mode == EDeviceMode.Input
                        ? entryElement
                        : exitElement;

                    if (addElement == null)
                        return;

                    addElement?.Children.Add(logicalElement);

                    // Removal must use the old Parent, so it has to come before Parent is
                    // reassigned.
                    logicalElement.Parent.Children.Remove(logicalElement);
                    logicalElement.Parent = addElement;
                });

                element2.Validate();
                break;
        }

        // Runs after either branch, and also after an early break in the device branch.
        if (entryElement != null)
            LogicalElement.CheckEntrySuccessStart(entryElement, entryElement.Parent.Group);
    }

    public override bool IsElementDrop(Entity entity, LogicalElement logicalElement)
    {
        try
        {
            if (logicalElement?.GroupDevice is EGroupDevice.SIRS or EGroupDevice.UOO)
                logicalElement = logicalElement.Parent;

            // The device comes from the dragged Device itself or from a dragged LogicalElement,
            // and a target without a Group is rejected.
            if ((entity is Device device ? device : (entity as LogicalElement)?.Device) is not { } deviceEntity || logicalElement?.Group == null)
                return false;

            if (DeviceTypeHelper.IsFakeDevice(deviceEntity.Type) && !DeviceTypeHelper.IsDragDeviceAndChildren(deviceEntity.Type))
            {
                var devices = GetNeedChildren(deviceEntity);

                if (logicalElement.Group.IsGeneralGroup)
                    return devices.Any(item => ZoneHelper.IsDeviceDropGeneralGroup(item, logicalElement.Group));

                // Rejects when every collected child is a General exit, including when no child
                // qualifies, since All on an empty list is true.
                if (devices.All(IsNoGeneralSignal))
                    return false;

                var data = GetAllDevices(logicalElement);
                return devices.Any(item => data.All(it => it.Device.ElementGuid != item.ElementGuid));
            }

            // Global shleif types are never accepted by a group of type UOO.
            if (deviceEntity.Type is EDeviceType.GLOBAL_ACTIVE_SHLEIF or EDeviceType.GLOBAL_PASSIVE_SHLEIF && logicalElement.Group!.Type == EZoneExitType.UOO)
                return false;

            if (logicalElement.Group!.IsGeneralGroup)
                return ZoneHelper.IsDeviceDropGeneralGroup(deviceEntity, logicalElement.Group);

            if (IsNoGeneralSignal(deviceEntity))
                return false;

            var panel = logicalElement.GetMainLogicalElement().Device as Panel;
            var isSamePanel = !IsOnePanelDevice(logicalElement, deviceEntity);

            // Moving an element already under this panel frees its own link, so one extra is
            // allowed. With MaxLogicalElement 2 and two links on this panel, one of them being
            // moved, the count of 2 is below the limit of 3 and the move passes.
            var maxCount = entity is LogicalElement draggedElement && draggedElement.Parent.GetMainLogicalElement().Device?.ElementGuid == panel?.ElementGuid
                ? deviceEntity.MaxLogicalElement + 1
                : deviceEntity.MaxLogicalElement;

            switch (deviceEntity)
            {
                // Exit devices are accepted only when they belong to this group's panel.
                case ExitDevice:
                {
                    if (isSamePanel)
                        break;

                    return false;
                }

                case EntryDevice:
                {
                    if (isSamePanel == false)
                    {
                        // A foreign entry device that is not yet linked to this panel would take a
                        // new panel link, so it is rejected when Link + 1 exceeds the panel's
                        // MaxLogicalElement.
                        if (panel != null && (!deviceEntity.LogicalElements.Any() || panel.IsDeviceContains(deviceEntity.LogicalElements.First()) == false) &&
                            panel.Link + 1 > panel.MaxLogicalElement)
                            return false;

                        if (deviceEntity.LogicalElements.Count(it => it.Parent.GetMainLogicalElement().Device?.ElementGuid == panel?.ElementGuid) >= maxCount)
                            return false;
                    }
                    else
                    {
                        if (deviceEntity.LinkZoneCount >= maxCount)
                            return false;
                    }

                    break;
                }
            }

            // Device types other than exits and entries skip the switch checks and are limited
            // only by not already being present under the target.
            return GetAllDevices(logicalElement).All(item => item.Device.ElementGuid != deviceEntity.ElementGuid);
        }
        catch (Exception e)
        {
            // Any exception while evaluating is logged and treated as a refused drop.
            App.Logger.Error(e);
            return false;
        }
    }

    public override void UpdateDragInfo(DragInfos dragInfo, object target)
    {
        Device? device;
        switch (dragInfo.Element)
        {
            case Device devic:
                device = devic;
                break;
            case LogicalElement element:
                device = element.Device;
                break;
            default:
                device = null;
                break;
        }

        var logicalElement = target as LogicalElement;
        // The label is "address name" of the dragged device or element, and the existing DragName
        // is kept for other types.
        dragInfo.DragName = dragInfo.Element is Device device1 ? device1.AddressString + " " + device1.Name :
            dragInfo.Element is LogicalElement logicalElement1 ? logicalElement1.AddressString + " " + logicalElement1.Name :
            dragInfo.DragName;

        if (logicalElement == null || device == null)
        {
            dragInfo.Color = Brushes.Gray;
            dragInfo.IsElementDrop = false;
            return;
        }

        // For a sound zone, a refused device from another panel gets an exit- or entry-specific
        // message. This check passes the device itself, so the moved-element allowance does not
        // apply to it.
        if (logicalElement.Group?.IsSoundZone is true && !IsElementDrop(device, logicalElement) && !IsOnePanelDevice(logicalElement, device))
        {
            dragInfo.Message = device is ExitDevice ? ResManager.ExitValidationForZone : device is EntryDevice ? ResManager.EntryValidationForZone : dragInfo.Message;
        }

        // Uses the original dragged object so that a dragged LogicalElement gets the extra
        // allowance from maxCount.
        if (!IsElementDrop(dragInfo.Element, logicalElement))
        {
            dragInfo.Color = Brushes.Gray;
            dragInfo.IsElementDrop = false;
        }
        else
        {
            dragInfo.Color = Brushes.Transparent;
            dragInfo.IsElementDrop = true;
        }
    }

    private static List<Device> GetNeedChildren(Device device)
    {
        return device.Children
            .Where(item =>
            {
                // A child qualifies only if it is active and its logical elements plus the devices
                // in zones of its exit rays do not exceed MaxLogicalElement.
                if (item.Active &&
                    item.LogicalElements.Count + item.ExitsRays.Sum(n => n.GetDevicesInZone()) <=
                    item.MaxLogicalElement)
                {
                    // Entries need a TypeEntry other than None, and exits must not carry a
                    // FireZone signal.
                    return item is EntryDevice { TypeEntry: not ETypeEntry.None } ||
                           item is ExitDevice exitDevice && EnumHelper.GetCategory(exitDevice.Signal) != "FireZone";
                }
                return false;
            })
            .ToList();
    }

    private static IEnumerable<LogicalElement> GetAllDevices(LogicalElement logicalElement)
    {
        // Yields the element itself and every descendant through Children that has a Device.
        return EnumerableEx.Return(logicalElement).Expand(item => item.Children).Where(item => item.Device != null);
    }

    private static bool IsOnePanelDevice(LogicalElement logicalElement, Device device)
    {
        var panel = GetMainLogicalElement(logicalElement);
        // True when the root has no device or when it is not the device's parent panel.
        return panel.Device is null || panel.Device.ElementGuid != device.ParentPanel.ElementGuid;
    }

    private static bool IsNoGeneralSignal(Device device)
    {
        // The match uses the category name that EnumHelper returns for the exit's signal.
        return device is ExitDevice exitDevice && EnumHelper.GetCategory(exitDevice.Signal) == "General";
    }

    private static bool IsFireZoneSignal(Device device)
    {
        return device is ExitDevice exitDevice && EnumHelper.GetCategory(exitDevice.Signal) == "FireZone";
    }

    /// <summary>
    /// Walks Parent links up to the root of the tree.
    /// </summary>
    private static LogicalElement GetMainLogicalElement(LogicalElement element)
    {
        var el = element;
        while (el.Parent != null)
            el = el.Parent;
        return el;
    }
}
