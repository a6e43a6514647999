using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Describes the SHUK module type as constant data. Its serial range is 0..0, it has no mask
    /// text, its maximum address is 0, and it can hold up to 255 children, so it acts as a grouping
    /// node and not as an addressed device.
    /// </summary>
    public sealed class SHUK : IDeviceInfo
    {
        /// <summary>
        /// Минимальный серийный номер
        /// </summary>
        public int MinSerialNumber => 0;

        /// <summary>
        /// The text twin of MinSerialNumber. Both are 0, the same as the maximum, so the range
        /// allows no serial number other than 0.
        /// </summary>
        public string ViewMinSerialNumber => "0";

        /// <summary>
        /// Максимальный серийный номер
        /// </summary>
        public int MaxSerialNumber => 0;

        /// <summary>
        /// The text twin of MaxSerialNumber, which must be kept equal to it by hand.
        /// </summary>
        public string ViewMaxSerialNumber => "0";

        /// <summary>
        /// Имеет ли устройство дочерние устройства
        /// </summary>
        public bool HasChildrenDevice => true;

        /// <summary>
        /// Максимальное количество дочерних устройств
        /// </summary>
        public int MaxChildrenDevice => 255;

        /// <summary>
        /// Режим устройства
        /// </summary>
        public EDeviceMode Mode => EDeviceMode.Aspiration;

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
        public string TypeString => null;

        /// <summary>
        /// Тип датчика для получения правильной ссылки на настройки для интернет КЭ, прописанный в json
        /// </summary>
        public string SensorType => null;

        /// <summary>
        /// Источник файла для SVG изображения
        /// </summary>
        public string SvgSourse => "Module";

        /// <summary>
        /// Маска серийного номера
        /// </summary>
        public string Mask => "";

        /// <summary>
        /// Свойство для отображения маски серийного номера, если она null
        /// </summary>
        public string NullMask => "None";

        /// <summary>
        /// Включено состояние устройства
        /// </summary>
        public bool EnabledState => false;

        /// <summary>
        /// Флаг отображения свойства активации входа
        /// </summary>
        public bool EditEntrySignal => false;

        /// <summary>
        /// Значение по умолчанию для активации входа
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        /// <summary>
        /// Флаг отображения свойства типа входа
        /// </summary>
        public bool EditTypeEntry => false;

        /// <summary>
        /// Значение по умолчанию для типа входа
        /// </summary>
        public ETypeEntry DefaultTypeEntry
        {
            // This default applies as is, because EditTypeEntry is false. It matches SHU_IN's
            // default, where the user can change it.
            get => ETypeEntry.Firefighter;
        }

        /// <summary>
        /// Флаг отображения свойства активации выхода
        /// </summary>
        public bool EditExitSignal => false;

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
            // Unlike SHU and SHU_IN, this type starts inactive, which is consistent with
            // EnabledState being false. The user cannot change it because EditDeviceActive is
            // false.
            get => false;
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
        public bool VisibleResetShl => true;

        /// <summary>
        /// Флаг отображения свойства инверсии тревоги
        /// </summary>
        public bool VisibleInvertAlarm
        {
            // This flag is shown even though almost all the other failure and alarm settings for
            // this type are hidden.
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
        public bool VisibleActiveTime => false;

        /// <summary>
        /// Флаг отображения свойства отмены неисправности при несрабатывания
        /// </summary>
        public bool VisibleNoFailureIfOff
        {
            // This flag is hidden, so DefaultNoFailureIfOff is never visible to the user for this
            // type.
            get => false;
        }

        /// <summary>
        /// Значение по умолчанию для отмены неисправности при несрабатывания
        /// </summary>
        public bool DefaultNoFailureIfOff
        {
            // This default is used silently, because VisibleNoFailureIfOff is false.
            get => false;
        }

        /// <summary>
        /// Флаг отображения свойства отмены неисправности при сработывания
        /// </summary>
        public bool VisibleNoFailureIfOn => false;

        /// <summary>
        /// Разрешается ли пользователю изменить значение свойства отмены неисправности при сработывания
        /// </summary>
        public bool EditNoFailureIfOn => false;

        /// <summary>
        /// Значение по умолчанию для отмены неисправности при сработывания
        /// </summary>
        public bool DefaultNoFailureIfOn => false;

        /// <summary>
        /// Флаг отображения свойства отмены неисправности при срабатывании пожарной зоны
        /// </summary>
        public bool VisibleNoFailureIfZoneAlarm
        {
            // This flag is hidden, which matches the other NoFailureIf flags for this type.
            get => false;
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
        public bool DropDeviceInGeneralGroup => false;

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
        public bool ExitKeyboardDevice => false;

        /// <summary>
        /// Устройство для режима выхода на панели с КВУ
        /// </summary>
        public bool ExitAccessKeyDevice => false;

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
            // The list is empty, meaning this type offers no blinker modes. A new empty list is
            // returned on every read, never null, so callers can iterate over it without a null
            // check.
            get => new List<EExitMode>()
            {
            };
        }

        /// <summary>
        /// Максимальный адрес на ray, где устройство может находиться
        /// </summary>
        public int MaxAddress => 0;

        /// <summary>
        /// Устройство использует ray
        /// </summary>
        public bool BlockedRay => true;

        /// <summary>
        /// Список устройств с одинаковым типом (для joinDevice)
        /// </summary>
        public List<EDeviceType> DeviceTypes
        {
            // The only type that can be joined with this one is SHUK itself.
            get => new List<EDeviceType>
            {
                EDeviceType.SHUK,
            };
        }

        /// <summary>
        /// Список неопределенных устройств с одинаковым типом (для joinDevice)
        /// </summary>
        public List<EDeviceType> UnknownDeviceTypes
        {
            // This is a new list on every read, with the same contents as DeviceTypes.
            get => new List<EDeviceType>
            {
                EDeviceType.SHUK,
            };
        }

        /// <summary>
        /// расширенный тип устройства для нового пользователя
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.SHUK;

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
        public bool IsChildrenPanel => false;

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
        public decimal ConsumptionValue => 0.0m;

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
        public bool EditActiveMode => false;

        /// <summary>
        /// Признак возможности смены режима на пассивный
        /// </summary>
        public bool EditPassiveMode => false;

        /// <summary>
        /// Режим индикации рейки
        /// </summary>
        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// Режим реагирования на пожарную тревогу
        /// </summary>
        public List<EAlarm> AlarmResponseModes
        {
            // A new list is built on every call. It holds None and Fire2, the same as the other
            // two types, even though EditDeviceAlarm is false here.
            get => new List<EAlarm>
            {
                EAlarm.None,
                EAlarm.Fire2,
            };
        }
    }
}
