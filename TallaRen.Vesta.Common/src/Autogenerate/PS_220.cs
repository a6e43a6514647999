/*
 * Gives a fixed IDeviceInfo description of a power-supply-mode device whose entry defaults to the
 * Failure signal and the Defect type. Most of its fields are locked: the serial number is not
 * editable, children are read-only, BlockedRay is true and EnabledState is false. Every member is
 * a stateless expression-bodied getter, so instances behave alike and need no call order. Unlike
 * PS12, it sets a TypeString, a MaxAddress of 255 and zero consumption, and it has no children.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class PS_220 : IDeviceInfo
    {
        // ====== Идентификация устройства ======
        public int MinSerialNumber => 0;
        /// <summary>
        /// The numeric bounds are both 0, while the view strings still show 11400000 and 11499999.
        /// Code that reads the numbers and code that reads the text therefore see different ranges
        /// for this type.
        /// </summary>
        public string ViewMinSerialNumber => "11400000";
        public int MaxSerialNumber => 0;
        public string ViewMaxSerialNumber => "11499999";

        // ====== Дочерние устройства / использование ======
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;

        // ====== Режимы и типы ======
        public EDeviceMode Mode => EDeviceMode.PowerSupply;

        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;

        public string TypeString => "bpr_power";
        public string SensorType => null;
        public string SvgSourse => "FailPowerSupply";

        /// <summary>
        /// If passed as a format to an integer's ToString, "D8" pads to at least eight digits, for
        /// example 42 becomes 00000042. The NullMask beside it keeps the 114 prefix form used by
        /// PS12.
        /// </summary>
        public string Mask => "D8";
        public string NullMask => "114XXXXX";

        public bool EnabledState => false;

        // ====== Тип входа/выхода ДУ ======
        public bool EditEntrySignal => false;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Failure;

        public bool EditTypeEntry => false;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Defect;

        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => false;
        public bool DefaultDeviceActive => false;

        public bool VisibleAutoRearm => true;
        /// <summary>
        /// Auto-rearm is both visible and on by default here, whereas PS12 shows it but defaults it
        /// to false.
        /// </summary>
        public bool DefaultAutoRearm => true;

        public bool VisibleResetShl => true;
        public bool VisibleInvertAlarm => false;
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

        // ====== В норму после неисправности ======
        public bool VisibleAlarmAfterBad => false;
        /// <summary>
        /// This default is true although VisibleAlarmAfterBad is false, so anything reading it gets
        /// true with no matching visible setting.
        /// </summary>
        public bool DefaultEnableAlarmAfterBad => true;

        // ====== Топология ======
        public bool IsNeedCheckDeviceInRayA => false;
        public bool DragDeviceInRayA => false;
        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => false;
        public bool DropDeviceInGeneralGroup => false;

        // ====== Доступ по связкам/клавиатуре ======
        public bool EntryKeyboardDevice => false;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => false;
        public bool ExitAccessKeyDevice => false;

        public bool PowerKeyboardDevice => true;
        public bool FailureKeyboardDevice => true;

        public List<EExitMode> ExitModes => new List<EExitMode>();
        /// <summary>
        /// MaxAddress is 255 here, while PS12 returns 0.
        /// </summary>
        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// PS_220 is the only entry in both lists and also the value of ExDeviceType. Each read
        /// returns a new list, so callers can modify it without affecting other readers.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.PS_220 };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.PS_220 };

        public EDeviceType ExDeviceType => EDeviceType.PS_220;

        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;

        /// <summary>
        /// SubType is 0 here, as in PS_AKB, while PS12 returns 1.
        /// </summary>
        public byte SubType => 0;

        public bool IsChildrenPanel => false;

        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;

        // ====== Прочие UI / поведенческие ======
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => true;

        /// <summary>
        /// Zero consumption here, against 1.5 for PS12.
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
        /// A new list is built on every read, holding None then Fire2, as in the other two
        /// power-supply classes.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>
        {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
