/*
 * Reacts to edits of a device's entry type, entry signal or exit signal by pruning or moving the
 * device's logical elements and resetting state that depended on the old value. Each handler gets
 * the old and new cell values, the edited device (which may be null) and the repository manager.
 * Removals go through manager.RemoveLogicalElement and additions through AddLogicalElements. The
 * entry handlers drop ray-bound or entry-node elements, re-run
 * LogicalElement.CheckEntrySuccessStart on affected groups and clear section lists. The exit
 * handler moves the device between the exit nodes of the general service zones.
 */
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.Services;
internal static class EditCellValueChanging
{
    /// <summary>
    /// Which removal runs depends on oldValue: a defined type replacing NotDefined drops every
    /// element whose parent has a Ray, and NotDefined replacing Entry, ExitOpen or ExitClose drops
    /// every element under an Entry node.
    /// </summary>
    public static void OnUpdateTypeEntry(object oldValue, object newValue, Device selectedDevice,
        IRepositoryManager manager)
    {
        switch (oldValue)
        {
            case ETypeEntry.NotDefined when newValue is not (ETypeEntry.NotDefined or null) && selectedDevice != null:
                selectedDevice.LogicalElements
                    .Where(item => item.Parent.Ray != null)
                    .ToList()
                    .ForEach(manager.RemoveLogicalElement);
                break;
            case ETypeEntry.Entry or ETypeEntry.ExitOpen or ETypeEntry.ExitClose
                when newValue is ETypeEntry.NotDefined && selectedDevice != null:
                selectedDevice.LogicalElements
                    .Where(item => item.Parent.GroupDevice == EGroupDevice.Entry)
                    .ToList()
                    .ForEach(manager.RemoveLogicalElement);
                break;
        }

        // Uses the new type with the device's current TypeSignal; a device that is not an
        // EntryDevice passes a null signal.
        if (EntryHelper.IsEntryCheck(newValue as ETypeEntry?, (selectedDevice as EntryDevice)?.TypeSignal))
        {
            RemoveDeviceFromGroup(selectedDevice, manager, EGroupDevice.Entry);
        }

        // Only a previous exit type goes on to the recheck and the clears. For example, ExitOpen
        // to Entry continues, but Entry to ExitOpen returns here.
        if (oldValue is not (ETypeEntry.ExitOpen or ETypeEntry.ExitClose)) return;

        if (selectedDevice != null)
        {
            selectedDevice.LogicalElements
                .Where(item => item.Parent.GroupDevice == EGroupDevice.Entry)
                .ToList()
                .ForEach(item =>
                {
                    LogicalElement.CheckEntrySuccessStart(item.Parent, item.Parent.Parent.Group);
                });
        }

        // Null-conditional calls, because the null check above guarded only the recheck.
        selectedDevice?.LeakageSections.Clear();
        selectedDevice?.DoorSections.Clear();
        selectedDevice?.DoneOkSections.Clear();
    }

    /// <summary>
    /// Undoes the effects of the old signal first, then removes ray-bound elements, then applies
    /// the effects of the new signal, and finally checks the sound-zone rule with the new signal.
    /// </summary>
    internal static void OnUpdateEntrySignal(object oldValue, object newValue, Device selectedDevice,
        IRepositoryManager manager)
    {
        OnUpdateTechnologicalEntrySignal(oldValue, selectedDevice);

        // Moving to or from either EntryStart kind removes every ray-bound element. Each one is
        // detached from its parent's Children before it is removed from the repository.
        if ((oldValue is EEntryTypeSignal.EntryStartA or EEntryTypeSignal.EntryStartB
             || newValue is EEntryTypeSignal.EntryStartA or EEntryTypeSignal.EntryStartB) && selectedDevice != null)
        {
            selectedDevice.LogicalElements
                .Where(item => item.Parent.Ray != null)
                .ToList()
                .ForEach(item =>
                {
                    item.Parent.Children.Remove(item);
                    manager.RemoveLogicalElement(item);
                });
        }

        // On leaving StateTechnologicalEntry, a ray parent keeps its last child. If two of this
        // device's elements are the only children of one parent, the first is removed (the count
        // drops from 2 to 1) and the second is kept.
        if (oldValue is EEntryTypeSignal.StateTechnologicalEntry && selectedDevice != null)
        {
            selectedDevice.LogicalElements
                .Where(item => item.Parent.Ray != null)
                .ToList()
                .ForEach(item =>
                {
                    if (item.Parent.Children.Count <= 1)
                        return;
                    item.Parent.Children.Remove(item);
                    manager.RemoveLogicalElement(item);
                });
        }

        switch (newValue)
        {
            case EEntryTypeSignal.BlockingState when selectedDevice != null:
                selectedDevice.LogicalElements
                    .Where(item => item.Parent.GroupDevice == EGroupDevice.Entry)
                    .ToList()
                    .ForEach(item =>
                    {
                        LogicalElement.CheckEntrySuccessStart(item.Parent, item.Parent.Parent.Group);
                    });
                break;
            // This case has no null guard in its pattern, so the call below is null-conditional;
            // it only re-raises the restore notification of each entry group.
            case EEntryTypeSignal.SpeedLimitState:
                selectedDevice?.LogicalElements
                    .Where(item => item.Parent.GroupDevice == EGroupDevice.Entry)
                    .ToList()
                    .ForEach(item =>
                    {
                        item.Parent.Parent.Group.NotifyRestoreChanged();
                    });
                break;
        }

        // Pairs the device's current TypeEntry with the new signal, which is the mirror of the
        // check in OnUpdateTypeEntry.
        if (EntryHelper.IsEntryCheck((selectedDevice as EntryDevice)?.TypeEntry, newValue as EEntryTypeSignal?))
        {
            RemoveDeviceFromGroup(selectedDevice, manager, EGroupDevice.Entry);
        }
    }

