namespace TallaRen.Vesta.Common;

/// <summary>
///   Класс поддержки ресурсов, полученных от Microsoft Resource File Compiler(ResGen)
/// </summary>
public partial class ResManager
{
    /// <summary>
    ///   Ищет локализованную строку, похожую на «Нет связи с RS-2».
    /// </summary>
    public static string NotConnectRS2State
    {
        get
        {
            // The key string must match the resource entry's name exactly. GetString returns null
            // for a key that is found in no culture on the fallback chain, so a mismatch yields
            // null rather than an exception.
            return ResourceManager.GetString("NotConnectRS2State", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на «Нет связи».
    /// </summary>
    public static string NotConnectState
    {
        get
        {
            // The lookup runs on every read, with nothing cached in this class, so a change to
            // resourceCulture takes effect on the next access.
            return ResourceManager.GetString("NotConnectState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на «Не ограничено».
    /// </summary>
    public static string NotLimited
    {
        get
        {
            return ResourceManager.GetString("NotLimited", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на «Не опрашивается».
    /// </summary>
    public static string NotPolledState
    {
        get
        {
            return ResourceManager.GetString("NotPolledState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Не запоминать пароль.
    /// </summary>
    public static string NotRememberPassword
    {
        get
        {
            return ResourceManager.GetString("NotRememberPassword", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Не задано.
    /// </summary>
    public static string NotSet
    {
        get
        {
            return ResourceManager.GetString("NotSet", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Не используется.
    /// </summary>
    public static string NotUsed
    {
        get
        {
            return ResourceManager.GetString("NotUsed", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Ошибки обновления и запросов версии.
    /// </summary>
    public static string NoUpdateAndNoAskVersion
    {
        get
        {
            return ResourceManager.GetString("NoUpdateAndNoAskVersion", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на При обновлении возникла ошибка. Повторите обновление.
    /// </summary>
    public static string NoUpdateVersion
    {
        get
        {
            return ResourceManager.GetString("NoUpdateVersion", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Нет ни одного действительного в группе из устройств {0}.
    /// </summary>
    public static string NoUsedDeviceInGroup
    {
        get
        {
            // The {0} placeholder is filled by the caller through string.Format. Passing the text
            // unformatted shows the literal braces.
            return ResourceManager.GetString("NoUsedDeviceInGroup", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Нет ни одного действительного в луче из устройств {0}.
    /// </summary>
    public static string NoUsedDeviceInRay
    {
        get
        {
            // The {0} placeholder is filled by the caller through string.Format, in the same way
            // as the group variant above.
            return ResourceManager.GetString("NoUsedDeviceInRay", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Нет действительных устройств.
    /// </summary>
    public static string NoValidateDevice
    {
        get
        {
            return ResourceManager.GetString("NoValidateDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Нет действительных групп.
    /// </summary>
    public static string NoValidateGroup
    {
        get
        {
            return ResourceManager.GetString("NoValidateGroup", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Нет действительных лучей.
    /// </summary>
    public static string NoValidateRay
    {
        get
        {
            return ResourceManager.GetString("NoValidateRay", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Номер.
    /// </summary>
    public static string Number
    {
        get
        {
            return ResourceManager.GetString("Number", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Номер помещения.
    /// </summary>
    public static string NumberRoom
    {
        get
        {
            return ResourceManager.GetString("NumberRoom", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Выключено.
    /// </summary>
    public static string Off
    {
        get
        {
            return ResourceManager.GetString("Off", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Выключение Н/З при включении.
    /// </summary>
    public static string OffAutoOnInit
    {
        get
        {
            return ResourceManager.GetString("OffAutoOnInit", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Норма.
    /// </summary>
    public static string OkState
    {
        get
        {
            return ResourceManager.GetString("OkState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Норма зоны.
    /// </summary>
    public static string OkZoneState
    {
        get
        {
            return ResourceManager.GetString("OkZoneState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Устаревшие.
    /// </summary>
    public static string Old
    {
        get
        {
            return ResourceManager.GetString("Old", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Устаревшая конфигурация.
    /// </summary>
    public static string OldConfig
    {
        get
        {
            return ResourceManager.GetString("OldConfig", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включено.
    /// </summary>
    public static string On
    {
        get
        {
            return ResourceManager.GetString("On", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал внимания.
    /// </summary>
    public static string OnAttentionSignal
    {
        get
        {
            return ResourceManager.GetString("OnAttentionSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Выключить сигнал Н/З.
    /// </summary>
    public static string OnAutoOffSignal
    {
        get
        {
            return ResourceManager.GetString("OnAutoOffSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включение Н/З при включении.
    /// </summary>
    public static string OnAutoOnInit
    {
        get
        {
            return ResourceManager.GetString("OnAutoOnInit", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал Н/З.
    /// </summary>
    public static string OnAutoOnSignal
    {
        get
        {
            return ResourceManager.GetString("OnAutoOnSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Один.
    /// </summary>
    public static string One
    {
        get
        {
            return ResourceManager.GetString("One", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Один адрес на весь прибор.
    /// </summary>
    public static string OneAddressPS
    {
        get
        {
            return ResourceManager.GetString("OneAddressPS", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал о неисправности в группе.
    /// </summary>
    public static string OnFailureGeneralSignal
    {
        get
        {
            return ResourceManager.GetString("OnFailureGeneralSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал о неисправности.
    /// </summary>
    public static string OnFailureSignal
    {
        get
        {
            return ResourceManager.GetString("OnFailureSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал о пожаре в группе.
    /// </summary>
    public static string OnFireGeneralSignal
    {
        get
        {
            return ResourceManager.GetString("OnFireGeneralSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал о пожаре.
    /// </summary>
    public static string OnFireSignal
    {
        get
        {
            return ResourceManager.GetString("OnFireSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал пуска в группе.
    /// </summary>
    public static string OnFireStartGeneralSignal
    {
        get
        {
            return ResourceManager.GetString("OnFireStartGeneralSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал пуска.
    /// </summary>
    public static string OnFireStartSignal
    {
        get
        {
            return ResourceManager.GetString("OnFireStartSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включен.
    /// </summary>
    public static string OnMale
    {
        get
        {
            return ResourceManager.GetString("OnMale", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить/выключить элемент условия.
    /// </summary>
    public static string OnOffConditionElement
    {
        get
        {
            return ResourceManager.GetString("OnOffConditionElement", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить/выключить зону в тактиках пожаротушения.
    /// </summary>
    public static string OnOffZoneInFireTacticMsg
    {
        get
        {
            return ResourceManager.GetString("OnOffZoneInFireTacticMsg", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Питание не пропадало.
    /// </summary>
    public static string OnPowerUnchange
    {
        get
        {
            return ResourceManager.GetString("OnPowerUnchange", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал задержки пуска.
    /// </summary>
    public static string OnStartDelaySignal
    {
        get
        {
            return ResourceManager.GetString("OnStartDelaySignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал окончания пуска.
    /// </summary>
    public static string OnStartDoneSignal
    {
        get
        {
            return ResourceManager.GetString("OnStartDoneSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал пуска в группе.
    /// </summary>
    public static string OnStartGeneralSignal
    {
        get
        {
            return ResourceManager.GetString("OnStartGeneralSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал пуска.
    /// </summary>
    public static string OnStartSignal
    {
        get
        {
            return ResourceManager.GetString("OnStartSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Открыт.
    /// </summary>
    public static string Open
    {
        get
        {
            return ResourceManager.GetString("Open", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Открыта.
    /// </summary>
    public static string OpenedAnyMode
    {
        get
        {
            return ResourceManager.GetString("OpenedAnyMode", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Дверь открыта (любой режим).
    /// </summary>
    public static string OpenedAnyModeDescription
    {
        get
        {
            return ResourceManager.GetString("OpenedAnyModeDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Ориентация.
    /// </summary>
    public static string Orientation
    {
        get
        {
            return ResourceManager.GetString("Orientation", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Выход.
    /// </summary>
    public static string Output
    {
        get
        {
            return ResourceManager.GetString("Output", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Прибор.
    /// </summary>
    public static string Panel
    {
        get
        {
            return ResourceManager.GetString("Panel", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Адрес прибора.
    /// </summary>
    public static string PanelAddress
    {
        get
        {
            return ResourceManager.GetString("PanelAddress", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Команды прибора.
    /// </summary>
    public static string PanelCommandsSettings
    {
        get
        {
            return ResourceManager.GetString("PanelCommandsSettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Состояние прибора.
    /// </summary>
    public static string PanelConditionElement
    {
        get
        {
            return ResourceManager.GetString("PanelConditionElement", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Потеря связи с прибором.
    /// </summary>
    public static string PanelConnectLost
    {
        get
        {
            return ResourceManager.GetString("PanelConnectLost", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Связь с прибором установлена.
    /// </summary>
    public static string PanelConnectOk
    {
        get
        {
            return ResourceManager.GetString("PanelConnectOk", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Устройства прибора.
    /// </summary>
    public static string PanelDevices
    {
        get
        {
            return ResourceManager.GetString("PanelDevices", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Инициализация прибора.
    /// </summary>
    public static string PanelInit
    {
        get
        {
            return ResourceManager.GetString("PanelInit", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Инициализация прибора завершена.
    /// </summary>
    public static string PanelInitComplete
    {
        get
        {
            return ResourceManager.GetString("PanelInitComplete", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сообщение прибора.
    /// </summary>
    public static string PanelMessage
    {
        get
        {
            return ResourceManager.GetString("PanelMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Прибор не поддерживает загрузку конфигурации и сценария.  Выполнение команды невозможно.
    /// </summary>
    public static string PanelNoSupportedSettings
    {
        get
        {
            return ResourceManager.GetString("PanelNoSupportedSettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос приборов.
    /// </summary>
    public static string PanelProgressText
    {
        get
        {
            return ResourceManager.GetString("PanelProgressText", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Приборы.
    /// </summary>
    public static string Panels
    {
        get
        {
            return ResourceManager.GetString("Panels", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Текст прибора.
    /// </summary>
    public static string PanelText
    {
        get
        {
            return ResourceManager.GetString("PanelText", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на В состав раздела входит прибор с выключенными разделами.
    /// </summary>
    public static string PanelTurnedOffPartitionWarning
    {
        get
        {
            return ResourceManager.GetString("PanelTurnedOffPartitionWarning", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на В состав раздела входит прибор с выключенными зонами.
    /// </summary>
    public static string PanelTurnedOffZoneWarning
    {
        get
        {
            return ResourceManager.GetString("PanelTurnedOffZoneWarning", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Четность.
    /// </summary>
    public static string Parity
    {
        get
        {
            return ResourceManager.GetString("Parity", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Раздел.
    /// </summary>
    public static string Partition
    {
        get
        {
            return ResourceManager.GetString("Partition", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Раздел состоит из приборов {0}.
    /// </summary>
    public static string PartitionDescription
    {
        get
        {
            // The {0} placeholder is filled by the caller through string.Format. If no argument is
            // supplied, the braces are shown as they stand.
            return ResourceManager.GetString("PartitionDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на В раздел входит зона.
    /// </summary>
    public static string PartitionIncludeZone
    {
        get
        {
            return ResourceManager.GetString("PartitionIncludeZone", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на В раздел входят зоны.
    /// </summary>
    public static string PartitionIncludeZoneOnePanel
    {
        get
        {
            return ResourceManager.GetString("PartitionIncludeZoneOnePanel", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Тип раздела.
    /// </summary>
    public static string PartitionType
    {
        get
        {
            return ResourceManager.GetString("PartitionType", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Пассивный.
    /// </summary>
    public static string Passive
    {
        get
        {
            return ResourceManager.GetString("Passive", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Пароль.
    /// </summary>
    public static string Password
    {
        get
        {
            return ResourceManager.GetString("Password", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Повторите пароль.
    /// </summary>
    public static string Password2
    {
        get
        {
            return ResourceManager.GetString("Password2", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Пароль пользователя.
    /// </summary>
    public static string Password2NoCompare
    {
        get
        {
            return ResourceManager.GetString("Password2NoCompare", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Повторите пароль.
    /// </summary>
    public static string Password3
    {
        get
        {
            return ResourceManager.GetString("Password3", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Повторите пароль.
    /// </summary>
    public static string Password3NoCompare
    {
        get
        {
            // This key is distinct from Password3 even though both texts read the same. Each is
            // looked up on its own.
            return ResourceManager.GetString("Password3NoCompare", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Изменить пароль.
    /// </summary>
    public static string PasswordChangeRequest
    {
        get
        {
            return ResourceManager.GetString("PasswordChangeRequest", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Требовать пароль.
    /// </summary>
    public static string PasswordConfig
    {
        get
        {
            return ResourceManager.GetString("PasswordConfig", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Проверка паролей.
    /// </summary>
    public static string PasswordValidation
    {
        get
        {
            return ResourceManager.GetString("PasswordValidation", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Пароли не совпадают.
    /// </summary>
    public static string PasswordValidationWarning
    {
        get
        {
            return ResourceManager.GetString("PasswordValidationWarning", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить.
    /// </summary>
    public static string Paste
    {
        get
        {
            return ResourceManager.GetString("Paste", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на  Вставить настройки клавиатур.
    /// </summary>
    public static string PasteAllKeySettings
    {
        get
        {
            return ResourceManager.GetString("PasteAllKeySettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить настройки всех светодиодных индикаторов прибора.
    /// </summary>
    public static string PasteAllLedSettings
    {
        get
        {
            return ResourceManager.GetString("PasteAllLedSettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить устройство.
    /// </summary>
    public static string PasteDevice
    {
        get
        {
            return ResourceManager.GetString("PasteDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить скан-коды.
    /// </summary>
    public static string PasteKeySettings
    {
        get
        {
            return ResourceManager.GetString("PasteKeySettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить настройки светодиодного индикатора.
    /// </summary>
    public static string PasteLedSettings
    {
        get
        {
            return ResourceManager.GetString("PasteLedSettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить настройки.
    /// </summary>
    public static string PasteSettings
    {
        get
        {
            return ResourceManager.GetString("PasteSettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вставить настройки клавиатуры.
    /// </summary>
    public static string PasteSettingsKeyboard
    {
        get
        {
            return ResourceManager.GetString("PasteSettingsKeyboard", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Путь.
    /// </summary>
    public static string Path
    {
        get
        {
            return ResourceManager.GetString("Path", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Файл.
    /// </summary>
    public static string PathFile
    {
        get
        {
            return ResourceManager.GetString("PathFile", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Пауза отсчета.
    /// </summary>
    public static string PauseCountdownState
    {
        get
        {
            return ResourceManager.GetString("PauseCountdownState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включить сигнал паузы.
    /// </summary>
    public static string PauseStartSignal
    {
        get
        {
            return ResourceManager.GetString("PauseStartSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Режим работы.
    /// </summary>
    public static string PerformanceMode
    {
        get
        {
            return ResourceManager.GetString("PerformanceMode", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Постоянный.
    /// </summary>
    public static string Permanent
    {
        get
        {
            return ResourceManager.GetString("Permanent", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Постоянное Тчас1.
    /// </summary>
    public static string PermanentTon1
    {
        get
        {
            return ResourceManager.GetString("PermanentTon1", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Постоянное Тчас2.
    /// </summary>
    public static string PermanentTon2
    {
        get
        {
            return ResourceManager.GetString("PermanentTon2", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на При вводе некорректных значений в поля идентификации и местоположения трубы, расчет времени тушения будет недоступен.
    /// </summary>
    public static string PipeCalculatorValuesWarning
    {
        get
        {
            return ResourceManager.GetString("PipeCalculatorValuesWarning", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опросчик.
    /// </summary>
    public static string Poller
    {
        get
        {
            return ResourceManager.GetString("Poller", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опросчик Modbus.
    /// </summary>
    public static string PollerModbus
    {
        get
        {
            return ResourceManager.GetString("PollerModbus", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на РОО.
    /// </summary>
    public static string POO
    {
        get
        {
            return ResourceManager.GetString("POO", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на IP-адрес клиента.
    /// </summary>
    public static string PooClientIp
    {
        get
        {
            return ResourceManager.GetString("PooClientIp", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Порт клиента.
    /// </summary>
    public static string PooClientPort
    {
        get
        {
            return ResourceManager.GetString("PooClientPort", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Клиенты сервера оповещения.
    /// </summary>
    public static string PooClients
    {
        get
        {
            return ResourceManager.GetString("PooClients", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Потеря связи ППОИ с сервером.
    /// </summary>
    public static string PooClientTimeoutError
    {
        get
        {
            return ResourceManager.GetString("PooClientTimeoutError", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Это событие, а не ошибка.
    /// </summary>
    public static string PooClientTimeoutEvent
    {
        get
        {
            return ResourceManager.GetString("PooClientTimeoutEvent", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на IP-адреса сервера и ППОИ совпадают.
    /// </summary>
    public static string PooCoincideIp
    {
        get
        {
            return ResourceManager.GetString("PooCoincideIp", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Клиентов нет.
    /// </summary>
    public static string PooEmptyClients
    {
        get
        {
            return ResourceManager.GetString("PooEmptyClients", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Шлюз.
    /// </summary>
    public static string PooGate
    {
        get
        {
            return ResourceManager.GetString("PooGate", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на IP-адрес клиента не входит в домен настроек.
    /// </summary>
    public static string PooInValidIp
    {
        get
        {
            return ResourceManager.GetString("PooInValidIp", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на IP-адрес сервера оповещения.
    /// </summary>
    public static string PooIp
    {
        get
        {
            return ResourceManager.GetString("PooIp", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Автоматически получать IP-адрес.
    /// </summary>
    public static string PooIsDhcp
    {
        get
        {
            return ResourceManager.GetString("PooIsDhcp", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Маска.
    /// </summary>
    public static string PooMask
    {
        get
        {
            return ResourceManager.GetString("PooMask", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сетевые настройки.
    /// </summary>
    public static string PooNetMode
    {
        get
        {
            return ResourceManager.GetString("PooNetMode", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Ethernet 1.
    /// </summary>
    public static string PooNetMode1
    {
        get
        {
            return ResourceManager.GetString("PooNetMode1", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Ethernet 2.
    /// </summary>
    public static string PooNetMode2
    {
        get
        {
            return ResourceManager.GetString("PooNetMode2", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Ethernet 3.
    /// </summary>
    public static string PooNetMode3
    {
        get
        {
            return ResourceManager.GetString("PooNetMode3", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опросчик ППОИ.
    /// </summary>
    public static string POOPollerName
    {
        get
        {
            return ResourceManager.GetString("POOPollerName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Состояние ППОИ.
    /// </summary>
    public static string POOSPIDescription
    {
        get
        {
            return ResourceManager.GetString("POOSPIDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ППОИ.
    /// </summary>
    public static string POOSPIName
    {
        get
        {
            return ResourceManager.GetString("POOSPIName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Клиент {1} клиента сервера {0} не ответил в течение {2}  мин.. Основная линия ППОИ {3} будет переопрошена.
    /// </summary>
    public static string PooTimeoutMainLine
    {
        get
        {
            // The text uses placeholders {0} to {3}, so string.Format needs at least four
            // arguments here. Fewer arguments throw a FormatException at format time.
            return ResourceManager.GetString("PooTimeoutMainLine", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Резервная линия ППОИ {3} будет переопрошена.
    /// </summary>
    public static string PooTimeoutReserveLine
    {
        get
        {
            // Only placeholder {3} appears in this text. string.Format still needs four arguments,
            // because index 3 must exist even when 0 to 2 go unused.
            return ResourceManager.GetString("PooTimeoutReserveLine", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Порт.
    /// </summary>
    public static string Port
    {
        get
        {
            return ResourceManager.GetString("Port", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Режим питания устройства.
    /// </summary>
    public static string PowerDeviceMode
    {
        get
        {
            return ResourceManager.GetString("PowerDeviceMode", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Любой ИП может включаться от внешнего источника питания и немедленно должен отказаться от автономного питания. Необходимо, чтобы у микроконтроллера адреса 32 и 31 был подключен внешний источник питания.
    /// </summary>
    public static string PowerDeviceModeDescription
    {
        get
        {
            return ResourceManager.GetString("PowerDeviceModeDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Отключено.
    /// </summary>
    public static string PowerOff
    {
        get
        {
            return ResourceManager.GetString("PowerOff", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Отключено.
    /// </summary>
    public static string PowerOffState
    {
        get
        {
            // This entry is separate from the PowerOff entry although both texts now read the
            // same. Each key resolves on its own, so translations may diverge.
            return ResourceManager.GetString("PowerOffState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включено.
    /// </summary>
    public static string PowerOn
    {
        get
        {
            return ResourceManager.GetString("PowerOn", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Включено.
    /// </summary>
    public static string PowerOnState
    {
        get
        {
            // This entry is kept apart from the PowerOn entry in the same way, so the two can be
            // translated differently.
            return ResourceManager.GetString("PowerOnState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Электропитание.
    /// </summary>
    public static string PowerSupples
    {
        get
        {
            return ResourceManager.GetString("PowerSupples", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Электропитание.
    /// </summary>
    public static string PowerSupplies
    {
        get
        {
            // This is a separate key from PowerSupples. Both must exist in the resource file, or
            // the one that is missing returns null.
            return ResourceManager.GetString("PowerSupplies", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Предварительная пыль.
    /// </summary>
    public static string PreDust
    {
        get
        {
            return ResourceManager.GetString("PreDust", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Предварительный запуск пуска пыли.
    /// </summary>
    public static string PreDustState
    {
        get
        {
            return ResourceManager.GetString("PreDustState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Печать.
    /// </summary>
    public static string Print
    {
        get
        {
            return ResourceManager.GetString("Print", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Печатать на белом.
    /// </summary>
    public static string PrintBlack
    {
        get
        {
            return ResourceManager.GetString("PrintBlack", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Печатать на чёрном.
    /// </summary>
    public static string PrintWhite
    {
        get
        {
            return ResourceManager.GetString("PrintWhite", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос.
    /// </summary>
    public static string Progress
    {
        get
        {
            return ResourceManager.GetString("Progress", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос приборки.
    /// </summary>
    public static string ProgressBarText
    {
        get
        {
            return ResourceManager.GetString("ProgressBarText", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос адресов.
    /// </summary>
    public static string ProgressBarZonesText
    {
        get
        {
            return ResourceManager.GetString("ProgressBarZonesText", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос информации с прибора.
    /// </summary>
    public static string ProgressGetDeviceInfo
    {
        get
        {
            return ResourceManager.GetString("ProgressGetDeviceInfo", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос события.
    /// </summary>
    public static string ProgressGetEvents
    {
        get
        {
            return ResourceManager.GetString("ProgressGetEvents", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Опрос устройства.
    /// </summary>
    public static string ProgressGetText
    {
        get
        {
            return ResourceManager.GetString("ProgressGetText", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Отчеты по защищаемым зонам.
    /// </summary>
    public static string ProtectedZoneReports
    {
        get
        {
            return ResourceManager.GetString("ProtectedZoneReports", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ИП 220.
    /// </summary>
    public static string PS_220Name
    {
        get
        {
            return ResourceManager.GetString("PS_220Name", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ИП АБ.
    /// </summary>
    public static string PS_AKBName
    {
        get
        {
            return ResourceManager.GetString("PS_AKBName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ИП (основной).
    /// </summary>
    public static string PS_GeneralName
    {
        get
        {
            return ResourceManager.GetString("PS_GeneralName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ИП 220 Выход.
    /// </summary>
    public static string PS_OutName
    {
        get
        {
            return ResourceManager.GetString("PS_OutName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ИП.
    /// </summary>
    public static string PS_VzlomName
    {
        get
        {
            return ResourceManager.GetString("PS_VzlomName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сочетание клавиш для перевода клавиатуры в режим программирования.
    /// </summary>
    public static string PS12Description
    {
        get
        {
            return ResourceManager.GetString("PS12Description", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Кнопка выбора.
    /// </summary>
    public static string PS12Name
    {
        get
        {
            return ResourceManager.GetString("PS12Name", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Снятие зоны.
    /// </summary>
    public static string PSCaseOpening
    {
        get
        {
            return ResourceManager.GetString("PSCaseOpening", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Источник питания.
    /// </summary>
    public static string PSDescription
    {
        get
        {
            return ResourceManager.GetString("PSDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на ИП.
    /// </summary>
    public static string PSName
    {
        get
        {
            return ResourceManager.GetString("PSName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Количество связанных зон в приборе должно быть четным.
    /// </summary>
    public static string QuantityOfBoundZonesError
    {
        get
        {
            return ResourceManager.GetString("QuantityOfBoundZonesError", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Запросы.
    /// </summary>
    public static string QueryCommands
    {
        get
        {
            return ResourceManager.GetString("QueryCommands", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Клавиша.
    /// </summary>
    public static string RangeKey
    {
        get
        {
            return ResourceManager.GetString("RangeKey", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Индикакция входов.
    /// </summary>
    public static string RangeKeyEntry
    {
        get
        {
            return ResourceManager.GetString("RangeKeyEntry", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Индикация выходов.
    /// </summary>
    public static string RangeKeyExit
    {
        get
        {
            return ResourceManager.GetString("RangeKeyExit", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Индикация групп.
    /// </summary>
    public static string RangeKeyGroup
    {
        get
        {
            return ResourceManager.GetString("RangeKeyGroup", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Индикация лучей.
    /// </summary>
    public static string RangeKeyRay
    {
        get
        {
            return ResourceManager.GetString("RangeKeyRay", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Диапазон входов.
    /// </summary>
    public static string RangeLedEntry
    {
        get
        {
            return ResourceManager.GetString("RangeLedEntry", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Диапазон выходов.
    /// </summary>
    public static string RangeLedExit
    {
        get
        {
            return ResourceManager.GetString("RangeLedExit", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Диапазон групп.
    /// </summary>
    public static string RangeLedGroup
    {
        get
        {
            return ResourceManager.GetString("RangeLedGroup", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Диапазон лучей.
    /// </summary>
    public static string RangeLedRay
    {
        get
        {
            return ResourceManager.GetString("RangeLedRay", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Диапазон номеров серийных линий приемника.
    /// </summary>
    public static string RangeSerial
    {
        get
        {
            return ResourceManager.GetString("RangeSerial", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Луч.
    /// </summary>
    public static string Ray
    {
        get
        {
            return ResourceManager.GetString("Ray", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Луч и лучи.
    /// </summary>
    public static string RayAndGroup
    {
        get
        {
            return ResourceManager.GetString("RayAndGroup", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Луч в C не работает.
    /// </summary>
    public static string RayCNotWorking
    {
        get
        {
            return ResourceManager.GetString("RayCNotWorking", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Состояние луча.
    /// </summary>
    public static string RayConditionElement
    {
        get
        {
            return ResourceManager.GetString("RayConditionElement", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Индикация зоны.
    /// </summary>
    public static string RayDescription
    {
        get
        {
            return ResourceManager.GetString("RayDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Лучи.
    /// </summary>
    public static string Rays
    {
        get
        {
            return ResourceManager.GetString("Rays", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на  Включить одно короткое мигание с паузой.
    /// </summary>
    public static string RayStartSignal
    {
        get
        {
            return ResourceManager.GetString("RayStartSignal", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на В луче есть устройства с неверными настройками внутреннего индикатора: {0}.
    /// </summary>
    public static string RayWithWrongInternalLedSettingsDevices
    {
        get
        {
            // The {0} placeholder is filled by the caller through string.Format. A text without
            // the placeholder would silently drop the argument.
            return ResourceManager.GetString("RayWithWrongInternalLedSettingsDevices", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Считать.
    /// </summary>
    public static string Read
    {
        get
        {
            return ResourceManager.GetString("Read", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Считать конфигурацию.
    /// </summary>
    public static string ReadConfig
    {
        get
        {
            return ResourceManager.GetString("ReadConfig", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Устройство.
    /// </summary>
    public static string ReadDevice
    {
        get
        {
            return ResourceManager.GetString("ReadDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Возникла ошибка при чтении конфигурации с прибора.
    /// </summary>
    public static string ReadFail
    {
        get
        {
            return ResourceManager.GetString("ReadFail", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Считывание с устройства.
    /// </summary>
    public static string ReadProgressDevice
    {
        get
        {
            return ResourceManager.GetString("ReadProgressDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Конфигурация успешно считана с прибора.
    /// </summary>
    public static string ReadSuccess
    {
        get
        {
            return ResourceManager.GetString("ReadSuccess", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Интервал повторных запросов (сек):.
    /// </summary>
    public static string ReaskTime
    {
        get
        {
            return ResourceManager.GetString("ReaskTime", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Интервал повторных запросов (мин):.
    /// </summary>
    public static string ReaskTimePartition
    {
        get
        {
            return ResourceManager.GetString("ReaskTimePartition", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Красный.
    /// </summary>
    public static string RedLedColor
    {
        get
        {
            return ResourceManager.GetString("RedLedColor", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вернуть.
    /// </summary>
    public static string Redo
    {
        get
        {
            return ResourceManager.GetString("Redo", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Вернуть.
    /// </summary>
    public static string RedoToolTip
    {
        get
        {
            // This is a separate key from Redo, so a tooltip text can differ from the command text
            // without touching the other.
            return ResourceManager.GetString("RedoToolTip", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Справка по устройствам.
    /// </summary>
    public static string Reference
    {
        get
        {
            return ResourceManager.GetString("Reference", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Регистр.
    /// </summary>
    public static string Register
    {
        get
        {
            return ResourceManager.GetString("Register", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Регистры.
    /// </summary>
    public static string Registers
    {
        get
        {
            return ResourceManager.GetString("Registers", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Переинициализация.
    /// </summary>
    public static string ReInit
    {
        get
        {
            return ResourceManager.GetString("ReInit", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Реле внимания.
    /// </summary>
    public static string RelayAttention
    {
        get
        {
            return ResourceManager.GetString("RelayAttention", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Реле неисправности.
    /// </summary>
    public static string RelayDefect
    {
        get
        {
            return ResourceManager.GetString("RelayDefect", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Реле пожара.
    /// </summary>
    public static string RelayFire
    {
        get
        {
            return ResourceManager.GetString("RelayFire", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Удалить.
    /// </summary>
    public static string Remove
    {
        get
        {
            return ResourceManager.GetString("Remove", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Удалить элемент действия.
    /// </summary>
    public static string RemoveActionScriptElement
    {
        get
        {
            return ResourceManager.GetString("RemoveActionScriptElement", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Удалить элемент условия.
    /// </summary>
    public static string RemoveConditionScriptElement
    {
        get
        {
            return ResourceManager.GetString("RemoveConditionScriptElement", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Удаление устройства.
    /// </summary>
    public static string RemoveDevice
    {
        get
        {
            return ResourceManager.GetString("RemoveDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Отчет.
    /// </summary>
    public static string Report
    {
        get
        {
            return ResourceManager.GetString("Report", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Отчет по защищаемым зонам создан.
    /// </summary>
    public static string ReportCreationComplete
    {
        get
        {
            return ResourceManager.GetString("ReportCreationComplete", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Создание отчета по защищаемым зонам.
    /// </summary>
    public static string ReportCreationTitle
    {
        get
        {
            return ResourceManager.GetString("ReportCreationTitle", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Создание отчета по приборам.
    /// </summary>
    public static string ReporterMessage
    {
        get
        {
            return ResourceManager.GetString("ReporterMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Файл используется другим процессом.
    ///Закройте файл, который открыт в другой программе и повторите операцию.
    ///
    ///Для продолжения нажмите кнопку &quot;ОК&quot;, для отмены и вывода подробного сообщения - кнопку &quot;Отмена&quot;..
    /// </summary>
    public static string ReportFileIsAlreadyInUseError
    {
        get
        {
            // The stored text spans several lines. Its line breaks come from the resource value
            // itself and are returned unchanged.
            return ResourceManager.GetString("ReportFileIsAlreadyInUseError", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Создание отчета прервано из-за непредвиденной ошибки..
    /// </summary>
    public static string ReportFileUnknownError
    {
        get
        {
            return ResourceManager.GetString("ReportFileUnknownError", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Адрес защищаемой зоны.
    /// </summary>
    public static string ReportFireZoneAddress
    {
        get
        {
            return ResourceManager.GetString("ReportFireZoneAddress", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Алгоритм.
    /// </summary>
    public static string ReportFireZoneAlgorithm
    {
        get
        {
            return ResourceManager.GetString("ReportFireZoneAlgorithm", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Название защищаемой зоны.
    /// </summary>
    public static string ReportFireZoneName
    {
        get
        {
            return ResourceManager.GetString("ReportFireZoneName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Адрес прибора.
    /// </summary>
    public static string ReportPanelAddress
    {
        get
        {
            return ResourceManager.GetString("ReportPanelAddress", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Название прибора.
    /// </summary>
    public static string ReportPanelName
    {
        get
        {
            return ResourceManager.GetString("ReportPanelName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Название и адрес прибора.
    /// </summary>
    public static string ReportPanelNameAddress
    {
        get
        {
            return ResourceManager.GetString("ReportPanelNameAddress", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Тип прибора.
    /// </summary>
    public static string ReportPanelType
    {
        get
        {
            return ResourceManager.GetString("ReportPanelType", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Адрес зоны.
    /// </summary>
    public static string ReportProtectedZoneAddress
    {
        get
        {
            return ResourceManager.GetString("ReportProtectedZoneAddress", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Название зоны.
    /// </summary>
    public static string ReportProtectedZoneName
    {
        get
        {
            return ResourceManager.GetString("ReportProtectedZoneName", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Тип зоны.
    /// </summary>
    public static string ReportProtectedZoneType
    {
        get
        {
            return ResourceManager.GetString("ReportProtectedZoneType", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Отчеты.
    /// </summary>
    public static string Reports
    {
        get
        {
            return ResourceManager.GetString("Reports", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Запросы.
    /// </summary>
    public static string Requests
    {
        get
        {
            return ResourceManager.GetString("Requests", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Повторные запросы.
    /// </summary>
    public static string ReRequest
    {
        get
        {
            return ResourceManager.GetString("ReRequest", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Количество повторных запросов болоняется до восстановления.
    /// </summary>
    public static string ReRequestState
    {
        get
        {
            return ResourceManager.GetString("ReRequestState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Интервал:.
    /// </summary>
    public static string ReRequestTime
    {
        get
        {
            return ResourceManager.GetString("ReRequestTime", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Настройки резервирования.
    /// </summary>
    public static string ReserveGroupsSettings
    {
        get
        {
            return ResourceManager.GetString("ReserveGroupsSettings", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Резервировать светодиоды.
    /// </summary>
    public static string ReservGroups
    {
        get
        {
            return ResourceManager.GetString("ReservGroups", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Если включено, то светодиоды работают кластерами, при выключении - каждый светодиод отдельно..
    /// </summary>
    public static string ReservGroupsToolTip
    {
        get
        {
            return ResourceManager.GetString("ReservGroupsToolTip", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сброс.
    /// </summary>
    public static string Reset
    {
        get
        {
            return ResourceManager.GetString("Reset", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сброс активен в сценарии прибора..
    /// </summary>
    public static string ResetAll_PanelScriptActive
    {
        get
        {
            return ResourceManager.GetString("ResetAll_PanelScriptActive", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Общий сброс.
    /// </summary>
    public static string ResetAllCommand
    {
        get
        {
            return ResourceManager.GetString("ResetAllCommand", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Общий сброс.
    /// </summary>
    public static string ResetAllDescription
    {
        get
        {
            // This key is distinct from ResetAllCommand. A caller that wants the description text
            // must read this key, not the command key.
            return ResourceManager.GetString("ResetAllDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Нормализовать все.
    /// </summary>
    public static string ResetButton
    {
        get
        {
            return ResourceManager.GetString("ResetButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сброс.
    /// </summary>
    public static string ResetCommand
    {
        get
        {
            return ResourceManager.GetString("ResetCommand", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сбрасывать счетчики автоматически.
    /// </summary>
    public static string ResetCounting
    {
        get
        {
            return ResourceManager.GetString("ResetCounting", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сброс.
    /// </summary>
    public static string ResetDescription
    {
        get
        {
            return ResourceManager.GetString("ResetDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сбросить действия в зоне.
    /// </summary>
    public static string ResetZoneAction
    {
        get
        {
            return ResourceManager.GetString("ResetZoneAction", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сбросить действия всех зон.
    /// </summary>
    public static string ResetZoneAllAction
    {
        get
        {
            return ResourceManager.GetString("ResetZoneAllAction", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сбросить действия всех зон ключом.
    /// </summary>
    public static string ResetZoneAllKeyAction
    {
        get
        {
            return ResourceManager.GetString("ResetZoneAllKeyAction", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Сбросить действия в зоне ключом.
    /// </summary>
    public static string ResetZoneKeyAction
    {
        get
        {
            return ResourceManager.GetString("ResetZoneKeyAction", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Восстановить автовключение двери.
    /// </summary>
    public static string RestoreAutoOnDoor
    {
        get
        {
            return ResourceManager.GetString("RestoreAutoOnDoor", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Если дверь открыта по ключу, то питание исполнительных устройств будет восстановлено через 1 минуту. 
    ///Таймер не перезапускается при открытии двери ключом от 2-ой и более раз..
    /// </summary>
    public static string RestoreAutoOnDoorToolTip
    {
        get
        {
            // The stored text spans two lines. Its line break is part of the resource value and is
            // returned unchanged.
            return ResourceManager.GetString("RestoreAutoOnDoorToolTip", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Восстановленная линия 1.
    /// </summary>
    public static string RestoredLine1
    {
        get
        {
            return ResourceManager.GetString("RestoredLine1", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Восстановленная линия 2.
    /// </summary>
    public static string RestoredLine2
    {
        get
        {
            return ResourceManager.GetString("RestoredLine2", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Восстановленные линии.
    /// </summary>
    public static string RestoredLines
    {
        get
        {
            return ResourceManager.GetString("RestoredLines", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Восстановленные линии после входа на мост.
    /// </summary>
    public static string RestoredLinesAfterLeak
    {
        get
        {
            return ResourceManager.GetString("RestoredLinesAfterLeak", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Восстановить пользователя.
    /// </summary>
    public static string RestoreUserControl
    {
        get
        {
            return ResourceManager.GetString("RestoreUserControl", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Один короткий импульс.
    /// </summary>
    public static string ResumeStartRestart
    {
        get
        {
            return ResourceManager.GetString("ResumeStartRestart", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Возвращенное состояние.
    /// </summary>
    public static string ReturnState
    {
        get
        {
            return ResourceManager.GetString("ReturnState", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Возвращенное состояние.
    /// </summary>
    public static string ReturnStateDevice
    {
        get
        {
            return ResourceManager.GetString("ReturnStateDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Повышение пожара.
    /// </summary>
    public static string RiseFire
    {
        get
        {
            return ResourceManager.GetString("RiseFire", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Устройство.
    /// </summary>
    public static string RootDevice
    {
        get
        {
            return ResourceManager.GetString("RootDevice", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Устройства.
    /// </summary>
    public static string RootDevices
    {
        get
        {
            return ResourceManager.GetString("RootDevices", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Список устройств.
    /// </summary>
    public static string RootDevicesDescriptions
    {
        get
        {
            return ResourceManager.GetString("RootDevicesDescriptions", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Кругов.
    /// </summary>
    public static string RoundClock
    {
        get
        {
            return ResourceManager.GetString("RoundClock", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Принять патруль после:.
    /// </summary>
    public static string RoundClockPrompt
    {
        get
        {
            return ResourceManager.GetString("RoundClockPrompt", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Обрыв выносного конвертора.
    /// </summary>
    public static string RS485LoopBreak
    {
        get
        {
            return ResourceManager.GetString("RS485LoopBreak", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Норма выносного конвертора.
    /// </summary>
    public static string RS485LoopOk
    {
        get
        {
            return ResourceManager.GetString("RS485LoopOk", resourceCulture);
        }
    }

    /// <summary>
    ///   Ищет локализованную строку, похожую на Режим работы устройства при замыкания линии на массу.
    /// </summary>
    public static string RSDSHADescription
    {
        get
        {
            return ResourceManager.GetString("RSDSHADescription", resourceCulture);
        }
    }
}
