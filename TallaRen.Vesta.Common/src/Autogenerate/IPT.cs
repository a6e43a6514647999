/*
 * Describes one heat-detector kind to the rest of the program through IDeviceInfo as read-only
 * values. These cover serial range and display text, visibility and edit flags with defaults, two
 * accepted device-type codes, a fire-temperature range, and option values. The lower serial bound
 * is parsed from NullMask on each read, while the upper bound is a fixed number. No member holds
 * changing state and no call order is required. The lists are built anew on each access.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class IPT : IDeviceInfo
    {
        #region Сериский номер

        /// <summary>
        /// Each X in "09XXXXXX" becomes 0, giving "09000000", which int.Parse turns into 9000000
        /// with the leading zero dropped. A NullMask character other than a digit or X would make
        /// this throw a FormatException.
        /// </summary>
        public int MinSerialNumber => int.Parse(NullMask.Replace("X", "0"));

        /// <summary>
        /// The prefixed "0" restores the dropped digit, so 9000000 shows as "09000000".
        /// </summary>
        public string ViewMinSerialNumber => $"0{MinSerialNumber}";

        /// <summary>
        /// This bound is fixed and not taken from NullMask, where filling the X characters with 9
        /// would give 9999999. The range is therefore 9000000 to 9199999, which is 200000 numbers.
        /// </summary>
        public int MaxSerialNumber => 9199999;

        /// <summary>
        /// With the same prefixed zero, this shows as "09199999".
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

        /// <summary>
        /// The type string and the HeatDetector image differ from the two smoke-detector kinds,
        /// while the mask length of eight matches them.
        /// </summary>
        public string TypeString => "tepl";

        public string SensorType => null;

        public string SvgSourse => "HeatDetector";

        public string Mask => "D8";

        public string NullMask => "09XXXXXX";

        public bool EnabledState => true;

        #endregion Общие поля, представление в системе

        #region Сигнал на вход

        /// <summary>
        /// Entry signal, entry type, exit signal and extra-contact settings all have false Edit
        /// flags, and a Default is still given for each.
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
        /// The alarm threshold is visible but not editable, and defaults to None, which
        /// AlarmResponseModes also lists first.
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
        /// This get-only auto-property is fixed once per instance, while the expression-bodied
        /// members are re-evaluated on each read. All of them give constants here.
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
        /// This kind answers to two types, IP_Temp then IPT, and ExDeviceType names IP_Temp. Each
        /// read builds a new list, so caller changes are not seen later.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Temp, EDeviceType.IPT };

        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.IP_Temp, EDeviceType.IPT };

        public EDeviceType ExDeviceType => EDeviceType.IP_Temp;

        #endregion Типы устройства

        public bool IsNeedCheckNoAddressDevice => false;

        #region Температура тревоги

        /// <summary>
        /// Fire temperature bounds are 56 and 94, and the default sits on the lower bound, 56. This
        /// is the only class of the three with a nonzero range.
        /// </summary>
        public int MinTempFire => 56;

        public int MaxTempFire => 94;

        public int TempFireDefault => 56;

        #endregion Температура тревоги

        #region Заводской параметр

        /// <summary>
        /// EditNoBadNet is true here, while IPDA and IPDL return false.
        /// </summary>
        public bool EditNoBadNet => true;

        #endregion Заводской параметр

        #region SubType

        /// <summary>
        /// SubType is 1 here, where IPDA and IPDL return 0.
        /// </summary>
        public byte SubType => 1;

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
        /// Consumption is 0.4, Fast compensation is used, both flow limits are 0, and the internal
        /// LED is reported as off.
        /// </summary>
        public decimal ConsumptionValue => 0.4m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => true;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A fresh list on each read, with None first and Fire2 second.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

        #endregion Свойства для DeviceOptionsBase
    }
}
