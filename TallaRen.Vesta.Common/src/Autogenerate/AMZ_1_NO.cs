/*
 * Supplies a fixed, read-only description of the AMZ_1_NO device through IDeviceInfo. It covers
 * the serial number range and its display strings, the default signal and alarm settings, flags
 * for which settings are visible or editable, the device-type lists and a consumption value. The
 * class has no fields, so every getter returns a literal and no call order or shared state
 * matters. Any two instances report the same values. Getters of List type build a new list on each
 * read, while the rest return constants.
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
    public sealed class AMZ_1_NO : IDeviceInfo
    {
        /// <summary>
        /// Serial bounds are 12500000 and 12999999. If both ends are allowed, the range holds
        /// 12999999 - 12500000 + 1 = 500000 numbers, and it starts one above AM_NO's maximum of
        /// 12499999, so no serial falls in both.
        /// </summary>
        public int MinSerialNumber { get => 12500000; }
        /// <summary>
        /// The view strings are separate literals, not formatted from the ints, so a change to
        /// either bound must be repeated in its string.
        /// </summary>
        public string ViewMinSerialNumber { get => "12500000"; }
        public int MaxSerialNumber { get => 12999999; }
        public string ViewMaxSerialNumber { get => "12999999"; }
        public bool HasChildrenDevice { get => false; }
        public int MaxChildrenDevice { get => 0; }
        public EDeviceMode Mode { get => EDeviceMode.Entry; }
        /// <summary>
        /// The no-address count may run from 1 to 32 here, while AM_NO and AM_NC fix both bounds at
        /// 1. Of these three classes, only this one also sets IsNeedCheckNoAddressDevice to true.
        /// </summary>
        public int MinCountNoAddressDevice { get => 1; }
        public int MaxCountNoAddressDevice { get => 32; }
        public string TypeString { get => @"amdsh"; }
        public string? SensorType { get => null; }
        public string? SvgSourse { get => @"Module"; }
        public string? Mask { get => @"D8"; }
        /// <summary>
        /// Every serial from 12500000 to 12999999 begins with 12, matching this prefix. AM_NO uses
        /// the same prefix, so the two types are told apart by range, not by prefix.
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
        public bool EditDeviceAlarm { get => true; }
        /// <summary>
        /// Fire2 is both the default and a member of AlarmResponseModes below, and EditDeviceAlarm
        /// is true. AM_NO and AM_NC instead default to None, list only None and set EditDeviceAlarm
        /// to false.
        /// </summary>
        public EAlarm DefaultAlarm { get => EAlarm.Fire2; }
        public bool VisibleActiveTime { get => false; }
        public bool VisibleNoFailureIfOff { get => false; }
        public bool DefaultNoFailureIfOff { get => false; }
        public bool VisibleNoFailureIfOn { get => false; }
        public bool EditNoFailureIfOn { get => false; }
        public bool DefaultNoFailureIfOn { get => false; }
        public bool VisibleNoFailureIfZoneAlarm { get => false; }
        public bool VisibleAlarmAfterBad { get => true; }
        public bool DefaultEnableAlarmAfterBad { get => true; }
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
        /// Each read returns a new empty list, so callers get Count 0, never null, and a caller
        /// adding to it changes only its own copy.
        /// </summary>
        public List<EExitMode> ExitModes { get => new List<EExitMode>() {}; }
        public int MaxAddress { get => 255; }
        public bool BlockedRay { get => true; }
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMZ_1_NO and must be changed
        /// together to stay consistent.
        /// </summary>
        public List<EDeviceType> DeviceTypes { get => new List<EDeviceType>() { EDeviceType.AMZ_1_NO }; }
        public List<EDeviceType> UnknownDeviceTypes { get => new List<EDeviceType>() { EDeviceType.AMZ_1_NO }; }
        public EDeviceType ExDeviceType { get => EDeviceType.AMZ_1_NO; }
        public bool IsNeedCheckNoAddressDevice { get => true; }
        /// <summary>
        /// Fire temperature minimum, maximum and default are all 0, so the default lies inside its
        /// own 0 to 0 range.
        /// </summary>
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
        /// The decimal is built from lo 110, mid 0, hi 0, not negative, scale 1, which gives 110 /
        /// 10^1 = 11.0.
        /// </summary>
        public decimal ConsumptionValue { get => new decimal(110, 0, 0, false, 1); }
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
        public List<EAlarm> AlarmResponseModes { get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 }; }
    }
}
