/*
 * Describes one smoke-detector kind to the rest of the program through IDeviceInfo as a set of
 * read-only values: serial range and display text, visibility and edit flags with defaults,
 * device-type codes, and option values. Unlike IPDA, both serial bounds are computed from NullMask
 * on every read, so that string decides the range. No member holds changing state and no call
 * order is required. The lists are created anew on each access.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class IPDL : IDeviceInfo
    {
        #region Сериский номер

        /// <summary>
        /// Every X in NullMask becomes 0, so "093XXXXX" turns into "09300000". int.Parse then drops
        /// the leading zero and gives 9300000. The parse runs again on every read.
        /// </summary>
        public int MinSerialNumber => int.Parse(NullMask.Replace("X", "0"));

        /// <summary>
        /// The "0" puts back the digit that int.Parse dropped, so 9300000 shows as "09300000",
        /// eight characters like NullMask. This matches only while NullMask starts with exactly one
        /// zero.
        /// </summary>
        public string ViewMinSerialNumber => $"0{MinSerialNumber}";

        /// <summary>
        /// Every X becomes 9, so "09399999" parses to 9399999. The range 9300000 to 9399999 holds
        /// 100000 numbers and moves whenever NullMask changes.
        /// </summary>
        public int MaxSerialNumber => int.Parse(NullMask.Replace("X", "9"));

        /// <summary>
        /// Formatted with the same prefixed zero, this shows as "09399999".
        /// </summary>
        public string ViewMaxSerialNumber => $"0{MaxSerialNumber}";

        #endregion Сериский номер

        #region Встроенные дочерние устройства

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

        public string TypeString => "ipdl";

        public string SensorType => null;

        public string SvgSourse => "SmokeDetector";

        public string Mask => "D8";

        /// <summary>
        /// Both serial bounds read this string. If it had any character other than a digit or X,
        /// int.Parse would throw a FormatException on reading either bound.
        /// </summary>
        public string NullMask => "093XXXXX";

        public bool EnabledState => true;

        #endregion Общие поля, представление в системе

        #region Сигнал на вход

        /// <summary>
        /// Entry signal, entry type, exit signal and extra-contact settings all have false Edit
        /// flags, each paired with a Default value.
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
        /// The alarm threshold setting is visible but not editable, and defaults to None, the first
        /// entry of AlarmResponseModes below.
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
        /// This get-only auto-property is fixed once per instance, whereas the expression-bodied
        /// neighbours are re-evaluated on each read. Both return constants here.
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
        /// Each read builds a new one-item list, so callers can change their copy without affecting
        /// later reads. All three type members name IPDL.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.IPDL };

        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.IPDL };

        public EDeviceType ExDeviceType => EDeviceType.IPDL;

        #endregion Типы устройства

        public bool IsNeedCheckNoAddressDevice => false;

        #region Температура тревоги

        /// <summary>
        /// Fire temperatures are all 0, so no usable temperature range is described for this kind.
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

        public bool IsSerialNumberEditable => false;

        #region Свойства для DeviceOptionsBase

        public bool IsChildrenReadOnly { get; } = false;

        /// <summary>
        /// These option values differ from IPDA: consumption 1.0, PreDust editable, Slow
        /// compensation, both flow limits 0, and the internal LED reported as off.
        /// </summary>
        public decimal ConsumptionValue => 1.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => true;

        public ESlowComp SlowComp => ESlowComp.Slow;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => true;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A fresh list on every read, holding None then Fire2 in that order.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

        #endregion Свойства для DeviceOptionsBase
    }
}
