namespace TallaRen.Vesta.Common
{
    using System;

    /// <summary>
    /// Localizable texts class.
    /// </summary>
    public partial class ResManager
    {
        /// <summary>
        /// This key has no summary text, so the displayed value comes only from the resource files
        /// for the active culture.
        /// </summary>
        public static string Empty
        {
            get
            {
                // Each getter looks its text up anew on every read and caches nothing here, so a
                // changed culture shows on the next read. The key string must match the resource
                // name exactly, including case, because GetString compares names with case
                // sensitivity by default.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Empty", resourceCulture);
            }
        }

        /// <summary>
        ///   Порожня конфігурація
        /// </summary>
        public static string EmptyConfig
        {
            get
            {
                // If no resource file along the culture fallback chain holds this key, GetString
                // returns null, and callers that concatenate or measure the text must allow for
                // that.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EmptyConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Порожня конфігурація Modbus
        /// </summary>
        public static string EmptyModbusConfig
        {
            get
            {
                // The property name and the key string are separate. Renaming the property is
                // safe, but changing the key string breaks the link to every translated resource
                // file.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EmptyModbusConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Порожньої конфігурації скрипту
        /// </summary>
        public static string EmptyScriptElements
        {
            get
            {
                // When resourceCulture is null, GetString resolves against the current UI culture
                // of the calling thread. The same property can therefore return different
                // languages on different threads.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EmptyScriptElements", resourceCulture);
            }
        }

        /// <summary>
        ///   У проекті немає жодного розділу!
        /// </summary>
        public static string EmptyZone
        {
            get
            {
                // The text is returned exactly as stored, with no trimming or formatting, so any
                // punctuation inside it reaches the caller unchanged.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EmptyZone", resourceCulture);
            }
        }

        /// <summary>
        ///   Вмикати сповіщення після неуспішного змінювання стану
        /// </summary>
        public static string EnableAlarmAfterBad
        {
            get
            {
                // Lookups fall back from the specific culture to its neutral culture and then to
                // the invariant resources. A key missing in one language shows the fallback text
                // rather than failing.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EnableAlarmAfterBad", resourceCulture);
            }
        }

        /// <summary>
        ///   Автоматичне перезводнення
        /// </summary>
        public static string EnableAutoRearm
        {
            get
            {
                // The lookup is read-only and keeps no state here, so concurrent reads from
                // several threads need no locking in this class.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EnableAutoRearm", resourceCulture);
            }
        }

        /// <summary>
        ///   Скидання ШЛ при скиданні пристрою
        /// </summary>
        public static string EnableResetShl
        {
            get
            {
                // The key matches the property name here. This is why searching the code for the
                // key string finds both the accessor and its resource entries.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EnableResetShl", resourceCulture);
            }
        }

        /// <summary>
        ///   Вкажіть пароль
        /// </summary>
        public static string EnterPassword
        {
            get
            {
                // Each read does a fresh resource lookup. Callers in tight loops may hold the
                // returned string locally instead of re-reading the property.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EnterPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Вхід
        /// </summary>
        public static string Entry
        {
            get
            {
                // This key is distinct from Exit and Exits. Each key can be translated separately
                // even where the texts coincide in one language.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Entry", resourceCulture);
            }
        }

        /// <summary>
        ///   Задержка входа
        /// </summary>
        public static string EntryDelay
        {
            get
            {
                // This key holds the label only. Any delay value shown beside it has to be
                // formatted by the caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EntryDelay", resourceCulture);
            }
        }

        /// <summary>
        ///   входа?
        /// </summary>
        public static string EntryDelayPrompt
        {
            get
            {
                // The stored text is a fragment that starts in lower case and ends with a question
                // mark. It is meant to be appended to other text, so translations must stay
                // joinable at that position.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EntryDelayPrompt", resourceCulture);
            }
        }

        /// <summary>
        ///   Охранно-входные устройства
        /// </summary>
        public static string EntryDevices
        {
            get
            {
                // This key is separate from ExitDevices and ExitDevicesFire, so the entry and exit
                // device lists can be labelled independently.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EntryDevices", resourceCulture);
            }
        }

        /// <summary>
        ///   Мод. входа/выхода
        /// </summary>
        public static string EntryExitModule
        {
            get
            {
                // The stored text is abbreviated. Translations should stay short if the label is
                // shown in narrow columns.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EntryExitModule", resourceCulture);
            }
        }

        /// <summary>
        ///   Мод. входа
        /// </summary>
        public static string EntryModule
        {
            get
            {
                // This key is paired with ExitModule. Keeping the two keys parallel keeps the
                // entry and exit labels consistent.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EntryModule", resourceCulture);
            }
        }

        /// <summary>
        ///   входа. \nКак сгенерировать права для раздела
        /// </summary>
        public static string EntryValidationForZone
        {
            get
            {
                // The stored text contains a literal backslash-n sequence. Whether it becomes a
                // line break depends on how the resource value was stored and on the caller, not
                // on this accessor.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EntryValidationForZone", resourceCulture);
            }
        }

        /// <summary>
        ///   Було введено той самий пароль
        /// </summary>
        public static string EqualPassword
        {
            get
            {
                // The lookup returns only the message. Comparing the two passwords happens
                // elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EqualPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Очистити конфігурацію
        /// </summary>
        public static string EraseConfig
        {
            get
            {
                // The key names an action label. Any confirmation before erasing the configuration
                // is outside this accessor.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EraseConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка
        /// </summary>
        public static string Error
        {
            get
            {
                // Error and ErrorMessageBoxTitle may hold the same text, but they stay separate
                // keys so a dialog title can be translated differently from an inline label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Error", resourceCulture);
            }
        }

        /// <summary>
        ///   В разделе 
        /// </summary>
        public static string ErrorAccessKeyDevices
        {
            get
            {
                // The stored text ends in a trailing space. It reads as the start of a sentence
                // that the caller completes, so a translation must keep that trailing space.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAccessKeyDevices", resourceCulture);
            }
        }

        /// <summary>
        /// No summary is given for this key. Its text and its presence in each language come only
        /// from the resource files.
        /// </summary>
        public static string ErrorAccessKeyKeyboards
        {
            get
            {
                // A missing key here yields null from GetString rather than an exception.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAccessKeyKeyboards", resourceCulture);
            }
        }

        /// <summary>
        /// No summary is given for this key. Check the resource files before assuming its wording.
        /// </summary>
        public static string ErrorAccessKeyKeys
        {
            get
            {
                // The key sits in the ErrorAccessKey family. It is looked up the same way as the
                // other members of that family and shares no text with them.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAccessKeyKeys", resourceCulture);
            }
        }

        /// <summary>
        ///   В имени ключа доступа отсутствует слово "АДРЕС"
        /// </summary>
        public static string ErrorAccessKeyName
        {
            get
            {
                // The stored text quotes a word in capitals. Any code that checks key names for
                // that word does so elsewhere, and changing the translation does not change that
                // check.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAccessKeyName", resourceCulture);
            }
        }

        /// <summary>
        ///   В разделе 
        /// </summary>
        public static string ErrorAccessKeyPanels
        {
            get
            {
                // This key also ends with a trailing space, like ErrorAccessKeyDevices. Callers
                // append further text after it.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAccessKeyPanels", resourceCulture);
            }
        }

        /// <summary>
        /// No summary is given for this key.
        /// </summary>
        public static string ErrorAccessKeyZones
        {
            get
            {
                // A missing key here yields null from GetString.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAccessKeyZones", resourceCulture);
            }
        }

        /// <summary>
        ///   Кількість зон перевищує 32.
        /// </summary>
        public static string ErrorAutoformingZone
        {
            get
            {
                // The limit of 32 appears only inside the message text. Changing the limit
                // enforced elsewhere would not update this wording automatically.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorAutoformingZone", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості кнопок на клавіатурі
        /// </summary>
        public static string ErrorButtons
        {
            get
            {
                // ErrorButtons and ErrorNoKeys may read alike in one language, but they are
                // separate keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorButtons", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка тека конфігурації
        /// </summary>
        public static string ErrorConfig
        {
            get
            {
                // The lookup returns only a message. It performs no check on the configuration
                // itself.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка події
        /// </summary>
        public static string ErrorEvent
        {
            get
            {
                // This key holds a generic caption. Any detail about the failing event must be
                // added by the caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorEvent", resourceCulture);
            }
        }

        /// <summary>
        ///   Файл не создан
        /// </summary>
        public static string ErrorFileHasNotBeenCreated
        {
            get
            {
                // The lookup returns only the message. The file operation that failed happens
                // elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorFileHasNotBeenCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка клавіатури
        /// </summary>
        public static string ErrorKeyboard
        {
            get
            {
                // ErrorKeyboard, ErrorKeyboardConfig and ErrorKeyboardKeyConfig are independent
                // keys, even though their names share a prefix.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorKeyboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Конфігурація клавіатури
        /// </summary>
        public static string ErrorKeyboardConfig
        {
            get
            {
                // Despite the Error prefix in its name, this key is returned as stored, like every
                // other key here.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorKeyboardConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Неправильне визначення кнопки.
        /// </summary>
        public static string ErrorKeyboardKeyConfig
        {
            get
            {
                // The stored text ends with a full stop. Callers that append more text should
                // allow for it.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorKeyboardKeyConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості індикаторів на клавіатурі
        /// </summary>
        public static string ErrorLeds
        {
            get
            {
                // This message is meant to be shown while keyboard settings are checked. The count
                // being checked is not part of the text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorLeds", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка
        /// </summary>
        public static string ErrorMessageBoxTitle
        {
            get
            {
                // This key is separate from Error so that dialog captions can be changed without
                // affecting inline labels.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorMessageBoxTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості входів на клавіатурі 
        /// </summary>
        public static string ErrorNoEntries
        {
            get
            {
                // The stored text ends with a trailing space. Callers append further text after
                // it.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoEntries", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості виходів на клавіатурі
        /// </summary>
        public static string ErrorNoExits
        {
            get
            {
                // This key pairs with ErrorNoEntries. Keep the two texts parallel across
                // languages.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoExits", resourceCulture);
            }
        }

        /// <summary>
        ///   Недостатньо елементів для формування
        /// </summary>
        public static string ErrorNoGroups
        {
            get
            {
                // The lookup returns only the message. The check for too few elements is done
                // elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoGroups", resourceCulture);
            }
        }

        /// <summary>
        ///   Не визначені настройки для клавіатури
        /// </summary>
        public static string ErrorNoKeyboards
        {
            get
            {
                // This key is looked up like every other one here and returns null if the resource
                // is missing.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoKeyboards", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості кнопок на клавіатурі
        /// </summary>
        public static string ErrorNoKeys
        {
            get
            {
                // ErrorNoKeys and ErrorButtons are distinct resource names that may carry the same
                // wording.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoKeys", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості панелей
        /// </summary>
        public static string ErrorNoPanels
        {
            get
            {
                // ErrorNoPanels and ErrorSections are independent keys. Their wording overlaps but
                // they can be translated separately.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoPanels", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка кількості променів
        /// </summary>
        public static string ErrorNoRays
        {
            get
            {
                // This key names the count of rays in the message text only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorNoRays", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка панелі
        /// </summary>
        public static string ErrorPanel
        {
            get
            {
                // This key holds a generic caption. Any detail about the panel is added by the
                // caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorPanel", resourceCulture);
            }
        }

        /// <summary>
        /// No summary is given for this key.
        /// </summary>
        public static string ErrorSectionKeys
        {
            get
            {
                // A missing key here yields null from GetString.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorSectionKeys", resourceCulture);
            }
        }

        /// <summary>
        ///   кількість панелей
        /// </summary>
        public static string ErrorSections
        {
            get
            {
                // The stored text starts in lower case, which marks it as a fragment placed after
                // other text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorSections", resourceCulture);
            }
        }

        /// <summary>
        ///   Помилка запису конфігурації
        /// </summary>
        public static string ErrorWriteConfig
        {
            get
            {
                // The lookup returns only the message. The write itself and its failure handling
                // are elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ErrorWriteConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   О
        /// </summary>
        public static string EShort
        {
            get
            {
                // This key holds a one-letter abbreviation. Translations must stay one or two
                // characters wide to fit where it is shown.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("EShort", resourceCulture);
            }
        }

        /// <summary>
        ///    Події
        /// </summary>
        public static string Events
        {
            get
            {
                // The stored text begins with a leading space that separates it from preceding
                // text, and that space is part of the value.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Events", resourceCulture);
            }
        }

        /// <summary>
        ///   Виконати
        /// </summary>
        public static string Execute
        {
            get
            {
                // This key holds a command label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Execute", resourceCulture);
            }
        }

        /// <summary>
        ///   Вихід
        /// </summary>
        public static string Exit
        {
            get
            {
                // Exit and Exits are separate keys for the singular and plural labels.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        /// <summary>
        ///   Акт.
        /// </summary>
        public static string ExitActiveState
        {
            get
            {
                // This key pairs with ExitOffState. The two abbreviated state labels should stay
                // comparable in length.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitActiveState", resourceCulture);
            }
        }

        /// <summary>
        ///   Задержка выхода
        /// </summary>
        public static string ExitDelay
        {
            get
            {
                // This key holds the label only. The delay value shown beside it is formatted by
                // the caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitDelay", resourceCulture);
            }
        }

        /// <summary>
        ///   выхода?
        /// </summary>
        public static string ExitDelayPrompt
        {
            get
            {
                // This key is the exit counterpart of EntryDelayPrompt. It is a lower-case
                // fragment ending with a question mark, appended to other text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitDelayPrompt", resourceCulture);
            }
        }

        /// <summary>
        ///   Охранно-выходные устройства
        /// </summary>
        public static string ExitDevices
        {
            get
            {
                // This key is kept apart from ExitDevicesFire so that security and fire output
                // lists can be labelled separately.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitDevices", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожарные выходные устройства
        /// </summary>
        public static string ExitDevicesFire
        {
            get
            {
                // This key labels fire output devices as opposed to the security ones under
                // ExitDevices.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitDevicesFire", resourceCulture);
            }
        }

        /// <summary>
        ///   Сигнал выхода (ОБЩИЙ)
        /// </summary>
        public static string ExitGeneralTypeSignal
        {
            get
            {
                // ExitGeneralTypeSignal, ExitGroupTypeSignal, ExitRayTypeSignal and
                // ExitRayGroupTypeSignal form one set. They differ only in the bracketed
                // qualifier, and the four keys must stay distinct.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitGeneralTypeSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Сигнал выхода (ГРУПП)
        /// </summary>
        public static string ExitGroupTypeSignal
        {
            get
            {
                // This is the group member of the exit signal label set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitGroupTypeSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Мод. выхода
        /// </summary>
        public static string ExitModule
        {
            get
            {
                // This key is paired with EntryModule.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitModule", resourceCulture);
            }
        }

        /// <summary>
        ///   Не акт.
        /// </summary>
        public static string ExitOffState
        {
            get
            {
                // This key pairs with ExitActiveState.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitOffState", resourceCulture);
            }
        }

        /// <summary>
        ///   Сигнал выхода (ЛУЧ-ГРУППа)
        /// </summary>
        public static string ExitRayGroupTypeSignal
        {
            get
            {
                // This is the ray-group member of the exit signal label set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitRayGroupTypeSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Сигнал выхода (ЛУЧ)
        /// </summary>
        public static string ExitRayTypeSignal
        {
            get
            {
                // This is the ray member of the exit signal label set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitRayTypeSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Выхід
        /// </summary>
        public static string Exits
        {
            get
            {
                // This key is the plural counterpart of Exit.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Exits", resourceCulture);
            }
        }

        /// <summary>
        ///   Настройки сигнала выхода
        /// </summary>
        public static string ExitSignalSettings
        {
            get
            {
                // This key holds a section heading only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitSignalSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   выхода. \nКак сгенерировать права для раздела
        /// </summary>
        public static string ExitValidationForZone
        {
            get
            {
                // Like EntryValidationForZone, the stored text holds a literal backslash-n
                // sequence and begins as a fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExitValidationForZone", resourceCulture);
            }
        }

        /// <summary>
        ///   Розгорнути всі вузли
        /// </summary>
        public static string ExpandAllNodes
        {
            get
            {
                // ExpandAllNodes, ExpandTree and ExpandTreeDescription are separate keys for the
                // command, its toggle label and its tooltip.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExpandAllNodes", resourceCulture);
            }
        }

        /// <summary>
        ///   Розгорнути дерево/Згорнути все
        /// </summary>
        public static string ExpandTree
        {
            get
            {
                // The slash in the text shows that one label serves both states of a toggle.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExpandTree", resourceCulture);
            }
        }

        /// <summary>
        ///   Розгорнути/Згорнути всі вузли дерева
        /// </summary>
        public static string ExpandTreeDescription
        {
            get
            {
                // This is the longer description paired with ExpandTree.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExpandTreeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Экспорт
        /// </summary>
        public static string Export
        {
            get
            {
                // This key holds a generic export label. The format-specific labels follow as
                // their own keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Export", resourceCulture);
            }
        }

        /// <summary>
        ///   Экспорт состояний устройств
        /// </summary>
        public static string ExportDeviceStates
        {
            get
            {
                // This key holds the label only. The export of device states happens elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExportDeviceStates", resourceCulture);
            }
        }

        /// <summary>
        ///   Фильтр:
        /// </summary>
        public static string ExportFilter
        {
            get
            {
                // The stored text ends with a colon, so a value is expected right after it on the
                // same line.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExportFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Экспортировать в CSV-файл
        /// </summary>
        public static string ExportToCSV
        {
            get
            {
                // ExportToCSV, ExportToPDF, ExportToXLSX and ExportToXML differ only in the format
                // name. Each remains a separate key per language.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExportToCSV", resourceCulture);
            }
        }

        /// <summary>
        ///   Экспортировать в PDF-файл
        /// </summary>
        public static string ExportToPDF
        {
            get
            {
                // This is the PDF member of the export label set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExportToPDF", resourceCulture);
            }
        }

        /// <summary>
        ///   Экспортировать в XLSX-файл
        /// </summary>
        public static string ExportToXLSX
        {
            get
            {
                // This is the XLSX member of the export label set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExportToXLSX", resourceCulture);
            }
        }

        /// <summary>
        ///   Экспортировать в XML-файл
        /// </summary>
        public static string ExportToXML
        {
            get
            {
                // This is the XML member of the export label set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExportToXML", resourceCulture);
            }
        }

        /// <summary>
        ///   Внешние устройства в приборах
        /// </summary>
        public static string ExternalDevicesInPanels
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExternalDevicesInPanels", resourceCulture);
            }
        }

        /// <summary>
        ///   Внешние связи
        /// </summary>
        public static string ExternalRelations
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ExternalRelations", resourceCulture);
            }
        }

        /// <summary>
        ///   Отказ адреса
        /// </summary>
        public static string FailAddressState
        {
            get
            {
                // This key holds a device state label. It is looked up like the other state labels
                // in this class.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailAddressState", resourceCulture);
            }
        }

        /// <summary>
        ///   Задержка сигнала неисправности
        /// </summary>
        public static string FailureDelay
        {
            get
            {
                // The Failure keys that follow describe separate settings. Each has its own key
                // even where the words overlap.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureDelay", resourceCulture);
            }
        }

        /// <summary>
        ///   Формирование сигнала неисправности
        /// </summary>
        public static string FailureGermSignal
        {
            get
            {
                // This key labels a setting and holds no value.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureGermSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Неисправность при вспом.пит. (ПВН)
        /// </summary>
        public static string FailureIfAuxFailure
        {
            get
            {
                // FailureIfAuxFailure and FailureIfReserveFailure are parallel labels that differ
                // in the power source they name.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureIfAuxFailure", resourceCulture);
            }
        }

        /// <summary>
        ///   Неисправность при резерв. пит. (ПВН)
        /// </summary>
        public static string FailureIfReserveFailure
        {
            get
            {
                // This is the reserve-power counterpart of FailureIfAuxFailure.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureIfReserveFailure", resourceCulture);
            }
        }

        /// <summary>
        ///   Задержка отключения сигнала неисправности
        /// </summary>
        public static string FailureOffDelay
        {
            get
            {
                // This key is the off-delay counterpart of FailureDelay.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureOffDelay", resourceCulture);
            }
        }

        /// <summary>
        ///   Сигнал неисправности
        /// </summary>
        public static string FailureSignal
        {
            get
            {
                // This key is distinct from Fault, although the two may read alike.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Недопуск сигнала неисправности
        /// </summary>
        public static string FailureStopSignal
        {
            get
            {
                // This key holds a setting label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FailureStopSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Быстрый опрос тревог
        /// </summary>
        public static string FastDetection
        {
            get
            {
                // This key holds a setting label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FastDetection", resourceCulture);
            }
        }

        /// <summary>
        ///   Быстрый/Медленный периоды ЗС LoopLINK
        /// </summary>
        public static string FastSlowComp
        {
            get
            {
                // The slash in the text shows that one label covers both the fast and slow
                // periods.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FastSlowComp", resourceCulture);
            }
        }

        /// <summary>
        ///   Быстрая запись
        /// </summary>
        public static string FastWrite
        {
            get
            {
                // This key holds a command label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FastWrite", resourceCulture);
            }
        }

        /// <summary>
        ///   Неисправность
        /// </summary>
        public static string Fault
        {
            get
            {
                // This key holds a short state label, kept apart from FailureSignal.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Fault", resourceCulture);
            }
        }

        /// <summary>
        ///    Состояние: пожар 
        ///   
        ///Дисплей: DS, вместо DSC на делителе 
        ///Светодиоды: Пожар, Неисправность 
        ///Выход: Сигнал неисправности 
        ///Извещатели звуковые ИЗС, оповещатели пожарные ручные с удмножителем ИПР3-У реагируют на это состояние с использованием встроенного табло: выходы 3 (обощенная тревога), 4 (неисправность). Для ИПР3 необходимо установить перемычку XT2. 
        ///
        ///Состояние: Работа режима Тушение 
        ///   
        ///Светодиоды: Тушение 
        ///Выход: Тушение(выход активен, если тревожный выход Грозный Сигнал по умолчанию отключен) 
        ///
        ///Состояние: Работа режима Внимание 
        ///   
        ///Светодиоды: Внимание 
        ///   
        ///Состояние: Входной задержки 
        ///   
        ///Светодиоды:В охране 
        ///Выход: Тревожный выход В охране (Выходной сигнал генерируется, если подтверждено постановление в охрану) 
        ///   
        ///Состояние: Выходной задержки 
        ///   
        ///Светодиоды: В охране, Не готово(начинает мигать по истечении выходной задержки) 
        ///
        ///   
        ///Состояние: Постановка раздела на охрану 
        ///Дисплей:SL 
        ///   
        ///Светодиоды: В охране 
        ///Выход:В охранеТ ревожный выход В охране (Выходной сигнал, генерируется после выходной задержки) 
        ///   
        ///Состояние: Снятие ЛУча-ГРУППы с дежурного режима 
        ///Дисплей:EB 
        ///   
        ///Светодиоды: В охране 
        ///   
        ///Состояние: Снятие ШС с дежурного режима 
        ///Дисплей:EZ 
        ///   
        ///Светодиоды: В охране 
        ///   
        ///Состояние: Снятие с охраны 
        ///Дисплей:SP 
        ///   
        ///Светодиоды:В охране 
        ///
        ///Состояние: Сброс пожар после нажатия кнопки Сброс 
        ///   
        ///Светодиоды: Пожар <к акому светодиоду относится значок сохроняется до нормализации раздела.
        /// 
        ///Дисплей 
        ///   
        ///Состояние: Сброс пожар при нормализации раздела 
        ///   
        ///Состояние: Восстановление во время входной задержки или регистрации перерегистрации 
        ///
        ///Состояние: Неисправность ШС 
        ///Дисплей:Ef 
        ///   
        ///Светодиоды:Неисправность 
        ///Выход: Сигнал неисправности 
        ///Извещатели звуковые ИЗС, оповещатели пожарные ручные с удмножителем ИПР3-У реагируют на это состояние с использованием встроенного табло: выходы 3 (обощенная тревога), 4 (неисправность). Для ИПР3 необходимо установить перемычку XT2. 
        ///
        ///Состояние: Сигнал запрещен для ручных извещателей 
        ///Дисплей:EL 
        ///   
        ///Состояние: Сигнал запрещен для Оповещателей 
        ///Дисплей:EA 
        ///   
        ///Состояние: Сигнал запрещен для Оповещателей и Ручных извещателей 
        ///Дисплей: El 
        ///   
        ///Состояние: Задержка формирования сигнала для оповещателей 
        ///   
        ///Дисплей: Ef 
        ///   
        ///Состояние: Задержка формирования сигнала Неисправность и Внимание 
        ///Дисплей: Ef 
        ///   
        ///Состояние: Режим Развернутого Индикатора 
        ///
        ///Состояние:Шлейф закорочен 
        /// </summary>
        public static string FDMSHADescription
        {
            get
            {
                // This is one of the longest values in the class. It holds a multi-line,
                // state-by-state description with embedded line breaks, and it should be shown in
                // a control that wraps and scrolls.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FDMSHADescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Адресный оптико-электронный дымовой пожарный извещатель
        ///с расширенными возможностями.
        ///
        ///Измерение концентрации дыма в оптической камере
        ///выполняется с частотой 2 очка в секунду. 
        /// </summary>
        public static string FDMSHAExDescription
        {
            get
            {
                // The stored text is a multi-line description. Its line breaks are part of the
                // value.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FDMSHAExDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   FDMSHAEx
        /// </summary>
        public static string FDMSHAExName
        {
            get
            {
                // The Name keys hold device identifiers that may be the same in every language.
                // They stay resources so a culture can still override them.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FDMSHAExName", resourceCulture);
            }
        }

        /// <summary>
        ///   Состояние: пожар 
        ///   
        ///Дисплей:дисплей мигает
        ///Светодиоды: Пожар 
        ///Выход: Сигнал неисправности 
        ///Извещатели звуковые ИЗС, оповещатели пожарные ручные реагируют на это состояние с использованием встроенного табло: выходы 3 (обощенная тревога), 4 (неисправность). 
        ///
        ///Состояние: Работа режима Тушение 
        ///   
        ///Светодиоды: Тушение 
        ///Выход: Тушение(выход активен, если тревожный выход Грозный Сигнал по умолчанию отключен) 
        ///
        ///Состояние: Работа режима Внимание 
        ///   
        ///Светодиоды: Внимание 
        ///
        ///   
        ///Состояние: Входной задержки 
        ///   
        ///Светодиоды: входной задержки
        ///   
        ///Состояние: Снятие с охраны 
        ///   
        ///Светодиоды:погашен
        ///Дисплей:погашен
        /// </summary>
        public static string FDMSHAIridanDescription
        {
            get
            {
                // This is a multi-line description in the same layout as FDMSHADescription but
                // with fewer states.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FDMSHAIridanDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   FDMSHAIridan
        /// </summary>
        public static string FDMSHAIridanName
        {
            get
            {
                // This is the device name paired with FDMSHAIridanDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FDMSHAIridanName", resourceCulture);
            }
        }

        /// <summary>
        ///   FDMSHA
        /// </summary>
        public static string FDMSHAName
        {
            get
            {
                // This is the device name paired with FDMSHADescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FDMSHAName", resourceCulture);
            }
        }

        /// <summary>
        ///   Файл
        /// </summary>
        public static string File
        {
            get
            {
                // This key holds a menu label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("File", resourceCulture);
            }
        }

        /// <summary>
        ///   Фильтр
        /// </summary>
        public static string Filter
        {
            get
            {
                // This key holds a generic label, kept apart from ExportFilter, which carries a
                // trailing colon.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Filter", resourceCulture);
            }
        }

        /// <summary>
        ///   Любой режим
        /// </summary>
        public static string FireAnyMode
        {
            get
            {
                // FireAnyMode is the short label and FireAnyModeDescription is its longer
                // explanation.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireAnyMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Любой пожарный режим работы: Внимание, Пожар, Тушение
        /// </summary>
        public static string FireAnyModeDescription
        {
            get
            {
                // This key lists the fire modes in its text only. The modes themselves are defined
                // elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireAnyModeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожарный контроль
        /// </summary>
        public static string FireControlZone
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireControlZone", resourceCulture);
            }
        }

        /// <summary>
        ///   Тип пожарного ИП
        /// </summary>
        public static string FireDetectorType
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireDetectorType", resourceCulture);
            }
        }

        /// <summary>
        ///   Інтервал вигорання
        /// </summary>
        public static string Firefighter
        {
            get
            {
                // The key name and its text do not share wording. Look the value up by this exact
                // key rather than by meaning.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Firefighter", resourceCulture);
            }
        }

        /// <summary>
        ///   Тактика пожаротушения
        /// </summary>
        public static string FirefighterTactic
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FirefighterTactic", resourceCulture);
            }
        }

        /// <summary>
        ///   Сигнал ИПР
        /// </summary>
        public static string FireIprSignal
        {
            get
            {
                // This key holds a signal label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireIprSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожар ИП
        /// </summary>
        public static string FireIpState
        {
            get
            {
                // FireIpState, FireSignal and FireState are separate labels, although their texts
                // overlap.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireIpState", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожар
        /// </summary>
        public static string FireSignal
        {
            get
            {
                // This key holds a short signal label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожарный режим
        /// </summary>
        public static string FireState
        {
            get
            {
                // This key holds a state label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireState", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожарная зона
        /// </summary>
        public static string FireZone
        {
            get
            {
                // FireZone, FireZoneMode and the related keys that follow are independent
                // resources.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireZone", resourceCulture);
            }
        }

        /// <summary>
        ///   Пожарная зона в тактике пожаротушения
        /// </summary>
        public static string FireZoneInFireTacticMsg
        {
            get
            {
                // The lookup returns only the message. The condition that triggers it is checked
                // elsewhere.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireZoneInFireTacticMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Режим пожарной зоны
        /// </summary>
        public static string FireZoneMode
        {
            get
            {
                // This key is paired with FireZoneModeDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireZoneMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Режим пожарного раздела для считывателя Proximity UNCODEB
        /// </summary>
        public static string FireZoneModeDescription
        {
            get
            {
                // This is the longer description behind FireZoneMode.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireZoneModeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Сообщения раздела ПС
        /// </summary>
        public static string FireZoneReports
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FireZoneReports", resourceCulture);
            }
        }

        /// <summary>
        ///   Прошивка:
        /// </summary>
        public static string Firmware
        {
            get
            {
                // Firmware, FirmwareDevice and FirmwareVersion end with a colon, so a value is
                // expected to follow on the same line.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Firmware", resourceCulture);
            }
        }

        /// <summary>
        ///   Прошивка устройства:
        /// </summary>
        public static string FirmwareDevice
        {
            get
            {
                // This label is followed by a value supplied by the caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FirmwareDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Версия программного обеспечения:
        /// </summary>
        public static string FirmwareVersion
        {
            get
            {
                // This label is followed by a version value supplied by the caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FirmwareVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Свойство
        /// </summary>
        public static string Flag
        {
            get
            {
                // Flag, FlagNumber, Flags and FlagsAndPartitions are separate keys for the
                // singular, the number column, the plural and the combined heading.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Flag", resourceCulture);
            }
        }

        /// <summary>
        ///   Номер свойства
        /// </summary>
        public static string FlagNumber
        {
            get
            {
                // This key holds a column caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlagNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Свойства
        /// </summary>
        public static string Flags
        {
            get
            {
                // This key is the plural counterpart of Flag.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Flags", resourceCulture);
            }
        }

        /// <summary>
        ///   Свойства и разделы пользователя
        /// </summary>
        public static string FlagsAndPartitions
        {
            get
            {
                // This key holds a combined heading.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlagsAndPartitions", resourceCulture);
            }
        }

        /// <summary>
        ///   Мигает
        /// </summary>
        public static string Flashing
        {
            get
            {
                // Flashing and FlashingTurnOn are separate keys, kept apart so a state label and a
                // setting label can be worded differently.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Flashing", resourceCulture);
            }
        }

        /// <summary>
        ///   Миготіння
        /// </summary>
        public static string FlashingTurnOn
        {
            get
            {
                // This key is a setting label, separate from Flashing.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlashingTurnOn", resourceCulture);
            }
        }

        /// <summary>
        ///   Этаж:
        /// </summary>
        public static string Floor
        {
            get
            {
                // The stored text ends with a colon, so a value follows it.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Floor", resourceCulture);
            }
        }

        /// <summary>
        ///   Скорость (мл/сек)
        /// </summary>
        public static string FlowRate
        {
            get
            {
                // The unit appears inside the label text. Changing the unit used elsewhere does
                // not update this wording.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlowRate", resourceCulture);
            }
        }

        /// <summary>
        ///   пзз/сек
        /// </summary>
        public static string FlowRateShortName
        {
            get
            {
                // This is the short unit label for FlowRate. Keep it compact for narrow columns.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlowRateShortName", resourceCulture);
            }
        }

        /// <summary>
        ///   Чувствительность
        /// </summary>
        public static string FlowSensitivity
        {
            get
            {
                // This key is paired with FlowSensitivityShortName.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlowSensitivity", resourceCulture);
            }
        }

        /// <summary>
        ///   Чувствит.
        /// </summary>
        public static string FlowSensitivityShortName
        {
            get
            {
                // This key is abbreviated for narrow columns.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FlowSensitivityShortName", resourceCulture);
            }
        }

        /// <summary>
        ///   Размер шрифта
        /// </summary>
        public static string FontSize
        {
            get
            {
                // This key holds a setting label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FontSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Первоначальный режим
        /// </summary>
        public static string FormationDescription
        {
            get
            {
                // FormationDescription, FormationFloors and FormationTextForLoading are
                // independent keys despite the shared prefix.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FormationDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Режим первоначального формирования
        /// </summary>
        public static string FormationFloors
        {
            get
            {
                // This key holds a mode label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FormationFloors", resourceCulture);
            }
        }

        /// <summary>
        ///   Загрузка конфигурации
        /// </summary>
        public static string FormationTextForLoading
        {
            get
            {
                // This key holds a progress caption shown while loading.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FormationTextForLoading", resourceCulture);
            }
        }

        /// <summary>
        ///   Сформировать разделы по название
        /// </summary>
        public static string FormZoneByName
        {
            get
            {
                // FormZoneByName and FormZoneByNumberRoom label two alternative commands.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FormZoneByName", resourceCulture);
            }
        }

        /// <summary>
        ///   Сформувати розділи по номеру кімнати
        /// </summary>
        public static string FormZoneByNumberRoom
        {
            get
            {
                // This is the room-number counterpart of FormZoneByName.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FormZoneByNumberRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Найдено анал.ИП:
        /// </summary>
        public static string FoundDevices
        {
            get
            {
                // The stored text ends with a colon, so the count is appended after it by the
                // caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FoundDevices", resourceCulture);
            }
        }

        /// <summary>
        ///   Четырех
        /// </summary>
        public static string Four
        {
            get
            {
                // This key holds a single word that is used inside composed text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Four", resourceCulture);
            }
        }

        /// <summary>
        ///   4-х адресная система
        /// </summary>
        public static string FourAddressPS
        {
            get
            {
                // This key holds a system type label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FourAddressPS", resourceCulture);
            }
        }

        /// <summary>
        ///   Дымовой пожарный аналоговый извещатель марки ИП-01Д
        ///
        ///Измерение концентрации дыма в оптической камере
        ///выполняется с частотой 2 очка в секунду. 
        /// </summary>
        public static string FP01DDescription
        {
            get
            {
                // This is a multi-line description with embedded line breaks.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FP01DDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Дымовой пожарный аналоговый извещатель марки ИП-01
        /// </summary>
        public static string FP01Description
        {
            get
            {
                // FP01Description and FP01DDescription describe two models and must stay separate
                // keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FP01Description", resourceCulture);
            }
        }

        /// <summary>
        ///   FP01D
        /// </summary>
        public static string FP01DName
        {
            get
            {
                // This is the device name paired with FP01DDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FP01DName", resourceCulture);
            }
        }

        /// <summary>
        ///   FP01
        /// </summary>
        public static string FP01Name
        {
            get
            {
                // This is the device name paired with FP01Description.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FP01Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Дополнительные параметры
        /// </summary>
        public static string FunctionalSettings
        {
            get
            {
                // The key name and its text use different wording. Look the value up by this exact
                // key.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("FunctionalSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Общие
        /// </summary>
        public static string General
        {
            get
            {
                // This key holds a generic tab or section label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("General", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППА
        /// </summary>
        public static string GeneralGroup
        {
            get
            {
                // GeneralGroup and Group may hold the same text but are separate keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GeneralGroup", resourceCulture);
            }
        }

        /// <summary>
        ///   НЕИСПРАВНОСТЬ (ГРУППА)
        /// </summary>
        public static string GeneralGroupFailure
        {
            get
            {
                // GeneralGroupFailure, GeneralGroupFire, GeneralGroupStart and
                // GeneralGroupStartOrFire form one set that differs in the state named in the
                // text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GeneralGroupFailure", resourceCulture);
            }
        }

        /// <summary>
        ///   ПОЖАР (ГРУППА)
        /// </summary>
        public static string GeneralGroupFire
        {
            get
            {
                // This is the fire member of the GeneralGroup set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GeneralGroupFire", resourceCulture);
            }
        }

        /// <summary>
        ///   ВЗЯТИЕ (ГРУППА)
        /// </summary>
        public static string GeneralGroupStart
        {
            get
            {
                // This is the start member of the GeneralGroup set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GeneralGroupStart", resourceCulture);
            }
        }

        /// <summary>
        ///   ПОЖАР или ВЗЯТИЕ (ГРУППА)
        /// </summary>
        public static string GeneralGroupStartOrFire
        {
            get
            {
                // This member combines the fire and start states in one label.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GeneralGroupStartOrFire", resourceCulture);
            }
        }

        /// <summary>
        ///   Получить численный сигнал
        /// </summary>
        public static string GetAnalogSignal
        {
            get
            {
                // Each command key here has a matching Description key that holds its longer
                // tooltip text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetAnalogSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Получить численный сигнал охранного ИП
        /// </summary>
        public static string GetAnalogSignalDescription
        {
            get
            {
                // This is the tooltip paired with GetAnalogSignal.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetAnalogSignalDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Получить устройства системы
        /// </summary>
        public static string GetDevicesTypeSystem
        {
            get
            {
                // This key is paired with GetDevicesTypeSystemDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetDevicesTypeSystem", resourceCulture);
            }
        }

        /// <summary>
        ///   Получить список устройств выбранного типа, котороые подключены  к системе
        /// </summary>
        public static string GetDevicesTypeSystemDescription
        {
            get
            {
                // This is the tooltip paired with GetDevicesTypeSystem.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetDevicesTypeSystemDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Тип устройства
        /// </summary>
        public static string GetDeviceType
        {
            get
            {
                // The key name starts with Get, but the text is a plain caption. It is paired with
                // GetDeviceTypeDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Получить тип устройства
        /// </summary>
        public static string GetDeviceTypeDescription
        {
            get
            {
                // This is the tooltip paired with GetDeviceType.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetDeviceTypeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Считанный текст
        /// </summary>
        public static string GetTextForLoaded
        {
            get
            {
                // GetTextForLoaded and GetTextForLoadedConfiguration each have their own
                // Description key.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetTextForLoaded", resourceCulture);
            }
        }

        /// <summary>
        ///   Считанный текст конфигурации
        /// </summary>
        public static string GetTextForLoadedConfiguration
        {
            get
            {
                // This key is paired with GetTextForLoadedConfigurationDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetTextForLoadedConfiguration", resourceCulture);
            }
        }

        /// <summary>
        ///   Текст считанной конфигурации прибора 
        /// </summary>
        public static string GetTextForLoadedConfigurationDescription
        {
            get
            {
                // The stored text ends with a trailing space. Callers may append text after it.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetTextForLoadedConfigurationDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Текст считанный
        /// </summary>
        public static string GetTextForLoadedDescription
        {
            get
            {
                // This is the description paired with GetTextForLoaded.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetTextForLoadedDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Узнать версию
        /// </summary>
        public static string GetVersion
        {
            get
            {
                // GetVersion, GetVersionCommand and GetVersionDescription are the label, the
                // command and the tooltip of one action.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Получить ПО
        /// </summary>
        public static string GetVersionCommand
        {
            get
            {
                // This is the command member of the GetVersion set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetVersionCommand", resourceCulture);
            }
        }

        /// <summary>
        ///   Узнать версию ПО устройства
        /// </summary>
        public static string GetVersionDescription
        {
            get
            {
                // This is the tooltip member of the GetVersion set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GetVersionDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Глобальный раздел
        /// </summary>
        public static string GlobalPartition
        {
            get
            {
                // This key is paired with GlobalPartitionDescription.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GlobalPartition", resourceCulture);
            }
        }

        /// <summary>
        ///   Раздел не принадлежит ни одному участку, и вследствие этого не имеет ни одного ввода охранно-входного устройства. Режим работы
        ///такого раздела возможно управлять удаленно прибором «Priyom-34» с программой ПЕРИОД через интерфейс связи CAN, который установлен в приборе.
        /// </summary>
        public static string GlobalPartitionDescription
        {
            get
            {
                // This is a two-line description with an embedded line break.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GlobalPartitionDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   максимальня задержка изменения состояния устройств добавленных в глобальную тактику в целях их поиска 
        ///   
        /// </summary>
        public static string GlobalTacticConditionElement
        {
            get
            {
                // The stored text ends with a line break and spaces that are part of the value.
                // Trimming them in a translation changes how the text lays out.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GlobalTacticConditionElement", resourceCulture);
            }
        }

        /// <summary>
        ///   Имя тактики
        /// </summary>
        public static string GlobalTacticName
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GlobalTacticName", resourceCulture);
            }
        }

        /// <summary>
        ///   Глобальные тактики
        /// </summary>
        public static string GlobalTactics
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GlobalTactics", resourceCulture);
            }
        }

        /// <summary>
        ///   В глобальной тактике в блоке условий могут быть только охранные устройства.
        ///Добавленное устройствоይ%% является пожарным.
        /// </summary>
        public static string GlobalTacticsDropElementCheckError
        {
            get
            {
                // The stored text contains a placeholder-like marker. It is returned unchanged
                // because this accessor performs no formatting, so any substitution is done by the
                // caller.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GlobalTacticsDropElementCheckError", resourceCulture);
            }
        }

        /// <summary>
        ///   Глиф
        /// </summary>
        public static string Glyph
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Glyph", resourceCulture);
            }
        }

        /// <summary>
        ///   Принимаемый зеленый цвет индикатора
        /// </summary>
        public static string GreenLedColor
        {
            get
            {
                // This key holds a setting label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GreenLedColor", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППА
        /// </summary>
        public static string Group
        {
            get
            {
                // Group, GroupConditionElement, GroupDescription and Groups are separate keys even
                // where their texts coincide.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Group", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа
        /// </summary>
        public static string GroupConditionElement
        {
            get
            {
                // This is the label for a group used as a tactic condition element.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GroupConditionElement", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа содержащая данное устройство
        /// </summary>
        public static string GroupContDevice
        {
            get
            {
                // This key holds a caption only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GroupContDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППы
        /// </summary>
        public static string GroupDescription
        {
            get
            {
                // GroupDescription and Groups may read the same, but they stay distinct keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GroupDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППы
        /// </summary>
        public static string Groups
        {
            get
            {
                // This is the plural caption for groups.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("Groups", resourceCulture);
            }
        }

        /// <summary>
        ///   Все ГРУППы определяют тактику работы системы работающей в соответствии с иллюстраций 1.7.
        ///
        ///ГРУППы ТЕХ могут состоять из глобальных разделов или разделов типа ТЕХ. 
        /// </summary>
        public static string GroupsDescription
        {
            get
            {
                // This is a multi-line description with embedded line breaks.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GroupsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Тип раздела
        /// </summary>
        public static string GroupType
        {
            get
            {
                // The key name and its text use different wording. Look the value up by this exact
                // key.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GroupType", resourceCulture);
            }
        }

        /// <summary>
        ///   Устройства ГРУППы выходящие из диапазона определённого настройками внутренних индикаторов
        /// </summary>
        public static string GroupWithWrongInternalLedSettingsDevices
        {
            get
            {
                // This key holds a caption for a list of devices.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("GroupWithWrongInternalLedSettingsDevices", resourceCulture);
            }
        }

        /// <summary>
        ///   Скрывает контент кнопки (служит для оотображения/сокрытия кнопок в панели инструментов без удаления дочерних элементов, при необходимости нужно следить за доступностью и
        ///      видимостью для панели инструментов и кнопки, может быть заменен на отображение/сокрытие кнопки в панели инструментов)
        /// </summary>
        public static string HideButtonContent
        {
            get
            {
                // The stored text is a long explanation that includes line breaks and indentation,
                // which are part of the value.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("HideButtonContent", resourceCulture);
            }
        }

        /// <summary>
        ///   Скрыть устройство
        /// </summary>
        public static string HideDevice
        {
            get
            {
                // HideDevice, HideElement, HidePasswordButtonTooltip and HideRegister are
                // independent action labels.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("HideDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Скрыть элемент
        /// </summary>
        public static string HideElement
        {
            get
            {
                // This key holds an action label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("HideElement", resourceCulture);
            }
        }

        /// <summary>
        ///   Скрыть пароль
        /// </summary>
        public static string HidePasswordButtonTooltip
        {
            get
            {
                // This is tooltip text for a button.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("HidePasswordButtonTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Скрыть регистры
        /// </summary>
        public static string HideRegister
        {
            get
            {
                // This key holds an action label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("HideRegister", resourceCulture);
            }
        }

        /// <summary>
        ///   ИК
        /// </summary>
        public static string IC
        {
            get
            {
                // IC and ICConditionElement may hold the same abbreviation but are separate keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IC", resourceCulture);
            }
        }

        /// <summary>
        ///   ИК
        /// </summary>
        public static string ICConditionElement
        {
            get
            {
                // This is the label for IC used as a condition element.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICConditionElement", resourceCulture);
            }
        }

        /// <summary>
        ///   Заменяет два и больше контроллера МКРС на один Модуль связи Интеллектуальной Централи
        /// </summary>
        public static string ICMBDescription
        {
            get
            {
                // This key is paired with ICMBName.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   ICMB
        /// </summary>
        public static string ICMBName
        {
            get
            {
                // This is a device name that may be the same in every language.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBName", resourceCulture);
            }
        }

        /// <summary>
        ///   Модуль связи ИК
        /// </summary>
        public static string ICMBNamePoller
        {
            get
            {
                // This is a longer name variant of ICMBName.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBNamePoller", resourceCulture);
            }
        }

        /// <summary>
        ///   Часть 7. Замена МКРС-1 и МКРС-2 на ICMB:
        /// </summary>
        public static string ICMBToRSHeader
        {
            get
            {
                // ICMBToRSHeader and the four ICMBToRSStep keys form an ordered instruction
                // sequence. The step numbers are part of each text, so adding or removing a step
                // means renumbering the texts.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBToRSHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   1. Отключаем оба МКРС.
        /// </summary>
        public static string ICMBToRSStep1
        {
            get
            {
                // This is step one of the ICMBToRS sequence.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBToRSStep1", resourceCulture);
            }
        }

        /// <summary>
        ///   2. Отключаем вторyю батарею (если используется в схеме).
        /// </summary>
        public static string ICMBToRSStep2
        {
            get
            {
                // This is step two of the ICMBToRS sequence.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBToRSStep2", resourceCulture);
            }
        }

        /// <summary>
        ///   3. Убираем МКРС-1, МКРС-2, устанавливаем на их место модуль ICMB (можно с помошью свинчивания с 4 отверстий и вертикального подъема, чтобы не снимать разъемы;
        ///      Вставляем услуг Clock и RS485 в ICMB; также, можно также вставить в ICMB CAN).
        /// </summary>
        public static string ICMBToRSStep3
        {
            get
            {
                // This is step three. It is a multi-line text with indentation stored in the
                // value.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBToRSStep3", resourceCulture);
            }
        }

        /// <summary>
        ///   4. Включаем сначала питание, потом ICM, - и в таком порядке включаем каждый прибор с модулем ICMB.
        /// </summary>
        public static string ICMBToRSStep4
        {
            get
            {
                // This is step four. The required power-up order is written only in this text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICMBToRSStep4", resourceCulture);
            }
        }

        /// <summary>
        ///   Режим запуска части ИК функционала интерфейса RS-485
        /// </summary>
        public static string ICRS485ModesStart
        {
            get
            {
                // This key holds a setting label only.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("ICRS485ModesStart", resourceCulture);
            }
        }

        /// <summary>
        ///   если
        /// </summary>
        public static string If
        {
            get
            {
                // This key holds a lower-case word used to start a composed condition sentence.
                // The If keys that follow supply the rest of that sentence.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("If", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство активно
        /// </summary>
        public static string IfDevActive
        {
            get
            {
                // The If keys are lower-case fragments appended after If. Translations must read
                // correctly in that position.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDevActive", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство не исправно
        /// </summary>
        public static string IfDevFail
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDevFail", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство активно (получен ответ на адрес или любая тревога)
        /// </summary>
        public static string IfDeviceActive
        {
            get
            {
                // This is a longer variant of IfDevActive with an explanation in brackets. The two
                // keys stay separate.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceActive", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство в состоянии тревога
        /// </summary>
        public static string IfDeviceAlarm
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceAlarm", resourceCulture);
            }
        }

        /// <summary>
        ///   плохая связь со всеми устройствами кроме извещателя
        /// </summary>
        public static string IfDeviceBadNet
        {
            get
            {
                // IfDeviceBadNet, IfDeviceBadNetBrk and IfDeviceBadNetKz are separate condition
                // fragments.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceBadNet", resourceCulture);
            }
        }

        /// <summary>
        ///   обрыв на извещателе
        /// </summary>
        public static string IfDeviceBadNetBrk
        {
            get
            {
                // This is the open-circuit member of the BadNet set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceBadNetBrk", resourceCulture);
            }
        }

        /// <summary>
        ///   короткое замыкание на извещателе
        /// </summary>
        public static string IfDeviceBadNetKz
        {
            get
            {
                // This is the short-circuit member of the BadNet set.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceBadNetKz", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство в состоянии блокировка
        /// </summary>
        public static string IfDeviceBlocked
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   получение адреса устройства
        /// </summary>
        public static string IfDeviceConnect
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceConnect", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство в процессе инициализации 
        /// </summary>
        public static string IfDeviceIniting
        {
            get
            {
                // The stored text ends with a trailing space that is part of the value.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceIniting", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство в состоянии внутренняя неисправность
        /// </summary>
        public static string IfDeviceInternalErr
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceInternalErr", resourceCulture);
            }
        }

        /// <summary>
        ///   устройство в состоянии норма
        /// </summary>
        public static string IfDeviceStateOk
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDeviceStateOk", resourceCulture);
            }
        }

        /// <summary>
        ///   состояние устройства
        /// </summary>
        public static string IfDevState
        {
            get
            {
                // This is a generic state fragment, separate from IfPanelState.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfDevState", resourceCulture);
            }
        }

        /// <summary>
        ///   общий флаг сброшен/нет
        /// </summary>
        public static string IfGFlagClr
        {
            get
            {
                // IfGFlagClr and IfGFlagSet are the cleared and set variants for the general flag.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfGFlagClr", resourceCulture);
            }
        }

        /// <summary>
        ///   общий флаг установлен/есть
        /// </summary>
        public static string IfGFlagSet
        {
            get
            {
                // This is the set variant for the general flag.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfGFlagSet", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа под охраной
        /// </summary>
        public static string IfGroupActive
        {
            get
            {
                // The IfGroup keys that follow are condition fragments for group states.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfGroupActive", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа в состоянии НЕИСПРАВНОСТЬ
        /// </summary>
        public static string IfGroupFail
        {
            get
            {
                // This is the failure state for a group.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfGroupFail", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа в состоянии БЛОКИРОВКА
        /// </summary>
        public static string IfGroupStateBlocked
        {
            get
            {
                // This is the blocked state for a group.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfGroupStateBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа в состоянии ИНИЦИАЛИЗАЦИЯ
        /// </summary>
        public static string IfGroupStateIniting
        {
            get
            {
                // This is the initialising state for a group.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfGroupStateIniting", resourceCulture);
            }
        }

        /// <summary>
        ///   клавиатура не отвечает
        /// </summary>
        public static string IfKeyboardNoAnswer
        {
            get
            {
                // IfKeyboardNoAnswer is the general case. The RS1 and RS2 keys name the specific
                // interface.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfKeyboardNoAnswer", resourceCulture);
            }
        }

        /// <summary>
        ///   клавиатура не отвечает на обращение по интерфейсу RS485 прибора
        /// </summary>
        public static string IfKeyboardRS1Fail
        {
            get
            {
                // This is the instrument-interface variant.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfKeyboardRS1Fail", resourceCulture);
            }
        }

        /// <summary>
        ///   клавиатура не отвечает на обращение по интерфейсу RS485 оператора
        /// </summary>
        public static string IfKeyboardRS2Fail
        {
            get
            {
                // This is the operator-interface variant.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfKeyboardRS2Fail", resourceCulture);
            }
        }

        /// <summary>
        ///   локальный флаг локальный флаг сброшен/нет
        /// </summary>
        public static string IfLFlagClr
        {
            get
            {
                // IfLFlagClr and IfLFlagSet are the local-flag counterparts of the general-flag
                // keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfLFlagClr", resourceCulture);
            }
        }

        /// <summary>
        ///   локальный флаг установлен/есть
        /// </summary>
        public static string IfLFlagSet
        {
            get
            {
                // This is the set variant for the local flag.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfLFlagSet", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в АТТЕНЕ
        /// </summary>
        public static string IfPanelAtten
        {
            get
            {
                // The IfPanel keys that follow are condition fragments for panel states.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelAtten", resourceCulture);
            }
        }

        /// <summary>
        ///   Состояние: если прибор в состоянии неисправности "АВТООТКЛ. ВЧ"
        /// </summary>
        public static string IfPanelAutoOff
        {
            get
            {
                // Unlike most If fragments, this stored text starts with a capitalised prefix.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelAutoOff", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в блокировке
        /// </summary>
        public static string IfPanelBlock
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelBlock", resourceCulture);
            }
        }

        /// <summary>
        ///   неисправность линии связи радиоудлинителя прибора
        /// </summary>
        public static string IfPanelBreak
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelBreak", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в неисправности
        /// </summary>
        public static string IfPanelFail
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelFail", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор противопожарной защиты в ПОЖАРЕ
        /// </summary>
        public static string IfPanelFire
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelFire", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в инициализации
        /// </summary>
        public static string IfPanelIniting
        {
            get
            {
                // IfPanelIniting and IfPanelStart may hold the same text but are separate keys.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelIniting", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в течи по руке
        /// </summary>
        public static string IfPanelLeakage
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelLeakage", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор потеря связи с устройствами
        /// </summary>
        public static string IfPanelNoAnswer
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelNoAnswer", resourceCulture);
            }
        }

        /// <summary>
        ///   неисправность питания 1 прибора
        /// </summary>
        public static string IfPanelPower1Fail
        {
            get
            {
                // IfPanelPower1Fail and IfPanelPower2Fail differ only by the power input number.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelPower1Fail", resourceCulture);
            }
        }

        /// <summary>
        ///   неисправность питания 2 прибора
        /// </summary>
        public static string IfPanelPower2Fail
        {
            get
            {
                // This is the second power input variant.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelPower2Fail", resourceCulture);
            }
        }

        /// <summary>
        ///   не связи с устройствами по RS485-1 прибора
        /// </summary>
        public static string IfPanelRS1Fail
        {
            get
            {
                // IfPanelRS1Fail and IfPanelRS2Fail differ only by the interface number.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelRS1Fail", resourceCulture);
            }
        }

        /// <summary>
        ///   не связи с устройствами по RS485-2 прибора
        /// </summary>
        public static string IfPanelRS2Fail
        {
            get
            {
                // This is the second interface variant.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelRS2Fail", resourceCulture);
            }
        }

        /// <summary>
        ///   неисправность RS485 прибора
        /// </summary>
        public static string IfPanelRSLoopFail
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelRSLoopFail", resourceCulture);
            }
        }

        /// <summary>
        ///   короткое замыкание промышленного интерфейса 1
        /// </summary>
        public static string IfPanelShort1
        {
            get
            {
                // IfPanelShort1 and IfPanelShort2 differ only by the interface number.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelShort1", resourceCulture);
            }
        }

        /// <summary>
        ///   короткое замыкание промышленного интерфейса 2
        /// </summary>
        public static string IfPanelShort2
        {
            get
            {
                // This is the second interface variant.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelShort2", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в инициализации
        /// </summary>
        public static string IfPanelStart
        {
            get
            {
                // This key is separate from IfPanelIniting despite the shared text.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelStart", resourceCulture);
            }
        }

        /// <summary>
        ///   прибор в стоп пуске
        /// </summary>
        public static string IfPanelStartStoped
        {
            get
            {
                // This key is a panel condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelStartStoped", resourceCulture);
            }
        }

        /// <summary>
        ///   состояние прибора
        /// </summary>
        public static string IfPanelState
        {
            get
            {
                // This is a generic panel state fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfPanelState", resourceCulture);
            }
        }

        /// <summary>
        ///   луч под охраной
        /// </summary>
        public static string IfRayActive
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfRayActive", resourceCulture);
            }
        }

        /// <summary>
        ///   хотя бы одна ГРУППа в неисправности или блокировки. Признак не норм.
        /// </summary>
        public static string IfResetAll
        {
            get
            {
                // The key name and its text use different wording. Look the value up by this exact
                // key.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfResetAll", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа аактивна, отключаем дым когда выключатся все тактики пожаротушения
        /// </summary>
        public static string IfStopSmoke
        {
            get
            {
                // IfStopSmoke and IfStopSound differ only in what is switched off.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfStopSmoke", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа аактивна, отключаем звук когда выключатся все тактики пожаротушения
        /// </summary>
        public static string IfStopSound
        {
            get
            {
                // This is the sound counterpart of IfStopSmoke.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfStopSound", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа ТЕХ в состоянии НЕИСПРАВНОСТЬ
        /// </summary>
        public static string IfTechGroupFail
        {
            get
            {
                // The IfTechGroup keys mirror the IfGroup keys for technical groups. Keep both
                // sets parallel across languages.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfTechGroupFail", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа ТЕХ в состоянии БЛОКИРОВКА
        /// </summary>
        public static string IfTechGroupStateBlocked
        {
            get
            {
                // This is the blocked state for a technical group.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfTechGroupStateBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   ГРУППа ТЕХ в состоянии ИНИЦИАЛИЗАЦИЯ
        /// </summary>
        public static string IfTechGroupStateIniting
        {
            get
            {
                // This is the initialising state for a technical group.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfTechGroupStateIniting", resourceCulture);
            }
        }

        /// <summary>
        ///   таймер сейчас выключен
        /// </summary>
        public static string IfTimerJustOff
        {
            get
            {
                // This key is a condition fragment.
                return global::TallaRen.Vesta.Common.ResManager.ResourceManager.GetString("IfTimerJustOff", resourceCulture);
            }
        }
    }
}
