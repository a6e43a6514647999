/*
 * Describes one device kind as a fixed set of read-only properties behind IDeviceInfo, so code
 * holding that interface can read its serial range, addressing limits, signal defaults and which
 * settings are visible or editable. Every member is an expression-bodied getter returning a
 * literal, so the class holds no fields, no shared state and needs no call order. List-valued
 * members build a new list on each read.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
    using TallaRen.Vesta.Common.Enums;
    using TallaRen.Vesta.Common.Interfaces;

    public sealed class AMR_1 : IDeviceInfo
    {
        /// <summary>
        /// The serial bounds 14000000 and 14499999 span 500000 values; the View strings repeat the
        /// same digits as text, so changing a bound means changing its string to match.
        /// </summary>
        public int MinSerialNumber => 14000000;

        public string ViewMinSerialNumber => "14000000";

        public int MaxSerialNumber => 14499999;

        public string ViewMaxSerialNumber => "14499999";

        /// <summary>
        /// HasChildrenDevice false goes with a MaxChildrenDevice of 0.
        /// </summary>
        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Exit;

        /// <summary>
        /// The no-address count for this kind runs from 1 up to 99.
        /// </summary>
        public int MinCountNoAddressDevice => 1;

        public int MaxCountNoAddressDevice => 99;

        public string TypeString => "amr";

        public string SensorType => null;

        public string SvgSourse => "Relay";

        public string Mask => "D8";

        /// <summary>
        /// The NullMask keeps the leading "14" shared by both serial bounds and fills the other six
        /// of its eight characters with X, the same width as the bounds' eight digits.
        /// </summary>
        public string NullMask => "14XXXXXX";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        public bool EditExitSignal => true;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => false;

        public bool DefaultDeviceActive => true;

        public bool VisibleAutoRearm => false;

        public bool DefaultAutoRearm => false;

        public bool VisibleResetShl => false;

        public bool VisibleInvertAlarm => true;

        public bool VisibleDeviceBreak => false;

        public bool VisibleDeviceShort => false;

        /// <summary>
        /// The alarm setting is visible while EditDeviceAlarm is false; its default None is also
        /// the first entry of AlarmResponseModes.
        /// </summary>
        public bool VisibleEditAlarm => true;
        public bool EditDeviceAlarm => false;
        public EAlarm DefaultAlarm => EAlarm.None;

        public bool VisibleActiveTime => true;

        public bool VisibleNoFailureIfOff => true;

        public bool DefaultNoFailureIfOff => true;

        public bool VisibleNoFailureIfOn => false;

        public bool EditNoFailureIfOn => false;

        public bool DefaultNoFailureIfOn => true;

        public bool VisibleNoFailureIfZoneAlarm => true;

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
        /// Each read allocates a new two-item list (Off, On), so a caller that adds to or removes
        /// from it changes only its own copy and not what later reads return.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>() { EExitMode.Off, EExitMode.On };

        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMR_1; both lists are again
        /// newly built on every read.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMR_1 };

        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMR_1 };

        public EDeviceType ExDeviceType => EDeviceType.AMR_1;

        public bool IsNeedCheckNoAddressDevice => false;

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

        /// <summary>
        /// The m suffix makes 1.5 an exact decimal literal rather than a double.
        /// </summary>
        public decimal ConsumptionValue => 1.5m;

        public bool EditOnPowerOff => true;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => false;
        /// <summary>
        /// Power-on and active-mode validation is true here and both active and passive modes are
        /// editable, whereas AMS_1 sets all three to false.
        /// </summary>
        public bool NeedsPowerOnAndActiveModeValidation => true;
        public bool EditActiveMode => true;
        public bool EditPassiveMode => true;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A new two-item list per read, holding None and Fire2.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
