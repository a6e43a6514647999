using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class PS : IDeviceInfo
    {
        /// <summary>
        /// The window 11400000 to 11499999 spans 100,000 serials, ten times the POO_SPI window.
        /// IsSerialNumberEditable is true only in this profile.
        /// </summary>
        public int MinSerialNumber => 11400000;

        public string ViewMinSerialNumber => "11400000";

        public int MaxSerialNumber => 11499999;

        public string ViewMaxSerialNumber => "11499999";

        public bool HasChildrenDevice => true;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.PowerSupply;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        public string? TypeString => null;

        public string? SensorType => null;

        public string SvgSourse => "PowerSupply";

        public string Mask => "########X";

        /// <summary>
        /// The prefix 114 matches the three leading digits shared by both serial limits, and the
        /// five X stand for the digits that vary. For example, 11400000 and 11499999 differ only
        /// after 114.
        /// </summary>
        public string NullMask => "114XXXXX";

        public bool EnabledState => true;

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

        /// <summary>
        /// Unlike LPDI and POO_SPI, this profile allows dragging into rays A and C and dropping
        /// into the general group, while both IsNeedCheckDeviceInRay flags stay false.
        /// </summary>
        public bool DragDeviceInRayA => true;

        public bool IsNeedCheckDeviceInRayC => false;

        public bool DragDeviceInRayC => true;

        public bool DropDeviceInGeneralGroup => true;

        public bool EntryKeyboardDevice => false;

        public bool EntryAccessKeyDevice => false;

        /// <summary>
        /// The exit, access-key exit, power and failure keyboard flags are true, while the two
        /// entry flags stay false.
        /// </summary>
        public bool ExitKeyboardDevice => true;

        public bool ExitAccessKeyDevice => true;

        public bool PowerKeyboardDevice => true;
        public bool FailureKeyboardDevice => true;

        public List<EExitMode> ExitModes => [];

        public int MaxAddress => 0;

        /// <summary>
        /// BlockedRay is false, whereas the other two profiles set it to true.
        /// </summary>
        public bool BlockedRay => false;

        /// <summary>
        /// Two type codes map to this profile. ExDeviceType picks PS, the first of them, and
        /// UnknownDeviceTypes repeats the same pair.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.PS, EDeviceType.PS12];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.PS, EDeviceType.PS12];

        public EDeviceType ExDeviceType => EDeviceType.PS;

        public bool IsNeedCheckNoAddressDevice => false;

        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        public byte SubType => 0;

        public bool IsChildrenPanel => true;

        public bool NeedsDeviceType => false;

        public bool CanEditDescription => true;

        public bool IsSerialNumberEditable => true;

        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// Casting the double 1.5 gives exactly 1.5m because 1.5 is a finite binary fraction. The
        /// result is the same as writing the literal 1.5m.
        /// </summary>
        public decimal ConsumptionValue => (decimal)1.5;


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

        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }

}
