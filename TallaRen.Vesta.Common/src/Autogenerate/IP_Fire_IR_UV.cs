/*
 * Supplies a second constant IDeviceInfo profile for the same detector family: identical serial
 * window, masks, flags, defaults, type lists and consumption. It differs only in ExDeviceType,
 * which names IP_Fire_IR_UV, and in SubType, which is 1 instead of 0. Because these two members
 * are the only distinguishing values, any code telling the two profiles apart has to read one of
 * them. No member holds mutable state, so instances are interchangeable.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class IP_Fire_IR_UV : IDeviceInfo
    {
        /// <summary>
        /// The window 9200000–9299999 is the one IP_Fire declares, so a serial number in it cannot
        /// on its own identify which of the two profiles applies.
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
        public string Mask => "D8";
        /// <summary>
        /// "092XXXXX" fixes the first three of eight digits, which is the shared prefix of
        /// "09200000" and "09299999".
        /// </summary>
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
        /// A fresh empty list on every read, so mutations by a caller never persist.
        /// </summary>
        public List<EExitMode> ExitModes => new List<EExitMode>();
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// Both type lists name the two fire variants in the same order. They are identical to
        /// IP_Fire's lists, which keeps each profile accepting the other's type.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Fire, EDeviceType.IP_Fire_IR_UV };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Fire, EDeviceType.IP_Fire_IR_UV };
        /// <summary>
        /// One of the two values that set this profile apart from IP_Fire; the other is SubType.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.IP_Fire_IR_UV;
        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        /// <summary>
        /// SubType is 1 here and 0 in IP_Fire, the numeric counterpart of the ExDeviceType
        /// difference.
        /// </summary>
        public byte SubType => 1;
        public bool IsChildrenPanel => true;
        /// <summary>
        /// With no constructor, these get-only properties keep their defaults: false, 0, or 0.0 for
        /// MaxFlowSensitivity.
        /// </summary>
        public bool NeedsDeviceType { get; }
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable { get; }
        public bool IsChildrenReadOnly { get; }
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
        /// Holds None and Fire2. DefaultAlarm is None, and EditDeviceAlarm is false, so the default
        /// shown is the one kept.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
