/*
 * Supplies the fixed description of one device model through IDeviceInfo, with each getter
 * returning a literal and no fields or constructor. Callers can read the members in any order and
 * share one instance freely. Apart from the integer serial bounds, NullMask and the device type
 * enum member, every value matches the Exit3 class.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AMZ1_44Exit4 : IDeviceInfo
    {
        /// <summary>
        /// MinSerialNumber and MaxSerialNumber are both 7, so the integer range holds exactly one
        /// value. The View strings are independent literals that show a different, wider text
        /// range.
        /// </summary>
        public int MinSerialNumber => 7;

        public string ViewMinSerialNumber => "16200000";

        public int MaxSerialNumber => 7;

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
        /// NullMask ends in 7, the same digit as the integer serial bounds. In the Exit3 class that
        /// digit and those bounds are 6.
        /// </summary>
        public string NullMask => "162XXXX7";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        /// <summary>
        /// EditEntrySignal and EditTypeEntry are false, while EditExitSignal is true. Only the exit
        /// signal default sits beside an enabled edit flag.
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
        /// Each read creates a fresh List from the collection expression, so changes a caller makes
        /// to the returned list do not carry over to the next read. DeviceTypes, UnknownDeviceTypes
        /// and AlarmResponseModes work the same way.
        /// </summary>
        public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On, EExitMode.Blink];

        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// Both lists contain the single element AMZ1_44Exit4, matching ExDeviceType below.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.AMZ1_44Exit4];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMZ1_44Exit4];

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_44Exit4;

        public bool IsNeedCheckNoAddressDevice => false;

        /// <summary>
        /// Temperature, flow rate and flow sensitivity are all zero for this model, as is
        /// ConsumptionValue.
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
        /// None comes first in this list and is also DefaultAlarm, so the default is among the
        /// listed options.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
