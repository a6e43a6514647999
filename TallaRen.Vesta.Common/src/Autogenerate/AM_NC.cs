/*
 * Supplies a fixed, read-only description of the AM_NC device through IDeviceInfo. It covers the
 * serial range and display strings, the default signal and alarm settings, flags for which
 * settings are visible or editable, the device-type lists and a consumption value. The class keeps
 * no fields, so each getter returns a literal and no call order or shared state matters. All
 * instances report identical values. List getters allocate a new list on every read, so callers
 * may modify what they receive without affecting other callers or later reads.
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
    public sealed class AM_NC : IDeviceInfo
    {
        /// <summary>
        /// Serial bounds are 11000000 and 11249999. If both ends are allowed, the range holds
        /// 11249999 - 11000000 + 1 = 250000 numbers, half the size of the AM_NO and AMZ_1_NO
        /// ranges.
        /// </summary>
        public int MinSerialNumber { get => 11000000; }
        /// <summary>
        /// The string bounds are written as their own literals, so editing an int bound means
        /// editing its string too.
        /// </summary>
        public string ViewMinSerialNumber { get => "11000000"; }
        public int MaxSerialNumber { get => 11249999; }
        public string ViewMaxSerialNumber { get => "11249999"; }
        public bool HasChildrenDevice { get => false; }
        public int MaxChildrenDevice { get => 0; }
        public EDeviceMode Mode { get => EDeviceMode.Entry; }
        public int MinCountNoAddressDevice { get => 1; }
        /// <summary>
        /// Minimum and maximum no-address counts are both 1, so the count is exactly one, and
        /// IsNeedCheckNoAddressDevice below is false.
        /// </summary>
        public int MaxCountNoAddressDevice { get => 1; }
        public string TypeString { get => @"amt"; }
        public string? SensorType { get => null; }
        public string? SvgSourse { get => @"Module"; }
        public string? Mask { get => @"D8"; }
        /// <summary>
        /// Every serial from 11000000 to 11249999 starts with 11, matching this prefix. No other
        /// class here uses the 11 prefix.
        /// </summary>
        public string? NullMask { get => @"11XXXXXX"; }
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
        /// <summary>
        /// Break and short fields are hidden here, while AM_NO and AMZ_1_NO show both.
        /// </summary>
        public bool VisibleDeviceBreak { get => false; }
        public bool VisibleDeviceShort { get => false; }
        public bool VisibleEditAlarm { get => true; }
        /// <summary>
        /// Alarm editing is off, the default is None, and None is the only entry in
        /// AlarmResponseModes, so the default and the allowed list agree.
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
        /// Ray A and ray C checks are on here, while AM_NO and AMZ_1_NO turn both off. Dragging
        /// into either ray stays allowed in all three.
        /// </summary>
        public bool IsNeedCheckDeviceInRayA { get => true; }
        public bool DragDeviceInRayA { get => true; }
        public bool IsNeedCheckDeviceInRayC { get => true; }
        public bool DragDeviceInRayC { get => true; }
        public bool DropDeviceInGeneralGroup { get => true; }
        public bool EntryKeyboardDevice { get => true; }
        public bool EntryAccessKeyDevice { get => true; }
        public bool ExitKeyboardDevice { get => false; }
        public bool ExitAccessKeyDevice { get => false; }
        public bool PowerKeyboardDevice { get => false; }
        public bool FailureKeyboardDevice { get => true; }
        public List<EExitMode> ExitModes { get => new List<EExitMode>() {}; }
        public int MaxAddress { get => 255; }
        public bool BlockedRay { get => true; }
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AM_NC. Each list getter builds
        /// a fresh list per read.
        /// </summary>
        public List<EDeviceType> DeviceTypes { get => new List<EDeviceType>() { EDeviceType.AM_NC }; }
        public List<EDeviceType> UnknownDeviceTypes { get => new List<EDeviceType>() { EDeviceType.AM_NC }; }
        public EDeviceType ExDeviceType { get => EDeviceType.AM_NC; }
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
        /// The decimal is built from lo 20, mid 0, hi 0, not negative, scale 1, which gives 20 /
        /// 10^1 = 2.0.
        /// </summary>
        public decimal ConsumptionValue { get => new decimal(20, 0, 0, false, 1); }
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
