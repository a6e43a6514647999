/*
 * Describes one fixed device profile by implementing IDeviceInfo purely with constants and
 * default-valued properties, so reading any member has no side effects and needs no call order.
 * The values cover the allowed serial-number window and its display form, editability and
 * visibility flags, default signal, alarm and light settings, accepted device types, and power
 * draw. Every instance behaves identically. Except for ExDeviceType and SubType, it returns the
 * same values as the IR/UV profile beside it.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class IP_Fire : IDeviceInfo
    {
        /// <summary>
        /// The bounds span 100,000 numbers, 9200000 through 9299999. The View strings are the same
        /// values padded with a leading zero to eight digits, the width of NullMask.
        /// </summary>
        public int MinSerialNumber => 9200000;
        public string ViewMinSerialNumber => "09200000";
        public int MaxSerialNumber => 9299999;
        public string ViewMaxSerialNumber => "09299999";
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;
        public EDeviceMode Mode => EDeviceMode.Detector;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => "ipp";
        public string SensorType => null;
        public string SvgSourse => "FireDetector";
        /// <summary>
        /// In .NET numeric format syntax "D8" pads an integer to eight digits. For example, 9200000
        /// becomes "09200000", the form the View properties hold.
        /// </summary>
        public string Mask => "D8";
        public string NullMask => "092XXXXX";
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
        public bool EditDeviceAlarm => false;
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
        /// <summary>
        /// Each read of an expression-bodied list property builds a new list. A caller that adds to
        /// it therefore never changes what later reads return, and this one always starts empty.
        /// </summary>
        public List<EExitMode> ExitModes => new List<EExitMode>();
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes hold the same two entries, and ExDeviceType selects
        /// IP_Fire from them.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Fire, EDeviceType.IP_Fire_IR_UV };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Fire, EDeviceType.IP_Fire_IR_UV };
        public EDeviceType ExDeviceType => EDeviceType.IP_Fire;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// All three temperature values are 0, so minimum, maximum and default coincide, unlike the
        /// 54–130 range in the heat profile.
        /// </summary>
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => true;
        /// <summary>
        /// Get-only auto-properties that no constructor assigns always return their type's default:
        /// false for the flags, 0 for MaxFlowRate and 0.0 for MaxFlowSensitivity.
        /// </summary>
        public bool NeedsDeviceType { get; }
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable { get; }
        public bool IsChildrenReadOnly { get; }
        /// <summary>
        /// The M suffix makes 2.0 a decimal literal, so the value is held exactly rather than as a
        /// binary double.
        /// </summary>
        public decimal ConsumptionValue => 2.0M;
        public bool EditOnPowerOff { get; }
        public bool EditPreDust { get; }
        public ESlowComp SlowComp => ESlowComp.Fast;
        public int MaxFlowRate { get; }
        public double MaxFlowSensitivity { get; }
        public bool InternalLedOff { get; }
        public bool NeedsPowerOnAndActiveModeValidation { get; }
        public bool EditActiveMode { get; }
        public bool EditPassiveMode { get; }
        public ELightMode DefaultLightMode => ELightMode.Off;
        /// <summary>
        /// DefaultAlarm, None, is the first of the two modes listed here. The list is rebuilt on
        /// every read, like the others.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
