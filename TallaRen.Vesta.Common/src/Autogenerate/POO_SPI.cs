using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class POO_SPI : IDeviceInfo
    {
        /// <summary>
        /// The window 10400000 to 10409999 holds 10,000 serials. The View strings carry the same
        /// bounds as text and must move together with the integers.
        /// </summary>
        public int MinSerialNumber => 10400000;

        public string ViewMinSerialNumber => "10400000";

        public int MaxSerialNumber => 10409999;

        public string ViewMaxSerialNumber => "10409999";

        public bool HasChildrenDevice => true;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Poo;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        public string? TypeString => "22";

        public string? SensorType => null;

        public string SvgSourse => "Poo";

        public string Mask => "D8";

        /// <summary>
        /// The placeholder's first four digits, 1040, match the fixed prefix of the serial window,
        /// and each of the four X stands for one varying digit. For example, 10400000 and 10409999
        /// differ only in their last four digits.
        /// </summary>
        public string NullMask => "1040XXXX";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        public bool EditExitSignal => false;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => false;

        /// <summary>
        /// This profile is active by default, unlike LPDI and PS here, and EditDeviceActive above
        /// is false.
        /// </summary>
        public bool DefaultDeviceActive => true;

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

        public List<EExitMode> ExitModes => [];

        /// <summary>
        /// 127 is the only nonzero MaxAddress among these three profiles.
        /// </summary>
        public int MaxAddress => 127;

        public bool BlockedRay => true;

        /// <summary>
        /// A single type code, POO_SPI, fills DeviceTypes, UnknownDeviceTypes and ExDeviceType
        /// alike.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.POO_SPI];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.POO_SPI];

        public EDeviceType ExDeviceType => EDeviceType.POO_SPI;

        public bool IsNeedCheckNoAddressDevice => false;

        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        public byte SubType => 0;

        /// <summary>
        /// IsChildrenPanel is false here, while LPDI and PS set it to true.
        /// </summary>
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

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// None, the DefaultAlarm value, is the first entry. Each read returns a new two-item list,
        /// so editing it has no effect on the profile.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }

}
