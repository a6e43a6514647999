/*
 * Describes one device model as a fixed profile behind IDeviceInfo. Every member is an
 * expression-bodied getter that returns a constant, so the class holds no state and every instance
 * gives the same answers. The serial number range, its zero-padded display strings and the two
 * masks agree with each other, as traced on those members. The list-typed members build a new list
 * on every read, so a caller that adds or removes items changes only its own copy. Among the
 * classes in this document, this one differs from FDMSHA_Ex and FDMSHA_Eridan only in SubType,
 * ConsumptionValue and InternalLedOff.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
    using System.Collections.Generic;

    using TallaRen.Vesta.Common.Enums;
    using TallaRen.Vesta.Common.Interfaces;

    /// <summary>
    /// FDMSHA device.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public sealed class FDMSHA : IDeviceInfo
    {
        /// <summary>
        /// Lower end of the serial range that ends at MaxSerialNumber. From 9500000 to 9599999
        /// there are 100,000 values, counting both ends.
        /// </summary>
        public int MinSerialNumber => 9500000;

        /// <summary>
        /// MinSerialNumber written as eight characters with a leading zero, because 9500000 has
        /// only seven digits.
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
        /// "ManualCallPoint" is one of the names listed in the comment above SensorType.
        /// </summary>
        public string SvgSourse => "ManualCallPoint";

        /// <summary>
        /// "D8" is the .NET standard format that pads an integer with zeros to eight digits.
        /// Formatting 9500000 this way gives "09500000" and 9599999 gives "09599999", the two View
        /// strings above.
        /// </summary>
        public string Mask => "D8";

        /// <summary>
        /// The fixed "095" prefix is shared by every eight-digit serial from 09500000 to 09599999,
        /// and the five X positions stand for the digits that vary within that range.
        /// </summary>
        public string NullMask => "095XXXXX";

        public bool EnabledState => true;

        /// <summary>
        /// Every Edit flag in this class that has a matching Default member is false, while the
        /// Default member still supplies a value.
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
        /// None is also the first of the two entries in AlarmResponseModes at the end of the class.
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
        /// 255 is the largest value an unsigned byte can hold.
        /// </summary>
        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// Lists all three variants shown in this document. The same three entries appear in each
        /// of them.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>
        {
            EDeviceType.FDMSHA,
            EDeviceType.FDMSHA_Ex,
            EDeviceType.FDMSHA_Eridan
        };

        /// <summary>
        /// Holds the three entries of DeviceTypes plus the three RSDSHA variants, six in all.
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

        /// <summary>
        /// Names the Ex variant, the same value that FDMSHA_Ex and FDMSHA_Eridan return.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.FDMSHA_Ex;

        public bool IsNeedCheckNoAddressDevice => false;

        /// <summary>
        /// Minimum, maximum and default are all zero, so this range holds only the value 0.
        /// </summary>
        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        /// <summary>
        /// Differs per variant: 0x00 here, 0x02 in FDMSHA_Ex and 0x04 in FDMSHA_Eridan. It is the
        /// only member that tells the three profiles apart in every case.
        /// </summary>
        public byte SubType => 0x00;

        public bool IsChildrenPanel => true;

        public bool NeedsDeviceType => false;

        public bool CanEditDescription => true;

        public bool IsSerialNumberEditable => false;

        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// Decimal literal. The other two variants return 2.0m.
        /// </summary>
        public decimal ConsumptionValue => 1.5m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;
        public int MaxFlowRate => 0;
        public double MaxFlowSensitivity => 0;
        /// <summary>
        /// True here, false in both other variants.
        /// </summary>
        public bool InternalLedOff => true;
        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A target-typed new builds a fresh two-item list on each read.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new()
        {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
