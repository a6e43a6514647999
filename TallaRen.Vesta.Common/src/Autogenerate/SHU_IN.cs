using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Describes the SHU_IN input type as constant data. Its serial numbers run from 1 to 9, a
    /// single digit that matches the "D1" mask. It is an entry-mode device with no children, and it
    /// can be placed at address 255 or below.
    /// </summary>
    public sealed class SHU_IN : IDeviceInfo
    {
        /// <summary>
        /// Минимальный серийный номер
        /// </summary>
        public int MinSerialNumber => 1;

        /// <summary>
        /// The text twin of MinSerialNumber and must be kept equal to it. Serial 0 lies outside the
        /// allowed range.
        /// </summary>
        public string ViewMinSerialNumber => "1";

        /// <summary>
        /// Максимальный серийный номер
        /// </summary>
        public int MaxSerialNumber => 9;

        /// <summary>
        /// The text twin of MaxSerialNumber. The value 9 is the same as SHU's MaxChildrenDevice of
        /// 9, so one to nine inputs fit under one SHU.
        /// </summary>
        public string ViewMaxSerialNumber => "9";

        /// <summary>
        /// Имеет ли устройство дочерние устройства
        /// </summary>
        public bool HasChildrenDevice => false;

        /// <summary>
        /// Максимальное количество дочерних устройств
        /// </summary>
        public int MaxChildrenDevice => 0;

        /// <summary>
        /// Режим устройства
        /// </summary>
        public EDeviceMode Mode => EDeviceMode.Entry;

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
        public string TypeString => "shu_in";

        /// <summary>
        /// Тип датчика для получения правильной ссылки на настройки для интернет КЭ, прописанный в json
        /// </summary>
        public string SensorType => null;

        /// <summary>
        /// Источник файла для SVG изображения
        /// </summary>
        public string SvgSourse => "SHUIN";

        /// <summary>
        /// Маска серийного номера
        /// </summary>
        public string Mask => "D1";

        /// <summary>
        /// Свойство для отображения маски серийного номера, если она null
        /// </summary>
        public string NullMask => "X";

        /// <summary>
        /// Включено состояние устройства
        /// </summary>
        public bool EnabledState => true;

        /// <summary>
        /// Флаг отображения свойства активации входа
        /// </summary>
        public bool EditEntrySignal => true;

        /// <summary>
        /// Значение по умолчанию для активации входа
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        /// <summary>
        /// Флаг отображения свойства типа входа
        /// </summary>
        public bool EditTypeEntry => true;

        /// <summary>
        /// Значение по умолчанию для типа входа
        /// </summary>
        public ETypeEntry DefaultTypeEntry
        {
            // This default can be changed here, because EditTypeEntry is true. It starts as
            // Firefighter, the same as SHUK's fixed value.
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
            // The device always starts active. With EditDeviceActive false, the user cannot change
            // this setting.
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
        public bool VisibleResetShl => true;

        /// <summary>
        /// Флаг отображения свойства инверсии тревоги
        /// </summary>
        public bool VisibleInvertAlarm
        {
            // This flag is visible in all three types.
            get => true;
        }

        /// <summary>
        /// Флаг отображения свойства определения обрывов
        /// </summary>
        public bool VisibleDeviceBreak => true;

        /// <summary>
        /// Флаг отображения свойства определения коротких замыканий
        /// </summary>
        public bool VisibleDeviceShort => true;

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
            // This flag is hidden, so its default of false applies without being shown.
            get => false;
        }

        /// <summary>
        /// Значение по умолчанию для отмены неисправности при несрабатывания
        /// </summary>
        public bool DefaultNoFailureIfOff
        {
            // This default is used silently, because VisibleNoFailureIfOff is false for this type.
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
            // This flag is hidden, in line with the other NoFailureIf flags for this type.
            get => false;
        }

        /// <summary>
        /// Флаг отображения свойства тревоги при неустойчивом состоянии
        /// </summary>
        public bool VisibleAlarmAfterBad => true;

        /// <summary>
        /// Состояние по умолчанию тревоги при неустойчивом состоянии
        /// </summary>
        public bool DefaultEnableAlarmAfterBad => true;

        /// <summary>
        /// Флаг проверки попадания в ray для нового пользователя - ray A
        /// </summary>
        public bool IsNeedCheckDeviceInRayA => false;

        /// <summary>
        /// Флаг возможности перетаскивания устройств в ray A
        /// </summary>
        public bool DragDeviceInRayA => true;

        /// <summary>
        /// Флаг проверки попадания в ray для обычного пользователя - ray C
        /// </summary>
        public bool IsNeedCheckDeviceInRayC => false;

        /// <summary>
        /// Флаг возможности перетаскивания устройств в ray C
        /// </summary>
        public bool DragDeviceInRayC => true;

        /// <summary>
        /// Устройство может быть перемещено в общий ШС
        /// </summary>
        public bool DropDeviceInGeneralGroup => true;

        /// <summary>
        /// Устройство может входить на панель с КВ1
        /// </summary>
        public bool EntryKeyboardDevice => true;

        /// <summary>
        /// Устройство может входить на панель с КВУ
        /// </summary>
        public bool EntryAccessKeyDevice => true;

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
        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// Список доступных режимов блинкера, если они есть
        /// </summary>
        public List<EExitMode> ExitModes
        {
            // The list is empty, so there are no blinker modes for an input. A new list is
            // returned on every read, never null.
            get => new List<EExitMode>()
            {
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
            // The only type that can be joined with this one is SHU_IN itself.
            get => new List<EDeviceType>
            {
                EDeviceType.SHU_IN,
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
                EDeviceType.SHU_IN,
            };
        }

        /// <summary>
        /// расширенный тип устройства для нового пользователя
        /// </summary>
        public EDeviceType ExDeviceType => EDeviceType.SHU_IN;

        /// <summary>
        /// Нужно проверять, что у устройства может быть несколько нулевых адресов
        /// </summary>
        public bool IsNeedCheckNoAddressDevice => true;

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
        public decimal ConsumptionValue => 11.0m;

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
            // A new list is built on every read, so callers may change it without affecting other
            // callers. It holds None and Fire2.
            get => new List<EAlarm>
            {
                EAlarm.None,
                EAlarm.Fire2,
            };
        }
    }
}
