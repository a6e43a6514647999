/*
 * Describes an exit-mode device kind as a fixed set of read-only IDeviceInfo values. It has serial
 * numbers 1 to 9, no child devices, exit-side keyboard and access-key roles, an editable exit
 * signal and a consumption of 2.0. Every member is an expression-bodied constant, so the class
 * holds no state and any two instances give the same answers. Each list member builds a fresh list
 * on every read.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;


namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Исполняющее устройство - SHU
    /// </summary>
    public sealed class SHU_OUT : IDeviceInfo
    {
        public int MinSerialNumber => 1;

        /// <summary>
        /// Text form of MinSerialNumber. Nothing ties the two together, so a change to one has to
        /// be copied into the other by hand.
        /// </summary>
        public string ViewMinSerialNumber => "1";

        public int MaxSerialNumber => 9;

        public string ViewMaxSerialNumber => "9";

        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Exit;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        public string TypeString => "shu_out";

        /// <summary>
        /// Null here, while both detector classes return a sensor name, so anything reading this
        /// property across device kinds has to handle null.
        /// </summary>
        public string SensorType => null;

        public string SvgSourse => "SHUOUT";

        /// <summary>
        /// Mask and NullMask are one character wide, which matches the single digit of
        /// MaxSerialNumber 9. The detector classes use two characters to go with their maximum of
        /// 60.
        /// </summary>
        public string Mask => "D1";

        public string NullMask => "X";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Failure;

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Defect;

        /// <summary>
        /// This is the only one of the three classes where the exit signal is editable. It pairs
        /// that with true exit keyboard and exit access-key roles, while both entry-side flags stay
        /// false.
        /// </summary>
        public bool EditExitSignal => true;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => false;

        public bool DefaultDeviceActive => true;

        public bool VisibleAutoRearm => true;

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

        /// <summary>
        /// True only in this class; both detector classes return false here and true for the two
        /// DragDeviceInRay flags instead.
        /// </summary>
        public bool DropDeviceInGeneralGroup => true;

        public bool EntryKeyboardDevice => false;

        public bool EntryAccessKeyDevice => false;

        public bool ExitKeyboardDevice => true;

        public bool ExitAccessKeyDevice => true;

        public bool PowerKeyboardDevice => false;

        public bool FailureKeyboardDevice => false;

        /// <summary>
        /// Each read evaluates the collection expression again and returns a new List. A caller
        /// that adds or removes entries does not change what the next read returns.
        /// </summary>
        public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On, EExitMode.Blink];

        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes both hold only SHU_OUT, whereas the detector classes
        /// accept several types in their unknown list.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.SHU_OUT];

        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.SHU_OUT];

        public EDeviceType ExDeviceType => EDeviceType.SHU_OUT;

        public bool IsNeedCheckNoAddressDevice => false;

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

        /// <summary>
        /// Decimal literal; the only non-zero consumption of the three classes.
        /// </summary>
        public decimal ConsumptionValue => 2.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0.0;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        /// <summary>
        /// EditActiveMode and EditPassiveMode are both true here and both false in the two detector
        /// classes.
        /// </summary>
        public bool EditActiveMode => true;

        public bool EditPassiveMode => true;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// Two modes, with None first; DefaultAlarm is None, so the default is one of the listed
        /// modes.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
