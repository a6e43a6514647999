/*
 * Enumerates actions as fixed numbers. Values 0 to 14, 16 and 17 each get a display name from a
 * ResManager property and a mode group of General, ZoneGroup or DeviceGroup, while 18 to 26 carry
 * neither attribute. Each display name is given through nameof, so renaming or removing a resource
 * property stops the build. Of the seventeen grouped values, two are General, nine are ZoneGroup
 * and six are DeviceGroup.
 */
using System.ComponentModel.DataAnnotations;
using TallaRen.Vesta.Common.Attribute;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Values are explicit, so reordering members keeps their numbers. AccessPassword2 and
    /// AccessPassword3 take 16 and 17, and 15 is unused.
    /// </summary>
    public enum EAccessKeyAction
    {
        /// <summary>
        /// None belongs to DeviceGroup, like the password and device-block actions.
        /// </summary>
        [Display(Name = nameof(ResManager.NoneAccessKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.DeviceGroup)]
        None = 0,

        /// <summary>
        /// These two are declared before ResetZoneAll but numbered 16 and 17. Enum.GetValues sorts
        /// by value, so a list built from it puts AccessPassword2 and AccessPassword3 after
        /// StopSound rather than in declaration order.
        /// </summary>
        [Display(Name = nameof(ResManager.AccessPassword2KeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.DeviceGroup)]
        AccessPassword2 = 16,

        [Display(Name = nameof(ResManager.AccessPassword3KeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.DeviceGroup)]
        AccessPassword3 = 17,

        /// <summary>
        /// Only ResetZoneAll and StopSound belong to the General group. Every other action is tied
        /// to a zone or a device.
        /// </summary>
        [Display(Name = nameof(ResManager.ResetZoneAllKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.General)]
        ResetZoneAll = 1,

        /// <summary>
        /// ResetZone (2) is ZoneGroup, unlike ResetZoneAll (1), which is General.
        /// </summary>
        [Display(Name = nameof(ResManager.ResetZoneKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        ResetZone = 2,

        [Display(Name = nameof(ResManager.StartZoneNowKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        StartZoneNow = 3,

        [Display(Name = nameof(ResManager.StartZoneDelayKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        StartZoneDelay = 4,

        /// <summary>
        /// On, Off and Switch come in runs of three, in the same order each time: block zone is 5
        /// to 7, block device is 8 to 10 and zone auto is 11 to 13.
        /// </summary>
        [Display(Name = nameof(ResManager.BlockZoneOnKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        BlockZoneOn = 5,

        [Display(Name = nameof(ResManager.BlockZoneOffKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        BlockZoneOff = 6,

        [Display(Name = nameof(ResManager.BlockZoneSwitchKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        BlockZoneSwitch = 7,

        /// <summary>
        /// This run of 8 to 10, together with None and the two passwords, makes up the six
        /// DeviceGroup members.
        /// </summary>
        [Display(Name = nameof(ResManager.BlockDeviceOnKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.DeviceGroup)]
        BlockDeviceOn = 8,

        [Display(Name = nameof(ResManager.BlockDeviceOffKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.DeviceGroup)]
        BlockDeviceOff = 9,

        [Display(Name = nameof(ResManager.BlockDeviceSwitchKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.DeviceGroup)]
        BlockDeviceSwitch = 10,

        [Display(Name = nameof(ResManager.ZoneAutoOnKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        ZoneAutoOn = 11,

        [Display(Name = nameof(ResManager.ZoneAutoOffKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        ZoneAutoOff = 12,

        [Display(Name = nameof(ResManager.ZoneAutoSwitchKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.ZoneGroup)]
        ZoneAutoSwitch = 13,

        /// <summary>
        /// StopSound is 14, the last attributed value before the unused 15.
        /// </summary>
        [Display(Name = nameof(ResManager.StopSoundKeyAction), ResourceType = typeof(ResManager))]
        [ElementModeGroup(EAccessKeyModeGroup.General)]
        StopSound = 14,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        All = 18,
        /// <summary>
        /// Like All above, this member and every later one up to TimezoneGroups has no Display or
        /// ElementModeGroup attribute, so reading either attribute finds nothing for values 18 to
        /// 26.
        /// </summary>
        AllDevice = 19,
        Delete = 20,
        Prohibited = 21,
        /// <summary>
        /// Entry and exit pairs take adjacent values: SetContourEntry and SetContourExit are 22 and
        /// 23, and SlideToArmEntry and SlideToArmExit are 24 and 25.
        /// </summary>
        SetContourEntry = 22,
        SetContourExit = 23,
        SlideToArmEntry = 24,
        SlideToArmExit = 25,
        /// <summary>
        /// TimezoneGroups is the highest value at 26, and the values run without gaps from 16 to
        /// 26.
        /// </summary>
        TimezoneGroups = 26
    }
}
