using TallaRen.Vesta.Common.Enums;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Describes what one device model allows in the editor and which defaults new devices of that
    /// model get.
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Panels, keyboards, interface converters (IC-MB) and POO count as root devices: each is a station of its own on
        /// the line (Monitoring lists them side by side by serial; device search finds keyboards with the panels; the XML
        /// import stores a POO as a root device).
        /// Because this is a default interface member,
        /// it is reachable only through an IDeviceInfo reference, not through the implementing
        /// class.
        /// </summary>
        public bool IsRootDevice => Mode is EDeviceMode.Panel or EDeviceMode.IC or EDeviceMode.Keyboard or EDeviceMode.Poo;
        /// <summary>
        /// The serial-number limits come in pairs with a View string, so the number and its display
        /// text are exposed separately.
        /// </summary>
        int MinSerialNumber { get; }
        string ViewMinSerialNumber { get; }

        int MaxSerialNumber { get; }
        string ViewMaxSerialNumber { get; }

        /// <summary>
        /// HasChildrenDevice and MaxChildrenDevice are separate members, so a model can report
        /// children without the limit being checked here.
        /// </summary>
        bool HasChildrenDevice { get; }
        int MaxChildrenDevice { get; }
        EDeviceMode Mode { get; }
        /// <summary>
        /// Range for devices that have no address on the line.
        /// </summary>
        int MinCountNoAddressDevice { get; }
        int MaxCountNoAddressDevice { get; }

        /// <summary>
        /// Тип устройства (целый, сборный).
        /// Выводится в паспорт на устройство.
        /// </summary>
        string TypeString { get; }

        /// <summary>
        /// Тип датчика (С1, ПИ2 и т.д)
        /// </summary>
        string SensorType { get; }

        /// <summary>
        /// Иконка устройства
        /// </summary>
        string SvgSourse { get; }

        /// <summary>
        /// Маска
        /// </summary>
        string Mask { get; }

        /// <summary>
        /// Маска для пустых данных
        /// </summary>
        string NullMask { get; }

        /// <summary>
        /// Доступно ли "Расширенное состояние".
        /// </summary>
        bool EnabledState { get; }

        /// <summary>
        /// Редактируется ли состояния сигнала на входе.
        /// </summary>
        bool EditEntrySignal { get; }

        /// <summary>
        /// Состояния сигнала на входе по умолчанию.
        /// </summary>
        EEntryTypeSignal DefaultEntryTypeSignal { get; }

        /// <summary>
        /// Редактируется ли тип входа.
        /// </summary>
        bool EditTypeEntry { get; }

        /// <summary>
        /// Тип входа по умолчанию.
        /// </summary>
        ETypeEntry DefaultTypeEntry { get; }

        /// <summary>
        /// Редактируется ли тип сигнала выхода.
        /// </summary>
        bool EditExitSignal { get; }

        /// <summary>
        /// Тип сигнала выхода по умолчанию.
        /// </summary>
        EExitTypeSignal DefaultExitTypeSignal { get; }

        /// <summary>
        /// Можно ли отключить устройство.
        /// </summary>
        bool EditDeviceActive { get; }

        /// <summary>
        /// По умолчанию устройство включено.
        /// </summary>
        bool DefaultDeviceActive { get; }
        /// <summary>
        /// Доступно ли свойство - "Автовзвод".
        /// </summary>
        bool VisibleAutoRearm { get; }

        /// <summary>
        /// Включено ли сброса ССШ по умолчанию.
        /// </summary>
        bool DefaultAutoRearm { get; }

        /// <summary>
        /// Доступен ли сброс ССШ.
        /// </summary>
        bool VisibleResetShl { get; }

        /// <summary>
        /// Инверсия тревоги.
        /// </summary>
        bool VisibleInvertAlarm { get; }

        /// <summary>
        /// Доступно ли поле разрыв линии.
        /// </summary>
        bool VisibleDeviceBreak { get; }

        /// <summary>
        /// Доступно ли поле кз линии.
        /// </summary>
        bool VisibleDeviceShort { get; }

        /// <summary>
        /// Редактируется ли тревога.
        /// </summary>
        bool VisibleEditAlarm { get; }

        /// <summary>
        /// Редактируется ли тревога.
        /// </summary>
        bool EditDeviceAlarm { get; }

        /// <summary>
        /// Тревога по умолчанию
        /// </summary>
        EAlarm DefaultAlarm { get; }

        /// <summary>
        /// Доступно ли токовая задержка.
        /// </summary>
        bool VisibleActiveTime { get; }

        /// <summary>
        /// Нет неисправности если выкл.
        /// </summary>
        bool VisibleNoFailureIfOff { get; }

        /// <summary>
        /// Default for NoFailureIfOff, shown when VisibleNoFailureIfOff is true.
        /// </summary>
        bool DefaultNoFailureIfOff { get; }

        /// <summary>
        /// Редактируется ли нет неисправности если вкл.
        /// </summary>
        bool VisibleNoFailureIfOn { get; }

        /// <summary>
        /// Visibility and editability of NoFailureIfOn are separate, so the field can be shown
        /// read-only.
        /// </summary>
        bool EditNoFailureIfOn { get; }

        bool DefaultNoFailureIfOn { get; }

        /// <summary>
        /// Нет неисправности при тревоге в зоне.
        /// </summary>
        bool VisibleNoFailureIfZoneAlarm { get; }

        /// <summary>
        /// Тревога после неисправности.
        /// </summary>
        bool VisibleAlarmAfterBad { get; }

        /// <summary>
        /// Default for the alarm-after-failure option, shown when VisibleAlarmAfterBad is true.
        /// </summary>
        bool DefaultEnableAlarmAfterBad { get; }

        /// <summary>
        /// Check and drag flags are kept per ray A and C. DropDeviceInGeneralGroup covers the
        /// general group.
        /// </summary>
        bool IsNeedCheckDeviceInRayA { get; }
        bool DragDeviceInRayA { get; }
        bool IsNeedCheckDeviceInRayC { get; }
        bool DragDeviceInRayC { get; }
        bool DropDeviceInGeneralGroup { get; }

        /// <summary>
        /// Flags for which roles a keyboard or access-key device may take.
        /// </summary>
        bool EntryKeyboardDevice { get; }
        bool EntryAccessKeyDevice { get; }
        bool ExitKeyboardDevice { get; }
        bool ExitAccessKeyDevice { get; }
        bool PowerKeyboardDevice { get; }
        bool FailureKeyboardDevice { get; }
        /// <summary>
        /// List of output modes this model may choose from.
        /// </summary>
        List<EExitMode> ExitModes { get; }
        int MaxAddress { get; }
        bool BlockedRay { get; }
        /// <summary>
        /// Known and unknown device types are listed separately. ExDeviceType is a single type.
        /// </summary>
        List<EDeviceType> DeviceTypes { get; }
        List<EDeviceType> UnknownDeviceTypes { get; }
        EDeviceType ExDeviceType { get; }
        bool IsNeedCheckNoAddressDevice { get; }
        /// <summary>
        /// The fire temperature default is expected to lie within the min and max bounds.
        /// </summary>
        int MinTempFire { get; }
        int MaxTempFire { get; }
        int TempFireDefault { get; }
        bool EditNoBadNet { get; }
        byte SubType { get; }
        bool IsChildrenPanel { get; }
        bool NeedsDeviceType { get; }
        bool CanEditDescription { get; }
        bool IsSerialNumberEditable { get; }
        bool IsChildrenReadOnly { get; }
        decimal ConsumptionValue { get; }
        bool EditOnPowerOff { get; }
        bool EditPreDust { get; }
        ESlowComp SlowComp { get; }
        /// <summary>
        /// Flow limits used by the models that have flow settings.
        /// </summary>
        int MaxFlowRate { get; }
        double MaxFlowSensitivity { get; }
        bool InternalLedOff { get; }
        bool NeedsPowerOnAndActiveModeValidation { get; }
        ELightMode DefaultLightMode { get; }

        /// <summary>
        /// Возможные значения активной реакции на тревогу
        /// </summary>
        List<EAlarm> AlarmResponseModes { get; }
        /// <summary>
        /// Active and passive alarm responses can be edited separately. The active choices come
        /// from AlarmResponseModes.
        /// </summary>
        bool EditActiveMode { get; }
        bool EditPassiveMode { get; }
    }
}
