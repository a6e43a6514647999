#pragma warning disable 1591
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Sealed and stateless, so any instance gives the same answers and can be shared.
    /// </summary>
    public sealed class AM_PC_General : IDeviceInfo
    {
        /// <summary>
        /// Both numeric bounds are 2, while the View strings still show 11300000 and 11399999;
        /// these literals are independent, so editing one pair leaves the other as is.
        /// </summary>
        public int MinSerialNumber => 2;
        public string ViewMinSerialNumber => "11300000";
        public int MaxSerialNumber => 2;
        public string ViewMaxSerialNumber => "11399999";
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;
        /// <summary>
        /// Mode is EntryExit here, against Entry in AM_PC_220, and the entry signal default below
        /// is SuccessStart instead of Failure.
        /// </summary>
        public EDeviceMode Mode => EDeviceMode.EntryExit;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        /// <summary>
        /// ukp_out, where AM_PC_220 returns ukp_power and AM_PC returns null.
        /// </summary>
        public string TypeString => "ukp_out";
        public string SensorType => null;
        public string SvgSourse => "FailPowerSupply";
        public string Mask => "D8";
        public string NullMask => "113XXXXX";
        public bool EnabledState => false;
        public bool EditEntrySignal => false;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.SuccessStart;
        /// <summary>
        /// The only one of the three AM_PC classes whose entry type is editable; it starts as
        /// Technological.
        /// </summary>
        public bool EditTypeEntry => true;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        public bool EditDeviceActive => true;
        public bool DefaultDeviceActive => true;
        public bool VisibleAutoRearm => true;
        public bool DefaultAutoRearm => true;
        public bool VisibleResetShl => true;
        public bool VisibleInvertAlarm => false;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
        public bool EditDeviceAlarm => true;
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
        public bool DragDeviceInRayA => false;
        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => false;
        public bool DropDeviceInGeneralGroup => false;
        /// <summary>
        /// Entry and power keyboard flags are false and both exit flags true, the reverse of
        /// AM_PC_220 for entry keyboard, exit keyboard and power keyboard.
        /// </summary>
        public bool EntryKeyboardDevice => false;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => true;
        public bool ExitAccessKeyDevice => true;
        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        /// <summary>
        /// MaxAddress 255, the top of the byte range, with BlockedRay true, both as in AM_PC_220.
        /// </summary>
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes each hold only AM_PC_General, the value ExDeviceType
        /// returns, as a fresh list per read.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AM_PC_General };
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AM_PC_General };
        public EDeviceType ExDeviceType => EDeviceType.AM_PC_General;
        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => false;
        /// <summary>
        /// As in AM_PC_220: no device type needed, description editable, serial number fixed and
        /// children read-only.
        /// </summary>
        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => true;
        /// <summary>
        /// Zero consumption, the same as AM_PC_220 and unlike the 1.5 of AM_PC.
        /// </summary>
        public decimal ConsumptionValue => 0.0m;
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
        /// None and Fire2, matching the other two classes; DefaultAlarm None is in this list.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
#pragma warning restore 1591
