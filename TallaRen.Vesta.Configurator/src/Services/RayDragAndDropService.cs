/*
 * Decides whether devices or logical elements dragged in the configurator may be dropped onto a
 * ray's logical element, and applies the drop. UpdateDragInfo runs IsElementDrop to colour the
 * drag preview and pick a warning message. OnDropElements sends devices to AnyHandlerDevice, which
 * checks each device again before building logical elements for it, and sends logical elements to
 * HandlerLogicalElement, which reparents them. Device checks go through IsDropDevice: panel
 * capacity, per-device link limits, fire-zone compatibility, Tree ray type and signal matching via
 * IsNeedTypeSignal.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Media;

namespace TallaRen.Vesta.Configurator.Services;

internal sealed partial class RayDragAndDropService : ZoneDragAndDropService
{
    /// <summary>
    /// Used only by AnyHandlerDevice, to register the logical elements it creates for dropped
    /// devices.
    /// </summary>
    private IRepositoryManager _repositoryManager;

    #region Constructors

    public RayDragAndDropService(IRepositoryManager manager)
    {
        _repositoryManager = manager;
    }

    #endregion

    #region Public methods

    public override void OnDropElements(List<Entity> dragElements, LogicalElement element)
    {
        // Only the first dragged entity picks the branch, and the rest are then treated as the
        // same kind. An empty list matches no case and nothing happens.
        switch (dragElements.FirstOrDefault())
        {
            case Device:
                AnyHandlerDevice(element, dragElements);
                break;
            case LogicalElement:
                dragElements.Cast<LogicalElement>().ForEach(item => HandlerLogicalElement(item, element));
                break;
        }
    }

    public override bool IsElementDrop(Entity entity, LogicalElement logicalElement)
    {
        try
        {
            switch (entity)
            {
                // A device needs a target with a ray, and the target's main element must hold a
                // Panel; otherwise the drop is refused.
                case Device device when logicalElement?.Ray is not null:
                {
                    // When the target panel has the same guid as the device's parent panel, the
                    // device's own ParentPanel object is passed. IsDropDevice then compares
                    // device.ParentPanel with panel by reference.
                    if (logicalElement.GetMainLogicalElement().Device is Panel
                        && logicalElement.GetMainLogicalElement().Device?.ElementGuid == device.ParentPanel.ElementGuid)
                    {
                        return IsDropDevice(device, logicalElement, device.ParentPanel);
                    }
                    if (logicalElement.GetMainLogicalElement().Device is Panel panel)
                    {
                        return IsDropDevice(device, logicalElement, panel);
                    }
                    return false;
                }
                // Covers moving an element within its own tree, meaning both share the same main
                // logical element.
                case LogicalElement item when logicalElement is not null
                                              && logicalElement.GetMainLogicalElement().ElementGuid == item.GetMainLogicalElement().ElementGuid:
                {
                    // An element without a device may go only under an input-zone ray or directly
                    // under the root, where Parent is null.
                    if (item.Device is null)
                    {
                        return logicalElement.Ray?.ERayType == ERayType.InputZone || logicalElement.Parent is null;
                    }
                    if (logicalElement.Ray is null)
                    {
                        return false;
                    }

                    return
                        ZoneHelper.IsDeviceDropFireZone(item.Device, logicalElement.Ray)
                        && logicalElement.Ray.ERayType == ERayType.Tree
                        && logicalElement
                            .Children.Where(child => child.Device is EntryDevice)
                            .All(child => IsNeedTypeSignal(item.Device as EntryDevice, child.Device as EntryDevice)
                                          && child.Device!.ElementGuid != item.Device.ElementGuid);
                }
                // Reached only when the earlier cases did not match. Into an output zone only
                // elements whose own ray is a Tree may be dropped.
                case LogicalElement element
                    when logicalElement?.Ray?.ERayType == ERayType.OutputZone:
                    return element.Ray?.ERayType == ERayType.Tree;
            }
        }
        catch (Exception e)
        {
            // Any exception is logged and the drop is refused. This includes First() on a device
            // with no logical elements in IsDropDevice.
            App.Logger.Error(e);
        }

        return false;
    }

    private static bool IsDropDevice(Device device, LogicalElement logicalElement, Panel panel)
    {
        // A fake device that is not dragged with its children is judged by its children. Only
        // active entry children that are Point entries or Alarm signals count.
        if (device.Type.IsFakeDevice() && !device.Type.IsDragDeviceAndChildren())
        {
            var rays = device
                .Children
                .Where(item => item.Active)
                .Where(item =>
                    item is EntryDevice entryDevice
                    && (entryDevice.TypeEntry == ETypeEntry.Point || entryDevice.TypeSignal == EEntryTypeSignal.Alarm))
                .ToList();
            // The first entry device already under the target sets the signal that the candidate
            // children must match.
            var entry = logicalElement
                .Children
                .FirstOrDefault(item => item.Device is EntryDevice)?.Device;
            if (!rays.Any(item => ZoneHelper.IsDeviceDropFireZone(item, logicalElement.Ray))
                || logicalElement.Ray.ERayType != ERayType.Tree)
            {
                return false;
            }
            // With an entry present, one candidate child must satisfy all of these: fit on the
            // panel, stay within its own link limit, match the signal, and not already be a child.
            // Without one, the drop only has to avoid the fake device itself being a child.
            return entry is not null
                ? rays.Any(item => (item.ParentPanel == panel || panel.IsDeviceContains(item.LogicalElements.First())
                                                               || panel.Link + 1 <= panel.MaxLogicalElement)
                                   && item.LogicalElements.Count(it => it.GetMainLogicalElement().Device?.ElementGuid != panel.ElementGuid)
                                   <= item.MaxLogicalElement
                                   && IsNeedTypeSignal(entry as EntryDevice, item as EntryDevice)
                                   && logicalElement.Children.All(it => it.Device?.ElementGuid != item.ElementGuid))
                : logicalElement.Children
                    .All(item => item.Device?.ElementGuid != device.ElementGuid);
        }
        // A device from another panel that the panel does not already contain needs a free link.
        // With Link 10 and MaxLogicalElement 10, 10 + 1 > 10 refuses the drop.
        if (device.ParentPanel != panel
            && !panel.IsDeviceContains(device.LogicalElements.First())
            && panel.Link + 1 > panel.MaxLogicalElement)
        {
            return false;
        }

        // Counts only links made under other main elements. A device with MaxLogicalElement 2 and
        // three such links is refused.
        if (device.LogicalElements.Count(it =>
                it.GetMainLogicalElement().Device?.ElementGuid != panel.ElementGuid) > device.MaxLogicalElement)
        {
            return false;
        }

        if (!ZoneHelper.IsDeviceDropFireZone(device, logicalElement.Ray))
        {
            return false;
        }

        if (logicalElement.Ray.ERayType != ERayType.Tree)
        {
            return false;
        }
        // Entry devices are compared by signal only with entry children of type Point. All
        // devices are checked for duplicates against every child.
        return device is EntryDevice
            ? logicalElement
                .Children
                .Where(item => item.Device is EntryDevice && item.Device.TypeEntry == ETypeEntry.Point)
                .All(item => IsNeedTypeSignal(device as EntryDevice, item.Device as EntryDevice)
                             && item.Device!.ElementGuid != device.ElementGuid)
              && logicalElement.Children.All(item => item.Device?.ElementGuid != device.ElementGuid)
            : logicalElement.Children
                .All(item => item.Device!.ElementGuid != device.ElementGuid);
    }
    /// <summary>
    /// Rebuilds the preview text, colour, drop flag and warning for the current hover target.
    /// Colour and flag change only when the target is a logical element and a device can be
    /// resolved.
    /// </summary>
    public override void UpdateDragInfo(DragInfos dragInfo, object target)
    {
        var elementDevice = dragInfo.Element is Device device
            ? device
            : (dragInfo.Element as LogicalElement)?.Device;
        dragInfo.DragName = dragInfo.Element switch
        {
            Device d => $"{d.AddressString} {d.Name}",
            LogicalElement le => $"{le.AddressString} {le.Name}",
            _ => dragInfo.DragName
        };
        dragInfo.Message = string.Empty;
        if (target is LogicalElement targetLogicalElement && elementDevice is not null)
        {
            // Counts detectors of the same mode already in the tree. 33 existing ones raise the
            // message, 32 do not.
            if (targetLogicalElement.Ray is { ERayType: ERayType.Tree }
                && elementDevice.DeviceType.Mode == EDeviceMode.ProgrammDelayDetector
                && targetLogicalElement.Children.Count(item => item.Device.DeviceType.Mode == EDeviceMode.ProgrammDelayDetector) > 32)
            {
                dragInfo.Message = ResManager.DetectorInRayMessage;
            }

            // Checked after the detector warning, so when both apply this message overwrites it.
            if (targetLogicalElement.Ray is { ERayType: ERayType.Tree }
                && targetLogicalElement.Parent.Ray?.Algorithm == EAlgorithm.SecondRayWithTestZone
                && targetLogicalElement.Parent.Children.Any(item => item.Children.Any(it => it.Device == elementDevice)))
            {
                dragInfo.Message = ResManager.AlgorithmCWarning;
            }

            if (!IsElementDrop(dragInfo.Element, targetLogicalElement))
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

        // A second check, for a logical element dragged onto an element whose ray uses the
        // test-zone algorithm. It may replace any message set above.
        if (target is not LogicalElement { Ray.Algorithm: EAlgorithm.SecondRayWithTestZone } targetRay)
        {
            return;
        }

        if (dragInfo.Element is not LogicalElement element)
        {
            return;
        }

        // Warns when any grandchild of the target shares a device with a child of the dragged
        // element.
        if (targetRay.Children.Any(item => item.Children.Any(d => element.Children.Any(z => z.Device == d.Device))))
        {
            dragInfo.Message = ResManager.AlgorithmCWarning;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// True when both signals are equal, or when the dragged device raises Alarm, which fits any
    /// ray. Fire onto Fire gives true, Fire onto Alarm gives false, and two null devices compare as
    /// equal.
    /// </summary>
    private static bool IsNeedTypeSignal(Device? dragDevice, Device? deviceLinkRay)
    {
        return deviceLinkRay?.TypeSignal == dragDevice?.TypeSignal
               || dragDevice?.TypeSignal == EEntryTypeSignal.Alarm;
    }

    /// <summary>
    /// Moves a dragged element of the same fire-zone tree under <paramref name="element"/>; its device
    /// takes the alarm state of the new fire zone.
    /// </summary>
    private static void HandlerLogicalElement(LogicalElement item, LogicalElement element)
    {
        // The element leaves its old children list before it is attached, so it is never listed
        // under two parents. Validate runs last, on the updated target.
        item.Parent?.Children.Remove(item);
        item.Parent = element;
        element.Children.Add(item);
        item.Device?.UpdateAlarmStateDevice(element.Ray);
        element.Validate();
    }

    private void AnyHandlerDevice(LogicalElement element, List<Entity> dragElements)
    {
        // Null when the main element holds no panel. The later uses tolerate that through
        // null-conditional access.
        var panel = element.GetMainLogicalElement().Device as Panel;

        if (!CheckAddedDevices(panel, dragElements.OfType<Device>()))
        {
            return;
        }

        // The first device that fails the check stops the loop. Devices before it stay added and
        // the ones after it are skipped.
        foreach (Device item in dragElements.Cast<Device>())
        {
            if (!IsElementDrop(item, element))
            {
                break;
            }

            var listLogicalElement = new List<LogicalElement>();
            if (item.Type.IsFakeDevice() && !item.Type.IsDragDeviceAndChildren())
            {
                // The children of a fake device inherit the signal of the target's first child. If
                // that child is not an entry device, Fire is used.
                var typeSignal = (element.Children.FirstOrDefault()?.Device as EntryDevice)?.TypeSignal ?? EEntryTypeSignal.Fire;
                foreach (Device device in item.Children.Where(FilterDevice))
                {
                    listLogicalElement.Add(new LogicalElement
                    {
                        Parent = element,
                        Device = device,
                        Name = device.Name,
                        AddressString = device.AddressString,
                    });
                    device.UpdateAlarmStateDevice(element.Ray);
                }

                // Stricter than IsNeedTypeSignal: only an exact signal match is accepted, so an
                // Alarm child is not added under a Fire ray. Duplicates and children over their
                // link limit are skipped too.
                bool FilterDevice(Device item)
                {
                    bool active = item.Active;
                    if (active)
                    {
                        bool flag;
                        if (item is not EntryDevice entryDevice)
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = entryDevice.TypeSignal == typeSignal;
                        }
                        active = flag
                                 && element.Children.All(it => it.Device?.ElementGuid != item.ElementGuid)
                                 && item.LogicalElements.Count(it =>
                                     it.GetMainLogicalElement().Device?.ElementGuid != panel?.ElementGuid) <= item.MaxLogicalElement;
                    }
                    return active;
                }
            }
            else
            {
                listLogicalElement.Add(new LogicalElement
                {
                    Parent = element,
                    Device = item,
                    Name = item.Name,
                    AddressString = item.AddressString
                });
                item.UpdateAlarmStateDevice(element.Ray);
            }

            element.Children.AddRange(listLogicalElement);
            // The new elements are added to the target's children and registered in the repository
            // in the same pass.
            _repositoryManager.AddLogicalElements(listLogicalElement, false);
        }

        // Validation and the panel's link count are refreshed once, after every accepted device
        // has been added.
        element.Validate();
        
        panel?.UpdateLinkCount();
    }

    #endregion
}
