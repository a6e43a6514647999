/*
 * Provides the fixed IDeviceInfo description for a power-supply-mode device defaulting to the
 * Failure entry signal and the Defect entry type. Member for member it matches PS_220, except for
 * the numeric serial bounds, TypeString and the device type it names in DeviceTypes,
 * UnknownDeviceTypes and ExDeviceType. All members are expression-bodied getters with no backing
 * fields, so instances share nothing and can be read in any order. A change meant for both classes
 * has to be made in each file.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class PS_AKB : IDeviceInfo
    {
        // ====== Идентификация устройства ======
        public int MinSerialNumber => 1;
        /// <summary>
        /// The numeric minimum and maximum are both 1, a range of exactly one value, while the view
        /// strings still show 11400000 to 11499999. The text and the numbers therefore describe
        /// different ranges.
        /// </summary>
        public string ViewMinSerialNumber => "11400000";
        public int MaxSerialNumber => 1;
        public string ViewMaxSerialNumber => "11499999";

        // ====== Дочерние устройства / использование ======
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;

        // ====== Режимы и типы ======
        public EDeviceMode Mode => EDeviceMode.PowerSupply;

        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;

        /// <summary>
        /// TypeString is the only text value that separates this class from PS_220, which returns
        /// "bpr_power".
        /// </summary>
        public string TypeString => "bpr_akb";
        public string SensorType => null;
        public string SvgSourse => "FailPowerSupply";

        /// <summary>
        /// Used as a ToString format on an integer, "D8" would pad it to eight digits, so 1 would
        /// become 00000001.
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
        /// Auto-rearm defaults to true here, as in PS_220, but PS12 defaults it to false.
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
        /// This default is true while VisibleAlarmAfterBad is false, so the value takes effect with
        /// no matching visible setting.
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
        /// MaxAddress and BlockedRay match PS_220. PS12 returns 0 and false for these two.
        /// </summary>
        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// PS_AKB is the single entry in both lists and in ExDeviceType. Each getter call builds a
        /// new list, so changes made through one reference are not seen by later reads.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.PS_AKB };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.PS_AKB };

        public EDeviceType ExDeviceType => EDeviceType.PS_AKB;

        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;

        /// <summary>
        /// SubType is 0, the same as PS_220 and different from PS12's 1.
        /// </summary>
        public byte SubType => 0;

        public bool IsChildrenPanel => false;

        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;

        // ====== Прочие UI / поведенческие ======
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => true;

        /// <summary>
        /// Zero consumption, the same as PS_220, while PS12 reports 1.5.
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
        /// Rebuilt on every read with None then Fire2, the same alarm response modes as PS12 and
        /// PS_220.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>
        {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
