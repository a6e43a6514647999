/*
 * Describes one display device type as a fixed set of values behind IDeviceInfo. Every member is
 * an expression-bodied getter that returns a constant or builds a new list, and the class has no
 * fields, so every instance reports the same data. Serial numbers run from 14900000 to 14999999
 * and children are capped at 3. Both device-type lists pair EDeviceType.Display with
 * EDeviceType.Display_Ex, while ExDeviceType names Display_Ex itself.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed, so no subclass can override these values; a different device type needs its own
    /// class implementing IDeviceInfo.
    /// </summary>
    public sealed class Display_Ex : IDeviceInfo
    {
        // EDeviceType Display_Ex
        public int MinSerialNumber => 14900000;
        /// <summary>
        /// int.ToString() with no format gives the plain digits "14900000" for this positive value,
        /// with no group separators.
        /// </summary>
        public string ViewMinSerialNumber => MinSerialNumber.ToString();
        /// <summary>
        /// With MinSerialNumber this spans 14999999 - 14900000 + 1 = 100000 serial numbers, all
        /// eight digits long and all starting with 149, the same three digits that open NullMask.
        /// </summary>
        public int MaxSerialNumber => 14999999;
        public string ViewMaxSerialNumber => MaxSerialNumber.ToString();
        public bool HasChildrenDevice => true;
        /// <summary>
        /// The cap here is 3, against 10 for both RGB display classes in this document.
        /// </summary>
        public int MaxChildrenDevice => 3;
        public EDeviceMode Mode => EDeviceMode.None;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => null;
        public string SensorType => null;
        public string SvgSourse => "SignBoard";
        public string Mask => "########X";
        public string NullMask => "149XXXXX";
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
        /// Each read builds a new empty list, so a caller that adds to it changes nothing for later
        /// reads or for other callers.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        public int MaxAddress => 0;
        public bool BlockedRay => true;
        /// <summary>
        /// Rebuilt on every read, so two reads are never the same object. UnknownDeviceTypes holds
        /// the same two entries in the same order.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.Display, EDeviceType.Display_Ex };
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.Display, EDeviceType.Display_Ex };
        /// <summary>
        /// Display_RGB's ExDeviceType points to the other class of its pair, but this class names
        /// its own type here.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.Display_Ex;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// The minimum, maximum and default fire temperatures are all 0, so the range holds a
        /// single value and the default lies inside it.
        /// </summary>
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        /// <summary>
        /// SubType 2 is the value that sets this class apart from Display_RGB (0) and
        /// Display_RGB_Ex (1) in this document.
        /// </summary>
        public byte SubType => 2;
        public bool IsChildrenPanel => false;
        public bool NeedsDeviceType => true;
        public bool CanEditDescription => false;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => false;
        /// <summary>
        /// The decimal literal 2.0m keeps a scale of one, so default formatting shows the trailing
        /// zero rather than just 2.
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
        /// A new two-entry list is built per read. DefaultAlarm (EAlarm.None) is one of its
        /// entries, so the default is always among these modes.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm> {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
