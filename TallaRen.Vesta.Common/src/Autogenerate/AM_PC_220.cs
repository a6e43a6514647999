#pragma warning disable 1591
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AM_PC_220 : IDeviceInfo
    {
        /// <summary>
        /// Both numeric bounds are 0, yet the View strings still read 11300000 and 11399999; the
        /// two pairs are independent literals, so neither follows from the other.
        /// </summary>
        public int MinSerialNumber => 0;
        public string ViewMinSerialNumber => "11300000";
        public int MaxSerialNumber => 0;
        public string ViewMaxSerialNumber => "11399999";
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;
        /// <summary>
        /// Mode is Entry, and the fixed entry defaults further down are Failure for the signal and
        /// Defect for the type, both with Edit flags false.
        /// </summary>
        public EDeviceMode Mode => EDeviceMode.Entry;
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => "ukp_power";
        public string SensorType => null;
        public string SvgSourse => "FailPowerSupply";
        /// <summary>
        /// Mask is the two-character text D8, unlike the nine-character pattern in AM_PC, while
        /// NullMask is the same as in AM_PC.
        /// </summary>
        public string Mask => "D8";
        public string NullMask => "113XXXXX";
        public bool EnabledState => false;
        public bool EditEntrySignal => false;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Failure;
        public bool EditTypeEntry => false;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Defect;
        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        public bool EditDeviceActive => true;
        /// <summary>
        /// DefaultDeviceActive and DefaultAutoRearm are both true here, where AM_PC returns false
        /// for both.
        /// </summary>
        public bool DefaultDeviceActive => true;
        public bool VisibleAutoRearm => true;
        public bool DefaultAutoRearm => true;
        public bool VisibleResetShl => true;
        public bool VisibleInvertAlarm => false;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
        /// <summary>
        /// The alarm can be edited here, starting from None, which is in AlarmResponseModes below.
        /// </summary>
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
        public bool EntryKeyboardDevice => true;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => false;
        public bool ExitAccessKeyDevice => false;
        public bool PowerKeyboardDevice => true;
        public bool FailureKeyboardDevice => false;
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        /// <summary>
        /// 255 is the largest value a byte can hold; BlockedRay returns true, where AM_PC returns
        /// false.
        /// </summary>
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes each contain only AM_PC_220, matching ExDeviceType,
        /// as fresh lists per read.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AM_PC_220 };
        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AM_PC_220 };
        public EDeviceType ExDeviceType => EDeviceType.AM_PC_220;
        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        public bool IsChildrenPanel => false;
        /// <summary>
        /// These four flags are each the opposite of AM_PC: no device type needed, description
        /// editable, serial number fixed, children read-only.
        /// </summary>
        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => true;
        /// <summary>
        /// Consumption is zero, unlike the 1.5 of AM_PC.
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
        /// Same two modes as AM_PC, None and Fire2, rebuilt on every read.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
#pragma warning restore 1591
