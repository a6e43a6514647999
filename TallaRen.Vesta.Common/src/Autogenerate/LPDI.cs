/*
 * Supplies a fixed device profile through IDeviceInfo. It covers the serial number limits and
 * their display text, how many child devices may be attached, which settings are shown or editable
 * with their default values, the type codes the profile maps to, and the allowed alarm responses.
 * Every member is an expression-bodied read-only property that returns a constant. The class
 * therefore holds no state, needs no setup, and any two instances give identical answers whatever
 * order callers read them in.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class LPDI : IDeviceInfo
    {
        /// <summary>
        /// Both serial limits are 0, so the accepted range is the single value 0. The View strings
        /// repeat the numbers as text and have to be changed together with the integers.
        /// </summary>
        public int MinSerialNumber => 0;

        public string ViewMinSerialNumber => "0";

        public int MaxSerialNumber => 0;

        public string ViewMaxSerialNumber => "0";

        public bool HasChildrenDevice => true;

        /// <summary>
        /// HasChildrenDevice is true and up to 255 children are allowed, the largest child limit
        /// among these three profiles, while MaxAddress below stays 0.
        /// </summary>
        public int MaxChildrenDevice => 255;

        public EDeviceMode Mode => EDeviceMode.Aspiration;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        public string? TypeString => null;

        public string? SensorType => null;

        public string SvgSourse => "Module";

        public string Mask => "";

        public string NullMask => "None";

        public bool EnabledState => false;

        public bool EditEntrySignal => false;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        public bool EditExitSignal => false;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => false;

        public bool DefaultDeviceActive => false;

        public bool VisibleAutoRearm => true;

        public bool DefaultAutoRearm => false;

        public bool VisibleResetShl => true;

        public bool VisibleInvertAlarm => true;

        public bool VisibleDeviceBreak => false;

        public bool VisibleDeviceShort => false;

        public bool VisibleEditAlarm => true;

        public bool EditDeviceAlarm => false;

        // Реакция на тревогу - НЕТ или ПОЖАР-2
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

        public bool DropDeviceInGeneralGroup => false;

        public bool EntryKeyboardDevice => false;

        public bool EntryAccessKeyDevice => false;

        public bool ExitKeyboardDevice => false;

        public bool ExitAccessKeyDevice => false;

        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;

        /// <summary>
        /// A collection expression in a getter builds a new list on every read. A caller that adds
        /// to or clears the returned list therefore changes nothing here, and two reads never
        /// return the same instance.
        /// </summary>
        public List<EExitMode> ExitModes => [];

        public int MaxAddress => 0;

        public bool BlockedRay => true;

        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name LPDI and nothing else.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.LPDI];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.LPDI];

        public EDeviceType ExDeviceType => EDeviceType.LPDI;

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
        /// The m suffix makes 0.0m a decimal literal, so zero is returned with no conversion from
        /// double.
        /// </summary>
        public decimal ConsumptionValue => 0.0m;


        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// DefaultAlarm above is None, the first of these two entries, and each read yields a new
        /// two-item list.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }

}
