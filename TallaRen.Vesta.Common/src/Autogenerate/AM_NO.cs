/*
 * Supplies a fixed, read-only description of the AM_NO device through IDeviceInfo. It covers the
 * serial range and display strings, the default signal and alarm settings, flags for which
 * settings are visible or editable, the device-type lists and a consumption value. With no fields,
 * every getter returns a literal, so results do not depend on call order or on other instances.
 * List getters build a new list per read; the other getters return constants or values built from
 * literals.
 */
using System.Reflection;
using TallaRen.Vesta.Common.Enums;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;
using System.Xml.Schema;
using TallaRen.Vesta.Common.Helpers;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.ComponentModel.Design;
namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AM_NO : IDeviceInfo
    {
        /// <summary>
        /// Serial bounds are 12000000 and 12499999. If both ends are allowed, the range holds
        /// 12499999 - 12000000 + 1 = 500000 numbers and ends one below AMZ_1_NO's minimum of
        /// 12500000, so the two ranges do not overlap.
        /// </summary>
        public int MinSerialNumber { get => 12000000; }
        /// <summary>
        /// The string bounds are written as their own literals, so a change to an int bound must be
        /// repeated in its string.
        /// </summary>
        public string ViewMinSerialNumber { get => "12000000"; }
        public int MaxSerialNumber { get => 12499999; }
        public string ViewMaxSerialNumber { get => "12499999"; }
        public bool HasChildrenDevice { get => false; }
        public int MaxChildrenDevice { get => 0; }
        public EDeviceMode Mode { get => EDeviceMode.Entry; }
        /// <summary>
        /// Both no-address bounds are 1, so the count is exactly one, and
        /// IsNeedCheckNoAddressDevice below is false.
        /// </summary>
        public int MinCountNoAddressDevice { get => 1; }
        public int MaxCountNoAddressDevice { get => 1; }
        public string TypeString { get => @"amd"; }
        public string? SensorType { get => null; }
        public string? SvgSourse { get => @"Module"; }
        public string? Mask { get => @"D8"; }
        /// <summary>
        /// Every serial from 12000000 to 12499999 starts with 12, as this prefix shows. AMZ_1_NO
        /// shares the same prefix, so only the numeric ranges separate the two types.
        /// </summary>
        public string? NullMask { get => @"12XXXXXX"; }
        public bool EnabledState { get => true; }
        public bool EditEntrySignal { get => true; }
        public EEntryTypeSignal DefaultEntryTypeSignal { get => EEntryTypeSignal.Fire; }
        public bool EditTypeEntry { get => true; }
        public ETypeEntry DefaultTypeEntry { get => ETypeEntry.Firefighter; }
        public bool EditExitSignal { get => false; }
        public EExitTypeSignal DefaultExitTypeSignal { get => EExitTypeSignal.OnStart; }
        public bool EditDeviceActive { get => false; }
        public bool DefaultDeviceActive { get => true; }
        public bool VisibleAutoRearm { get => true; }
        public bool DefaultAutoRearm { get => false; }
        public bool VisibleResetShl { get => true; }
        public bool VisibleInvertAlarm { get => true; }
        public bool VisibleDeviceBreak { get => true; }
        public bool VisibleDeviceShort { get => true; }
        public bool VisibleEditAlarm { get => true; }
        /// <summary>
        /// Alarm editing is off, and the default None is the only entry in AlarmResponseModes, so
        /// default and allowed list agree.
        /// </summary>
        public bool EditDeviceAlarm { get => false; }
        public EAlarm DefaultAlarm { get => EAlarm.None; }
        public bool VisibleActiveTime { get => false; }
        public bool VisibleNoFailureIfOff { get => false; }
        public bool DefaultNoFailureIfOff { get => false; }
        public bool VisibleNoFailureIfOn { get => false; }
        public bool EditNoFailureIfOn { get => false; }
        public bool DefaultNoFailureIfOn { get => false; }
        public bool VisibleNoFailureIfZoneAlarm { get => false; }
        public bool VisibleAlarmAfterBad { get => true; }
        public bool DefaultEnableAlarmAfterBad { get => false; }
        /// <summary>
        /// Ray A and ray C checks are off, but dragging into either ray is still allowed.
        /// </summary>
        public bool IsNeedCheckDeviceInRayA { get => false; }
        public bool DragDeviceInRayA { get => true; }
        public bool IsNeedCheckDeviceInRayC { get => false; }
        public bool DragDeviceInRayC { get => true; }
        public bool DropDeviceInGeneralGroup { get => true; }
        public bool EntryKeyboardDevice { get => true; }
        public bool EntryAccessKeyDevice { get => true; }
        public bool ExitKeyboardDevice { get => false; }
        public bool ExitAccessKeyDevice { get => false; }
        public bool PowerKeyboardDevice { get => false; }
        public bool FailureKeyboardDevice { get => true; }
        /// <summary>
        /// Each read returns a new empty list: Count is 0, never null, and changing it affects only
        /// the caller's copy.
        /// </summary>
        public List<EExitMode> ExitModes { get => new List<EExitMode>() {}; }
        public int MaxAddress { get => 255; }
        public bool BlockedRay { get => true; }
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AM_NO and must be changed
        /// together.
        /// </summary>
        public List<EDeviceType> DeviceTypes { get => new List<EDeviceType>() { EDeviceType.AM_NO }; }
        public List<EDeviceType> UnknownDeviceTypes { get => new List<EDeviceType>() { EDeviceType.AM_NO }; }
        public EDeviceType ExDeviceType { get => EDeviceType.AM_NO; }
        public bool IsNeedCheckNoAddressDevice { get => false; }
        public int MinTempFire { get => 0; }
        public int MaxTempFire { get => 0; }
        public int TempFireDefault { get => 0; }
        public bool EditNoBadNet { get => false; }
        public byte SubType { get => 0; }
        public bool IsChildrenPanel { get => true; }
        public bool NeedsDeviceType { get => false; }
        public bool CanEditDescription { get => true; }
        public bool IsSerialNumberEditable { get => false; }
        public bool IsChildrenReadOnly { get => false; }
        /// <summary>
        /// The decimal is built from lo 70, mid 0, hi 0, not negative, scale 1, which gives 70 /
        /// 10^1 = 7.0.
        /// </summary>
        public decimal ConsumptionValue { get => new decimal(70, 0, 0, false, 1); }
        public bool EditOnPowerOff { get => false; }
        public bool EditPreDust { get => false; }
        public ESlowComp SlowComp { get => ESlowComp.Fast; }
        public int MaxFlowRate { get => 0; }
        public double MaxFlowSensitivity { get => 0; }
        public bool InternalLedOff { get => false; }
        public bool NeedsPowerOnAndActiveModeValidation { get => false; }
        public bool EditActiveMode { get => false; }
        public bool EditPassiveMode { get => false; }
        public ELightMode DefaultLightMode { get => ELightMode.Off; }
        public List<EAlarm> AlarmResponseModes { get => new List<EAlarm>() { EAlarm.None }; }
    }
}
