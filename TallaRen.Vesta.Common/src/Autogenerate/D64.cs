/*
 * Describes a keyboard-mode device through IDeviceInfo as constant getters with no state. Its
 * serial range and NullMask are the same as those of DC3232, so the two kinds differ only in
 * TypeString and in the device type enum they return. It has no child devices, and all of its
 * alarm, keyboard and temperature options are either off or zero. The list members return a new
 * list on each read.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed, so a subclass cannot override any of these values.
    /// </summary>
    public sealed class D64 : IDeviceInfo
    {
        /// <summary>
        /// The range 10200000 to 10299999 holds 100,000 serial numbers, matching NullMask 102XXXXX,
        /// where three fixed digits leave five free digits, or 10^5 values.
        /// </summary>
        public int MinSerialNumber => 10200000;
        public string ViewMinSerialNumber => "10200000";
        public int MaxSerialNumber => 10299999;
        public string ViewMaxSerialNumber => "10299999";
        public bool HasChildrenDevice => false;
        /// <summary>
        /// Zero children, which agrees with HasChildrenDevice and IsChildrenPanel both being false.
        /// </summary>
        public int MaxChildrenDevice => 0;
        public EDeviceMode Mode => EDeviceMode.Keyboard;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        /// <summary>
        /// The text identifier is DC64, which is not the same string as the enum name D64 used in
        /// DeviceTypes.
        /// </summary>
        public string TypeString => "DC64";
        public string SensorType => null;
        public string SvgSourse => "Keyboard";
        public string Mask => "D8";
        public string NullMask => "102XXXXX";
        public bool EnabledState => true;
        public bool EditEntrySignal => false;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
        public bool EditTypeEntry => false;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        public bool EditDeviceActive => false;
        public bool DefaultDeviceActive => true;
        public bool VisibleAutoRearm => false;
        public bool DefaultAutoRearm => false;
        public bool VisibleResetShl => false;
        /// <summary>
        /// Invert alarm is visible here but not in the CM_1 definition.
        /// </summary>
        public bool VisibleInvertAlarm => true;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
        /// <summary>
        /// The alarm setting is visible but not editable, so DefaultAlarm None is the only value
        /// this definition supplies.
        /// </summary>
        public bool EditDeviceAlarm => false;
        public EAlarm DefaultAlarm => EAlarm.None;
        public bool VisibleActiveTime => false;
        public bool VisibleNoFailureIfOff => false;
        public bool DefaultNoFailureIfOff => false;
        public bool VisibleNoFailureIfOn => false;
        public bool EditNoFailureIfOn => false;
        public bool DefaultNoFailureIfOn => false;
        public bool VisibleNoFailureIfZoneAlarm => false;
        public bool VisibleAlarmAfterBad => false;
        public bool DefaultEnableAlarmAfterBad => false;
        public bool IsNeedCheckDeviceInRayA => false;
        public bool DragDeviceInRayA => false;
        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => false;
        public bool DropDeviceInGeneralGroup => false;
        /// <summary>
        /// All six keyboard and access-key flags are false for this kind.
        /// </summary>
        public bool EntryKeyboardDevice => false;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => false;
        public bool ExitAccessKeyDevice => false;
        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;
        public System.Collections.Generic.List<EExitMode> ExitModes => [];
        /// <summary>
        /// 127 is the largest value a signed byte can hold, half of the 255 used by CM_1.
        /// </summary>
        public int MaxAddress => 127;
        public bool BlockedRay => true;
        /// <summary>
        /// The same single enum value appears in DeviceTypes, UnknownDeviceTypes and ExDeviceType.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => [EDeviceType.D64];
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => [EDeviceType.D64];
        public EDeviceType ExDeviceType => EDeviceType.D64;
        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => false;
        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => false;
        /// <summary>
        /// Consumption is zero, against 20.0 for CM_1.
        /// </summary>
        public decimal ConsumptionValue => 0.0m;
        public bool EditOnPowerOff => false;
        public bool EditPreDust => false;
        public ESlowComp SlowComp => ESlowComp.Fast;
        public int MaxFlowRate => 0;
        public double MaxFlowSensitivity => 0;
        public bool InternalLedOff => false;
        public bool NeedsPowerOnAndActiveModeValidation => false;
        public bool EditActiveMode => false;
        public bool EditPassiveMode => false;
        public ELightMode DefaultLightMode => ELightMode.Off;
        /// <summary>
        /// A fresh two-item list of None and Fire2 is built on each read.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
