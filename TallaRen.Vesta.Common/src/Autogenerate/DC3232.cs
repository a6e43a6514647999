/*
 * Describes a second keyboard-mode device through IDeviceInfo as fixed getter values with no
 * state. Every value except the type identifiers matches the D64 definition, including the serial
 * range 10200000 to 10299999 and NullMask 102XXXXX. The serial range therefore cannot tell the two
 * kinds apart; TypeString and the DC3232 enum value do. The list getters create a new list each
 * time they are read, so changes to a returned list stay local to the caller.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed and field-free, so any instance gives identical answers.
    /// </summary>
    public sealed class DC3232 : IDeviceInfo
    {
        /// <summary>
        /// Upper minus lower bound plus one gives 10299999 - 10200000 + 1 = 100,000 serial numbers.
        /// </summary>
        public int MinSerialNumber => 10200000;
        public string ViewMinSerialNumber => "10200000";
        public int MaxSerialNumber => 10299999;
        public string ViewMaxSerialNumber => "10299999";
        public bool HasChildrenDevice => false;
        /// <summary>
        /// MaxChildrenDevice is 0 and HasChildrenDevice is false, so no child devices are allowed.
        /// </summary>
        public int MaxChildrenDevice => 0;
        public EDeviceMode Mode => EDeviceMode.Keyboard;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        /// <summary>
        /// Here the text identifier and the enum name are the same string, DC3232.
        /// </summary>
        public string TypeString => "DC3232";
        public string SensorType => null;
        public string SvgSourse => "Keyboard";
        /// <summary>
        /// D8 pads an integer with zeros to eight digits, the length of both view strings and of
        /// the NullMask.
        /// </summary>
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
        public bool VisibleInvertAlarm => true;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
        /// <summary>
        /// The alarm setting is shown but locked, leaving DefaultAlarm None.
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
        /// Entry, exit, power and failure keyboard and access-key options are all off.
        /// </summary>
        public bool EntryKeyboardDevice => false;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => false;
        public bool ExitAccessKeyDevice => false;
        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;
        public System.Collections.Generic.List<EExitMode> ExitModes => [];
        /// <summary>
        /// 127 is the largest signed byte value.
        /// </summary>
        public int MaxAddress => 127;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType each hold DC3232 alone.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => [EDeviceType.DC3232];
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => [EDeviceType.DC3232];
        public EDeviceType ExDeviceType => EDeviceType.DC3232;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// Fire temperature minimum, maximum and default are all zero.
        /// </summary>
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
        /// Zero consumption, the same as D64.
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
        /// None and Fire2 are the response modes, and the default None is among them.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
