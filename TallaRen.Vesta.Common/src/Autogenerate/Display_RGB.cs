/*
 * Describes the RGB display device type as constant values behind IDeviceInfo. It holds no fields,
 * and each getter either returns a literal or builds a new list. Serial numbers run from 15500000
 * to 15599999, the same range Display_RGB_Ex reports. Every member value matches that class except
 * SubType, which is 0 here and 1 there. ExDeviceType points to Display_RGB_Ex instead of to this
 * class's own type.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed and stateless, so any number of instances give identical answers.
    /// </summary>
    public sealed class Display_RGB : IDeviceInfo
    {
        // EDeviceType Display_RGB
        public int MinSerialNumber => 15500000;
        /// <summary>
        /// ToString() on this positive int gives the bare digits "15500000", with no separators.
        /// </summary>
        public string ViewMinSerialNumber => MinSerialNumber.ToString();
        /// <summary>
        /// The range covers 15599999 - 15500000 + 1 = 100000 eight-digit serials, each starting
        /// with 155, the same prefix NullMask begins with.
        /// </summary>
        public int MaxSerialNumber => 15599999;
        public string ViewMaxSerialNumber => MaxSerialNumber.ToString();
        public bool HasChildrenDevice => true;
        /// <summary>
        /// Up to 10 children, against 3 for Display_Ex.
        /// </summary>
        public int MaxChildrenDevice => 10;
        public EDeviceMode Mode => EDeviceMode.None;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => null;
        public string SensorType => null;
        public string SvgSourse => "SignBoard";
        public string Mask => "########X";
        public string NullMask => "155XXXXX";
        public bool EnabledState => true;
        public bool EditEntrySignal => false;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
        public bool EditTypeEntry => false;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
        public bool EditExitSignal => true;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        public bool EditDeviceActive => true;
        public bool DefaultDeviceActive => false;
        public bool VisibleAutoRearm => true;
        public bool DefaultAutoRearm => false;
        public bool VisibleResetShl => true;
        public bool VisibleInvertAlarm => true;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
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
        public bool DropDeviceInGeneralGroup => true;
        public bool EntryKeyboardDevice => false;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => true;
        public bool ExitAccessKeyDevice => true;
        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;
        /// <summary>
        /// A fresh empty list on every read, so a caller that mutates it changes nothing stored in
        /// this class.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        public int MaxAddress => 0;
        public bool BlockedRay => true;
        /// <summary>
        /// The list names both RGB types, so this class and Display_RGB_Ex each list the other.
        /// Like UnknownDeviceTypes, it is rebuilt per read.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.Display_RGB, EDeviceType.Display_RGB_Ex };
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.Display_RGB, EDeviceType.Display_RGB_Ex };
        /// <summary>
        /// Points at the Ex type instead of Display_RGB, as Display_Ex does for its own pair.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.Display_RGB_Ex;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// All three temperature values are 0, so minimum, maximum and default coincide.
        /// </summary>
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        /// <summary>
        /// The only member whose value differs from Display_RGB_Ex, which reports 1; code that
        /// needs to tell the two apart by values alone must use SubType.
        /// </summary>
        public byte SubType => 0;
        public bool IsChildrenPanel => false;
        public bool NeedsDeviceType => true;
        public bool CanEditDescription => false;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => false;
        /// <summary>
        /// Written as 2.0m, the decimal keeps one decimal place when it is formatted.
        /// </summary>
        public decimal ConsumptionValue => 2.0m;
        public bool EditOnPowerOff => false;
        public bool EditPreDust => false;
        public ESlowComp SlowComp => ESlowComp.Fast;
        public int MaxFlowRate => 0;
        public double MaxFlowSensitivity => 0;
        public bool InternalLedOff => false;
        public bool NeedsPowerOnAndActiveModeValidation => false;
        public bool EditActiveMode => true;
        public bool EditPassiveMode => true;
        public ELightMode DefaultLightMode => ELightMode.Off;
        /// <summary>
        /// Each read returns a new list of None and Fire2. DefaultAlarm is None, so the default is
        /// always one of the listed modes.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm> {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
