/*
 * Exposes localized user-interface text as read-only static string properties, one per resource
 * key. Every getter makes a single call, ResourceManager.GetString, passing a literal key equal to
 * its own property name together with resourceCulture. Nothing is stored between reads, so each
 * access performs a fresh lookup and picks up the current value of resourceCulture. No getter
 * validates, caches or substitutes the result, so callers receive exactly what GetString returns.
 * The entries run in name order from IfTimerOff to NotConnectRS2, but no code depends on that
 * order.
 */
namespace TallaRen.Vesta.Common {
    public partial class ResManager {
        
        public static string IfTimerOff {
            get {
                // The literal must match the resource entry name character for character, because
                // it is the only link between this property and its text. Renaming the property
                // does not change the key, and editing the key alone silently points the property
                // at a different entry. A missing entry is not caught here, since the getter
                // returns the lookup result unchanged.
                return ResourceManager.GetString("IfTimerOff", resourceCulture);
            }
        }
        
        public static string IfTimerOn {
            get {
                return ResourceManager.GetString("IfTimerOn", resourceCulture);
            }
        }
        
        public static string IfZoneArmed {
            get {
                return ResourceManager.GetString("IfZoneArmed", resourceCulture);
            }
        }
        
        public static string IfZoneFail {
            get {
                return ResourceManager.GetString("IfZoneFail", resourceCulture);
            }
        }
        
        /// <summary>
        /// IfZoneState and the IfZoneState* properties below it are independent keys. The shared
        /// prefix is not used to build or combine strings, so each one needs its own resource
        /// entry.
        /// </summary>
        public static string IfZoneState {
            get {
                return ResourceManager.GetString("IfZoneState", resourceCulture);
            }
        }
        
        public static string IfZoneStateActivated {
            get {
                return ResourceManager.GetString("IfZoneStateActivated", resourceCulture);
            }
        }
        
        public static string IfZoneStateAlarm {
            get {
                return ResourceManager.GetString("IfZoneStateAlarm", resourceCulture);
            }
        }
        
        public static string IfZoneStateAttention {
            get {
                return ResourceManager.GetString("IfZoneStateAttention", resourceCulture);
            }
        }
        
        public static string IfZoneStateAutoOff {
            get {
                return ResourceManager.GetString("IfZoneStateAutoOff", resourceCulture);
            }
        }
        
        public static string IfZoneStateAutoOn {
            get {
                return ResourceManager.GetString("IfZoneStateAutoOn", resourceCulture);
            }
        }
        
        public static string IfZoneStateBlocked {
            get {
                return ResourceManager.GetString("IfZoneStateBlocked", resourceCulture);
            }
        }
        
        public static string IfZoneStateIniting {
            get {
                return ResourceManager.GetString("IfZoneStateIniting", resourceCulture);
            }
        }
        
        public static string IfZoneStateOk {
            get {
                return ResourceManager.GetString("IfZoneStateOk", resourceCulture);
            }
        }
        
        public static string IfZoneStatePassive {
            get {
                return ResourceManager.GetString("IfZoneStatePassive", resourceCulture);
            }
        }
        
        /// <summary>
        /// Any change to the key of this or the neighbouring IfZoneStateStart* properties must be
        /// made identically in the resource entry, or the lookup will miss.
        /// </summary>
        public static string IfZoneStateStartNotGerm {
            get {
                return ResourceManager.GetString("IfZoneStateStartNotGerm", resourceCulture);
            }
        }
        
        public static string IfZoneStateStartPause {
            get {
                return ResourceManager.GetString("IfZoneStateStartPause", resourceCulture);
            }
        }
        
        public static string IfZoneStateStartPrepare {
            get {
                return ResourceManager.GetString("IfZoneStateStartPrepare", resourceCulture);
            }
        }
        
        public static string IfZoneStateStartStoped {
            get {
                return ResourceManager.GetString("IfZoneStateStartStoped", resourceCulture);
            }
        }
        
        public static string IgnoreLackDevices {
            get {
                return ResourceManager.GetString("IgnoreLackDevices", resourceCulture);
            }
        }
        
        public static string IgnoreReset {
            get {
                return ResourceManager.GetString("IgnoreReset", resourceCulture);
            }
        }
        
        /// <summary>
        /// Import, ImportFilter and ImportFromXML are three separate lookups, so each one must have
        /// its own entry to have text.
        /// </summary>
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        public static string ImportFilter {
            get {
                return ResourceManager.GetString("ImportFilter", resourceCulture);
            }
        }
        
        public static string ImportFromXML {
            get {
                return ResourceManager.GetString("ImportFromXML", resourceCulture);
            }
        }
        
