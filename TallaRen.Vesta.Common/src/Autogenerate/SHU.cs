using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Describes the SHU device type as fixed data, with no state: every member returns a constant
    /// or a freshly built list. It is an exit-mode device that holds up to nine children, and its
    /// serial numbers fall in the 16310000–16329999 range.
    /// </summary>
    public sealed class SHU : IDeviceInfo
    {
        /// <summary>
        /// Минимальный серийный номер
        /// </summary>
        public int MinSerialNumber => 16310000;

        /// <summary>
        /// Holds the same number as MinSerialNumber as text for display. The two must be changed
        /// together, or the shown range and the checked range will disagree.
        /// </summary>
        public string ViewMinSerialNumber => "16310000";

        /// <summary>
        /// Максимальный серийный номер
        /// </summary>
        public int MaxSerialNumber => 16329999;

        /// <summary>
        /// The text twin of MaxSerialNumber, kept in step with it by hand. All values from 16310000
        /// to 16329999 are eight digits long, which matches the "D8" mask and the eight-character
        /// "163XXXXX" NullMask pattern.
        /// </summary>
        public string ViewMaxSerialNumber => "16329999";

        /// <summary>
        /// Имеет ли устройство дочерние устройства
        /// </summary>
        public bool HasChildrenDevice => true;

        /// <summary>
        /// Максимальное количество дочерних устройств
        /// </summary>
        public int MaxChildrenDevice => 9;

        /// <summary>
        /// Режим устройства
        /// </summary>
        public EDeviceMode Mode => EDeviceMode.Exit;

        /// <summary>
        /// Минимальное кол-во устройств без адресов
        /// </summary>
        public int MinCountNoAddressDevice => 0;

        /// <summary>
        /// Макcимальное кол-во устройств без адресов
        /// </summary>
        public int MaxCountNoAddressDevice => 0;

        /// <summary>
        /// Строчное значение типа
        /// </summary>
        public string TypeString => "shu";

        /// <summary>
        /// Тип датчика для получения правильной ссылки на настройки для интернет КЭ, прописанный в json
        /// </summary>
        public string SensorType => null;

        /// <summary>
        /// Источник файла для SVG изображения
        /// </summary>
        public string SvgSourse => "SHU";

        /// <summary>
        /// Маска серийного номера
        /// </summary>
        public string Mask => "D8";

        /// <summary>
        /// Свойство для отображения маски серийного номера, если она null
        /// </summary>
        public string NullMask => "163XXXXX";

        /// <summary>
        /// Включено состояние устройства
        /// </summary>
        public bool EnabledState => true;

        /// <summary>
        /// Флаг отображения свойства активации входа
        /// </summary>
        public bool EditEntrySignal => false;

        /// <summary>
        /// Значение по умолчанию для активации входа
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Failure;

        /// <summary>
        /// Флаг отображения свойства типа входа
        /// </summary>
        public bool EditTypeEntry => false;

        /// <summary>
        /// Значение по умолчанию для типа входа
        /// </summary>
        public ETypeEntry DefaultTypeEntry
        {
            // The default input type stays in place even though EditTypeEntry is false, so users
            // cannot change it and this value is the one that applies.
            get => ETypeEntry.Defect;
        }

        /// <summary>
        /// Флаг отображения свойства активации выхода
        /// </summary>
        public bool EditExitSignal => true;

        /// <summary>
        /// Значение по умолчанию для активации выхода
        /// </summary>
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        /// <summary>
        /// Флаг отображения свойства активного устройства
        /// </summary>
        public bool EditDeviceActive => false;

        /// <summary>
        /// Значение по умолчанию активного устройства
        /// </summary>
        public bool DefaultDeviceActive
        {
            // With EditDeviceActive false, the device always starts active and the user cannot
            // switch it off through this setting.
            get => true;
        }

        /// <summary>
        /// Флаг отображения свойства авто перевооружения
        /// </summary>
        public bool VisibleAutoRearm => true;

        /// <summary>
        /// Значение по умолчанию автоматического перевооружения
        /// </summary>
        public bool DefaultAutoRearm => false;

        /// <summary>
        /// Флаг отображения свойства сброса ШС
        /// </summary>
        public bool VisibleResetShl => false;

        /// <summary>
        /// Флаг отображения свойства инверсии тревоги
        /// </summary>
        public bool VisibleInvertAlarm
        {
            // This flag is written as a block-bodied getter, but it behaves exactly like the
            // arrow-bodied flags around it and returns a constant.
            get => true;
        }

        /// <summary>
        /// Флаг отображения свойства определения обрывов
        /// </summary>
        public bool VisibleDeviceBreak => false;

        /// <summary>
        /// Флаг отображения свойства определения коротких замыканий
        /// </summary>
        public bool VisibleDeviceShort => false;

        /// <summary>
        /// Флаг отображения свойства тревоги
        /// </summary>
        public bool VisibleEditAlarm => true;

        /// <summary>
        /// Разрешается ли пользователю изменить значение свойства тревоги
        /// </summary>
        public bool EditDeviceAlarm => false;

        /// <summary>
        /// Значение по умолчанию для тревоги
        /// </summary>
        public EAlarm DefaultAlarm => EAlarm.None;

        /// <summary>
        /// Флаг отображения свойства активного времени
        /// </summary>
        public bool VisibleActiveTime => true;

        /// <summary>
        /// Флаг отображения свойства отмены неисправности при несрабатывания
        /// </summary>
        public bool VisibleNoFailureIfOff
        {
            // Only this type and no other in this set shows the "no failure if not triggered"
            // setting. It is shown together with its default of false from DefaultNoFailureIfOff.
            get => true;
        }

        /// <summary>
        /// Значение по умолчанию для отмены неисправности при несрабатывания
        /// </summary>
        public bool DefaultNoFailureIfOff
        {
            // This is the starting value of the setting shown by VisibleNoFailureIfOff. The user
            // may change it only if the UI treats visible as editable, which this class does not
            // say.
            get => false;
        }

        /// <summary>
        /// Флаг отображения свойства отмены неисправности при сработывания
        /// </summary>
        public bool VisibleNoFailureIfOn => true;

        /// <summary>
        /// Разрешается ли пользователю изменить значение свойства отмены неисправности при сработывания
        /// </summary>
        public bool EditNoFailureIfOn => true;

        /// <summary>
        /// Значение по умолчанию для отмены неисправности при сработывания
        /// </summary>
        public bool DefaultNoFailureIfOn => false;

        /// <summary>
        /// Флаг отображения свойства отмены неисправности при срабатывании пожарной зоны
        /// </summary>
        public bool VisibleNoFailureIfZoneAlarm
        {
            // Here the zone-alarm failure-cancel setting is shown, in line with the other two
            // NoFailureIf flags that are visible for this type.
            get => true;
        }

        /// <summary>
        /// Флаг отображения свойства тревоги при неустойчивом состоянии
        /// </summary>
        public bool VisibleAlarmAfterBad => false;

        /// <summary>
        /// Состояние по умолчанию тревоги при неустойчивом состоянии
        /// </summary>
        public bool DefaultEnableAlarmAfterBad => false;

        /// <summary>
        /// Флаг проверки попадания в ray для нового пользователя - ray A
        /// </summary>
        public bool IsNeedCheckDeviceInRayA => false;

        /// <summary>
        /// Флаг возможности перетаскивания устройств в ray A
        /// </summary>
        public bool DragDeviceInRayA => false;

        /// <summary>
        /// Флаг проверки попадания в ray для обычного пользователя - ray C
        /// </summary>
        public bool IsNeedCheckDeviceInRayC => false;

        /// <summary>
        /// Флаг возможности перетаскивания устройств в ray C
        /// </summary>
        public bool DragDeviceInRayC => false;

        /// <summary>
        /// Устройство может быть перемещено в общий ШС
        /// </summary>
        public bool DropDeviceInGeneralGroup => true;

        /// <summary>
        /// Устройство может входить на панель с КВ1
        /// </summary>
        public bool EntryKeyboardDevice => false;

        /// <summary>
        /// Устройство может входить на панель с КВУ
        /// </summary>
        public bool EntryAccessKeyDevice => false;

        /// <summary>
        /// Устройство может выходить на панели с КВ1/КВУ
        /// </summary>
        public bool ExitKeyboardDevice => true;

        /// <summary>
        /// Устройство для режима выхода на панели с КВУ
        /// </summary>
        public bool ExitAccessKeyDevice => true;

        /// <summary>
        /// Может быть получено запирающее устройство, в котором все 3 ШС на питании
        /// </summary>
        public bool PowerKeyboardDevice => false;

        /// <summary>
        /// Устройство, по которому отображается суммарная неисправность на КВ1 при сбоях
        /// </summary>
        public bool FailureKeyboardDevice => false;

        /// <summary>
        /// Список доступных режимов блинкера, если они есть
        /// </summary>
        public List<EExitMode> ExitModes
        {
            // Each call returns a new list, so a caller that changes it cannot affect other
            // callers or later reads. This type offers three modes: Off, On and Blink.
            get => new List<EExitMode>()
            {
                EExitMode.Off,
                EExitMode.On,
                EExitMode.Blink,
            };
        }

        /// <summary>
        /// Максимальный адрес на ray, где устройство может находиться
        /// </summary>
        public int MaxAddress => 255;

        /// <summary>
        /// Устройство использует ray
        /// </summary>
        public bool BlockedRay => true;

        /// <summary>
        /// Список устройств с одинаковым типом (для joinDevice)
        /// </summary>
        public List<EDeviceType> DeviceTypes
        {
            // The only type that can be joined with this one is SHU itself, so SHU devices never
            // join with SHUK or SHU_IN.
            get => new List<EDeviceType>
            {
                EDeviceType.SHU,
            };
        }

        /// <summary>
        /// Список неопределенных устройств с одинаковым типом (для joinDevice)
        /// </summary>
        public List<EDeviceType> UnknownDeviceTypes
        {
            // This is a new single-element list on every read, with the same contents as
            // DeviceTypes.
            get => new List<EDeviceType>
            {
                EDeviceType.SHU,
            };
        }

        /// <summary>
        /// расширенный тип устройства для нового пользователя
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.SHU;

        /// <summary>
        /// Нужно проверять, что у устройства может быть несколько нулевых адресов
        /// </summary>
        public bool IsNeedCheckNoAddressDevice => false;

        #region Дымсос ИП212-64-4К

        /// <summary>
        /// Минимальная температура включения датчик пожара
        /// </summary>
        public int MinTempFire => 0;

        /// <summary>
        /// Максимальная температура включения датчик пожара
        /// </summary>
        public int MaxTempFire => 0;

        /// <summary>
        /// Дефолтная температура включения датчик пожара
        /// </summary>
        public int TempFireDefault => 0;

        #endregion

        /// <summary>
        /// Флаг отображения свойства "Отмена неисправности при плохой связи"
        /// </summary>
        public bool EditNoBadNet => false;

        /// <summary>
        /// Подтип устройства
        /// </summary>
        public byte SubType => 0;

        /// <summary>
        /// Флаг для проверки, что устройство является дочерним для панели
        /// </summary>
        public bool IsChildrenPanel => true;

        /// <summary>
        /// Флаг для проверки, что устройству необходим тип
        /// </summary>
        public bool NeedsDeviceType => false;

        /// <summary>
        /// Флаг для проверки, что у устройство можно редактировать описание
        /// </summary>
        public bool CanEditDescription => true;

        /// <summary>
        /// Флаг, можно ли редактировать серийный номер
        /// </summary>
        public bool IsSerialNumberEditable => false;

        /// <summary>
        /// флаг для отображения доп.настроек дочерних устройств
        /// </summary>
        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// Пороговое значение мАч для панели
        /// </summary>
        public decimal ConsumptionValue => 2.0m;

        /// <summary>
        /// Показывать ли невидимое устройство при обесточенной ПКП
        /// </summary>
        public bool EditOnPowerOff => false;

        /// <summary>
        /// Принудительнок отобразить настройку предварительного выделения пыли
        /// </summary>
        public bool EditPreDust => false;

        /// <summary>
        /// Скорость компенсации сигнала
        /// </summary>
        public ESlowComp SlowComp => ESlowComp.Fast;

        /// <summary>
        /// Максимальный душный поток, на который нужно настроить (для дымсоса)
        /// </summary>
        public int MaxFlowRate => 0;

        /// <summary>
        /// Максимальная чувствительность душного потока (для дымсоса)
        /// </summary>
        public double MaxFlowSensitivity => 0;

        /// <summary>
        /// Флаг для проверки внутренних светков
        /// </summary>
        public bool InternalLedOff => false;

        /// <summary>
        /// Необходимы ли проверки на негативные взаимодействия с ПКП - не работает, если устройство включено на питании
        /// или активна [страя] схема при онлайн редактировании
        /// </summary>
        public bool NeedsPowerOnAndActiveModeValidation => false;

        /// <summary>
        /// Признак возможности смены режима на активный
        /// </summary>
        public bool EditActiveMode => true;

        /// <summary>
        /// Признак возможности смены режима на пассивный
        /// </summary>
        public bool EditPassiveMode => true;

        /// <summary>
        /// Режим индикации рейки
        /// </summary>
        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// Режим реагирования на пожарную тревогу
        /// </summary>
        public List<EAlarm> AlarmResponseModes
        {
            // A new list is built on every read, so the result may be changed freely. The allowed
            // responses are None and Fire2, and None is also the DefaultAlarm.
            get => new List<EAlarm>
            {
                EAlarm.None,
                EAlarm.Fire2,
            };
        }
    }
}
