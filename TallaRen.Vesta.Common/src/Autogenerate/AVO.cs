/*
 * Describes one device kind to generic device code through IDeviceInfo, returning its serial
 * range, display masks, editor flags and defaults from constant getters. The class has no fields
 * or constructor, so every instance returns the same values and no call order matters. The numeric
 * serial bounds and their display strings carry the same digits, 14500000 to 14799999, so the two
 * forms must be changed together to stay in step. List-valued members allocate a fresh list on
 * each read.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AVO : IDeviceInfo
    {
        public int MinSerialNumber { get => 14500000; }

        public string ViewMinSerialNumber { get => "14500000"; }

        public int MaxSerialNumber { get => 14799999; }

        public string ViewMaxSerialNumber { get => "14799999"; }

        public bool HasChildrenDevice { get => false; }

        public int MaxChildrenDevice { get => 0; }

        public EDeviceMode Mode { get => EDeviceMode.Exit; }

        public int MinCountNoAddressDevice { get => 0; }

        public int MaxCountNoAddressDevice { get => 0; }

        public string TypeString { get => "aso"; }

        public string? SensorType { get => null; }

        public string SvgSourse { get => "SignBoard"; }

        /// <summary>
        /// As a standard .NET numeric format string, D8 pads a decimal with leading zeros to eight
        /// digits, which every serial in this range already has.
        /// </summary>
        public string Mask { get => "D8"; }

        /// <summary>
        /// Only the leading 14 is fixed and six digits are placeholders, so the pattern spans
        /// 14000000 to 14999999, a wider set than the numeric bounds, which fix the third digit to
        /// 5, 6 or 7.
        /// </summary>
        public string NullMask { get => "14XXXXXX"; }

        public bool EnabledState { get => true; }

        public bool EditEntrySignal { get => false; }

        public EEntryTypeSignal DefaultEntryTypeSignal { get => EEntryTypeSignal.Fire; }

        public bool EditTypeEntry { get => false; }

        public ETypeEntry DefaultTypeEntry { get => ETypeEntry.Firefighter; }

        /// <summary>
        /// EditExitSignal is true, unlike the entry-signal and entry-type flags above, so OnStart
        /// is a default that is marked as editable rather than fixed.
        /// </summary>
        public bool EditExitSignal { get => true; }

        public EExitTypeSignal DefaultExitTypeSignal { get => EExitTypeSignal.OnStart; }

        public bool EditDeviceActive { get => false; }

        public bool DefaultDeviceActive { get => true; }

        public bool VisibleAutoRearm { get => false; }

        public bool DefaultAutoRearm { get => false; }

        public bool VisibleResetShl { get => false; }

        public bool VisibleInvertAlarm { get => true; }

        public bool VisibleDeviceBreak { get => false; }

        public bool VisibleDeviceShort { get => false; }

        public bool VisibleEditAlarm { get => true; }

        public bool EditDeviceAlarm { get => false; }

        public EAlarm DefaultAlarm { get => EAlarm.None; }

        public bool VisibleActiveTime { get => true; }

        public bool VisibleNoFailureIfOff { get => false; }

        public bool DefaultNoFailureIfOff { get => false; }

        public bool VisibleNoFailureIfOn { get => false; }

        public bool EditNoFailureIfOn { get => false; }

        public bool DefaultNoFailureIfOn { get => false; }

        public bool VisibleNoFailureIfZoneAlarm { get => false; }

        public bool VisibleAlarmAfterBad { get => false; }

        public bool DefaultEnableAlarmAfterBad { get => false; }

        public bool IsNeedCheckDeviceInRayA { get => false; }

        public bool DragDeviceInRayA { get => false; }

        public bool IsNeedCheckDeviceInRayC { get => false; }

        public bool DragDeviceInRayC { get => false; }

        public bool DropDeviceInGeneralGroup { get => true; }

        public bool EntryKeyboardDevice { get => false; }

        public bool EntryAccessKeyDevice { get => false; }

        public bool ExitKeyboardDevice { get => true; }

        public bool ExitAccessKeyDevice { get => true; }

        public bool PowerKeyboardDevice { get => false; }

        public bool FailureKeyboardDevice { get => false; }

        /// <summary>
        /// Three modes are offered in the order Off, On, Blink, and a new list is built on each
        /// read, so each caller receives that order and cannot change what later callers see.
        /// </summary>
        public List<EExitMode> ExitModes { get => new List<EExitMode>() { EExitMode.Off, EExitMode.On, EExitMode.Blink }; }

        public int MaxAddress { get => 255; }

        public bool BlockedRay { get => true; }

        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes hold the same single entry, which matches
        /// ExDeviceType.
        /// </summary>
        public List<EDeviceType> DeviceTypes { get => new List<EDeviceType>() { EDeviceType.AVO }; }

        public List<EDeviceType> UnknownDeviceTypes { get => new List<EDeviceType>() { EDeviceType.AVO }; }

        public EDeviceType ExDeviceType { get => EDeviceType.AVO; }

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
        /// The m suffix makes this an exact decimal 5.0, so arithmetic on it does not pick up
        /// binary floating-point rounding.
        /// </summary>
        public decimal ConsumptionValue { get => 5.0m; }

        public bool EditOnPowerOff { get => false; }

        public bool EditPreDust { get => false; }

        public ESlowComp SlowComp { get => ESlowComp.Fast; }

        public int MaxFlowRate { get => 0; }

        public double MaxFlowSensitivity { get => 0; }

        public bool InternalLedOff { get => false; }

        public bool NeedsPowerOnAndActiveModeValidation { get => false; }

        /// <summary>
        /// EditActiveMode and EditPassiveMode are both true here, while the AM_PC_Out profile sets
        /// both to false.
        /// </summary>
        public bool EditActiveMode { get => true; }

        public bool EditPassiveMode { get => true; }

        public ELightMode DefaultLightMode { get => ELightMode.Off; }

        /// <summary>
        /// The response options are None and Fire2, and DefaultAlarm (None) is the first of them.
        /// </summary>
        public List<EAlarm> AlarmResponseModes { get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 }; }
    }
}
