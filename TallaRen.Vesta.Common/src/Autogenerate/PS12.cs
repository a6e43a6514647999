/*
 * Describes one power-supply device to the rest of the program through the IDeviceInfo contract,
 * as a fixed set of read-only answers. Every member is an expression-bodied getter that returns a
 * constant or a newly built list, so the class holds no state. Instances are interchangeable, and
 * the members can be read in any order. It covers the serial range 11400000 to 11499999, reports
 * both HasChildrenDevice and IsChildrenPanel as true, and leaves the serial number editable,
 * unlike PS_220 and PS_AKB.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class PS12 : IDeviceInfo
    {
        // ====== Идентификация устройства ======
        public int MinSerialNumber => 11400000;
        /// <summary>
        /// The view strings repeat the numeric bounds as text, and nothing derives one from the
        /// other. A change to MinSerialNumber or MaxSerialNumber has to be copied by hand into both
        /// view strings.
        /// </summary>
        public string ViewMinSerialNumber => "11400000";
        public int MaxSerialNumber => 11499999;
        public string ViewMaxSerialNumber => "11499999";

        // ====== Дочерние устройства / использование ======
        public bool HasChildrenDevice => true;
        public int MaxChildrenDevice => 0;

        // ====== Режимы и типы ======
        public EDeviceMode Mode => EDeviceMode.PowerSupply;

        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;

        public string TypeString => null;
        public string SensorType => null;
        public string SvgSourse => "PowerSupply";

        public string Mask => "########X";
        /// <summary>
        /// NullMask fixes the three leading digits, 114, that every number from 11400000 to
        /// 11499999 shares, and marks the remaining five with X.
        /// </summary>
        public string NullMask => "114XXXXX";

        public bool EnabledState => true;

        // ====== Тип входа/выхода ДУ ======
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
        public bool DefaultEnableAlarmAfterBad => false;

        // ====== Топология ======
        public bool IsNeedCheckDeviceInRayA => false;
        public bool DragDeviceInRayA => false;
        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => false;
        public bool DropDeviceInGeneralGroup => true;

        // ====== Доступ по связкам/клавиатуре ======
        public bool EntryKeyboardDevice => false;
        public bool EntryAccessKeyDevice => false;
        public bool ExitKeyboardDevice => true;
        public bool ExitAccessKeyDevice => true;

        public bool PowerKeyboardDevice => true;
        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// Each read creates a new empty list, so a caller that adds to it changes only its own
        /// copy and later reads still return an empty list.
        /// </summary>
        public List<EExitMode> ExitModes => new List<EExitMode>();
        public int MaxAddress => 0;

        public bool BlockedRay => false;

        /// <summary>
        /// Both type lists hold the same pair, generic PS first and then PS12. Each getter builds a
        /// fresh list per read, so edits made by one caller never leak into another.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.PS, EDeviceType.PS12 };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.PS, EDeviceType.PS12 };

        /// <summary>
        /// ExDeviceType picks the specific type, PS12, from the two entries in DeviceTypes.
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.PS12;

        public bool IsNeedCheckNoAddressDevice => false;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;

        /// <summary>
        /// SubType is 1 here, while PS_220 and PS_AKB both return 0.
        /// </summary>
        public byte SubType => 1;

        public bool IsChildrenPanel => true;

        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;

        // ====== Прочие UI / поведенческие ======
        public bool IsSerialNumberEditable => true;
        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// The m suffix makes this a decimal literal, so 1.5 is held exactly. It is the only
        /// nonzero ConsumptionValue among PS12, PS_220 and PS_AKB.
        /// </summary>
        public decimal ConsumptionValue => 1.5m;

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
        /// The list is rebuilt on every read with None first and Fire2 second, the same two values
        /// PS_220 and PS_AKB return.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>
        {
            EAlarm.None,
            EAlarm.Fire2
        };
    }
}