        public static string InactiveParametersScriptElements {
            get {
                return ResourceManager.GetString("InactiveParametersScriptElements", resourceCulture);
            }
        }
        
        public static string IncorrectAddress {
            get {
                return ResourceManager.GetString("IncorrectAddress", resourceCulture);
            }
        }
        
        public static string IncorrectPassword {
            get {
                return ResourceManager.GetString("IncorrectPassword", resourceCulture);
            }
        }
        
        public static string Indication {
            get {
                return ResourceManager.GetString("Indication", resourceCulture);
            }
        }
        
        public static string InfoEvent {
            get {
                return ResourceManager.GetString("InfoEvent", resourceCulture);
            }
        }
        
        public static string InitialStateGroup {
            get {
                return ResourceManager.GetString("InitialStateGroup", resourceCulture);
            }
        }
        
        public static string InitialStateRay {
            get {
                return ResourceManager.GetString("InitialStateRay", resourceCulture);
            }
        }
        
        /// <summary>
        /// InitOff and InitOffMale are distinct keys. Choosing between the two variants is up to
        /// the caller, because neither getter takes a parameter.
        /// </summary>
        public static string InitOff {
            get {
                return ResourceManager.GetString("InitOff", resourceCulture);
            }
        }
        
        public static string InitOffMale {
            get {
                return ResourceManager.GetString("InitOffMale", resourceCulture);
            }
        }
        
        public static string InitOn {
            get {
                return ResourceManager.GetString("InitOn", resourceCulture);
            }
        }
        
        public static string InitState {
            get {
                return ResourceManager.GetString("InitState", resourceCulture);
            }
        }
        
        public static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }
        
        public static string Intermittent {
            get {
                return ResourceManager.GetString("Intermittent", resourceCulture);
            }
        }
        
        /// <summary>
        /// The trailing digit in IntermittentTon1 is part of the key string, not an index. Adding a
        /// third variant takes a new property and a new resource entry; no code loops over numbered
        /// keys.
        /// </summary>
        public static string IntermittentTon1 {
            get {
                return ResourceManager.GetString("IntermittentTon1", resourceCulture);
            }
        }
        
        public static string IntermittentTon2 {
            get {
                return ResourceManager.GetString("IntermittentTon2", resourceCulture);
            }
        }
        
        public static string InternalLedOff {
            get {
                return ResourceManager.GetString("InternalLedOff", resourceCulture);
            }
        }
        
        public static string Interval {
            get {
                return ResourceManager.GetString("Interval", resourceCulture);
            }
        }
        
        public static string InvalidAccessKey {
            get {
                return ResourceManager.GetString("InvalidAccessKey", resourceCulture);
            }
        }
        
        public static string InvalidAddress {
            get {
                return ResourceManager.GetString("InvalidAddress", resourceCulture);
            }
        }
        
        public static string InvalidSerialNumber {
            get {
                return ResourceManager.GetString("InvalidSerialNumber", resourceCulture);
            }
        }
        
