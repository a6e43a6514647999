namespace TallaRen.Vesta.Common {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ResManager {
        
        /// <summary>
        ///   Looks up a localized string similar to Детектор адресный дымовой RS-IP-H2 &quot;Эфа&quot; IP ASDS-2M.
        /// </summary>
        public static string RSDSHAExDescription {
            // Each access runs a fresh lookup under resourceCulture and nothing is cached here.
            // When resourceCulture is null, ResourceManager uses the current UI culture and falls
            // back through parent cultures to the neutral resources. If the key is found in none
            // of them, the property returns null, so callers that build text from it should allow
            // for a null result.
            get {
                // The key literal has to match the resource entry name exactly. Renaming the
                // property does not rename the key, and an unmatched key only shows up at run time
                // as a null string.
                return ResourceManager.GetString("RSDSHAExDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Эфа.
        /// </summary>
        public static string RSDSHAExName {
            get {
                return ResourceManager.GetString("RSDSHAExName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Детектор адресный дымовой RS-IP-H1 &quot;Ирида&quot; IP ASDS-1M.
        /// </summary>
        public static string RSDSHAIridanDescription {
            get {
                return ResourceManager.GetString("RSDSHAIridanDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ирида.
        /// </summary>
        public static string RSDSHAIridanName {
            get {
                return ResourceManager.GetString("RSDSHAIridanName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Детектор адресный дымовой RS-IP-H &quot;Сапфир&quot; IPA-1.
        /// </summary>
        public static string RSDSHAName {
            get {
                return ResourceManager.GetString("RSDSHAName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адрес устройства выбора и адрес устройства КСТ не могут быть одинаковыми при разделении от одного КУДР.
        /// </summary>
        public static string SameAddress {
            // The text carries no placeholder, so the caller cannot add the clashing address to
            // it; it is shown as a fixed message.
            get {
                return ResourceManager.GetString("SameAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить.
        /// </summary>
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить как....
        /// </summary>
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Конфигурация была изменена. Сохранить?.
        /// </summary>
        public static string SaveLastChanges {
            get {
                // This is posed as a question, so it suits a dialog that offers a choice. The text
                // itself holds no formatting placeholder.
                return ResourceManager.GetString("SaveLastChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сценарий.
        /// </summary>
        public static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to И.
        /// </summary>
        public static string ScriptActionLabelText {
            get {
                return ResourceManager.GetString("ScriptActionLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Если.
        /// </summary>
        public static string ScriptConditionLabelText {
            get {
                return ResourceManager.GetString("ScriptConditionLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Условие.
        /// </summary>
        public static string ScriptFlagConditionElement {
            get {
                return ResourceManager.GetString("ScriptFlagConditionElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В этом поле указываются только порт и IP-адрес.
        /// </summary>
        public static string ScriptInfoMessageForICRS485 {
            get {
                // This is hint text only. Nothing in this getter checks that a field holds just a
                // port and an IP address.
                return ResourceManager.GetString("ScriptInfoMessageForICRS485", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текст до 16 символов, пример: &quot;Привет&quot;.
        /// </summary>
        public static string ScriptInfoMessageForKeyboard {
            get {
                // The 16-character limit appears only inside the text. This getter does not
                // enforce it, so any length check must live in the editor that shows the hint.
                return ResourceManager.GetString("ScriptInfoMessageForKeyboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Только номер панели, пример: &quot;6&quot;.
        /// </summary>
        public static string ScriptInfoMessageForPanel {
            get {
                // The sample value sits inside the message as a literal. It is not a placeholder
                // and is not filled in by the caller.
                return ResourceManager.GetString("ScriptInfoMessageForPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сценарии.
        /// </summary>
        public static string Scripts {
            get {
                return ResourceManager.GetString("Scripts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск.
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Искать устройство с заданным адресом.
        /// </summary>
        public static string SearchButtonTooltip {
            get {
                return ResourceManager.GetString("SearchButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Найти устройства с адресом.
        /// </summary>
        public static string SearchDevice {
            get {
                return ResourceManager.GetString("SearchDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Найти.
        /// </summary>
        public static string SearchDeviceButtonText {
            get {
                return ResourceManager.GetString("SearchDeviceButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск устройств и типов устройств.
        /// </summary>
        public static string SearchDevicesAndDeviceTypes {
            get {
                return ResourceManager.GetString("SearchDevicesAndDeviceTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Устройств с указанным адресом не найдено.
        /// </summary>
        public static string SearchDeviceWarningMessageText {
            get {
                return ResourceManager.GetString("SearchDeviceWarningMessageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск панелей.
        /// </summary>
        public static string SearchPanels {
            get {
                return ResourceManager.GetString("SearchPanels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выделенные устройства.
        /// </summary>
        public static string SelectedDevices {
            get {
                return ResourceManager.GetString("SelectedDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбранный элемент.
        /// </summary>
        public static string SelectedElement {
            get {
                return ResourceManager.GetString("SelectedElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбранные элементы.
        /// </summary>
        public static string SelectedElements {
            get {
                return ResourceManager.GetString("SelectedElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чувств. (лица).
        /// </summary>
        public static string Sensitivity {
            get {
                // This short label pairs with SensitivityEdit and SensitivityItalicPart. If the
                // wording of one of them changes, the other two may need the same change to stay
                // consistent.
                return ResourceManager.GetString("Sensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чувствительность (лица) в диапазоне от 0 до 3.
        /// </summary>
        public static string SensitivityEdit {
            get {
                // The 0 to 3 range is stated in the text only. The bounds the editor actually
                // enforces are set outside this accessor and must be kept in step with this
                // wording by hand.
                return ResourceManager.GetString("SensitivityEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to лица.
        /// </summary>
        public static string SensitivityItalicPart {
            get {
                // This holds just the fragment that is shown in italics. It has to stay a
                // substring of the Sensitivity and SensitivityEdit texts wherever they are
                // combined for display.
                return ResourceManager.GetString("SensitivityItalicPart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Серийный номер.
        /// </summary>
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Серийный номер занят {0}.
        /// </summary>
        public static string SerialNumberIsAlreadyTaken {
            get {
                // The text holds a {0} placeholder, so callers pass it through string.Format with
                // one argument. Passing no argument throws a FormatException.
                return ResourceManager.GetString("SerialNumberIsAlreadyTaken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Серийный номер:.
        /// </summary>
        public static string SerialNumberWithColon {
            get {
                // The trailing colon belongs to the text itself, so callers should not add another
                // one.
                return ResourceManager.GetString("SerialNumberWithColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Серийный номер из паспорта.
        /// </summary>
        public static string SerialRoot {
            get {
                return ResourceManager.GetString("SerialRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перевести в состояние &quot;Норма&quot;.
        /// </summary>
        public static string SetDeviceActive {
            get {
                // The quoted state name is part of the stored text, and the doc comment shows its
                // quotes escaped as &quot;.
                return ResourceManager.GetString("SetDeviceActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбрать флаг панели.
        /// </summary>
        public static string SetFlag_PanelScriptActive {
            get {
                return ResourceManager.GetString("SetFlag_PanelScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить тактику.
        /// </summary>
        public static string SetTactic_PanelScriptActive {
            get {
                return ResourceManager.GetString("SetTactic_PanelScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Установить время.
        /// </summary>
        public static string SetTimeCommand {
            get {
                return ResourceManager.GetString("SetTimeCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Установить текущую дату и время в панели.
        /// </summary>
        public static string SetTimeDescription {
            get {
                return ResourceManager.GetString("SetTimeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройки.
        /// </summary>
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Управл. реле.
        /// </summary>
        public static string SettingsControl {
            get {
                return ResourceManager.GetString("SettingsControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Устройства.
        /// </summary>
        public static string SettingsDevice {
            get {
                return ResourceManager.GetString("SettingsDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход..
        /// </summary>
        public static string SettingsEntry {
            get {
                return ResourceManager.GetString("SettingsEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход.
        /// </summary>
        public static string SettingsExit {
            get {
                return ResourceManager.GetString("SettingsExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Группы.
        /// </summary>
        public static string SettingsGroup {
            get {
                return ResourceManager.GetString("SettingsGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ключи.
        /// </summary>
        public static string SettingsKey {
            get {
                return ResourceManager.GetString("SettingsKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Лампы.
        /// </summary>
        public static string SettingsLed {
            get {
                return ResourceManager.GetString("SettingsLed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Разделы.
        /// </summary>
        public static string SettingsPartition {
            get {
                return ResourceManager.GetString("SettingsPartition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Лампы и реле панели.
        /// </summary>
        public static string SettingsPublicLed {
            get {
                return ResourceManager.GetString("SettingsPublicLed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Лучи.
        /// </summary>
        public static string SettingsRay {
            get {
                return ResourceManager.GetString("SettingsRay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зоны.
        /// </summary>
        public static string SettingsSection {
            get {
                return ResourceManager.GetString("SettingsSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отключение.
        /// </summary>
        public static string SettingsZoneOff {
            get {
                return ResourceManager.GetString("SettingsZoneOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск тактик активации и пенка.
        /// </summary>
        public static string SetZoneActive_ZoneScriptActive {
            get {
                return ResourceManager.GetString("SetZoneActive_ZoneScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск программы пожаротушения 1.
        /// </summary>
        public static string SetZoneFire_ZoneScriptActive {
            get {
                return ResourceManager.GetString("SetZoneFire_ZoneScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск тактики пожаротушения.
        /// </summary>
        public static string SetZoneFire2_ZoneScriptActive {
            get {
                return ResourceManager.GetString("SetZoneFire2_ZoneScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Экстренная евакуация.
        /// </summary>
        public static string SetZoneFire2_ZoneScriptActive_Group {
            get {
                return ResourceManager.GetString("SetZoneFire2_ZoneScriptActive_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск программы 2.
        /// </summary>
        public static string SetZoneStartDelay2_ZoneScriptActive {
            get {
                return ResourceManager.GetString("SetZoneStartDelay2_ZoneScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск программы 3.
        /// </summary>
        public static string SetZoneStartDelay3_ZoneScriptActive {
            get {
                return ResourceManager.GetString("SetZoneStartDelay3_ZoneScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск программы без задержки.
        /// </summary>
        public static string SetZoneStartNow_ZoneScriptActive {
            get {
                return ResourceManager.GetString("SetZoneStartNow_ZoneScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Программатор.
        /// </summary>
        public static string SFProgrammer {
            get {
                return ResourceManager.GetString("SFProgrammer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кз.
        /// </summary>
        public static string Short {
            get {
                return ResourceManager.GetString("Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to КЗ ШС1.
        /// </summary>
        public static string ShortCircuitLine1 {
            get {
                return ResourceManager.GetString("ShortCircuitLine1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние КЗ ШС1:.
        /// </summary>
        public static string ShortCircuitLine1State {
            get {
                // The trailing colon is part of the text, the same as in ShortCircuitLine2State.
                return ResourceManager.GetString("ShortCircuitLine1State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to КЗ ШС2.
        /// </summary>
        public static string ShortCircuitLine2 {
            get {
                return ResourceManager.GetString("ShortCircuitLine2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние КЗ ШС2:.
        /// </summary>
        public static string ShortCircuitLine2State {
            get {
                return ResourceManager.GetString("ShortCircuitLine2State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вы действительно хотите сделать неиспользуемыми раздел &quot;{0}&quot; и все его зоны?.
        /// </summary>
        public static string ShouldUseUnused {
            get {
                // The text holds a {0} placeholder for the partition name and must be formatted
                // with one argument before it is shown.
                return ResourceManager.GetString("ShouldUseUnused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать.
        /// </summary>
        public static string Show {
            get {
                // ShowButtonContent looks up the same text under its own key. The two can
                // therefore be translated differently per culture without touching each other.
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать.
        /// </summary>
        public static string ShowButtonContent {
            get {
                return ResourceManager.GetString("ShowButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать список команд.
        /// </summary>
        public static string ShowCommand {
            get {
                return ResourceManager.GetString("ShowCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать список всех доступных команд.
        /// </summary>
        public static string ShowCommands {
            get {
                return ResourceManager.GetString("ShowCommands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать привязку ШС к устройствам.
        /// </summary>
        public static string ShowDevice {
            get {
                return ResourceManager.GetString("ShowDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to показать сообщение об ошибке.
        /// </summary>
        public static string ShowError {
            get {
                // This text starts with a lower-case letter, so it reads as a fragment meant to
                // follow other text rather than stand alone.
                return ResourceManager.GetString("ShowError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать отменённые элемента.
        /// </summary>
        public static string ShowHideElement {
            get {
                return ResourceManager.GetString("ShowHideElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to показать информационное сообщение.
        /// </summary>
        public static string ShowInfo {
            get {
                // This text also starts with a lower-case letter, the same as ShowError.
                return ResourceManager.GetString("ShowInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать сообщение.
        /// </summary>
        public static string ShowMsg {
            get {
                return ResourceManager.GetString("ShowMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать сообщение с клавиатуры.
        /// </summary>
        public static string ShowMsgKeyboard {
            get {
                return ResourceManager.GetString("ShowMsgKeyboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать пароль.
        /// </summary>
        public static string ShowPasswordButtonTooltip {
            get {
                return ResourceManager.GetString("ShowPasswordButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать регистр.
        /// </summary>
        public static string ShowRegister {
            get {
                return ResourceManager.GetString("ShowRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать предупреждение.
        /// </summary>
        public static string ShowWarning {
            get {
                return ResourceManager.GetString("ShowWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность датчика.
        /// </summary>
        public static string SHUDefect1 {
            get {
                return ResourceManager.GetString("SHUDefect1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность датчика ДЗ в режиме 1.
        /// </summary>
        public static string SHUDefect2 {
            get {
                return ResourceManager.GetString("SHUDefect2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность датчика ДЗ в режиме 2.
        /// </summary>
        public static string SHUDefect3 {
            get {
                return ResourceManager.GetString("SHUDefect3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность датчика ДЗ в режиме 3.
        /// </summary>
        public static string SHUDefect4 {
            get {
                return ResourceManager.GetString("SHUDefect4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность датчика в режиме &quot;Не кооплекс&quot;.
        /// </summary>
        public static string SHUDefect5 {
            get {
                return ResourceManager.GetString("SHUDefect5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность датчика RS-IP-MR в режиме &quot;Не кооплекс&quot;.
        /// </summary>
        public static string SHUDefect5Manual {
            get {
                return ResourceManager.GetString("SHUDefect5Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность тест-датчика.
        /// </summary>
        public static string SHUDefect6 {
            get {
                return ResourceManager.GetString("SHUDefect6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неисправность сирены.
        /// </summary>
        public static string SHUDefect7 {
            get {
                return ResourceManager.GetString("SHUDefect7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Авария обрыва шлейфа питания.
        /// </summary>
        public static string SHUDefect8 {
            get {
                return ResourceManager.GetString("SHUDefect8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Индикатор оповещения.
        /// </summary>
        public static string SHUDescription {
            get {
                return ResourceManager.GetString("SHUDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт выхода звука. Указать логическую зону, к которой будет привязан выход звука..
        /// </summary>
        public static string SHUINDescription {
            // SHUOUTDescription holds the same text under a separate key, so the two port
            // descriptions can diverge in a translation.
            get {
                return ResourceManager.GetString("SHUINDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход звука IN.
        /// </summary>
        public static string SHUINName {
            get {
                return ResourceManager.GetString("SHUINName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник КОД. Указать логическую зону, к которой будет привязан источник КОД..
        /// </summary>
        public static string SHUKDescription {
            get {
                return ResourceManager.GetString("SHUKDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник КОД.
        /// </summary>
        public static string SHUKName {
            get {
                return ResourceManager.GetString("SHUKName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Звуко-световое табло.
        /// </summary>
        public static string SHUName {
            get {
                return ResourceManager.GetString("SHUName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт выхода звука. Указать логическую зону, к которой будет привязан выход звука..
        /// </summary>
        public static string SHUOUTDescription {
            get {
                return ResourceManager.GetString("SHUOUTDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход звука OUT.
        /// </summary>
        public static string SHUOUTName {
            get {
                return ResourceManager.GetString("SHUOUTName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Общая тревога.
        /// </summary>
        public static string ShutdownAlarm {
            get {
                return ResourceManager.GetString("ShutdownAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Общая тревога с приглашением.
        /// </summary>
        public static string ShutdownAlarmPrompt {
            get {
                return ResourceManager.GetString("ShutdownAlarmPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сброс при общем сбросе.
        /// </summary>
        public static string ShutdownOnReset {
            get {
                return ResourceManager.GetString("ShutdownOnReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Уменьшение чувствительности.
        /// </summary>
        public static string SignalWeakening {
            get {
                return ResourceManager.GetString("SignalWeakening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Безмолвная тревога.
        /// </summary>
        public static string SilentAlarm {
            get {
                return ResourceManager.GetString("SilentAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Безмолвная тревога с приглашением.
        /// </summary>
        public static string SilentAlarmPrompt {
            get {
                return ResourceManager.GetString("SilentAlarmPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пропустить добавление.
        /// </summary>
        public static string SkipAdding {
            get {
                return ResourceManager.GetString("SkipAdding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пропуск теста.
        /// </summary>
        public static string SkipStartMsg {
            get {
                return ResourceManager.GetString("SkipStartMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Медл. комп..
        /// </summary>
        public static string SlowComp {
            get {
                return ResourceManager.GetString("SlowComp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обнаружение медленных изменений.
        /// </summary>
        public static string SlowDetection {
            get {
                return ResourceManager.GetString("SlowDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скорость адаптации при медленных изм.
        /// </summary>
        public static string SlowSlowComp {
            get {
                return ResourceManager.GetString("SlowSlowComp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to дн. реж..
        /// </summary>
        public static string SmokeDay {
            get {
                return ResourceManager.GetString("SmokeDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чувств. дн.реж. на дым.
        /// </summary>
        public static string SmokeDayEdit {
            get {
                return ResourceManager.GetString("SmokeDayEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Высокая.
        /// </summary>
        public static string SmokeDayMax {
            get {
                return ResourceManager.GetString("SmokeDayMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Средняя.
        /// </summary>
        public static string SmokeDayMedium {
            get {
                return ResourceManager.GetString("SmokeDayMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Низкая.
        /// </summary>
        public static string SmokeDayMin {
            get {
                return ResourceManager.GetString("SmokeDayMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чувств. дн.реж.(%/м).
        /// </summary>
        public static string SmokeLevel {
            get {
                return ResourceManager.GetString("SmokeLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Звук.
        /// </summary>
        public static string Sound {
            get {
                return ResourceManager.GetString("Sound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Звук/дым.
        /// </summary>
        public static string SoundAndSmoke {
            get {
                return ResourceManager.GetString("SoundAndSmoke", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить.
        /// </summary>
        public static string Start {
            // Start, Starting and StartButton are separate keys, so a label, a status word and a
            // button caption can each be worded differently.
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход в режим тревоги из любого режима.
        /// </summary>
        public static string StartAnyMode {
            // StartAnyModeDescription repeats this text under its own key, which lets the short
            // name and its description be changed independently.
            get {
                return ResourceManager.GetString("StartAnyMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход в режим тревоги из любого режима.
        /// </summary>
        public static string StartAnyModeDescription {
            get {
                // Keep this in line with StartAnyMode unless the description is meant to differ
                // from the name.
                return ResourceManager.GetString("StartAnyModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кнопка запуска.
        /// </summary>
        public static string StartButton {
            get {
                return ResourceManager.GetString("StartButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Зад.нач.(с).
        /// </summary>
        public static string StartDelay {
            get {
                // The looked-up value is used exactly as stored. The "(с)" unit mark is part of
                // the text and is not added by the caller.
                return ResourceManager.GetString("StartDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задержка запуска 2 разделения.
        /// </summary>
        public static string StartDelay2Group {
            get {
                // StartDelayGroup, StartDelay2Group and StartDelay3Group are separate keys, one
                // per delay stage.
                return ResourceManager.GetString("StartDelay2Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задержка запуска 3 разделения.
        /// </summary>
        public static string StartDelay3Group {
            get {
                return ResourceManager.GetString("StartDelay3Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задержка запуска разделения.
        /// </summary>
        public static string StartDelayGroup {
            get {
                return ResourceManager.GetString("StartDelayGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задержка запуска разделения включить/выключить.
        /// </summary>
        public static string StartDelayGroupON_OFF {
            get {
                return ResourceManager.GetString("StartDelayGroupON_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сигнал запуска по задержке.
        /// </summary>
        public static string StartDelaySignal {
            get {
                return ResourceManager.GetString("StartDelaySignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние несработки в попытке запуска.
        /// </summary>
        public static string StartFailState {
            get {
                return ResourceManager.GetString("StartFailState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить тактику пожаротушения.
        /// </summary>
        public static string StartFireZoneCommand {
            get {
                return ResourceManager.GetString("StartFireZoneCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход в режим запуска тактики пожаротушения.
        /// </summary>
        public static string StartFireZoneDescription {
            get {
                return ResourceManager.GetString("StartFireZoneDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход глобальная тактика.
        /// </summary>
        public static string StartGlobalTactic {
            get {
                return ResourceManager.GetString("StartGlobalTactic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск.
        /// </summary>
        public static string Starting {
            get {
                return ResourceManager.GetString("Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Стартовый входной модуль.
        /// </summary>
        public static string StartModule {
            get {
                return ResourceManager.GetString("StartModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Входной пусковой модуль.
        /// </summary>
        public static string StartModuleEridan {
            get {
                return ResourceManager.GetString("StartModuleEridan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Входной пусковой модуль "Эридан-исп. 01".
        /// </summary>
        public static string StartModuleExEridan {
            get {
                return ResourceManager.GetString("StartModuleExEridan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сигнал сразу о подтверждённом пожаре.
        /// </summary>
        public static string StartNowSignal {
            get {
                return ResourceManager.GetString("StartNowSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Резервный запуск если успешный запуск выключен.
        /// </summary>
        public static string StartReserveIfSuccessOff {
            get {
                return ResourceManager.GetString("StartReserveIfSuccessOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Этап.
        /// </summary>
        public static string StartStage {
            get {
                return ResourceManager.GetString("StartStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние запуска.
        /// </summary>
        public static string StartState {
            get {
                return ResourceManager.GetString("StartState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество шагов.
        /// </summary>
        public static string StartStepCount {
            get {
                return ResourceManager.GetString("StartStepCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время шага.
        /// </summary>
        public static string StartStepTime {
            get {
                return ResourceManager.GetString("StartStepTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние успешного запуска.
        /// </summary>
        public static string StartSuccesState {
            get {
                return ResourceManager.GetString("StartSuccesState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время успешного запуска.
        /// </summary>
        public static string StartSuccessTime {
            get {
                return ResourceManager.GetString("StartSuccessTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск тестирования.
        /// </summary>
        public static string StartTest {
            get {
                return ResourceManager.GetString("StartTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход тестирование.
        /// </summary>
        public static string StartTestEntry {
            get {
                return ResourceManager.GetString("StartTestEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход в режим тестирования.
        /// </summary>
        public static string StartTestEntryDescription {
            get {
                return ResourceManager.GetString("StartTestEntryDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход тестирование.
        /// </summary>
        public static string StartTestExit {
            get {
                return ResourceManager.GetString("StartTestExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход в режим тестирования.
        /// </summary>
        public static string StartTestExitDescription {
            get {
                // StartTestEntryDescription and this text are kept under separate keys, so each
                // can be reworded without affecting the other.
                return ResourceManager.GetString("StartTestExitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить таймер.
        /// </summary>
        public static string StartTimer_PanelScriptActive {
            get {
                return ResourceManager.GetString("StartTimer_PanelScriptActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить зону без задержки.
        /// </summary>
        public static string StartWithoutDelayCommand {
            get {
                return ResourceManager.GetString("StartWithoutDelayCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск зон без задержки.
        /// </summary>
        public static string StartWithoutDelayDescription {
            get {
                return ResourceManager.GetString("StartWithoutDelayDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск задержки старта зон.
        /// </summary>
        public static string StartZoneDelayAction {
            get {
                return ResourceManager.GetString("StartZoneDelayAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить задержку всех зон разделения за нажатие.
        /// </summary>
        public static string StartZoneDelayKeyAction {
            get {
                return ResourceManager.GetString("StartZoneDelayKeyAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск зоны.
        /// </summary>
        public static string StartZoneMode {
            get {
                return ResourceManager.GetString("StartZoneMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход в режим запуска зоны.
        /// </summary>
        public static string StartZoneModeDescription {
            get {
                return ResourceManager.GetString("StartZoneModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск зоны сразу.
        /// </summary>
        public static string StartZoneNowAction {
            get {
                return ResourceManager.GetString("StartZoneNowAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запустить все зоны разделения, независимо от задержки старта, за нажатие.
        /// </summary>
        public static string StartZoneNowKeyAction {
            get {
                return ResourceManager.GetString("StartZoneNowKeyAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние.
        /// </summary>
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояния.
        /// </summary>
        public static string StateCategory {
            get {
                return ResourceManager.GetString("StateCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход состояние.
        /// </summary>
        public static string StateEntryCategory {
            get {
                return ResourceManager.GetString("StateEntryCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход состояние.
        /// </summary>
        public static string StateExitCategory {
            get {
                return ResourceManager.GetString("StateExitCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выключить.
        /// </summary>
        public static string StateOff {
            get {
                return ResourceManager.GetString("StateOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включить.
        /// </summary>
        public static string StateOn {
            get {
                return ResourceManager.GetString("StateOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние во время переопроса.
        /// </summary>
        public static string StateWhileReask {
            get {
                return ResourceManager.GetString("StateWhileReask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние переопроса разделения.
        /// </summary>
        public static string StateWhileReaskPartition {
            get {
                return ResourceManager.GetString("StateWhileReaskPartition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка состояния.
        /// </summary>
        public static string StateZoneSetting {
            get {
                return ResourceManager.GetString("StateZoneSetting", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here on the properties carry no doc comment, but each one follows the same pattern:
        /// the key literal equals the property name, and a missing entry yields null.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string StatusFlags {
            get {
                return ResourceManager.GetString("StatusFlags", resourceCulture);
            }
        }
        
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        public static string StopAnyMode {
            get {
                return ResourceManager.GetString("StopAnyMode", resourceCulture);
            }
        }
        
        public static string StopAnyModeDescription {
            get {
                return ResourceManager.GetString("StopAnyModeDescription", resourceCulture);
            }
        }
        
        public static string StopButton {
            get {
                return ResourceManager.GetString("StopButton", resourceCulture);
            }
        }
        
        public static string StopCollectEvents {
            get {
                return ResourceManager.GetString("StopCollectEvents", resourceCulture);
            }
        }
        
        public static string StopDelayGroup {
            get {
                return ResourceManager.GetString("StopDelayGroup", resourceCulture);
            }
        }
        
        public static string StopFlag_PanelScriptActive {
            get {
                return ResourceManager.GetString("StopFlag_PanelScriptActive", resourceCulture);
            }
        }
        
        public static string StopGetDevicesTypeSystem {
            get {
                return ResourceManager.GetString("StopGetDevicesTypeSystem", resourceCulture);
            }
        }
        
        public static string StopGlobalTactic {
            get {
                return ResourceManager.GetString("StopGlobalTactic", resourceCulture);
            }
        }
        
        public static string StopIfNoStart {
            get {
                return ResourceManager.GetString("StopIfNoStart", resourceCulture);
            }
        }
        
        public static string StopIfStartReserve {
            get {
                return ResourceManager.GetString("StopIfStartReserve", resourceCulture);
            }
        }
        
        public static string StopSmoke_PanelScriptActive {
            get {
                return ResourceManager.GetString("StopSmoke_PanelScriptActive", resourceCulture);
            }
        }
        
        public static string StopSmokeKeyAction {
            get {
                return ResourceManager.GetString("StopSmokeKeyAction", resourceCulture);
            }
        }
        
        public static string StopSound_PanelScriptActive {
            get {
                return ResourceManager.GetString("StopSound_PanelScriptActive", resourceCulture);
            }
        }
        
        public static string StopSoundAction {
            get {
                return ResourceManager.GetString("StopSoundAction", resourceCulture);
            }
        }
        
        public static string StopSoundKeyAction {
            get {
                return ResourceManager.GetString("StopSoundKeyAction", resourceCulture);
            }
        }
        
        public static string StopStartState {
            get {
                return ResourceManager.GetString("StopStartState", resourceCulture);
            }
        }
        
        public static string StopState {
            get {
                return ResourceManager.GetString("StopState", resourceCulture);
            }
        }
        
        public static string StopTest {
            get {
                return ResourceManager.GetString("StopTest", resourceCulture);
            }
        }
        
        public static string StopTimer_PanelScriptActive {
            get {
                return ResourceManager.GetString("StopTimer_PanelScriptActive", resourceCulture);
            }
        }
        
        public static string StopUpdateTextForLoadedConfiguration {
            get {
                return ResourceManager.GetString("StopUpdateTextForLoadedConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is used as it stands, and its text cannot be seen from here. Callers should rely
        /// only on the key.
        /// </summary>
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        public static string SubareaNameChangeLabel {
            get {
                return ResourceManager.GetString("SubareaNameChangeLabel", resourceCulture);
            }
        }
        
        public static string SuccessStartSignal {
            get {
                return ResourceManager.GetString("SuccessStartSignal", resourceCulture);
            }
        }
        
        public static string SuspendLaunchCommand {
            get {
                return ResourceManager.GetString("SuspendLaunchCommand", resourceCulture);
            }
        }
        
        public static string SwitchingTime {
            get {
                return ResourceManager.GetString("SwitchingTime", resourceCulture);
            }
        }
        
        public static string SwitchSlowSpeed {
            get {
                return ResourceManager.GetString("SwitchSlowSpeed", resourceCulture);
            }
        }
        
        public static string SwitchToCfgMode {
            get {
                return ResourceManager.GetString("SwitchToCfgMode", resourceCulture);
            }
        }
        
        public static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }
        
        public static string SystemDevices {
            get {
                return ResourceManager.GetString("SystemDevices", resourceCulture);
            }
        }
        
        public static string Systems {
            get {
                return ResourceManager.GetString("Systems", resourceCulture);
            }
        }
        
        public static string SystemsStates {
            get {
                return ResourceManager.GetString("SystemsStates", resourceCulture);
            }
        }
        
        public static string Tactic {
            get {
                return ResourceManager.GetString("Tactic", resourceCulture);
            }
        }
        
        public static string TacticName {
            get {
                return ResourceManager.GetString("TacticName", resourceCulture);
            }
        }
        
        public static string Tactics {
            get {
                return ResourceManager.GetString("Tactics", resourceCulture);
            }
        }
        
        public static string TacticsReports {
            get {
                return ResourceManager.GetString("TacticsReports", resourceCulture);
            }
        }
        
        public static string Technological {
            get {
                return ResourceManager.GetString("Technological", resourceCulture);
            }
        }
        
        public static string TechnologicalGroup {
            get {
                return ResourceManager.GetString("TechnologicalGroup", resourceCulture);
            }
        }
        
        public static string TechnologicalTactic {
            get {
                return ResourceManager.GetString("TechnologicalTactic", resourceCulture);
            }
        }
        
        public static string TechnologicalZone {
            get {
                return ResourceManager.GetString("TechnologicalZone", resourceCulture);
            }
        }
        
        public static string TechnologicalZones {
            get {
                return ResourceManager.GetString("TechnologicalZones", resourceCulture);
            }
        }
        
        public static string TemperatureLevel {
            get {
                return ResourceManager.GetString("TemperatureLevel", resourceCulture);
            }
        }
        
        public static string TermClassA1 {
            get {
                return ResourceManager.GetString("TermClassA1", resourceCulture);
            }
        }
        
        public static string TermClassA2 {
            get {
                return ResourceManager.GetString("TermClassA2", resourceCulture);
            }
        }
        
        public static string TermClassA3 {
            get {
                return ResourceManager.GetString("TermClassA3", resourceCulture);
            }
        }
        
        public static string TermClassB {
            get {
                return ResourceManager.GetString("TermClassB", resourceCulture);
            }
        }
        
        public static string TermClassC {
            get {
                return ResourceManager.GetString("TermClassC", resourceCulture);
            }
        }
        
        public static string TermFire {
            get {
                return ResourceManager.GetString("TermFire", resourceCulture);
            }
        }
        
        public static string TestButton {
            get {
                return ResourceManager.GetString("TestButton", resourceCulture);
            }
        }
        
        public static string TestState {
            get {
                return ResourceManager.GetString("TestState", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TextDescriptionSettings {
            get {
                return ResourceManager.GetString("TextDescriptionSettings", resourceCulture);
            }
        }
        
        public static string TextForLoaded {
            get {
                return ResourceManager.GetString("TextForLoaded", resourceCulture);
            }
        }
        
        public static string TextForLoading {
            get {
                return ResourceManager.GetString("TextForLoading", resourceCulture);
            }
        }
        
        public static string Themes {
            get {
                return ResourceManager.GetString("Themes", resourceCulture);
            }
        }
        
        public static string Three {
            get {
                return ResourceManager.GetString("Three", resourceCulture);
            }
        }
        
        public static string ThreeAddressPS {
            get {
                return ResourceManager.GetString("ThreeAddressPS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Уровень срабатывания.
        /// </summary>
        public static string ThresholdLevel {
            // The key literal matches the property name here as well.
            get {
                return ResourceManager.GetString("ThresholdLevel", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string TimeCategory {
            get {
                return ResourceManager.GetString("TimeCategory", resourceCulture);
            }
        }
        
        public static string TimerConditionElement {
            get {
                return ResourceManager.GetString("TimerConditionElement", resourceCulture);
            }
        }
        
        public static string ToDelete {
            get {
                return ResourceManager.GetString("ToDelete", resourceCulture);
            }
        }
        
        public static string Tonality {
            get {
                return ResourceManager.GetString("Tonality", resourceCulture);
            }
        }
        
        public static string Triggering {
            get {
                return ResourceManager.GetString("Triggering", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Статус будет изменен на &quot;Не использован&quot; также у всех устройств, принадлежащих разделению &quot;{0}&quot;. 
        ///&quot;Да&quot; - чтобы изменить статус устройства на &quot;Не использован&quot;;
        ///&quot;Нет&quot; - чтобы установить его раздел по умолчанию;
        ///&quot;Отмена&quot; - чтобы оставить его раздел выбранным..
        /// </summary>
        public static string TurnedOffPartitionWarning {
            // The text holds a {0} placeholder for the partition name and spans several lines. Its
            // wording names three answers, so the dialog that shows it should offer those same
            // three choices.
            get {
                // Formatting needs exactly one argument. Literal braces added to this text would
                // have to be doubled, or string.Format will fail on them.
                return ResourceManager.GetString("TurnedOffPartitionWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Статус будет изменен на &quot;Не использован&quot; также у всех устройств, принадлежащих зоне &quot;{0}&quot;. 
        ///&quot;Да&quot; - чтобы изменить статус устройства на &quot;Не использован&quot;;
        ///&quot;Нет&quot; - чтобы установить его зону по умолчанию;
        ///&quot;Отмена&quot; - чтобы оставить его зону выбранным..
        /// </summary>
        public static string TurnedOffZoneWarning {
            // This is the zone counterpart of TurnedOffPartitionWarning. It has the same single
            // {0} placeholder for the zone name and the same three answers in its text.
            get {
                // Keep the answer wording in step with TurnedOffPartitionWarning if the two
                // dialogs are meant to read alike.
                return ResourceManager.GetString("TurnedOffZoneWarning", resourceCulture);
            }
        }
        
        public static string TurningOnZones {
            get {
                return ResourceManager.GetString("TurningOnZones", resourceCulture);
            }
        }
        
        public static string TurningOnZonesDescription {
            get {
                return ResourceManager.GetString("TurningOnZonesDescription", resourceCulture);
            }
        }
        
        public static string TurnOffButtonCircuitClose {
            get {
                return ResourceManager.GetString("TurnOffButtonCircuitClose", resourceCulture);
            }
        }
        
        public static string TurnOffButtonCircuitOpen {
            get {
                return ResourceManager.GetString("TurnOffButtonCircuitOpen", resourceCulture);
            }
        }
        
        public static string TurnOffCircuitCloseSensor {
            get {
                return ResourceManager.GetString("TurnOffCircuitCloseSensor", resourceCulture);
            }
        }
        
        public static string TurnOffCircuitOpenSensor {
            get {
                return ResourceManager.GetString("TurnOffCircuitOpenSensor", resourceCulture);
            }
        }
        
        public static string TurnOffDeviceByReset {
            get {
                return ResourceManager.GetString("TurnOffDeviceByReset", resourceCulture);
            }
        }
        
        public static string TurnOffOutput1CircuitDeviceOff {
            get {
                return ResourceManager.GetString("TurnOffOutput1CircuitDeviceOff", resourceCulture);
            }
        }
        
        public static string TurnOffOutput1CircuitDeviceOn {
            get {
                return ResourceManager.GetString("TurnOffOutput1CircuitDeviceOn", resourceCulture);
            }
        }
    }
}