    /// <summary>
    /// An exit whose signal is one of the "general" kinds sits in the matching service zone
    /// (start, start-or-fire, fire, failure). On a change the device leaves the old service zone's
    /// exit node and joins the new one's.
    /// </summary>
    internal static void OnUpdateExitSignal(object oldValue, object newValue, Device selectedDevice,
        IRepositoryManager manager)
    {
        // A value that is not a general exit signal maps to null. For example, OnFireGeneral to
        // OnFailureGeneral gives Fire and Failure, so the device moves; OnStartGeneral to a
        // non-general signal only removes.
        var oldType = GetGeneralGroupType(oldValue as EExitTypeSignal?);
        var newType = GetGeneralGroupType(newValue as EExitTypeSignal?);
        // An unchanged zone, including null to null, needs no change.
        if (selectedDevice == null || oldType == newType)
            return;

        if (oldType != null)
        {
            // Matches only elements whose grandparent group is a general group of the old zone
            // type; the null-conditionals skip elements that have no such ancestry.
            selectedDevice.LogicalElements
                .Where(item => item.Parent?.Parent?.Group is { IsGeneralGroup: true } group && group.GeneralGroupType == oldType)
                .ToList()
                .ForEach(item =>
                {
                    item.Parent.Children.Remove(item);
                    manager.RemoveLogicalElement(item);
                });
        }

        if (newType == null)
            return;

        // Throws InvalidOperationException when no general group has this type or that group has
        // no Exit child.
        var exitElement = GetNewExitElement(manager.GeneralGroups, newType.Value);
        // Name and address are copied from the device at this moment.
        var logicalElement = new LogicalElement
        {
            Parent = exitElement,
            Device = selectedDevice,
            Name = selectedDevice.Name,
            AddressString = selectedDevice.AddressString
        };
        // The element is added to both the tree and the repository, so each stays in step with the
        // other.
        exitElement.Children.Add(logicalElement);
        manager.AddLogicalElements([logicalElement]);
    }

    internal static EGeneralGroupType? GetGeneralGroupType(EExitTypeSignal? signal) => signal switch
    {
        EExitTypeSignal.OnStartGeneral => EGeneralGroupType.Start,
        EExitTypeSignal.OnFireStartGeneral => EGeneralGroupType.StartOrFire,
        EExitTypeSignal.OnFireGeneral => EGeneralGroupType.Fire,
        EExitTypeSignal.OnFailureGeneral => EGeneralGroupType.Failure,
        _ => null
    };

    /// <summary>
    /// Clears what the previous signal set up: the restore-on-door flag and door sections for
    /// SpeedLimitState, done-ok sections plus a recheck for BlockingState, and leakage sections for
    /// StateTechnologicalEntry.
    /// </summary>
    private static void OnUpdateTechnologicalEntrySignal(object oldValue, Device selectedDevice)
    {
        switch (oldValue)
        {
            case EEntryTypeSignal.SpeedLimitState when selectedDevice != null:
                selectedDevice.LogicalElements
                    .Where(item => item.Parent.GroupDevice == EGroupDevice.Entry)
                    .ToList()
                    .ForEach(item =>
                    {
                        // Restore-on-door is switched off only when no other entry device among the
                        // element's siblings still has SpeedLimitState; siblings that are not
                        // entry devices do not count.
                        if (!item.Parent.Children.All(it =>
                            {
                                if (it == item || it.Device is not EntryDevice entryDevice)
                                {
                                    return true;
                                }
                                return entryDevice.TypeSignal != EEntryTypeSignal.SpeedLimitState;
                            }))
                            return;
                        // The flag is reset before the notification, so listeners read the new
                        // value.
                        item.Parent.Parent.Group.RestoreAutoOnDoor = false;
                        item.Parent.Parent.Group.NotifyRestoreChanged();
                    });
                // Runs after the loop whether or not any group's flag was reset.
                selectedDevice.DoorSections.Clear();
                break;
            case EEntryTypeSignal.BlockingState when selectedDevice != null:
                selectedDevice.DoneOkSections.Clear();
                selectedDevice.LogicalElements
                    .Where(item => item.Parent.GroupDevice == EGroupDevice.Entry)
                    .ToList()
                    .ForEach(item =>
                    {
                        LogicalElement.CheckEntrySuccessStart(item.Parent, item.Parent.Parent.Group);
                    });
                break;
            case EEntryTypeSignal.StateTechnologicalEntry when selectedDevice != null:
                selectedDevice.LeakageSections.Clear();
                break;
        }
    }

    /// <summary>
    /// A two-step lookup: first the general group of the given type, then that group's first child
    /// that is an Exit node.
    /// </summary>
    private static LogicalElement GetNewExitElement(IEnumerable<LogicalElement> generalGroups,
        EGeneralGroupType type)
    {
        return generalGroups
            .First(item => item.Group.GeneralGroupType == type).Children
            .First(item => item.GroupDevice == EGroupDevice.Exit);
    }

    /// <summary>
    /// Removes only elements under nodes of the given group-device kind whose group is a sound
    /// zone; all other elements stay. A null device does nothing.
    /// </summary>
    private static void RemoveDeviceFromGroup(Device selectedDevice, IRepositoryManager manager, EGroupDevice groupDevice)
    {
        if (selectedDevice != null)
        {
            selectedDevice.LogicalElements
                .Where(item => item.Parent.GroupDevice == groupDevice && item.Parent.Parent.Group.IsSoundZone)
                .ToList()
                .ForEach(manager.RemoveLogicalElement);
        }
    }
}