        public static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }
        
        public static string Inversion {
            get {
                return ResourceManager.GetString("Inversion", resourceCulture);
            }
        }
        
        public static string InversionPrompt {
            get {
                return ResourceManager.GetString("InversionPrompt", resourceCulture);
            }
        }
        
        public static string InversionTurnOn {
            get {
                return ResourceManager.GetString("InversionTurnOn", resourceCulture);
            }
        }
        
        public static string InvertAlarm {
            get {
                return ResourceManager.GetString("InvertAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        /// IO102Description, IO102ExDescription, IO102ExName and IO102Name form four unrelated
        /// lookups. The Name and Description texts for one item are not tied together here, so both
        /// entries need to be kept in step by hand.
        /// </summary>
        public static string IO102Description {
            get {
                return ResourceManager.GetString("IO102Description", resourceCulture);
            }
        }
        
        public static string IO102ExDescription {
            get {
                return ResourceManager.GetString("IO102ExDescription", resourceCulture);
            }
        }
        
        public static string IO102ExName {
            get {
                return ResourceManager.GetString("IO102ExName", resourceCulture);
            }
        }
        
        public static string IO102Name {
            get {
                return ResourceManager.GetString("IO102Name", resourceCulture);
            }
        }
        
        public static string IPDADescription {
            get {
                return ResourceManager.GetString("IPDADescription", resourceCulture);
            }
        }
        
        public static string IPDAName {
            get {
                return ResourceManager.GetString("IPDAName", resourceCulture);
            }
        }
        
        public static string IPDDescription {
            get {
                return ResourceManager.GetString("IPDDescription", resourceCulture);
            }
        }
        
        public static string IPDLDescription {
            get {
                return ResourceManager.GetString("IPDLDescription", resourceCulture);
            }
        }
        
        public static string IPDLName {
            get {
                return ResourceManager.GetString("IPDLName", resourceCulture);
            }
        }
        
        public static string IPDName {
            get {
                return ResourceManager.GetString("IPDName", resourceCulture);
            }
        }
        
        public static string IPFireDescription {
            get {
                return ResourceManager.GetString("IPFireDescription", resourceCulture);
            }
        }
        
        public static string IPFireIRUVDescription {
            get {
                return ResourceManager.GetString("IPFireIRUVDescription", resourceCulture);
            }
        }
        
        public static string IPFireIRUVName {
            get {
                return ResourceManager.GetString("IPFireIRUVName", resourceCulture);
            }
        }
        
        public static string IPFireName {
            get {
                return ResourceManager.GetString("IPFireName", resourceCulture);
            }
        }
        
        public static string IPFireNamePoller {
            get {
                return ResourceManager.GetString("IPFireNamePoller", resourceCulture);
            }
        }
        
        public static string IPMCName {
            get {
                return ResourceManager.GetString("IPMCName", resourceCulture);
            }
        }
        
        public static string IPTDescription {
            get {
                return ResourceManager.GetString("IPTDescription", resourceCulture);
            }
        }
        
        public static string IPTempDescription {
            get {
                return ResourceManager.GetString("IPTempDescription", resourceCulture);
            }
        }
        
        public static string IPTempName {
            get {
                return ResourceManager.GetString("IPTempName", resourceCulture);
            }
        }
        
        public static string IPTName {
            get {
                return ResourceManager.GetString("IPTName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is exactly the two-character string "IR". Like every other key here, it is
        /// passed through without change.
        /// </summary>
        public static string IR {
            get {
                return ResourceManager.GetString("IR", resourceCulture);
            }
        }
        
        public static string Iridan {
            get {
                return ResourceManager.GetString("Iridan", resourceCulture);
            }
        }
        
        public static string IsAccessLevel2State {
            get {
                return ResourceManager.GetString("IsAccessLevel2State", resourceCulture);
            }
        }
        
        public static string IsAdded {
            get {
                return ResourceManager.GetString("IsAdded", resourceCulture);
            }
        }
        
        public static string IsConfigHasErrorState {
            get {
                return ResourceManager.GetString("IsConfigHasErrorState", resourceCulture);
            }
        }
        
        public static string IsHeating {
            get {
                return ResourceManager.GetString("IsHeating", resourceCulture);
            }
        }
        
        public static string IsLossMainPowerState {
            get {
                return ResourceManager.GetString("IsLossMainPowerState", resourceCulture);
            }
        }
        
        public static string IsLossReservePowerState {
            get {
                return ResourceManager.GetString("IsLossReservePowerState", resourceCulture);
            }
        }
        
        public static string IsSaveDescriptions {
            get {
                return ResourceManager.GetString("IsSaveDescriptions", resourceCulture);
            }
        }
        
        public static string IsSmokeZone {
            get {
                return ResourceManager.GetString("IsSmokeZone", resourceCulture);
            }
        }
        
        public static string IsSoundZone {
            get {
                return ResourceManager.GetString("IsSoundZone", resourceCulture);
            }
        }
        
        public static string IsSwitchingTime {
            get {
                return ResourceManager.GetString("IsSwitchingTime", resourceCulture);
            }
        }
        
        public static string IsUniqTextForLoading {
            get {
                return ResourceManager.GetString("IsUniqTextForLoading", resourceCulture);
            }
        }
        
        public static string IsWriteConfigState {
            get {
                return ResourceManager.GetString("IsWriteConfigState", resourceCulture);
            }
        }
        
        public static string KeepAttentionMsg {
            get {
                return ResourceManager.GetString("KeepAttentionMsg", resourceCulture);
            }
        }
        
        public static string KeepBadMsg {
            get {
                return ResourceManager.GetString("KeepBadMsg", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key and Keys below are separate entries, and so are Keyboard and Keyboards. Plural forms
        /// are not derived from singular ones; each form is looked up by its own literal.
        /// </summary>
        public static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }
        
        public static string Keyboard {
            get {
                return ResourceManager.GetString("Keyboard", resourceCulture);
            }
        }
        
        public static string KeyboardButton {
            get {
                return ResourceManager.GetString("KeyboardButton", resourceCulture);
            }
        }
        
        public static string KeyboardConditionElement {
            get {
                return ResourceManager.GetString("KeyboardConditionElement", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three *MemoryCounterName properties, for devices, keys and zones, are plain text
        /// lookups. They hold no counter or value themselves.
        /// </summary>
        public static string KeyboardDevicesMemoryCounterName {
            get {
                return ResourceManager.GetString("KeyboardDevicesMemoryCounterName", resourceCulture);
            }
        }
        
        public static string KeyboardKeysMemoryCounterName {
            get {
                return ResourceManager.GetString("KeyboardKeysMemoryCounterName", resourceCulture);
            }
        }
        
        public static string KeyboardLed {
            get {
                return ResourceManager.GetString("KeyboardLed", resourceCulture);
            }
        }
        
        public static string KeyboardNoSupportedSettings {
            get {
                return ResourceManager.GetString("KeyboardNoSupportedSettings", resourceCulture);
            }
        }
        
        public static string Keyboards {
            get {
                return ResourceManager.GetString("Keyboards", resourceCulture);
            }
        }
        
        public static string KeyboardSection {
            get {
                return ResourceManager.GetString("KeyboardSection", resourceCulture);
            }
        }
        
        public static string KeyboardSerial {
            get {
                return ResourceManager.GetString("KeyboardSerial", resourceCulture);
            }
        }
        
        public static string KeyboardTooManyDevicesError {
            get {
                return ResourceManager.GetString("KeyboardTooManyDevicesError", resourceCulture);
            }
        }
        
        public static string KeyboardTooManyKeysError {
            get {
                return ResourceManager.GetString("KeyboardTooManyKeysError", resourceCulture);
            }
        }
        
        public static string KeyboardTooManyZonesError {
            get {
                return ResourceManager.GetString("KeyboardTooManyZonesError", resourceCulture);
            }
        }
        
        public static string KeyboardType {
            get {
                return ResourceManager.GetString("KeyboardType", resourceCulture);
            }
        }
        
        public static string KeyboardZonesMemoryCounterName {
            get {
                return ResourceManager.GetString("KeyboardZonesMemoryCounterName", resourceCulture);
            }
        }
        
        public static string KeyModeGroupDevice {
            get {
                return ResourceManager.GetString("KeyModeGroupDevice", resourceCulture);
            }
        }
        
        public static string KeyModeGroupGeneral {
            get {
                return ResourceManager.GetString("KeyModeGroupGeneral", resourceCulture);
            }
        }
        
        public static string KeyModeGroupZone {
            get {
                return ResourceManager.GetString("KeyModeGroupZone", resourceCulture);
            }
        }
        
        public static string Keys {
            get {
                return ResourceManager.GetString("Keys", resourceCulture);
            }
        }
        
        public static string LeakageDevice {
            get {
                return ResourceManager.GetString("LeakageDevice", resourceCulture);
            }
        }
        
        public static string LeakageSound {
            get {
                return ResourceManager.GetString("LeakageSound", resourceCulture);
            }
        }
        
        public static string LeakeLine {
            get {
                return ResourceManager.GetString("LeakeLine", resourceCulture);
            }
        }
        
        public static string LeakeLineState {
            get {
                return ResourceManager.GetString("LeakeLineState", resourceCulture);
            }
        }
        
        public static string Led {
            get {
                return ResourceManager.GetString("Led", resourceCulture);
            }
        }
        
        public static string LedAttentionMode {
            get {
                return ResourceManager.GetString("LedAttentionMode", resourceCulture);
            }
        }
        
        public static string LedAutoOff {
            get {
                return ResourceManager.GetString("LedAutoOff", resourceCulture);
            }
        }
        
        public static string LedBadMode {
            get {
                return ResourceManager.GetString("LedBadMode", resourceCulture);
            }
        }
        
        public static string LedBlock {
            get {
                return ResourceManager.GetString("LedBlock", resourceCulture);
            }
        }
        
        public static string LedColor {
            get {
                return ResourceManager.GetString("LedColor", resourceCulture);
            }
        }
        
        public static string LedColorError {
            get {
                return ResourceManager.GetString("LedColorError", resourceCulture);
            }
        }
        
        public static string LedFail {
            get {
                return ResourceManager.GetString("LedFail", resourceCulture);
            }
        }
        
        public static string LedFire {
            get {
                return ResourceManager.GetString("LedFire", resourceCulture);
            }
        }
        
        public static string LedFireMode {
            get {
                return ResourceManager.GetString("LedFireMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// LedLineFail1 and LedLineFail2, like IntermittentTon1 and IntermittentTon2, carry their
        /// digit inside the key. A caller selecting by line number has to map the number to the
        /// matching property itself.
        /// </summary>
        public static string LedLineFail1 {
            get {
                return ResourceManager.GetString("LedLineFail1", resourceCulture);
            }
        }
        
        public static string LedLineFail2 {
            get {
                return ResourceManager.GetString("LedLineFail2", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LedMode* properties are independent lookups. Adding a mode means adding both a
        /// property and a resource entry with the same name.
        /// </summary>
        public static string LedModeCommon {
            get {
                return ResourceManager.GetString("LedModeCommon", resourceCulture);
            }
        }
        
        public static string LedModeGroupDevice {
            get {
                return ResourceManager.GetString("LedModeGroupDevice", resourceCulture);
            }
        }
        
        public static string LedModeGroupGeneral {
            get {
                return ResourceManager.GetString("LedModeGroupGeneral", resourceCulture);
            }
        }
        
        public static string LedModeGroupZone {
            get {
                return ResourceManager.GetString("LedModeGroupZone", resourceCulture);
            }
        }
        
        public static string LedModeLocal {
            get {
                return ResourceManager.GetString("LedModeLocal", resourceCulture);
            }
        }
        
        public static string LedModeOff {
            get {
                return ResourceManager.GetString("LedModeOff", resourceCulture);
            }
        }
        
        public static string LedNormaMode {
            get {
                return ResourceManager.GetString("LedNormaMode", resourceCulture);
            }
        }
        
        public static string LedPowerAll {
            get {
                return ResourceManager.GetString("LedPowerAll", resourceCulture);
            }
        }
        
        public static string LedPowerOwnFail {
            get {
                return ResourceManager.GetString("LedPowerOwnFail", resourceCulture);
            }
        }
        
        public static string Leds {
            get {
                return ResourceManager.GetString("Leds", resourceCulture);
            }
        }
        
        public static string LedStart {
            get {
                return ResourceManager.GetString("LedStart", resourceCulture);
            }
        }
        
        public static string LedStartStop {
            get {
                return ResourceManager.GetString("LedStartStop", resourceCulture);
            }
        }
        
        public static string LeftOrientation {
            get {
                return ResourceManager.GetString("LeftOrientation", resourceCulture);
            }
        }
        
        public static string LightMode {
            get {
                return ResourceManager.GetString("LightMode", resourceCulture);
            }
        }
        
        public static string LightOff {
            get {
                return ResourceManager.GetString("LightOff", resourceCulture);
            }
        }
        
        public static string LightOn {
            get {
                return ResourceManager.GetString("LightOn", resourceCulture);
            }
        }
        
        public static string LightThemeToolTip {
            get {
                return ResourceManager.GetString("LightThemeToolTip", resourceCulture);
            }
        }
        
        public static string Link {
            get {
                return ResourceManager.GetString("Link", resourceCulture);
            }
        }
        
        public static string LinkKeysCount {
            get {
                return ResourceManager.GetString("LinkKeysCount", resourceCulture);
            }
        }
        
        public static string LinkLedsCount {
            get {
                return ResourceManager.GetString("LinkLedsCount", resourceCulture);
            }
        }
        
        public static string List {
            get {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }
        
        public static string LocalActivateGroup {
            get {
                return ResourceManager.GetString("LocalActivateGroup", resourceCulture);
            }
        }
        
        public static string LocalPartition {
            get {
                return ResourceManager.GetString("LocalPartition", resourceCulture);
            }
        }
        
        public static string LocalPartitionDescription {
            get {
                return ResourceManager.GetString("LocalPartitionDescription", resourceCulture);
            }
        }
        
        public static string LocalTacticName {
            get {
                return ResourceManager.GetString("LocalTacticName", resourceCulture);
            }
        }
        
        public static string LocalTactics {
            get {
                return ResourceManager.GetString("LocalTactics", resourceCulture);
            }
        }
        
        public static string LocalZoneStartSignal {
            get {
                return ResourceManager.GetString("LocalZoneStartSignal", resourceCulture);
            }
        }
        
        public static string LocalZoneStopSignal {
            get {
                return ResourceManager.GetString("LocalZoneStopSignal", resourceCulture);
            }
        }
        
        public static string LogicalElementContDevice {
            get {
                return ResourceManager.GetString("LogicalElementContDevice", resourceCulture);
            }
        }
        
        public static string LoopBypass {
            get {
                return ResourceManager.GetString("LoopBypass", resourceCulture);
            }
        }
        
        public static string LoopBypassPrompt {
            get {
                return ResourceManager.GetString("LoopBypassPrompt", resourceCulture);
            }
        }
        
        public static string LoopingAdditionalGroupMsg {
            get {
                return ResourceManager.GetString("LoopingAdditionalGroupMsg", resourceCulture);
            }
        }
        
        public static string LoopingReservGroupMsg {
            get {
                return ResourceManager.GetString("LoopingReservGroupMsg", resourceCulture);
            }
        }
        
        public static string LostDevices {
            get {
                return ResourceManager.GetString("LostDevices", resourceCulture);
            }
        }
        
        public static string LPDIDescription {
            get {
                return ResourceManager.GetString("LPDIDescription", resourceCulture);
            }
        }
        
        public static string LPDIName {
            get {
                return ResourceManager.GetString("LPDIName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Main is a property, not a method, so the language never treats it as a program entry
        /// point.
        /// </summary>
        public static string Main {
            get {
                return ResourceManager.GetString("Main", resourceCulture);
            }
        }
        
        public static string MainPowerOff {
            get {
                return ResourceManager.GetString("MainPowerOff", resourceCulture);
            }
        }
        
        public static string MainPowerOn {
            get {
                return ResourceManager.GetString("MainPowerOn", resourceCulture);
            }
        }
        
        public static string ManyPanelsOneAddress {
            get {
                return ResourceManager.GetString("ManyPanelsOneAddress", resourceCulture);
            }
        }
        
        public static string MaxFloor {
            get {
                return ResourceManager.GetString("MaxFloor", resourceCulture);
            }
        }
        
        public static string MaxSensitivity {
            get {
                return ResourceManager.GetString("MaxSensitivity", resourceCulture);
            }
        }
        
        public static string MaxThresholdLevel {
            get {
                return ResourceManager.GetString("MaxThresholdLevel", resourceCulture);
            }
        }
        
        public static string MeanThresholdLevel {
            get {
                return ResourceManager.GetString("MeanThresholdLevel", resourceCulture);
            }
        }
        
        public static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        public static string MiddleMaxSensitivity {
            get {
                return ResourceManager.GetString("MiddleMaxSensitivity", resourceCulture);
            }
        }
        
        public static string MiddleMinSensitivity {
            get {
                return ResourceManager.GetString("MiddleMinSensitivity", resourceCulture);
            }
        }
        
        public static string MinFloor {
            get {
                return ResourceManager.GetString("MinFloor", resourceCulture);
            }
        }
        
        public static string MinSensitivity {
            get {
                return ResourceManager.GetString("MinSensitivity", resourceCulture);
            }
        }
        
        public static string MinThresholdLevel {
            get {
                return ResourceManager.GetString("MinThresholdLevel", resourceCulture);
            }
        }
        
        public static string ModbusAddress {
            get {
                return ResourceManager.GetString("ModbusAddress", resourceCulture);
            }
        }
        
        public static string ModbusCountElement {
            get {
                return ResourceManager.GetString("ModbusCountElement", resourceCulture);
            }
        }
        
        public static string ModbusEditor {
            get {
                return ResourceManager.GetString("ModbusEditor", resourceCulture);
            }
        }
        
        public static string ModbusLink {
            get {
                return ResourceManager.GetString("ModbusLink", resourceCulture);
            }
        }
        
        public static string ModbusReadRegister {
            get {
                return ResourceManager.GetString("ModbusReadRegister", resourceCulture);
            }
        }
        
        public static string ModbusWriteRegister {
            get {
                return ResourceManager.GetString("ModbusWriteRegister", resourceCulture);
            }
        }
        
        public static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }
        
        public static string MultipleAlarms {
            get {
                return ResourceManager.GetString("MultipleAlarms", resourceCulture);
            }
        }
        
        public static string MultipleAlarmsPrompt {
            get {
                return ResourceManager.GetString("MultipleAlarmsPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside this class, an unqualified use of Name binds to this static property. Code
        /// outside the class reaches it as ResManager.Name.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NameAccessKeys {
            get {
                return ResourceManager.GetString("NameAccessKeys", resourceCulture);
            }
        }
        
        public static string NameColumnGroup {
            get {
                return ResourceManager.GetString("NameColumnGroup", resourceCulture);
            }
        }
        
        public static string NameColumnRay {
            get {
                return ResourceManager.GetString("NameColumnRay", resourceCulture);
            }
        }
        
        public static string NameGroup {
            get {
                return ResourceManager.GetString("NameGroup", resourceCulture);
            }
        }
        
        public static string NameRoom {
            get {
                return ResourceManager.GetString("NameRoom", resourceCulture);
            }
        }
        
        public static string NameZone {
            get {
                return ResourceManager.GetString("NameZone", resourceCulture);
            }
        }
        
        public static string NameZoneGroup {
            get {
                return ResourceManager.GetString("NameZoneGroup", resourceCulture);
            }
        }
        
        public static string NameZoneRay {
            get {
                return ResourceManager.GetString("NameZoneRay", resourceCulture);
            }
        }
        
        public static string Navigate {
            get {
                return ResourceManager.GetString("Navigate", resourceCulture);
            }
        }
        
        public static string NeedKeyAccess {
            get {
                return ResourceManager.GetString("NeedKeyAccess", resourceCulture);
            }
        }
        
        public static string NeedKeySectionAccess {
            get {
                return ResourceManager.GetString("NeedKeySectionAccess", resourceCulture);
            }
        }
        
        public static string NeedReadConfig {
            get {
                return ResourceManager.GetString("NeedReadConfig", resourceCulture);
            }
        }
        
        public static string NeedUpdateFormat {
            get {
                return ResourceManager.GetString("NeedUpdateFormat", resourceCulture);
            }
        }
        
        public static string NeedWriteConfig {
            get {
                return ResourceManager.GetString("NeedWriteConfig", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NetCheckMode* properties provide separate On and Off texts for each variant. None of
        /// them takes a state argument, so the caller decides which getter matches the current
        /// state.
        /// </summary>
        public static string NetCheckMode1Off {
            get {
                return ResourceManager.GetString("NetCheckMode1Off", resourceCulture);
            }
        }
        
        public static string NetCheckMode1On {
            get {
                return ResourceManager.GetString("NetCheckMode1On", resourceCulture);
            }
        }
        
        public static string NetCheckMode2Off {
            get {
                return ResourceManager.GetString("NetCheckMode2Off", resourceCulture);
            }
        }
        
        public static string NetCheckMode2On {
            get {
                return ResourceManager.GetString("NetCheckMode2On", resourceCulture);
            }
        }
        
        public static string NetCheckModeButtonOff {
            get {
                return ResourceManager.GetString("NetCheckModeButtonOff", resourceCulture);
            }
        }
        
        public static string NetCheckModeButtonOn {
            get {
                return ResourceManager.GetString("NetCheckModeButtonOn", resourceCulture);
            }
        }
        
        public static string NetCheckModeOff {
            get {
                return ResourceManager.GetString("NetCheckModeOff", resourceCulture);
            }
        }
        
        public static string NetCheckModeOn {
            get {
                return ResourceManager.GetString("NetCheckModeOn", resourceCulture);
            }
        }
        
        /// <summary>
        /// New is a legal property name because only the lowercase new is a C# keyword. Callers
        /// write ResManager.New.
        /// </summary>
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        public static string NewConfig {
            get {
                return ResourceManager.GetString("NewConfig", resourceCulture);
            }
        }
        
        public static string NewDevices {
            get {
                return ResourceManager.GetString("NewDevices", resourceCulture);
            }
        }
        
        public static string NewVersionIsAvailable {
            get {
                return ResourceManager.GetString("NewVersionIsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the text stored under the key "No". Like every other getter here, it does not
        /// check for null or empty before returning.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NoActivatedState {
            get {
                return ResourceManager.GetString("NoActivatedState", resourceCulture);
            }
        }
        
        public static string NoAnalogSignal {
            get {
                return ResourceManager.GetString("NoAnalogSignal", resourceCulture);
            }
        }
        
        public static string NoAnswerDelay {
            get {
                return ResourceManager.GetString("NoAnswerDelay", resourceCulture);
            }
        }
        
        public static string NoBadIfZoneAlarm {
            get {
                return ResourceManager.GetString("NoBadIfZoneAlarm", resourceCulture);
            }
        }
        
        public static string NoBadNet {
            get {
                return ResourceManager.GetString("NoBadNet", resourceCulture);
            }
        }
        
        public static string NoBadNetIPD {
            get {
                return ResourceManager.GetString("NoBadNetIPD", resourceCulture);
            }
        }
        
        public static string NoBadNetIPT {
            get {
                return ResourceManager.GetString("NoBadNetIPT", resourceCulture);
            }
        }
        
        public static string NoBadToGroup {
            get {
                return ResourceManager.GetString("NoBadToGroup", resourceCulture);
            }
        }
        
        public static string NoBadToZone {
            get {
                return ResourceManager.GetString("NoBadToZone", resourceCulture);
            }
        }
        
        public static string NoCompare {
            get {
                return ResourceManager.GetString("NoCompare", resourceCulture);
            }
        }
        
        public static string NoCompareMessage {
            get {
                return ResourceManager.GetString("NoCompareMessage", resourceCulture);
            }
        }
        
        public static string NoCompareSettings {
            get {
                return ResourceManager.GetString("NoCompareSettings", resourceCulture);
            }
        }
        
        public static string NoCondition {
            get {
                return ResourceManager.GetString("NoCondition", resourceCulture);
            }
        }
        
        public static string NoDuplicatePanel {
            get {
                return ResourceManager.GetString("NoDuplicatePanel", resourceCulture);
            }
        }
        
        public static string NoErrorConfig {
            get {
                return ResourceManager.GetString("NoErrorConfig", resourceCulture);
            }
        }
        
        public static string NoFailureIfOff {
            get {
                return ResourceManager.GetString("NoFailureIfOff", resourceCulture);
            }
        }
        
        public static string NoFailureIfOn {
            get {
                return ResourceManager.GetString("NoFailureIfOn", resourceCulture);
            }
        }
        
        public static string NoFailureIfZoneAlarm {
            get {
                return ResourceManager.GetString("NoFailureIfZoneAlarm", resourceCulture);
            }
        }
        
        public static string NoFirmware {
            get {
                return ResourceManager.GetString("NoFirmware", resourceCulture);
            }
        }
        
        public static string NoFirmwareInDevice {
            get {
                return ResourceManager.GetString("NoFirmwareInDevice", resourceCulture);
            }
        }
        
        public static string NoInformationState {
            get {
                return ResourceManager.GetString("NoInformationState", resourceCulture);
            }
        }
        
        public static string NoLinkDeviceOrZone {
            get {
                return ResourceManager.GetString("NoLinkDeviceOrZone", resourceCulture);
            }
        }
        
        public static string NoLinkKey {
            get {
                return ResourceManager.GetString("NoLinkKey", resourceCulture);
            }
        }
        
        public static string NoLinkPanel {
            get {
                return ResourceManager.GetString("NoLinkPanel", resourceCulture);
            }
        }
        
        public static string NoMoreDevicesCanBeAdded {
            get {
                return ResourceManager.GetString("NoMoreDevicesCanBeAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// NoneAccessKeyAction, NoneAction and NoneFailType are distinct keys despite the shared
        /// prefix. Each one resolves to its own resource text.
        /// </summary>
        public static string NoneAccessKeyAction {
            get {
                return ResourceManager.GetString("NoneAccessKeyAction", resourceCulture);
            }
        }
        
        public static string NoneAction {
            get {
                return ResourceManager.GetString("NoneAction", resourceCulture);
            }
        }
        
        public static string NoneFailType {
            get {
                return ResourceManager.GetString("NoneFailType", resourceCulture);
            }
        }
        
        public static string NoneResumeStartRestart {
            get {
                return ResourceManager.GetString("NoneResumeStartRestart", resourceCulture);
            }
        }
        
        public static string NoPassword {
            get {
                return ResourceManager.GetString("NoPassword", resourceCulture);
            }
        }
        
        public static string NoPowerState {
            get {
                return ResourceManager.GetString("NoPowerState", resourceCulture);
            }
        }
        
        public static string Norm {
            get {
                return ResourceManager.GetString("Norm", resourceCulture);
            }
        }
        
        public static string NoSound {
            get {
                return ResourceManager.GetString("NoSound", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotActiveDeviceGreenMode and its Description variant are two separate lookups, so both
        /// entries must be present for both texts to appear.
        /// </summary>
        public static string NotActiveDeviceGreenMode {
            get {
                return ResourceManager.GetString("NotActiveDeviceGreenMode", resourceCulture);
            }
        }
        
        public static string NotActiveDeviceGreenModeDescription {
            get {
                return ResourceManager.GetString("NotActiveDeviceGreenModeDescription", resourceCulture);
            }
        }
        
        public static string Notation {
            get {
                return ResourceManager.GetString("Notation", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotConnectRS1, NotConnectRS1State and NotConnectRS2 are matched by their exact literals.
        /// The digit and the State suffix are part of each key and are not computed.
        /// </summary>
        public static string NotConnectRS1 {
            get {
                return ResourceManager.GetString("NotConnectRS1", resourceCulture);
            }
        }
        
        public static string NotConnectRS1State {
            get {
                return ResourceManager.GetString("NotConnectRS1State", resourceCulture);
            }
        }
        
        public static string NotConnectRS2 {
            get {
                // Follows the same pattern as every getter above: a fresh GetString call on each
                // read, using the current resourceCulture and the property's own name as the key.
                return ResourceManager.GetString("NotConnectRS2", resourceCulture);
            }
        }
    }
}
