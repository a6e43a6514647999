/*
 * Describes a module model through IDeviceInfo using constant getters and no instance state.
 * Unlike the two exit classes, its integer serial bounds match its View strings, and it accepts
 * child devices. Its exit-related members are empty or zero, and several edit flags are the
 * reverse of the exit classes.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AMZ1_80 : IDeviceInfo
    {
        /// <summary>
        /// If a caller checks the range inclusively, 16099999 − 16000000 + 1 gives 100000 possible
        /// serial numbers. These integers equal the digits in the View strings.
        /// </summary>
        public int MinSerialNumber => 16000000;

        public string ViewMinSerialNumber => "16000000";

        public int MaxSerialNumber => 16099999;

        public string ViewMaxSerialNumber => "16099999";

        /// <summary>
        /// HasChildrenDevice is true and MaxChildrenDevice caps the count at 8.
        /// MinCountNoAddressDevice and MaxCountNoAddressDevice are both 0.
        /// </summary>
        public bool HasChildrenDevice => true;

        public int MaxChildrenDevice => 8;

        public EDeviceMode Mode => EDeviceMode.None;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        /// <summary>
        /// The null-forgiving operator lets null reach callers through a property declared as
        /// non-nullable string. Any caller reading TypeString for this model receives null at
        /// runtime and must check before dereferencing it.
        /// </summary>
        public string TypeString => null!;

        public string? SensorType => null;

        public string SvgSourse => "Module";

        public string Mask => "########X";

        public string NullMask => "160XXXXX";

        public bool EnabledState => true;

        /// <summary>
        /// Here EditEntrySignal and EditTypeEntry are true and EditExitSignal is false, the reverse
        /// of the exit classes.
        /// </summary>
        public bool EditEntrySignal => true;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;

        public bool EditTypeEntry => true;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;

        public bool EditExitSignal => false;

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

        public bool DragDeviceInRayA => true;

        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => false;

        public bool DropDeviceInGeneralGroup => true;

        public bool EntryKeyboardDevice => true;

        public bool EntryAccessKeyDevice => true;

        public bool ExitKeyboardDevice => false;

        public bool ExitAccessKeyDevice => false;

        public bool PowerKeyboardDevice => false;

        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// ExitModes is empty and MaxAddress is 0. The collection expression still builds a new,
        /// empty List on every read, never null.
        /// </summary>
        public List<EExitMode> ExitModes => [];

        public int MaxAddress => 0;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMZ1_80.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.AMZ1_80];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMZ1_80];

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_80;

        public bool IsNeedCheckNoAddressDevice => false;

        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        public byte SubType => 0;

        public bool IsChildrenPanel => false;

        /// <summary>
        /// NeedsDeviceType is true and CanEditDescription is false, again the reverse of the exit
        /// classes.
        /// </summary>
        public bool NeedsDeviceType => true;

        public bool CanEditDescription => false;

        public bool IsSerialNumberEditable => false;

        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// ConsumptionValue is a decimal literal, 7.0m, so no binary floating-point rounding
        /// applies when it is added to other decimal values.
        /// </summary>
        public decimal ConsumptionValue => 7.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        /// <summary>
        /// EditActiveMode and EditPassiveMode are both false here, while DefaultLightMode is still
        /// set to Off.
        /// </summary>
        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
