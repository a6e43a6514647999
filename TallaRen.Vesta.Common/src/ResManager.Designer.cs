namespace TallaRen.Vesta.Common {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class ResManager {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ResManager() {
        }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TallaRen.Vesta.Common.ResManager", typeof(ResManager).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сокр..
        /// </summary>
        public static string Abbreviation {
            get {
                return ResourceManager.GetString("Abbreviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на О программе....
        /// </summary>
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПОДТВЕРДИТЬ ТРЕВОГУ.
        /// </summary>
        public static string AcceptAlarm {
            get {
                return ResourceManager.GetString("AcceptAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПОДТВ. ПЛОХИХ.
        /// </summary>
        public static string AcceptBadAll {
            get {
                return ResourceManager.GetString("AcceptBadAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Доступ&quot;.
        /// </summary>
        public static string Access {
            get {
                return ResourceManager.GetString("Access", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопка доступа.
        /// </summary>
        public static string AccessButton {
            get {
                return ResourceManager.GetString("AccessButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автовводимый ключ.
        /// </summary>
        public static string AccessKeyAutoInput {
            get {
                return ResourceManager.GetString("AccessKeyAutoInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Всем ВЫКЛ.
        /// </summary>
        public static string AccessKeyBlockDeviceOffAction {
            get {
                return ResourceManager.GetString("AccessKeyBlockDeviceOffAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Всем ВКЛ.
        /// </summary>
        public static string AccessKeyBlockDeviceOnAction {
            get {
                return ResourceManager.GetString("AccessKeyBlockDeviceOnAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Всем ПЕРЕКЛ.
        /// </summary>
        public static string AccessKeyBlockDeviceSwitchAction {
            get {
                return ResourceManager.GetString("AccessKeyBlockDeviceSwitchAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зонам ВЫКЛ.
        /// </summary>
        public static string AccessKeyBlockZoneOffAction {
            get {
                return ResourceManager.GetString("AccessKeyBlockZoneOffAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зонам ВКЛ.
        /// </summary>
        public static string AccessKeyBlockZoneOnAction {
            get {
                return ResourceManager.GetString("AccessKeyBlockZoneOnAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зонам ПЕРЕКЛ.
        /// </summary>
        public static string AccessKeyBlockZoneSwitchAction {
            get {
                return ResourceManager.GetString("AccessKeyBlockZoneSwitchAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кол. ключей.
        /// </summary>
        public static string AccessKeyCount {
            get {
                return ResourceManager.GetString("AccessKeyCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбор режимов УПРАВ.
        /// </summary>
        public static string AccessKeyModeGroupDevice {
            get {
                return ResourceManager.GetString("AccessKeyModeGroupDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Всего ключей.
        /// </summary>
        public static string AccessKeyModeGroupGeneral {
            get {
                return ResourceManager.GetString("AccessKeyModeGroupGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбор режимов ЗОН.
        /// </summary>
        public static string AccessKeyModeGroupZone {
            get {
                return ResourceManager.GetString("AccessKeyModeGroupZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При поднесении ключа проксимити возникла ошибка.
        /// </summary>
        public static string AccessKeyReadingError {
            get {
                return ResourceManager.GetString("AccessKeyReadingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс заданной ЗОНЫ.
        /// </summary>
        public static string AccessKeyResetZoneAction {
            get {
                return ResourceManager.GetString("AccessKeyResetZoneAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс в заданных ЗОНАХ.
        /// </summary>
        public static string AccessKeyResetZoneAllAction {
            get {
                return ResourceManager.GetString("AccessKeyResetZoneAllAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действия по ключам.
        /// </summary>
        public static string AccessKeys {
            get {
                return ResourceManager.GetString("AccessKeys", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Взятие отложено в заданных ЗОНАХ.
        /// </summary>
        public static string AccessKeyStartZoneDelayAction {
            get {
                return ResourceManager.GetString("AccessKeyStartZoneDelayAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Взятие со снятием в заданных ЗОНАХ.
        /// </summary>
        public static string AccessKeyStartZoneNowAction {
            get {
                return ResourceManager.GetString("AccessKeyStartZoneNowAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый пароль (2).
        /// </summary>
        public static string AccessPassword2KeyAction {
            get {
                return ResourceManager.GetString("AccessPassword2KeyAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый пароль (3).
        /// </summary>
        public static string AccessPassword3KeyAction {
            get {
                return ResourceManager.GetString("AccessPassword3KeyAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действие.
        /// </summary>
        public static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команды.
        /// </summary>
        public static string ActionCommands {
            get {
                return ResourceManager.GetString("ActionCommands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ключ.
        /// </summary>
        public static string ActionKey {
            get {
                return ResourceManager.GetString("ActionKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активизирован.
        /// </summary>
        public static string ActivatedState {
            get {
                return ResourceManager.GetString("ActivatedState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активизация групп.
        /// </summary>
        public static string ActivateGroup {
            get {
                return ResourceManager.GetString("ActivateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест (активна).
        /// </summary>
        public static string Active {
            get {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активен.
        /// </summary>
        public static string ActiveDeviceMode {
            get {
                return ResourceManager.GetString("ActiveDeviceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим для прибора, при котором прибор считается активным.
        /// </summary>
        public static string ActiveDeviceModeDescription {
            get {
                return ResourceManager.GetString("ActiveDeviceModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активен более чем.
        /// </summary>
        public static string ActiveTime {
            get {
                return ResourceManager.GetString("ActiveTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить.
        /// </summary>
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить ключ.
        /// </summary>
        public static string AddAccessKey {
            get {
                return ResourceManager.GetString("AddAccessKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить действие.
        /// </summary>
        public static string AddActionScriptElement {
            get {
                return ResourceManager.GetString("AddActionScriptElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить условие.
        /// </summary>
        public static string AddConditionScriptElement {
            get {
                return ResourceManager.GetString("AddConditionScriptElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить описание.
        /// </summary>
        public static string AddDescription {
            get {
                return ResourceManager.GetString("AddDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить устройство.
        /// </summary>
        public static string AddDevice {
            get {
                return ResourceManager.GetString("AddDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное кол-во устройств на линии.
        /// </summary>
        public static string AddDeviceAddressWarning {
            get {
                return ResourceManager.GetString("AddDeviceAddressWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить группу.
        /// </summary>
        public static string AddGroup {
            get {
                return ResourceManager.GetString("AddGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дополнительный&lt;br/&gt;этаж.
        /// </summary>
        public static string AdditionalFloor {
            get {
                return ResourceManager.GetString("AdditionalFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дополнительные группы.
        /// </summary>
        public static string AdditionalGroups {
            get {
                return ResourceManager.GetString("AdditionalGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дополнительные группы
        ///и параметры активизации.
        /// </summary>
        public static string AdditionalGroupsSettings {
            get {
                return ResourceManager.GetString("AdditionalGroupsSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить в клавиатуру.
        /// </summary>
        public static string AddKeyboard {
            get {
                return ResourceManager.GetString("AddKeyboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить логический оператор.
        /// </summary>
        public static string AddLogicOperatorScriptElement {
            get {
                return ResourceManager.GetString("AddLogicOperatorScriptElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить новые устройства.
        /// </summary>
        public static string AddNewDevices {
            get {
                return ResourceManager.GetString("AddNewDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить в раздел.
        /// </summary>
        public static string AddPartition {
            get {
                return ResourceManager.GetString("AddPartition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заменить пароль режима УПРАВ номер: {0}.
        /// </summary>
        public static string AddPasswordButtonTooltip {
            get {
                return ResourceManager.GetString("AddPasswordButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес.
        /// </summary>
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество адресов увеличивает максимальное количество приборов, которые появятся на экране.
        /// </summary>
        public static string AddressCount {
            get {
                return ResourceManager.GetString("AddressCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес прибора: {0}.
        /// </summary>
        public static string AddressDevice {
            get {
                return ResourceManager.GetString("AddressDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;&lt;Укажите адрес или номер&gt;&quot;.
        /// </summary>
        public static string AddressDeviceOrZone {
            get {
                return ResourceManager.GetString("AddressDeviceOrZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на большим.
        /// </summary>
        public static string AddressGreater {
            get {
                return ResourceManager.GetString("AddressGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Серия:.
        /// </summary>
        public static string AddressGroup {
            get {
                return ResourceManager.GetString("AddressGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес прибора: {0} уже занят.
        /// </summary>
        public static string AddressIsAlreadyTaken {
            get {
                return ResourceManager.GetString("AddressIsAlreadyTaken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия:.
        /// </summary>
        public static string AddressRay {
            get {
                return ResourceManager.GetString("AddressRay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ветвь:.
        /// </summary>
        public static string AddressRoot {
            get {
                return ResourceManager.GetString("AddressRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес устройства или зоны.
        /// </summary>
        public static string AddressScriptsColumnText {
            get {
                return ResourceManager.GetString("AddressScriptsColumnText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Номер зоны: {0}.
        /// </summary>
        public static string AddressZone {
            get {
                return ResourceManager.GetString("AddressZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить тактику.
        /// </summary>
        public static string AddTactic {
            get {
                return ResourceManager.GetString("AddTactic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить зону.
        /// </summary>
        public static string AddZone {
            get {
                return ResourceManager.GetString("AddZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога.
        /// </summary>
        public static string Alarm {
            get {
                return ResourceManager.GetString("Alarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОФФ (тревога).
        /// </summary>
        public static string AlarmAutoOffState {
            get {
                return ResourceManager.GetString("AlarmAutoOffState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запоминаемая тревога.
        /// </summary>
        public static string AlarmCountState {
            get {
                return ResourceManager.GetString("AlarmCountState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задержка на вход в режиме ТРЕВОГА.
        /// </summary>
        public static string AlarmDelay {
            get {
                return ResourceManager.GetString("AlarmDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога.
        /// </summary>
        public static string AlarmDeviceMode {
            get {
                return ResourceManager.GetString("AlarmDeviceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устанавливает режим срабатывания выхода или темперированного входа на Тревога.
        /// </summary>
        public static string AlarmDeviceModeDescription {
            get {
                return ResourceManager.GetString("AlarmDeviceModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПОЖАР 2.
        /// </summary>
        public static string AlarmFire2 {
            get {
                return ResourceManager.GetString("AlarmFire2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режимы устройства при включении питания и в обычном режиме не совпадают.
        /// </summary>
        public static string AlarmModeAndPowerOnSettingsDoNotMatch {
            get {
                return ResourceManager.GetString("AlarmModeAndPowerOnSettingsDoNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задержка выключения охраны.
        /// </summary>
        public static string AlarmOffDelay {
            get {
                return ResourceManager.GetString("AlarmOffDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога.
        /// </summary>
        public static string AlarmState {
            get {
                return ResourceManager.GetString("AlarmState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ВНИМАНИЕ.
        /// </summary>
        public static string AlertState {
            get {
                return ResourceManager.GetString("AlertState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Алгоритм.
        /// </summary>
        public static string Algorithm {
            get {
                return ResourceManager.GetString("Algorithm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стандартный (140 АН/ч).
        /// </summary>
        public static string AlgorithmA {
            get {
                return ResourceManager.GetString("AlgorithmA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стандартный (230 АН/ч).
        /// </summary>
        public static string AlgorithmB {
            get {
                return ResourceManager.GetString("AlgorithmB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стандартный (90 АН/ч), с детектированием обрыва линии синхронизации.
        /// </summary>
        public static string AlgorithmC {
            get {
                return ResourceManager.GetString("AlgorithmC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применяется в установках с синхролинией (ИК-извещатели со старыми ПКИ).
        /// </summary>
        public static string AlgorithmCWarning {
            get {
                return ResourceManager.GetString("AlgorithmCWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Все.
        /// </summary>
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Все.
        /// </summary>
        public static string AllCategory {
            get {
                return ResourceManager.GetString("AllCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Все устройства выключить на время запуска сценария.
        /// </summary>
        public static string AllDeviceTurnOff {
            get {
                return ResourceManager.GetString("AllDeviceTurnOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уже добавленные приборы:.
        /// </summary>
        public static string AlreadyAddedDevices {
            get {
                return ResourceManager.GetString("AlreadyAddedDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступ всегда в разделе.
        /// </summary>
        public static string AlwaysSectionAccess {
            get {
                return ResourceManager.GetString("AlwaysSectionAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМ-ПС 220.
        /// </summary>
        public static string AM_PC_220Name {
            get {
                return ResourceManager.GetString("AM_PC_220Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМ-ПС General.
        /// </summary>
        public static string AM_PC_GeneralName {
            get {
                return ResourceManager.GetString("AM_PC_GeneralName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМ-ПС Out.
        /// </summary>
        public static string AM_PC_OutName {
            get {
                return ResourceManager.GetString("AM_PC_OutName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМ-ПС.
        /// </summary>
        public static string AM_PCName {
            get {
                return ResourceManager.GetString("AM_PCName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль СТРАЖ-01К.
        /// </summary>
        public static string AMC113Description {
            get {
                return ResourceManager.GetString("AMC113Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СТРАЖ-01К,01К-ПА.
        /// </summary>
        public static string AMC113Name {
            get {
                return ResourceManager.GetString("AMC113Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СМК-01.
        /// </summary>
        public static string AMC1421Name {
            get {
                return ResourceManager.GetString("AMC1421Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СМК-.
        /// </summary>
        public static string AMC1422Name {
            get {
                return ResourceManager.GetString("AMC1422Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-960, СМК.
        /// </summary>
        public static string AMC1423Name {
            get {
                return ResourceManager.GetString("AMC1423Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-960.
        /// </summary>
        public static string AMC1424Name {
            get {
                return ResourceManager.GetString("AMC1424Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-1120.
        /// </summary>
        public static string AMC1425Name {
            get {
                return ResourceManager.GetString("AMC1425Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-1120.
        /// </summary>
        public static string AMC1426Name {
            get {
                return ResourceManager.GetString("AMC1426Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль СМК.
        /// </summary>
        public static string AMC142Description {
            get {
                return ResourceManager.GetString("AMC142Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-2.
        /// </summary>
        public static string AMC142Name {
            get {
                return ResourceManager.GetString("AMC142Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль Шлейф-4А.
        /// </summary>
        public static string AMC22ADescription {
            get {
                return ResourceManager.GetString("AMC22ADescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шлейф-4А.
        /// </summary>
        public static string AMC22AName {
            get {
                return ResourceManager.GetString("AMC22AName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-4 (Вход).
        /// </summary>
        public static string AMC42EntryName {
            get {
                return ResourceManager.GetString("AMC42EntryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-4 (Выход).
        /// </summary>
        public static string AMC42ExitName {
            get {
                return ResourceManager.GetString("AMC42ExitName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-4 (4 входа/1486).
        /// </summary>
        public static string AMC44EntryName {
            get {
                return ResourceManager.GetString("AMC44EntryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-4 (4 выхода/VTO2).
        /// </summary>
        public static string AMC44ExitName {
            get {
                return ResourceManager.GetString("AMC44ExitName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-DC - дополнительный аккумулятор МЧС в составе ППКОП &quot;Кольцо-2&quot; DC/DW.
        /// </summary>
        public static string AMK_DCDescription {
            get {
                return ResourceManager.GetString("AMK_DCDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМК-DC.
        /// </summary>
        public static string AMK_DCName {
            get {
                return ResourceManager.GetString("AMK_DCName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обрыв внешней АКБ #{0}.
        /// </summary>
        public static string AMKDefect1 {
            get {
                return ResourceManager.GetString("AMKDefect1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Короткое замыкание внешней АКБ #{0}.
        /// </summary>
        public static string AMKDefect2 {
            get {
                return ResourceManager.GetString("AMKDefect2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыта крышка #{0}.
        /// </summary>
        public static string AMKDefect3 {
            get {
                return ResourceManager.GetString("AMKDefect3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обрыв АКБ сетевого прибора.
        /// </summary>
        public static string AMKDefect4 {
            get {
                return ResourceManager.GetString("AMKDefect4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Короткое замыкание АКБ сетевого прибора.
        /// </summary>
        public static string AMKDefect5 {
            get {
                return ResourceManager.GetString("AMKDefect5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Крышка термошкафа блока управления.
        /// </summary>
        public static string AMKDefect6 {
            get {
                return ResourceManager.GetString("AMKDefect6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Крышка термошкафа блоков питания.
        /// </summary>
        public static string AMKDefect7 {
            get {
                return ResourceManager.GetString("AMKDefect7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включен обогрев термошкафа.
        /// </summary>
        public static string AMKDefect8 {
            get {
                return ResourceManager.GetString("AMKDefect8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Извещатели, кнопки НЗ.
        /// </summary>
        public static string AMNCDescription {
            get {
                return ResourceManager.GetString("AMNCDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМ-НЗ.
        /// </summary>
        public static string AMNCName {
            get {
                return ResourceManager.GetString("AMNCName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Извещатели, кнопки НО.
        /// </summary>
        public static string AMNODescription {
            get {
                return ResourceManager.GetString("AMNODescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМ-НО.
        /// </summary>
        public static string AMNOName {
            get {
                return ResourceManager.GetString("AMNOName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожарный модуль контроля.
        /// </summary>
        public static string AMPCDescription {
            get {
                return ResourceManager.GetString("AMPCDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМР-104-1,101,08.
        /// </summary>
        public static string AMR1041Name {
            get {
                return ResourceManager.GetString("AMR1041Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМР-104-1,101,010.
        /// </summary>
        public static string AMR1042Name {
            get {
                return ResourceManager.GetString("AMR1042Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМР-104-4,202.
        /// </summary>
        public static string AMR1043Name {
            get {
                return ResourceManager.GetString("AMR1043Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМР-104-4,202,10.
        /// </summary>
        public static string AMR1044Name {
            get {
                return ResourceManager.GetString("AMR1044Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль АМР.
        /// </summary>
        public static string AMR104Description {
            get {
                return ResourceManager.GetString("AMR104Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМР-104.
        /// </summary>
        public static string AMR104Name {
            get {
                return ResourceManager.GetString("AMR104Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль АМР-1.
        /// </summary>
        public static string AMR1Description {
            get {
                return ResourceManager.GetString("AMR1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМР-1.
        /// </summary>
        public static string AMR1Name {
            get {
                return ResourceManager.GetString("AMR1Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль АМР-1.
        /// </summary>
        public static string AMS1Description {
            get {
                return ResourceManager.GetString("AMS1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 1-цветный оповещатель.
        /// </summary>
        public static string AMS1Name {
            get {
                return ResourceManager.GetString("AMS1Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, ШС внутренние с контролем открытия резистором 5,6 кОм, сигналом неисправности считать &quot;обрыв&quot;.
        /// </summary>
        public static string AMZ1441Name {
            get {
                return ResourceManager.GetString("AMZ1441Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, ШС внутренние с контролем открытия резистором 5,6 кОм, сигналом неисправности считать &quot;КЗ&quot;.
        /// </summary>
        public static string AMZ1442Name {
            get {
                return ResourceManager.GetString("AMZ1442Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, ШС внутренние без контроля открытия, сигналом неисправности считать &quot;обрыв&quot;.
        /// </summary>
        public static string AMZ1443Name {
            get {
                return ResourceManager.GetString("AMZ1443Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, ШС внутренние без контроля открытия, сигналом неисправности считать &quot;КЗ&quot;.
        /// </summary>
        public static string AMZ1444Name {
            get {
                return ResourceManager.GetString("AMZ1444Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, ШС выносная зона, сигналом неисправности считать &quot;обрыв&quot;.
        /// </summary>
        public static string AMZ1445Name {
            get {
                return ResourceManager.GetString("AMZ1445Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, ШС выносная зона, сигналом неисправности считать &quot;КЗ&quot;.
        /// </summary>
        public static string AMZ1446Name {
            get {
                return ResourceManager.GetString("AMZ1446Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, Тревожная кнопка, НЗ.
        /// </summary>
        public static string AMZ1447Name {
            get {
                return ResourceManager.GetString("AMZ1447Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(144), АП, Тревожная кнопка, НО.
        /// </summary>
        public static string AMZ1448Name {
            get {
                return ResourceManager.GetString("AMZ1448Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-144.
        /// </summary>
        public static string AMZ144Description {
            get {
                return ResourceManager.GetString("AMZ144Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-144.
        /// </summary>
        public static string AMZ144Name {
            get {
                return ResourceManager.GetString("AMZ144Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, ШС внутренние с контролем открытия резистором 5,6 кОм, сигналом неисправности считать &quot;обрыв&quot;.
        /// </summary>
        public static string AMZ1801Name {
            get {
                return ResourceManager.GetString("AMZ1801Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, ШС внутренние с контролем открытия резистором 5,6 кОм, сигналом неисправности считать &quot;КЗ&quot;.
        /// </summary>
        public static string AMZ1802Name {
            get {
                return ResourceManager.GetString("AMZ1802Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, ШС внутренние без контроля открытия, сигналом неисправности считать &quot;обрыв&quot;.
        /// </summary>
        public static string AMZ1803Name {
            get {
                return ResourceManager.GetString("AMZ1803Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, ШС внутренние без контроля открытия, сигналом неисправности считать &quot;КЗ&quot;.
        /// </summary>
        public static string AMZ1804Name {
            get {
                return ResourceManager.GetString("AMZ1804Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, ШС выносная зона, сигналом неисправности считать &quot;обрыв&quot;.
        /// </summary>
        public static string AMZ1805Name {
            get {
                return ResourceManager.GetString("AMZ1805Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, ШС выносная зона, сигналом неисправности считать &quot;КЗ&quot;.
        /// </summary>
        public static string AMZ1806Name {
            get {
                return ResourceManager.GetString("AMZ1806Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, Тревожная кнопка, НЗ.
        /// </summary>
        public static string AMZ1807Name {
            get {
                return ResourceManager.GetString("AMZ1807Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-(180), АП, Тревожная кнопка, НО.
        /// </summary>
        public static string AMZ1808Name {
            get {
                return ResourceManager.GetString("AMZ1808Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-180.
        /// </summary>
        public static string AMZ180Description {
            get {
                return ResourceManager.GetString("AMZ180Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-180.
        /// </summary>
        public static string AMZ180Name {
            get {
                return ResourceManager.GetString("AMZ180Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Извещатель, НЗ.
        /// </summary>
        public static string AMZ1NCDescription {
            get {
                return ResourceManager.GetString("AMZ1NCDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-НЗ.
        /// </summary>
        public static string AMZ1NCName {
            get {
                return ResourceManager.GetString("AMZ1NCName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Извещатель, НО.
        /// </summary>
        public static string AMZ1NODescription {
            get {
                return ResourceManager.GetString("AMZ1NODescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АМЗ-1-НО.
        /// </summary>
        public static string AMZ1NOName {
            get {
                return ResourceManager.GetString("AMZ1NOName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аннунциатор.
        /// </summary>
        public static string Annunciator {
            get {
                return ResourceManager.GetString("Annunciator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Аннунциатор&quot; - Еридан.
        /// </summary>
        public static string AnnunciatorEridan {
            get {
                return ResourceManager.GetString("AnnunciatorEridan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Аннунциатор&quot; - Еридан-Ех эксплуатируемый в горнодобывающих и других отраслях.
        /// </summary>
        public static string AnnunciatorExEridan {
            get {
                return ResourceManager.GetString("AnnunciatorExEridan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить.
        /// </summary>
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Протокол событий.
        /// </summary>
        public static string Archive {
            get {
                return ResourceManager.GetString("Archive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы уверены?.
        /// </summary>
        public static string AreYouSure {
            get {
                return ResourceManager.GetString("AreYouSure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы уверены, что хотите удалить ключ?.
        /// </summary>
        public static string AreYouSureDeleteAccessKey {
            get {
                return ResourceManager.GetString("AreYouSureDeleteAccessKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы уверены, что хотите удалить описание?.
        /// </summary>
        public static string AreYouSureDeleteDescription {
            get {
                return ResourceManager.GetString("AreYouSureDeleteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы точно хотите удалить устройство?.
        /// </summary>
        public static string AreYouSureDeleteDevice {
            get {
                return ResourceManager.GetString("AreYouSureDeleteDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы уверены, что хотите удалить сценарий?.
        /// </summary>
        public static string AreYouSureDeleteScript {
            get {
                return ResourceManager.GetString("AreYouSureDeleteScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы уверены, что хотите удалить тактику?.
        /// </summary>
        public static string AreYouSureDeleteTactic {
            get {
                return ResourceManager.GetString("AreYouSureDeleteTactic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы точно хотите удалить зону?.
        /// </summary>
        public static string AreYouSureDeleteZone {
            get {
                return ResourceManager.GetString("AreYouSureDeleteZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить внесённые изменения?.
        /// </summary>
        public static string AskSaveChanges {
            get {
                return ResourceManager.GetString("AskSaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ВНИМАНИЕ.
        /// </summary>
        public static string Atten {
            get {
                return ResourceManager.GetString("Atten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задержка на вход в режиме ВНИМАНИЕ.
        /// </summary>
        public static string AttenDelay {
            get {
                return ResourceManager.GetString("AttenDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ВНИМ.
        /// </summary>
        public static string AttenFire1 {
            get {
                return ResourceManager.GetString("AttenFire1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внимание.
        /// </summary>
        public static string AttenState {
            get {
                return ResourceManager.GetString("AttenState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внимание.
        /// </summary>
        public static string AttentionMessageBoxCaption {
            get {
                return ResourceManager.GetString("AttentionMessageBoxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Авт. заполнение.
        /// </summary>
        public static string AutoComplete {
            get {
                return ResourceManager.GetString("AutoComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действия каждой клавиши формируются автоматически..
        /// </summary>
        public static string AutoCompleteAction {
            get {
                return ResourceManager.GetString("AutoCompleteAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автозаполнение ключей УПРАВ.
        /// </summary>
        public static string AutoCompleteCUOption {
            get {
                return ResourceManager.GetString("AutoCompleteCUOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автозаполнение ключей входов.
        /// </summary>
        public static string AutoCompleteEntriesOption {
            get {
                return ResourceManager.GetString("AutoCompleteEntriesOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автозаполнение ключей выходов.
        /// </summary>
        public static string AutoCompleteExitsOption {
            get {
                return ResourceManager.GetString("AutoCompleteExitsOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автозаполнение ключей групп.
        /// </summary>
        public static string AutoCompleteGroupsOption {
            get {
                return ResourceManager.GetString("AutoCompleteGroupsOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры автозаполнения.
        /// </summary>
        public static string AutoCompleteOptionsWindow {
            get {
                return ResourceManager.GetString("AutoCompleteOptionsWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автозаполнение ключей зон.
        /// </summary>
        public static string AutoCompleteRaysOption {
            get {
                return ResourceManager.GetString("AutoCompleteRaysOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать зону.
        /// </summary>
        public static string AutoCreateZone {
            get {
                return ResourceManager.GetString("AutoCreateZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОФФ.
        /// </summary>
        public static string AutoOff {
            get {
                return ResourceManager.GetString("AutoOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОФФ (в любом режиме).
        /// </summary>
        public static string AutoOffAnyMode {
            get {
                return ResourceManager.GetString("AutoOffAnyMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим для прибора, при котором он автоматически выключится, если в какой-то раздел выключится.
        /// </summary>
        public static string AutoOffAnyModeDescription {
            get {
                return ResourceManager.GetString("AutoOffAnyModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопка &quot;Автосброс&quot;.
        /// </summary>
        public static string AutoOffButton {
            get {
                return ResourceManager.GetString("AutoOffButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОФФ.
        /// </summary>
        public static string AutoOffCommand {
            get {
                return ResourceManager.GetString("AutoOffCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление тревоги со светодиода в пультах управления не производится нажатием кнопки RESET.
        /// </summary>
        public static string AutoOffCommandComment {
            get {
                return ResourceManager.GetString("AutoOffCommandComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прибор автоматически выключается, если в какой-либо раздел выключается.
        /// </summary>
        public static string AutoOffDescription {
            get {
                return ResourceManager.GetString("AutoOffDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОФФ (если плохой).
        /// </summary>
        public static string AutoOffIfBad {
            get {
                return ResourceManager.GetString("AutoOffIfBad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматическое управление клеммами выходов в панели управления (автоматизация).
        /// </summary>
        public static string AutoOffPanelState {
            get {
                return ResourceManager.GetString("AutoOffPanelState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команды автовыключения устройства.
        /// </summary>
        public static string AutoOffSignal {
            get {
                return ResourceManager.GetString("AutoOffSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выключено (по расписанию).
        /// </summary>
        public static string AutoOffState {
            get {
                return ResourceManager.GetString("AutoOffState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда, передаваемая по линии RS-485 на ППКОП вне зависимости от каких-либо условий и режима.
        /// </summary>
        public static string AutoOffStopSignal {
            get {
                return ResourceManager.GetString("AutoOffStopSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОН.
        /// </summary>
        public static string AutoOn {
            get {
                return ResourceManager.GetString("AutoOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопка &quot;Автовзятие&quot;.
        /// </summary>
        public static string AutoOnButton {
            get {
                return ResourceManager.GetString("AutoOnButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОН.
        /// </summary>
        public static string AutoOnCommand {
            get {
                return ResourceManager.GetString("AutoOnCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда передаётся на панель только первый раз при запуске системы или после нового сконфигурирования.
        /// </summary>
        public static string AutoOnCommandComment {
            get {
                return ResourceManager.GetString("AutoOnCommandComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОН УПРАВ (взятие под охрану).
        /// </summary>
        public static string AutoOnGroupMode {
            get {
                return ResourceManager.GetString("AutoOnGroupMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режима при включении питания с возвратом к охране после отключения питания и автовыключением из режима ВНИМАНИЕ или ТРЕВОГА (три состояния по входам).
        /// </summary>
        public static string AutoOnGroupModeDescription {
            get {
                return ResourceManager.GetString("AutoOnGroupModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОН УПРАВ (контроль подхода персонала).
        /// </summary>
        public static string AutoOnGYGroupMode {
            get {
                return ResourceManager.GetString("AutoOnGYGroupMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режима при включении питания без возврата к охране после отключения питания и автовыключения из режима ВНИМАНИЕ или ТРЕВОГА (три состояния по входам).
        /// </summary>
        public static string AutoOnGYGroupModeDescription {
            get {
                return ResourceManager.GetString("AutoOnGYGroupModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОН УПРАВ (КУ - контроль подхода с выключением из охраны).
        /// </summary>
        public static string AutoOnGYOffMode {
            get {
                return ResourceManager.GetString("AutoOnGYOffMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим для приборов с УПРАВ при включении питания без возврата к охране после отключения питания и автовыключением из режима ТРЕВОГА или с транспортной защитой (два состояния по входам).
        /// </summary>
        public static string AutoOnGYOffModeDescription {
            get {
                return ResourceManager.GetString("AutoOnGYOffModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приказ об автовыключении..
        /// </summary>
        public static string AutoOnInit {
            get {
                return ResourceManager.GetString("AutoOnInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на АВТО-ОН УПРАВ (контроль КЗ).
        /// </summary>
        public static string AutoOnOffMode {
            get {
                return ResourceManager.GetString("AutoOnOffMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматическое управление клеммами выходов в панели управления (автоматизация).
        /// </summary>
        public static string AutoOnOffModeDescription {
            get {
                return ResourceManager.GetString("AutoOnOffModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматическое управление клеммами выходов в панели управления (автоматизация).
        /// </summary>
        public static string AutoOnPanelState {
            get {
                return ResourceManager.GetString("AutoOnPanelState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команды автовзятия устройства.
        /// </summary>
        public static string AutoOnSignal {
            get {
                return ResourceManager.GetString("AutoOnSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Взят (по расписанию).
        /// </summary>
        public static string AutoOnState {
            get {
                return ResourceManager.GetString("AutoOnState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перезахват устройства УПРАВ панелями управления..
        /// </summary>
        public static string AutoReGrasping {
            get {
                return ResourceManager.GetString("AutoReGrasping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включить автоматический перехват устройства УПРАВ для всех панелей управления..
        /// </summary>
        public static string AutoReGraspingPrompt {
            get {
                return ResourceManager.GetString("AutoReGraspingPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматизированные запросы.
        /// </summary>
        public static string AutoRequestOptionsWindow {
            get {
                return ResourceManager.GetString("AutoRequestOptionsWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доп. данные.
        /// </summary>
        public static string AuxData {
            get {
                return ResourceManager.GetString("AuxData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доп. питание выключено.
        /// </summary>
        public static string AuxPowerOff {
            get {
                return ResourceManager.GetString("AuxPowerOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доп. питание включено.
        /// </summary>
        public static string AuxPowerOn {
            get {
                return ResourceManager.GetString("AuxPowerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступно ключей.
        /// </summary>
        public static string AvailableAccess {
            get {
                return ResourceManager.GetString("AvailableAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Блок оповещения.
        /// </summary>
        public static string AVODescription {
            get {
                return ResourceManager.GetString("AVODescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на БОП.
        /// </summary>
        public static string AVOName {
            get {
                return ResourceManager.GetString("AVOName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выносная кнопка СБРОС.
        /// </summary>
        public static string BadAnyMode {
            get {
                return ResourceManager.GetString("BadAnyMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим для кнопки, при котором она выдаёт команду СБРОС при каждом замыкании.
        /// </summary>
        public static string BadAnyModeDescription {
            get {
                return ResourceManager.GetString("BadAnyModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переход устройства в неисправное состояние.
        /// </summary>
        public static string BadNetBrakeState {
            get {
                return ResourceManager.GetString("BadNetBrakeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контрольное слово плохое.
        /// </summary>
        public static string BadNetCsState {
            get {
                return ResourceManager.GetString("BadNetCsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неисправность устройства.
        /// </summary>
        public static string BadNetDeviceMode {
            get {
                return ResourceManager.GetString("BadNetDeviceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим для прибора, индицирующий переход прибора в неисправное состояние либо сообщающий, что контрольное слово плохое.
        /// </summary>
        public static string BadNetDeviceModeDescription {
            get {
                return ResourceManager.GetString("BadNetDeviceModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неисправность.
        /// </summary>
        public static string BadNetState {
            get {
                return ResourceManager.GetString("BadNetState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неиспр.
        /// </summary>
        public static string BadState {
            get {
                return ResourceManager.GetString("BadState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подвал.
        /// </summary>
        public static string Basement {
            get {
                return ResourceManager.GetString("Basement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разряжен.
        /// </summary>
        public static string BatteryLow {
            get {
                return ResourceManager.GetString("BatteryLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В норме.
        /// </summary>
        public static string BatteryOk {
            get {
                return ResourceManager.GetString("BatteryOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скорость.
        /// </summary>
        public static string BaudRate {
            get {
                return ResourceManager.GetString("BaudRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Биометрический сканер отпечатков пальца Эком-01.
        /// </summary>
        public static string BC07Description {
            get {
                return ResourceManager.GetString("BC07Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Биометрический сканер отпечатков пальца Венгуин-01Ехd в термошкафе ЕТШ-1.
        /// </summary>
        public static string BC07ExDescription {
            get {
                return ResourceManager.GetString("BC07ExDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Венгуин-01Exd.
        /// </summary>
        public static string BC07ExName {
            get {
                return ResourceManager.GetString("BC07ExName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Венгуин-01.
        /// </summary>
        public static string BC07Name {
            get {
                return ResourceManager.GetString("BC07Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экран таблицы.
        /// </summary>
        public static string BC07NamePoller {
            get {
                return ResourceManager.GetString("BC07NamePoller", resourceCulture);
            }
        }
    }
}
