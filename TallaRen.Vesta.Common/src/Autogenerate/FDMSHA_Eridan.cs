/*
 * Gives a second device model a fixed profile behind IDeviceInfo, using expression-bodied getters
 * that return constants, with no fields and no state. Its serial range, display strings and masks
 * are the same as in FDMSHA and FDMSHA_Ex, so a serial alone does not tell the three apart. Each
 * list-typed member allocates a new list on every read, and callers may change the result without
 * affecting later reads. Apart from member order, it matches FDMSHA_Ex in every value except
 * SubType.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
    using System.Collections.Generic;

    using TallaRen.Vesta.Common.Enums;
    using TallaRen.Vesta.Common.Interfaces;

    /// <summary>
    /// FDMSHA-Eridan-R3 device.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public sealed class FDMSHA_Eridan : IDeviceInfo
    {
        /// <summary>
        /// Lower end of a 100,000-value range that runs up to 9599999.
        /// </summary>
        public int MinSerialNumber => 9500000;

        /// <summary>
        /// Seven-digit 9500000 padded with one leading zero to eight characters.
        /// </summary>
        public string ViewMinSerialNumber => "09500000";

        public int MaxSerialNumber => 9599999;

        public string ViewMaxSerialNumber => "09599999";

        public bool HasChildrenDevice => false;

        /// <summary>
        /// Zero matches HasChildrenDevice being false.
        /// </summary>
        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Detector;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        public string TypeString => "ipr";
        /// <summary>
        /// All possible svg types:
        /// None
        /// WorkMode
        /// ExternalSirena
        /// InternalSirena
        /// FireButton
        /// Detector
        /// DetectorMulti
        /// GuardButtonNC
        /// GuardButtonNO
        /// InputImpact,
        /// Key
        /// LevelIndicator
        /// Accumulator
        /// Printer
        /// KeyBoard
        /// Impulse
        /// Keypad
        /// MainPower
        /// Screen
        /// Relay
        /// RelayAda
        /// RelayAdm
        /// ManualCallPoint
        /// AutomaticDispenser
        /// InOut
        /// Iro
        /// Inp
        /// Exp
        /// InOutLine
        /// InOutExternalSirena
        /// BKI
        /// DetectorAdps
        /// Call
        /// </summary>
        public string? SensorType => null;

        /// <summary>
        /// One of the names listed in the comment above SensorType.
        /// </summary>
        public string SvgSourse => "ManualCallPoint";

        /// <summary>
        /// The .NET "D8" format pads integers with zeros to eight digits. For example, 9599999
        /// becomes "09599999", which is ViewMaxSerialNumber.
        /// </summary>
        public string Mask => "D8";

        /// <summary>
        /// "095" is the prefix common to all eight-digit serials from 09500000 through 09599999,
        /// and the five X positions are the varying tail.
        /// </summary>
        public string NullMask => "095XXXXX";

        /// <summary>
        /// Names the Ex variant rather than this class's own type, the same value that both other
        /// classes return.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.FDMSHA_Ex;

        public bool EnabledState => true;

        /// <summary>
        /// Each Edit flag here that has a matching Default member is false, and the Default member
        /// carries a value anyway.
        /// </summary>
        public bool EditEntrySignal => false;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.FireIpr;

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

        public bool EditDeviceAlarm => false;

        /// <summary>
        /// None is also listed first in AlarmResponseModes.
        /// </summary>
        public EAlarm DefaultAlarm => EAlarm.None;

        public bool VisibleActiveTime => false;

        public bool VisibleNoFailureIfOff => false;

        public bool DefaultNoFailureIfOff => false;

        public bool VisibleNoFailureIfOn => false;

        public bool EditNoFailureIfOn => false;

        public bool DefaultNoFailureIfOn => false;

        public bool VisibleNoFailureIfZoneAlarm => false;
        public bool VisibleAlarmAfterBad => true;
        public bool DefaultEnableAlarmAfterBad => false;

        public bool IsNeedCheckDeviceInRayA => false;

        public bool DragDeviceInRayA => true;

        public bool IsNeedCheckDeviceInRayC => false;

        public bool DragDeviceInRayC => true;

        public bool DropDeviceInGeneralGroup => false;

        public bool EntryKeyboardDevice => true;

        public bool EntryAccessKeyDevice => true;

        public bool ExitKeyboardDevice => false;

        public bool ExitAccessKeyDevice => false;

        public bool PowerKeyboardDevice => false;

        public bool FailureKeyboardDevice => false;

        public List<EExitMode> ExitModes => new List<EExitMode>();

        /// <summary>
        /// 255 is the largest unsigned byte value.
        /// </summary>
        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// The same three variants appear in all three classes of this document.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>
        {
            EDeviceType.FDMSHA,
            EDeviceType.FDMSHA_Ex,
            EDeviceType.FDMSHA_Eridan
        };

        /// <summary>
        /// Adds the three RSDSHA variants to the three in DeviceTypes, six entries in total.
        /// </summary>
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>
        {
            EDeviceType.FDMSHA,
            EDeviceType.FDMSHA_Ex,
            EDeviceType.FDMSHA_Eridan,
            EDeviceType.RSDSHA,
            EDeviceType.RSDSHA_Ex,
            EDeviceType.RSDSHA_Eridan
        };

        public bool IsNeedCheckNoAddressDevice => false;

        /// <summary>
        /// MinTempFire, MaxTempFire and TempFireDefault are all zero, so the range is the single
        /// value 0.
        /// </summary>
        public int MinTempFire => 0;
        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        /// <summary>
        /// 0x04 here, against 0x00 in FDMSHA and 0x02 in FDMSHA_Ex. This is the only value that
        /// separates this class from FDMSHA_Ex.
        /// </summary>
        public byte SubType => 0x04;

        public bool IsChildrenPanel => true;

        public bool NeedsDeviceType => false;

        public bool CanEditDescription => true;

        public bool IsSerialNumberEditable => false;

        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// Same as FDMSHA_Ex. FDMSHA returns 1.5m.
        /// </summary>
        public decimal ConsumptionValue => 2.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        /// <summary>
        /// False here and in FDMSHA_Ex, true in FDMSHA.
        /// </summary>
        public bool InternalLedOff => false;
        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A new two-item list is built on each read through target-typed new.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new()
        {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
