/*
 * Describes one device model to the rest of the program through the IDeviceInfo contract. Every
 * property is an expression-bodied getter that returns a constant, so an instance holds no state
 * and its members can be read in any order and by any number of callers. The sibling Exit4 class
 * has the same members and values except the integer serial bounds, NullMask and the device type
 * enum member.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AMZ1_44Exit3 : IDeviceInfo
    {
        /// <summary>
        /// MinSerialNumber and MaxSerialNumber are both 6, so the integer range covers a single
        /// value. The View strings beside them are separate text and are not computed from these
        /// integers.
        /// </summary>
        public int MinSerialNumber => 6;

        public string ViewMinSerialNumber => "16200000";

        public int MaxSerialNumber => 6;

        public string ViewMaxSerialNumber => "16299997";

        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Exit;

        public int MinCountNoAddressDevice => 1;

        public int MaxCountNoAddressDevice => 99;

        public string TypeString => "am44out";

        public string? SensorType => null;

        public string SvgSourse => "ModuleExit";

        public string Mask => "D8";

        /// <summary>
        /// NullMask ends in the same digit 6 as the integer serial bounds, and Mask is a separate,
        /// shorter pattern.
        /// </summary>
        public string NullMask => "162XXXX6";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        /// <summary>
        /// The entry-side edit flags around these defaults are false, while EditExitSignal below is
        /// true. Of the signal defaults, only the exit one is paired with an enabled edit flag.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        public bool EditExitSignal => true;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => true;

        public bool DefaultDeviceActive => false;

        public bool VisibleAutoRearm => false;

        public bool DefaultAutoRearm => false;

        public bool VisibleResetShl => false;

        public bool VisibleInvertAlarm => true;

        public bool VisibleDeviceBreak => false;

        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;

        public bool EditDeviceAlarm => false;

        public EAlarm DefaultAlarm => EAlarm.None;

        public bool VisibleActiveTime => true;
        public bool VisibleNoFailureIfOff => true;

        public bool DefaultNoFailureIfOff => false;

        public bool VisibleNoFailureIfOn => true;

        public bool EditNoFailureIfOn => true;
        public bool DefaultNoFailureIfOn => false;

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
        /// A collection expression in an expression-bodied property builds a new List on every
        /// read, so a caller that adds or removes items changes only its own copy. DeviceTypes,
        /// UnknownDeviceTypes and AlarmResponseModes behave the same way.
        /// </summary>
        public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On, EExitMode.Blink];

        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes each hold one element, AMZ1_44Exit3, which is the
        /// same member that ExDeviceType returns.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.AMZ1_44Exit3];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMZ1_44Exit3];

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_44Exit3;

        public bool IsNeedCheckNoAddressDevice => false;

        /// <summary>
        /// All temperature, flow and sensitivity values in this class are zero, and
        /// ConsumptionValue below is 0.0m.
        /// </summary>
        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        public byte SubType => 0;

        public bool IsChildrenPanel => false;

        public bool NeedsDeviceType => false;

        public bool CanEditDescription => true;

        public bool IsSerialNumberEditable => false;

        public bool IsChildrenReadOnly => false;

        public decimal ConsumptionValue => 0.0m;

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
        /// AlarmResponseModes lists None first, which is also DefaultAlarm, so the default value is
        /// one of the listed options.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
