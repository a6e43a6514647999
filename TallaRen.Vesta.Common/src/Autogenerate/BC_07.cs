/*
 * Serves a single constant device profile through IDeviceInfo, giving generic device code serial
 * bounds, masks, editor flags and defaults for a family of four related device types. No state is
 * kept: every getter returns a literal or a freshly built list, so instances are interchangeable
 * and reads may happen in any order. The numeric serial bounds and their eight-digit display
 * strings repeat the same values, and the NullMask pattern covers exactly that range, so changing
 * the range means changing all three together.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class BC_07 : IDeviceInfo
    {
        public int MinSerialNumber { get => 14800000; }

        public string ViewMinSerialNumber { get => "14800000"; }

        public int MaxSerialNumber { get => 14899999; }

        public string ViewMaxSerialNumber { get => "14899999"; }

        public bool HasChildrenDevice { get => false; }

        public int MaxChildrenDevice { get => 0; }

        public EDeviceMode Mode { get => EDeviceMode.Exit; }

        public int MinCountNoAddressDevice { get => 0; }

        public int MaxCountNoAddressDevice { get => 0; }

        public string TypeString { get => "bc07"; }

        public string? SensorType { get => null; }

        public string SvgSourse { get => "SirenSound"; }

        /// <summary>
        /// As a standard .NET numeric format string, D8 pads a decimal with leading zeros to eight
        /// digits, the width of every serial from 14800000 to 14899999.
        /// </summary>
        public string Mask { get => "D8"; }

        /// <summary>
        /// Three fixed digits and five placeholders cover 10^5 = 100000 serials, which equals
        /// 14899999 - 14800000 + 1, so this pattern matches exactly the numeric range.
        /// </summary>
        public string NullMask { get => "148XXXXX"; }

        public bool EnabledState { get => true; }

        public bool EditEntrySignal { get => false; }

        public EEntryTypeSignal DefaultEntryTypeSignal { get => EEntryTypeSignal.Fire; }

        public bool EditTypeEntry { get => false; }

        public ETypeEntry DefaultTypeEntry { get => ETypeEntry.Firefighter; }

        /// <summary>
        /// EditExitSignal is true while the entry-signal and entry-type flags above are false, so
        /// OnStart is the only signal default here that is marked as editable.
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
        /// Only Off and On are offered, in that order; the AVO profile adds Blink as a third
        /// option.
        /// </summary>
        public List<EExitMode> ExitModes { get => new List<EExitMode>() { EExitMode.Off, EExitMode.On }; }

        public int MaxAddress { get => 255; }

        public bool BlockedRay { get => true; }

        /// <summary>
        /// Four device types share this one profile, and ExDeviceType names only BC_07, the first
        /// of them.
        /// </summary>
        public List<EDeviceType> DeviceTypes { get => new List<EDeviceType>() { EDeviceType.BC_07, EDeviceType.BC_07_Ex, EDeviceType.BC_07S_Ex, EDeviceType.BC_07S }; }

        /// <summary>
        /// Repeats the same four types in the same order as DeviceTypes, but each getter builds its
        /// own list, so a caller that changes one result does not change the other.
        /// </summary>
        public List<EDeviceType> UnknownDeviceTypes { get => new List<EDeviceType>() { EDeviceType.BC_07, EDeviceType.BC_07_Ex, EDeviceType.BC_07S_Ex, EDeviceType.BC_07S }; }

        public EDeviceType ExDeviceType { get => EDeviceType.BC_07; }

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
        /// The m suffix makes this an exact decimal 2.0, which is less than the 5.0 that the AVO
        /// profile reports.
        /// </summary>
        public decimal ConsumptionValue { get => 2.0m; }

        public bool EditOnPowerOff { get => false; }

        public bool EditPreDust { get => false; }

        public ESlowComp SlowComp { get => ESlowComp.Fast; }

        public int MaxFlowRate { get => 0; }

        public double MaxFlowSensitivity { get => 0; }

        public bool InternalLedOff { get => false; }

        public bool NeedsPowerOnAndActiveModeValidation { get => false; }

        /// <summary>
        /// Both mode edit flags are true here, and DefaultLightMode below starts at Off.
        /// </summary>
        public bool EditActiveMode { get => true; }

        public bool EditPassiveMode { get => true; }

        public ELightMode DefaultLightMode { get => ELightMode.Off; }

        /// <summary>
        /// The response options are None and Fire2, and DefaultAlarm (None) is the first of them; a
        /// new list is built on every read.
        /// </summary>
        public List<EAlarm> AlarmResponseModes { get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 }; }
    }
}
