#pragma warning disable 1591
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed and without state, so two instances always answer identically and one can be shared
    /// freely.
    /// </summary>
    public sealed class AM_PC : IDeviceInfo
    {
        /// <summary>
        /// The numeric bounds 11300000 and 11399999 are 99999 apart, and the View strings beside
        /// them repeat the same digits as separate literals, so changing an int bound does not
        /// change its string.
        /// </summary>
        public int MinSerialNumber => 11300000;
        public string ViewMinSerialNumber => "11300000";
        public int MaxSerialNumber => 11399999;
        public string ViewMaxSerialNumber => "11399999";
        public bool HasChildrenDevice => true;
        public int MaxChildrenDevice => 0;
        public EDeviceMode Mode => EDeviceMode.None;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        /// <summary>
        /// TypeString and SensorType return null, not an empty string, so code reading them must
        /// handle null.
        /// </summary>
        public string TypeString => null;
        public string SensorType => null;
        public string SvgSourse => "PowerSupply";
        /// <summary>
        /// Mask has nine characters and NullMask eight; NullMask starts with the same 113 digits as
        /// the serial bounds above.
        /// </summary>
        public string Mask => "########X";
        public string NullMask => "113XXXXX";
        public bool EnabledState => true;
        public bool EditEntrySignal => false;
        /// <summary>
        /// Each of these defaults pairs with an Edit flag returning false, while EditDeviceActive
        /// below returns true, so DefaultDeviceActive is the one default in this group whose Edit
        /// flag is true.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
        public bool EditTypeEntry => false;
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
        public bool DragDeviceInRayA => false;
        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => false;
        public bool DropDeviceInGeneralGroup => true;
        public bool EntryKeyboardDevice => true;
        public bool EntryAccessKeyDevice => true;
        public bool ExitKeyboardDevice => true;
        public bool ExitAccessKeyDevice => true;
        public bool PowerKeyboardDevice => true;
        public bool FailureKeyboardDevice => true;
        /// <summary>
        /// A new empty list is built on each read, so a caller that adds to it changes only its own
        /// copy and the next read is empty again.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        public int MaxAddress => 0;
        public bool BlockedRay => false;
        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes each hold only AM_PC, the same value ExDeviceType
        /// returns, as a fresh one-item list per read.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AM_PC };
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AM_PC };
        public EDeviceType ExDeviceType => EDeviceType.AM_PC;
        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => false;
        public bool NeedsDeviceType => true;
        public bool CanEditDescription => false;
        public bool IsSerialNumberEditable => true;
        public bool IsChildrenReadOnly => false;
        /// <summary>
        /// 1.5 is the only nonzero ConsumptionValue among AM_PC, AM_PC_220 and AM_PC_General.
        /// </summary>
        public decimal ConsumptionValue => 1.5m;
        public bool EditOnPowerOff => false;
        public bool EditPreDust => false;
        public ESlowComp SlowComp => ESlowComp.Fast;
        public int MaxFlowRate => 0;
        public double MaxFlowSensitivity => 0.0;
        public bool InternalLedOff => false;
        public bool NeedsPowerOnAndActiveModeValidation => false;
        public bool EditActiveMode => false;
        public bool EditPassiveMode => false;
        public ELightMode DefaultLightMode => ELightMode.Off;
        /// <summary>
        /// Lists None and Fire2; DefaultAlarm above is None, so the default is one of the listed
        /// modes.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
#pragma warning restore 1591
