/*
 * Implements IDeviceInfo as a constant heat-detector profile, in the same layout as the fire
 * profiles. It has its own serial window, type string, image name and type pair, and a
 * configurable temperature threshold. Its power value is lower than theirs. All other flags and
 * defaults match the fire profiles. Properties without initializers return type defaults, and list
 * properties build a new list per read. Nothing is stored or changed, so members can be read in
 * any order.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class IP_Temp : IDeviceInfo
    {
        /// <summary>
        /// The window 9000000–9199999 holds 200,000 numbers, twice the fire profiles' span. It ends
        /// one below their minimum of 9200000, so the two windows do not overlap.
        /// </summary>
        public int MinSerialNumber => 9000000;
        public string ViewMinSerialNumber => "09000000";
        public int MaxSerialNumber => 9199999;
        public string ViewMaxSerialNumber => "09199999";
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;
        public EDeviceMode Mode => EDeviceMode.Detector;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => "tepl";
        public string SensorType => null;
        public string SvgSourse => "HeatDetector";
        public string Mask => "D8";
        /// <summary>
        /// Only the leading "09" is fixed here, and the other six digits vary. For example, 9123456
        /// formatted with "D8" gives "09123456".
        /// </summary>
        public string NullMask => "09XXXXXX";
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
        public List<EExitMode> ExitModes => new List<EExitMode>();
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// The same two entries appear in both lists, and ExDeviceType picks IP_Temp from them.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Temp, EDeviceType.IPT };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Temp, EDeviceType.IPT };
        public EDeviceType ExDeviceType => EDeviceType.IP_Temp;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// The threshold range is 54 to 130 with a default of 70, which lies inside it. The fire
        /// profiles set all three to 0.
        /// </summary>
        public int MinTempFire => 54;
        public int MaxTempFire => 130;
        public int TempFireDefault => 70;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => true;
        /// <summary>
        /// Never assigned, so these stay false, 0 or 0.0 for every instance.
        /// </summary>
        public bool NeedsDeviceType { get; }
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable { get; }
        public bool IsChildrenReadOnly { get; }
        /// <summary>
        /// 0.4, a fifth of the 2.0 the fire profiles declare, held exactly as a decimal literal.
        /// </summary>
        public decimal ConsumptionValue => 0.4M;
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
        /// A new two-item list, None then Fire2, on each read. DefaultAlarm None is its first
        /// entry.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
