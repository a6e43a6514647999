/*
 * Builds a JSON-serializable report snapshot of one protected zone from a database group. It
 * copies the zone's name, address, exit type, reserve group addresses and its entry and exit
 * devices as device reports. It also builds a list of label/value property rows whose makeup
 * depends on the zone's exit type. The constructor fills the exit-type enum before calling
 * GetProperties, because that method branches on it. Labels come from ResManager, and booleans are
 * rendered as the localized Yes/No strings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using Newtonsoft.Json;
using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Configurator.Models;

/// <summary>
/// Охраняемая зона.
/// </summary>
[JsonObject]
internal sealed class ProtectedZone
{
    public ProtectedZone(Group group)
    {
        Name = group.Name;
        Address = group.AddressString;
        ZoneExitTypeEnum = group.Type;
        // The group type's display text; the enum copy above is kept for the property branching in
        // GetProperties.
        ZoneExitType = group.Type.GetDisplayValue();
        // Reserve groups are listed by address and comma-joined, so a group without reserves
        // yields an empty string.
        ReserveGroups = string.Join(",", group.ReservGroups.Select(item => item.Address));

        // The first child of the logical element is read as the entry side and the second as the
        // exit side, so the element must have at least two children or the indexing throws.
        var entryDevices = group.LogicalElement.Children[0].Children.Select(logElem => logElem.Device).ToList();
        var exitDevices = group.LogicalElement.Children[1].Children.Select(logElem => logElem.Device).ToList();

        // Each device is wrapped in its own DeviceReport, and a side with no devices gets an empty
        // list rather than null.
        EntryDevicesReports = entryDevices.Count != 0 ? entryDevices.Select(it => new DeviceReport(it)).ToList() : [];
        ExitDevicesReports = exitDevices.Count != 0 ? exitDevices.Select(it => new DeviceReport(it)).ToList() : [];
        // This must stay after ZoneExitTypeEnum is assigned, since GetProperties reads that
        // property instead of group.Type.
        ZoneProperties = GetProperties(group);
    }

    public string Name { get; set; }

    public string Address { get; set; }

    public EZoneExitType ZoneExitTypeEnum { get; set; }

    public string ZoneExitType { get; set; }

    public List<DeviceReport> EntryDevicesReports { get; set; }

    public List<DeviceReport> ExitDevicesReports { get; set; }

    public List<ZonePropertyReport> ZoneProperties { get; set; }

    public string ReserveGroups { get; set; }

    /// <summary>
    /// Получить список с свойствами зоны.
    /// </summary>
    /// <param name="group">Зона.</param>
    private List<ZonePropertyReport> GetProperties(Group group)
    {
        var zoneProperties = new List<ZonePropertyReport>();

        // A reset zone returns early with its own six fixed rows. It uses the
        // StartDelayGroupON_OFF label for the start delay and adds StopDelay, which no other type
        // shows.
        if (ZoneExitTypeEnum == EZoneExitType.ControlPanelResetZone)
        {
            zoneProperties.Add(new ZonePropertyReport(ResManager.InitialStateGroup, group.Blocked.GetDisplayValue()));
            zoneProperties.Add(new ZonePropertyReport(ResManager.InitOn, group.InitOn.GetDisplayValue()));
            zoneProperties.Add(new ZonePropertyReport(ResManager.IgnoreReset, ConvertBoolToYesNo(group.IgnoreReset)));
            zoneProperties.Add(new ZonePropertyReport(ResManager.StopIfNoStart, group.StopIfNoStart.GetDisplayValue()));
            zoneProperties.Add(new ZonePropertyReport(ResManager.StartDelayGroupON_OFF, group.StartDelay.ToString()));
            zoneProperties.Add(new ZonePropertyReport(ResManager.StopDelayGroup, group.StopDelay.ToString()));
            return zoneProperties;
        }

        // Alarm button zones leave out the notification-disable row; every other non-reset type
        // starts with it.
        if (ZoneExitTypeEnum != EZoneExitType.AlarmButtonZone)
        {
            zoneProperties.Add(new ZonePropertyReport(ResManager.DisableNotificationCommand, ConvertBoolToYesNo(group.IsSoundZone)));
        }

        zoneProperties.Add(new ZonePropertyReport(ResManager.InitialStateGroup, group.Blocked.GetDisplayValue()));

        // Alarm zones skip AutoOnInit and RestoreAutoOnDoor here, and ResumeStartRestart below.
        if (ZoneExitTypeEnum != EZoneExitType.Alarm)
        {
            zoneProperties.Add(new ZonePropertyReport(ResManager.AutoOnInit, group.AutoOnInit.GetDisplayValue()));
            zoneProperties.Add(new ZonePropertyReport(ResManager.RestoreAutoOnDoor, ConvertBoolToYesNo(group.RestoreAutoOnDoor)));
        }

        zoneProperties.Add(new ZonePropertyReport(ResManager.StartDelayGroup, group.StartDelay.ToString()));
        zoneProperties.Add(new ZonePropertyReport(ResManager.StartDelay2Group, group.StartDelay2.ToString()));
        zoneProperties.Add(new ZonePropertyReport(ResManager.StartDelay3Group, group.StartDelay3.ToString()));

        if (ZoneExitTypeEnum != EZoneExitType.Alarm)
        {
            zoneProperties.Add(new ZonePropertyReport(ResManager.ResumeStartRestart, group.ResumeStartRestart.GetDisplayValue()));
        }

        zoneProperties.Add(new ZonePropertyReport(ResManager.StartStepTime, group.StartStepTime.ToString()));

        zoneProperties.Add(new ZonePropertyReport(ResManager.SkipStartMsg, ConvertBoolToYesNo(group.SkipStartMsg)));

        // Alarm zones end here with seven rows: notification, initial state, three start delays,
        // step time and skip-start message. Other types go on to the five reserve-related rows,
        // which gives fifteen rows in total, or fourteen for an alarm button zone.
        if (ZoneExitTypeEnum == EZoneExitType.Alarm)
        {
            return zoneProperties;
        }

        zoneProperties.Add(new ZonePropertyReport(ResManager.StartSuccessTime, group.StartSuccessTime.ToString()));
        zoneProperties .Add(new ZonePropertyReport(ResManager.StartReserveIfSuccessOff, ConvertBoolToYesNo(group.StartReserveIfSuccessOff)));
        zoneProperties.Add(new ZonePropertyReport(ResManager.StopIfStartReserve, ConvertBoolToYesNo(group.StopIfStartReserve)));
        // This row lists the names of ParentReservGroups, unlike the ReserveGroups property, which
        // lists the addresses of ReservGroups.
        zoneProperties.Add(new ZonePropertyReport(ResManager.ReservGroups, string.Join(",", group.ParentReservGroups.Select(addGroup => addGroup.Name))));
        zoneProperties.Add(new ZonePropertyReport(ResManager.FailureIfReserveFailure, ConvertBoolToYesNo(group.FailureIfReserveFailure)));
        return zoneProperties;
    }

    /// <summary>
    /// Представить bool в строку с Да, Нет.
    /// </summary>
    /// <param name="value">Bool</param>
    private static string ConvertBoolToYesNo(bool value) => value ? ResManager.Yes : ResManager.No;
}
