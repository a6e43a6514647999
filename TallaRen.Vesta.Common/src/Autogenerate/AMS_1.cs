/*
 * Supplies the fixed description of one device kind through IDeviceInfo: a serial range of
 * 13000000 to 13499999, a single no-address device, exit mode, and flags for which settings may be
 * seen or changed. Each getter returns a literal with no fields or shared state, so calls can come
 * in any order, and list members are rebuilt on every access.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
    using TallaRen.Vesta.Common.Enums;
    using TallaRen.Vesta.Common.Interfaces;

    public sealed class AMS_1 : IDeviceInfo
    {
        /// <summary>
        /// The bounds span 500000 serials; ViewMinSerialNumber and ViewMaxSerialNumber carry the
        /// same digits as strings and must be kept equal to the ints by hand.
        /// </summary>
        public int MinSerialNumber => 13000000;

        public string ViewMinSerialNumber => "13000000";

        public int MaxSerialNumber => 13499999;

        public string ViewMaxSerialNumber => "13499999";

        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Exit;

        /// <summary>
        /// Minimum and maximum no-address counts are both 1, so the only count allowed is exactly
        /// one.
        /// </summary>
        public int MinCountNoAddressDevice => 1;

        public int MaxCountNoAddressDevice => 1;

        public string TypeString => "amp";

        public string SensorType => null;

        public string SvgSourse => "Module";

        public string Mask => "D8";

        /// <summary>
        /// The NullMask prefix 13 matches the first two digits of both serial bounds; its remaining
        /// six X characters bring it to eight, the width of the bounds.
        /// </summary>
        public string NullMask => "13XXXXXX";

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

        public bool VisibleEditAlarm => true;
        public bool EditDeviceAlarm => false;
        public EAlarm DefaultAlarm => EAlarm.None;

        /// <summary>
        /// Unlike AMR_1, the active-time setting is hidden here and DefaultNoFailureIfOff is false.
        /// </summary>
        public bool VisibleActiveTime => false;

        public bool VisibleNoFailureIfOff => true;

        public bool DefaultNoFailureIfOff => false;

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
        /// Three exit modes, Off, On and Blink, in a list newly built on each read, so changes a
        /// caller makes to the returned list do not persist.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>() { EExitMode.Off, EExitMode.On, EExitMode.Blink };

        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// All three type members, DeviceTypes, UnknownDeviceTypes and ExDeviceType, name AMS_1.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMS_1 };

        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMS_1 };

        public EDeviceType ExDeviceType => EDeviceType.AMS_1;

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
        /// The m suffix keeps 2.0 an exact decimal; AMR_1 uses 1.5m.
        /// </summary>
        public decimal ConsumptionValue => 2.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => false;

        /// <summary>
        /// All three mode flags are false here, where AMR_1 has them true.
        /// </summary>
        public bool NeedsPowerOnAndActiveModeValidation => false;
        public bool EditActiveMode => false;
        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A fresh list of None and Fire2 on each read; DefaultAlarm None is its first entry.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
