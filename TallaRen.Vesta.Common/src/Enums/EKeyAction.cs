/*
 * Gives each action a key can be set to a fixed number. Each of the first sixteen also carries an
 * AuxDataValue number, an ElementModeGroup from EKeyModeGroup (declared below) and a ResManager
 * caption. The group splits them into keyboard-wide, zone and device actions, and the members from
 * 16 on carry no attributes at all.
 */
using TallaRen.Vesta.Common.Attribute;
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EKeyAction
{
    /// <summary>
    /// ResetZoneAll and StopSound are the only General members. Every other zone action is
    /// ZoneGroup.
    /// </summary>
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.General)][Display(Name = nameof(ResManager.ResetZoneAllAction), ResourceType = typeof(ResManager))] ResetZoneAll = 0,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.ResetZoneAction), ResourceType = typeof(ResManager))] ResetZone = 1,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.StartZoneNowAction), ResourceType = typeof(ResManager))] StartZoneNow = 2,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.StartZoneDelayAction), ResourceType = typeof(ResManager))] StartZoneDelay = 3,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.BlockZoneOnAction), ResourceType = typeof(ResManager))] BlockZoneOn = 4,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.BlockZoneOffAction), ResourceType = typeof(ResManager))] BlockZoneOff = 5,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.BlockZoneSwitchAction), ResourceType = typeof(ResManager))] BlockZoneSwitch = 6,
    /// <summary>
    /// The three BlockDevice actions at 7 to 9 are the only DeviceGroup members, and they mirror
    /// the on, off and switch pattern of BlockZone at 4 to 6.
    /// </summary>
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.DeviceGroup)][Display(Name = nameof(ResManager.BlockDeviceOnAction), ResourceType = typeof(ResManager))] BlockDeviceOn = 7,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.DeviceGroup)][Display(Name = nameof(ResManager.BlockDeviceOffAction), ResourceType = typeof(ResManager))] BlockDeviceOff = 8,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.DeviceGroup)][Display(Name = nameof(ResManager.BlockDeviceSwitchAction), ResourceType = typeof(ResManager))] BlockDeviceSwitch = 9,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.ZoneAutoOnAction), ResourceType = typeof(ResManager))] ZoneAutoOn = 10,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.ZoneAutoOffAction), ResourceType = typeof(ResManager))] ZoneAutoOff = 11,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.ZoneAutoSwitchAction), ResourceType = typeof(ResManager))] ZoneAutoSwitch = 12,
    [AuxDataValue(0)][ElementModeGroup(EKeyModeGroup.General)][Display(Name = nameof(ResManager.StopSoundAction), ResourceType = typeof(ResManager))] StopSound = 13,
    /// <summary>
    /// ZoneOffAutoOn and ZoneOffAutoOff are the only members with AuxDataValue 1, and every other
    /// tagged member carries 0, so that value sets these two apart.
    /// </summary>
    [AuxDataValue(1)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.ZoneOffAutoOnAction), ResourceType = typeof(ResManager))] ZoneOffAutoOn = 14,
    [AuxDataValue(1)][ElementModeGroup(EKeyModeGroup.ZoneGroup)][Display(Name = nameof(ResManager.ZoneOffAutoOffAction), ResourceType = typeof(ResManager))] ZoneOffAutoOff = 15,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    AlarmFromEntry = 16,
    AlarmFromExit = 17,
    AlarmFromGroup = 18,
    All = 19,
    Aproach = 20,
    DisarmExit = 21,
    Entry = 22,
    Exit = 23,
    GenerateAlarmFromMemory = 24,
    GenerateAlarmFromMemoryIgnoreKeyboard = 25,
    OpenFromExit = 26,
    OpenFromExitOneTimeIgnoreBlock = 27,
    OpenFromManager = 28,
    OpenFromRay = 29,
    RingingEntryFromMenu = 30,
    RingingEntryOpenFromMenu = 31,
    RingingRay = 32,
    RingingRayOpenFromMenu = 33,
    SwapExit = 34
}

/// <summary>
/// Lists the three groups named by the ElementModeGroup tags on EKeyAction. C# allows the trailing
/// comma after DeviceGroup, and it adds no member.
/// </summary>
public enum EKeyModeGroup
{
    [Display(Name = nameof(ResManager.KeyModeGroupGeneral), ResourceType = typeof(ResManager))]
    General = 0,
    [Display(Name = nameof(ResManager.KeyModeGroupZone), ResourceType = typeof(ResManager))]
    ZoneGroup = 1,
    [Display(Name = nameof(ResManager.KeyModeGroupDevice), ResourceType = typeof(ResManager))]
    DeviceGroup = 2,
}
