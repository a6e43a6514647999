/*
 * Describes one detector kind to the rest of the program through IDeviceInfo as a fixed table of
 * read-only values. These cover a serial-number range and its display text, which settings are
 * shown or editable along with their defaults, the device-type codes this kind answers to, and
 * option values such as flow limits and alarm response modes. No member changes state and no call
 * order is needed. Each value is a constant, except that the View strings format the serial bounds
 * and the lists are built anew on every read.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class IPDA : IDeviceInfo
    {
        #region Сериский номер

        /// <summary>
        /// The range is a fixed 16300000 to 16309999, which is ten thousand numbers, and it is not
        /// derived from NullMask. Filling NullMask's X characters with 9 would give the wider bound
        /// 16399999.
        /// </summary>
        public int MinSerialNumber => 16300000;

        /// <summary>
        /// The bound already has eight digits, so the text is the number as is, for example
        /// "16300000". No leading zero is added, unlike IPDL and IPT.
        /// </summary>
        public string ViewMinSerialNumber => $"{MinSerialNumber}";

        public int MaxSerialNumber => 16309999;

        public string ViewMaxSerialNumber => $"{MaxSerialNumber}";

        #endregion Сериский номер

        #region Встроенные дочерние устройства

        /// <summary>
        /// The flag and the zero count agree, so a check on either one finds no built-in child
        /// devices.
        /// </summary>
        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        #endregion Встроенные дочерние устройства

        #region Коммуникация

        public EDeviceMode Mode => EDeviceMode.Detector;

        #endregion Коммуникация

        #region Невидимые устройства (без адреса)

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        #endregion Невидимые устройства (без адреса)

        #region Общие поля, представление в системе

        public string TypeString => "amfd";

        /// <summary>
        /// Returns null rather than text, so a reader of this value gets no sensor type string.
        /// </summary>
        public string SensorType => null;

        public string SvgSourse => "SmokeDetector";

        public string Mask => "D8";

        /// <summary>
        /// Has eight characters like the serial bounds and starts with the same 163, but the bounds
        /// above are written out rather than parsed from it.
        /// </summary>
        public string NullMask => "163XXXXX";

        public bool EnabledState => true;

        #endregion Общие поля, представление в системе

        #region Сигнал на вход

        /// <summary>
        /// The Edit flags for entry signal, entry type, exit signal and extra contacts are all
        /// false here, while a Default value is still given for each of those settings.
        /// </summary>
        public bool EditEntrySignal => false;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        #endregion Сигнал на вход

        #region Тип входа

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        #endregion Тип входа

        #region Сигнал на выход

        public bool EditExitSignal => false;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        #endregion Сигнал на выход

        #region Работа доп. контактов при тревоге

        public bool EditDeviceActive => false;

        public bool DefaultDeviceActive => true;

        #endregion Работа доп. контактов при тревоге

        #region Режим повторного контроля

        public bool VisibleAutoRearm => false;

        public bool DefaultAutoRearm => false;

        #endregion Режим повторного контроля

        #region Режим сброса при ШС

        public bool VisibleResetShl => false;

        #endregion Режим сброса при ШС

        #region Инверсия тревоги

        public bool VisibleInvertAlarm => false;

        #endregion Инверсия тревоги

        #region Обрыв и короткое, неисправность

        public bool VisibleDeviceBreak => false;

        public bool VisibleDeviceShort => false;

        #endregion Обрыв и короткое, неисправность

        #region Тревога 1-го порога

        /// <summary>
        /// The first-threshold alarm setting is visible but not editable, and its default is None.
        /// None is also the first entry of AlarmResponseModes at the end of the class.
        /// </summary>
        public bool VisibleEditAlarm => true;

        public bool EditDeviceAlarm => false;

        public EAlarm DefaultAlarm => EAlarm.None;

        #endregion Тревога 1-го порога

        #region Время активности

        public bool VisibleActiveTime => false;

        #endregion Время активности

        #region Отключать при выключенном сост. и зоне

        public bool VisibleNoFailureIfOff => false;

        public bool DefaultNoFailureIfOff => false;

        #endregion Отключать при выключенном сост. и зоне

        #region Отключать при включенном п. сост.

        public bool VisibleNoFailureIfOn => false;

        public bool EditNoFailureIfOn => false;

        public bool DefaultNoFailureIfOn => false;

        #endregion Отключать при включенном п. сост.

        #region Отключать при тревоге в ШС

        public bool VisibleNoFailureIfZoneAlarm => false;

        #endregion Отключать при тревоге в ШС

        #region Тревожка после неисправности

        public bool VisibleAlarmAfterBad => true;

        public bool DefaultEnableAlarmAfterBad => false;

        #endregion Тревожка после неисправности

        #region Проверка при перетаскивании устанвока в луч

        /// <summary>
        /// This get-only auto-property is set once per instance at construction. The
        /// expression-bodied members around it are evaluated on every read, but both forms yield
        /// fixed values here.
        /// </summary>
        public bool IsNeedCheckDeviceInRayA { get; } = false;

        public bool DragDeviceInRayA => true;

        #endregion Проверка при перетаскивании устанвока в луч

        #region Проверка при перетаскивании Вывод в луч

        public bool IsNeedCheckDeviceInRayC { get; } = false;

        public bool DragDeviceInRayC => true;

        #endregion Проверка при перетаскивании Вывод в луч

        #region Проверка установки устройства в группу Все

        public bool DropDeviceInGeneralGroup => false;

        #endregion Проверка установки устройства в группу Все

        #region На входе прибора

        public bool EntryKeyboardDevice => true;

        public bool EntryAccessKeyDevice => true;

        #endregion На входе прибора

        #region На выходе прибора

        public bool ExitKeyboardDevice => false;

        public bool ExitAccessKeyDevice => false;

        #endregion На выходе прибора

        #region Логные связи

        public bool PowerKeyboardDevice => false;

        public bool FailureKeyboardDevice => false;

        #endregion Логные связи

        // Выходы
        public List<EExitMode> ExitModes => new List<EExitMode>();

        #region Прочее

        public int MaxAddress => 255;

        public bool BlockedRay => true;

        #endregion Прочее

        #region Типы устройства

        /// <summary>
        /// Each read returns a new one-item list, so a caller that adds to or clears it changes
        /// only its own copy. All three type members name IPDA alone.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.IPDA };

        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.IPDA };

        public EDeviceType ExDeviceType => EDeviceType.IPDA;

        #endregion Типы устройства

        public bool IsNeedCheckNoAddressDevice => false;

        #region Температура тревоги

        /// <summary>
        /// All three fire temperatures are 0, giving an empty 0-to-0 range with the default on it.
        /// IPT is the class in this set with a nonzero range.
        /// </summary>
        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        #endregion Температура тревоги

        #region Заводской параметр

        public bool EditNoBadNet => false;

        #endregion Заводской параметр

        #region SubType

        public byte SubType => 0;

        #endregion SubType

        #region Признак Панели

        public bool IsChildrenPanel => true;

        #endregion Признак Панели

        public bool NeedsDeviceType => false;

        public bool CanEditDescription => true;

        /// <summary>
        /// The serial number is not editable, while the description just above is.
        /// </summary>
        public bool IsSerialNumberEditable => false;

        #region Свойства для DeviceOptionsBase

        public bool IsChildrenReadOnly { get; } = false;

        /// <summary>
        /// Zero consumption, Fast compensation and the nonzero flow limits 10 and 2 set this kind
        /// apart from IPDL and IPT, which both return 0 for the two flow values.
        /// </summary>
        public decimal ConsumptionValue => 0.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 10;

        public double MaxFlowSensitivity => 2;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A new list is built on each read, holding None then Fire2, so changes a caller makes to
        /// it are not seen by later reads.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

        #endregion Свойства для DeviceOptionsBase
    }
}
