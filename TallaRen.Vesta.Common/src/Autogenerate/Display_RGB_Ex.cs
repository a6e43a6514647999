/*
 * Describes the extended RGB display device type as constant values behind IDeviceInfo. Each
 * member is a getter with no backing field that returns a literal or a newly built list, so
 * instances carry no state. It shares the serial range 15500000 to 15599999, the child cap of 10
 * and every other value with Display_RGB, except that SubType is 1 here. ExDeviceType names this
 * class's own type.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed; another variant needs a separate IDeviceInfo implementation rather than a subclass.
    /// </summary>
    public sealed class Display_RGB_Ex : IDeviceInfo
    {
        // EDeviceType Display_RGB_Ex
        public int MinSerialNumber => 15500000;
        /// <summary>
        /// With no format string, ToString() on 15500000 gives exactly those eight digits.
        /// </summary>
        public string ViewMinSerialNumber => MinSerialNumber.ToString();
        /// <summary>
        /// The span is 15599999 - 15500000 + 1 = 100000 serials, each beginning with 155, the
        /// prefix shown in NullMask.
        /// </summary>
        public int MaxSerialNumber => 15599999;
        public string ViewMaxSerialNumber => MaxSerialNumber.ToString();
        public bool HasChildrenDevice => true;
        /// <summary>
        /// The cap of 10 children is the same as Display_RGB and higher than the 3 of Display_Ex.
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
        /// An empty list is created anew on each access, so callers cannot change what later reads
        /// return.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        public int MaxAddress => 0;
        public bool BlockedRay => true;
        /// <summary>
        /// The same two entries appear in UnknownDeviceTypes. Both lists are rebuilt per read, so
        /// comparing two reads by reference never matches.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.Display_RGB, EDeviceType.Display_RGB_Ex };
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.Display_RGB, EDeviceType.Display_RGB_Ex };
        /// <summary>
        /// Names this class's own type, as Display_RGB's ExDeviceType also does.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.Display_RGB_Ex;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// The minimum, maximum and default temperatures are all 0, leaving a one-value range that
        /// contains the default.
        /// </summary>
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        /// <summary>
        /// 1 here, against 0 in Display_RGB and 2 in Display_Ex. It is the single member separating
        /// this class from Display_RGB.
        /// </summary>
        public byte SubType => 1;
        public bool IsChildrenPanel => false;
        public bool NeedsDeviceType => true;
        public bool CanEditDescription => false;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => false;
        /// <summary>
        /// The decimal 2.0m keeps its trailing zero when formatted.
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
        /// A new list of None and Fire2 is built per read, and it contains DefaultAlarm
        /// (EAlarm.None).
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm> {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
