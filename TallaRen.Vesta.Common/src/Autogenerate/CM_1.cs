/*
 * Describes one device kind as fixed values read through IDeviceInfo: serial number bounds and
 * their text forms, display and edit flags, defaults, limits and the enums it allows. Every member
 * is an expression-bodied getter, so the class holds no state and every instance returns the same
 * values. The list members build a new list on each read, so a caller that changes a returned list
 * does not change what later reads return.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed, so a subclass cannot override any of these values.
    /// </summary>
    public sealed class CM_1 : IDeviceInfo
    {
        /// <summary>
        /// Serial numbers run from 15600000 to 15899900, which is 299,901 values, and the view
        /// strings repeat both bounds as text.
        /// </summary>
        public int MinSerialNumber => 15600000;
        public string ViewMinSerialNumber => "15600000";
        public int MaxSerialNumber => 15899900;
        public string ViewMaxSerialNumber => "15899900";
        public bool HasChildrenDevice => true;
        /// <summary>
        /// Allows up to 60 child devices, which agrees with HasChildrenDevice and IsChildrenPanel
        /// being true.
        /// </summary>
        public int MaxChildrenDevice => 60;
        public EDeviceMode Mode => EDeviceMode.Detector;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => "mc2";
        public string SensorType => null;
        public string SvgSourse => "Module";
        /// <summary>
        /// D8 is the standard .NET format for an integer padded with zeros to eight digits, the
        /// width of the serial bounds and of NullMask, whose fixed prefix 15 matches their leading
        /// digits.
        /// </summary>
        public string Mask => "D8";
        public string NullMask => "15XXXXXX";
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
        public bool VisibleInvertAlarm => false;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
        /// <summary>
        /// Unlike the keyboard definitions, the alarm setting here is both visible and editable.
        /// </summary>
        public bool EditDeviceAlarm => true;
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
        /// Entry from keyboard and access-key devices is on, while every exit, power and failure
        /// keyboard option is off.
        /// </summary>
        public bool EntryKeyboardDevice => true;
        public bool EntryAccessKeyDevice => true;
        public bool ExitKeyboardDevice => false;
        public bool ExitAccessKeyDevice => false;
        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;
        /// <summary>
        /// The collection expression builds a new, empty list on every read.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => [];
        /// <summary>
        /// 255 is the largest value a byte can hold.
        /// </summary>
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name the same single value.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => [EDeviceType.CM_1];
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => [EDeviceType.CM_1];
        public EDeviceType ExDeviceType => EDeviceType.CM_1;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// All three fire temperature values are zero, so the minimum, maximum and default
        /// coincide.
        /// </summary>
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => true;
        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => false;
        public decimal ConsumptionValue => 20.0m;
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
        /// Gives None and Fire2, and DefaultAlarm None is one of the two.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
