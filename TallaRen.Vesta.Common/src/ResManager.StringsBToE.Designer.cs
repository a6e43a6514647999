namespace TallaRen.Vesta.Common {
    public partial class ResManager {
        
        public static string BC07SDescription {
            get {
                return ResourceManager.GetString("BC07SDescription", resourceCulture);
            }
        }
        
        public static string BC07SExDescription {
            get {
                return ResourceManager.GetString("BC07SExDescription", resourceCulture);
            }
        }
        
        public static string BC07SExName {
            get {
                return ResourceManager.GetString("BC07SExName", resourceCulture);
            }
        }
        
        public static string BC07SName {
            get {
                return ResourceManager.GetString("BC07SName", resourceCulture);
            }
        }
        
        public static string BlockAccess {
            get {
                return ResourceManager.GetString("BlockAccess", resourceCulture);
            }
        }
        
        public static string BlockCommand {
            get {
                return ResourceManager.GetString("BlockCommand", resourceCulture);
            }
        }
        
        public static string BlockDescription {
            get {
                return ResourceManager.GetString("BlockDescription", resourceCulture);
            }
        }
        
        public static string BlockDeviceCommand {
            get {
                return ResourceManager.GetString("BlockDeviceCommand", resourceCulture);
            }
        }
        
        public static string BlockDeviceMode {
            get {
                return ResourceManager.GetString("BlockDeviceMode", resourceCulture);
            }
        }
        
        public static string BlockDeviceModeDescription {
            get {
                return ResourceManager.GetString("BlockDeviceModeDescription", resourceCulture);
            }
        }
        
        public static string BlockDeviceOffAction {
            get {
                return ResourceManager.GetString("BlockDeviceOffAction", resourceCulture);
            }
        }
        
        public static string BlockDeviceOffKeyAction {
            get {
                return ResourceManager.GetString("BlockDeviceOffKeyAction", resourceCulture);
            }
        }
        
        public static string BlockDeviceOnAction {
            get {
                return ResourceManager.GetString("BlockDeviceOnAction", resourceCulture);
            }
        }
        
        public static string BlockDeviceOnKeyAction {
            get {
                return ResourceManager.GetString("BlockDeviceOnKeyAction", resourceCulture);
            }
        }
        
        public static string BlockDeviceSwitchAction {
            get {
                return ResourceManager.GetString("BlockDeviceSwitchAction", resourceCulture);
            }
        }
        
        public static string BlockDeviceSwitchKeyAction {
            get {
                return ResourceManager.GetString("BlockDeviceSwitchKeyAction", resourceCulture);
            }
        }
        
        public static string Blocked {
            get {
                return ResourceManager.GetString("Blocked", resourceCulture);
            }
        }
        
        public static string BlockedCountState {
            get {
                return ResourceManager.GetString("BlockedCountState", resourceCulture);
            }
        }
        
        public static string BlockedGroup {
            get {
                return ResourceManager.GetString("BlockedGroup", resourceCulture);
            }
        }
        
        public static string BlockedSectionAccess {
            get {
                return ResourceManager.GetString("BlockedSectionAccess", resourceCulture);
            }
        }
        
        public static string BlockState {
            get {
                return ResourceManager.GetString("BlockState", resourceCulture);
            }
        }
        
        public static string BlockZone {
            get {
                return ResourceManager.GetString("BlockZone", resourceCulture);
            }
        }
        
        public static string BlockZoneCommand {
            get {
                return ResourceManager.GetString("BlockZoneCommand", resourceCulture);
            }
        }
        
        public static string BlockZoneMode {
            get {
                return ResourceManager.GetString("BlockZoneMode", resourceCulture);
            }
        }
        
        public static string BlockZoneModeDescription {
            get {
                return ResourceManager.GetString("BlockZoneModeDescription", resourceCulture);
            }
        }
        
        public static string BlockZoneOffAction {
            get {
                return ResourceManager.GetString("BlockZoneOffAction", resourceCulture);
            }
        }
        
        public static string BlockZoneOffKeyAction {
            get {
                return ResourceManager.GetString("BlockZoneOffKeyAction", resourceCulture);
            }
        }
        
        public static string BlockZoneOnAction {
            get {
                return ResourceManager.GetString("BlockZoneOnAction", resourceCulture);
            }
        }
        
        public static string BlockZoneOnKeyAction {
            get {
                return ResourceManager.GetString("BlockZoneOnKeyAction", resourceCulture);
            }
        }
        
        public static string BlockZoneState {
            get {
                return ResourceManager.GetString("BlockZoneState", resourceCulture);
            }
        }
        
        public static string BlockZoneSwitchAction {
            get {
                return ResourceManager.GetString("BlockZoneSwitchAction", resourceCulture);
            }
        }
        
        public static string BlockZoneSwitchKeyAction {
            get {
                return ResourceManager.GetString("BlockZoneSwitchKeyAction", resourceCulture);
            }
        }
        
        public static string Break {
            get {
                return ResourceManager.GetString("Break", resourceCulture);
            }
        }
        
        public static string BreakLine {
            get {
                return ResourceManager.GetString("BreakLine", resourceCulture);
            }
        }
        
        public static string BreakLineState {
            get {
                return ResourceManager.GetString("BreakLineState", resourceCulture);
            }
        }
        
        public static string BuildCommonRoom {
            get {
                return ResourceManager.GetString("BuildCommonRoom", resourceCulture);
            }
        }
        
        public static string BuildExtDevices {
            get {
                return ResourceManager.GetString("BuildExtDevices", resourceCulture);
            }
        }
        
        public static string BuildLink {
            get {
                return ResourceManager.GetString("BuildLink", resourceCulture);
            }
        }
        
        public static string Buttons {
            get {
                return ResourceManager.GetString("Buttons", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancelCopyDevice {
            get {
                return ResourceManager.GetString("CancelCopyDevice", resourceCulture);
            }
        }
        
        public static string CancellationDisconnect {
            get {
                return ResourceManager.GetString("CancellationDisconnect", resourceCulture);
            }
        }
        
        public static string CenterOrientation {
            get {
                return ResourceManager.GetString("CenterOrientation", resourceCulture);
            }
        }
        
        public static string CentralUnit {
            get {
                return ResourceManager.GetString("CentralUnit", resourceCulture);
            }
        }
        
        public static string ChangeTime {
            get {
                return ResourceManager.GetString("ChangeTime", resourceCulture);
            }
        }
        
        public static string ChangeTimeCommand {
            get {
                return ResourceManager.GetString("ChangeTimeCommand", resourceCulture);
            }
        }
        
        public static string CheckConfiguration {
            get {
                return ResourceManager.GetString("CheckConfiguration", resourceCulture);
            }
        }
        
        public static string CheckConnectRs1 {
            get {
                return ResourceManager.GetString("CheckConnectRs1", resourceCulture);
            }
        }
        
        public static string CheckConnectRs2 {
            get {
                return ResourceManager.GetString("CheckConnectRs2", resourceCulture);
            }
        }
        
        public static string CheckDuplicatePanel {
            get {
                return ResourceManager.GetString("CheckDuplicatePanel", resourceCulture);
            }
        }
        
        public static string CheckLeakage {
            get {
                return ResourceManager.GetString("CheckLeakage", resourceCulture);
            }
        }
        
        public static string CheckLoopDev {
            get {
                return ResourceManager.GetString("CheckLoopDev", resourceCulture);
            }
        }
        
        public static string CheckLoopRs {
            get {
                return ResourceManager.GetString("CheckLoopRs", resourceCulture);
            }
        }
        
        public static string CheckpointZone {
            get {
                return ResourceManager.GetString("CheckpointZone", resourceCulture);
            }
        }
        
        public static string CheckPower {
            get {
                return ResourceManager.GetString("CheckPower", resourceCulture);
            }
        }
        
        public static string ChildDevicesErrors {
            get {
                return ResourceManager.GetString("ChildDevicesErrors", resourceCulture);
            }
        }
        
        public static string ChildErrors {
            get {
                return ResourceManager.GetString("ChildErrors", resourceCulture);
            }
        }
        
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        public static string ClearPasswordButtonTooltip {
            get {
                return ResourceManager.GetString("ClearPasswordButtonTooltip", resourceCulture);
            }
        }
        
        public static string ClearSelections {
            get {
                return ResourceManager.GetString("ClearSelections", resourceCulture);
            }
        }
        
        public static string CloseWindowButtonText {
            get {
                return ResourceManager.GetString("CloseWindowButtonText", resourceCulture);
            }
        }
        
        public static string CloseWithoutSaving {
            get {
                return ResourceManager.GetString("CloseWithoutSaving", resourceCulture);
            }
        }
        
        public static string CM1Description {
            get {
                return ResourceManager.GetString("CM1Description", resourceCulture);
            }
        }
        
        public static string CM1Name {
            get {
                return ResourceManager.GetString("CM1Name", resourceCulture);
            }
        }
        
        public static string CodeAccessKeys {
            get {
                return ResourceManager.GetString("CodeAccessKeys", resourceCulture);
            }
        }
        
        public static string CodeStateState {
            get {
                return ResourceManager.GetString("CodeStateState", resourceCulture);
            }
        }
        
        public static string CollapseAllNodes {
            get {
                return ResourceManager.GetString("CollapseAllNodes", resourceCulture);
            }
        }
        
        public static string CollapseTree {
            get {
                return ResourceManager.GetString("CollapseTree", resourceCulture);
            }
        }
        
        public static string CollapseTreeDescription {
            get {
                return ResourceManager.GetString("CollapseTreeDescription", resourceCulture);
            }
        }
        
        public static string Collect {
            get {
                return ResourceManager.GetString("Collect", resourceCulture);
            }
        }
        
        public static string CollectEvents {
            get {
                return ResourceManager.GetString("CollectEvents", resourceCulture);
            }
        }
        
        public static string CollectEventsFromPanel {
            get {
                return ResourceManager.GetString("CollectEventsFromPanel", resourceCulture);
            }
        }
        
        public static string CollectEventsToDate {
            get {
                return ResourceManager.GetString("CollectEventsToDate", resourceCulture);
            }
        }
        
        public static string CollectLogs {
            get {
                return ResourceManager.GetString("CollectLogs", resourceCulture);
            }
        }
        
        public static string CollectLogsDescription {
            get {
                return ResourceManager.GetString("CollectLogsDescription", resourceCulture);
            }
        }
        
        public static string Color {
            get {
                return ResourceManager.GetString("Color", resourceCulture);
            }
        }
        
        public static string Commands {
            get {
                return ResourceManager.GetString("Commands", resourceCulture);
            }
        }
        
        public static string CommandsDescription {
            get {
                return ResourceManager.GetString("CommandsDescription", resourceCulture);
            }
        }
        
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        public static string CompanyEmail {
            get {
                return ResourceManager.GetString("CompanyEmail", resourceCulture);
            }
        }
        
        public static string CompanyPhone {
            get {
                return ResourceManager.GetString("CompanyPhone", resourceCulture);
            }
        }
        
        public static string CompanyWeb {
            get {
                return ResourceManager.GetString("CompanyWeb", resourceCulture);
            }
        }
        
        public static string CompareDeviceNotFound {
            get {
                return ResourceManager.GetString("CompareDeviceNotFound", resourceCulture);
            }
        }
        
        public static string CompensationDustLevel {
            get {
                return ResourceManager.GetString("CompensationDustLevel", resourceCulture);
            }
        }
        
        public static string ComPort {
            get {
                return ResourceManager.GetString("ComPort", resourceCulture);
            }
        }
        
        public static string ComPortNoConnect {
            get {
                return ResourceManager.GetString("ComPortNoConnect", resourceCulture);
            }
        }
        
        public static string ConditionGroupDefect {
            get {
                return ResourceManager.GetString("ConditionGroupDefect", resourceCulture);
            }
        }
        
        public static string ConditionGroupGeneral {
            get {
                return ResourceManager.GetString("ConditionGroupGeneral", resourceCulture);
            }
        }
        
        public static string ConditionGroupState {
            get {
                return ResourceManager.GetString("ConditionGroupState", resourceCulture);
            }
        }
        
        public static string ConditionGroupStateElement {
            get {
                return ResourceManager.GetString("ConditionGroupStateElement", resourceCulture);
            }
        }
        
        public static string Config {
            get {
                return ResourceManager.GetString("Config", resourceCulture);
            }
        }
        
        public static string ConfigDevice {
            get {
                return ResourceManager.GetString("ConfigDevice", resourceCulture);
            }
        }
        
        public static string ConfigError {
            get {
                return ResourceManager.GetString("ConfigError", resourceCulture);
            }
        }
        
        public static string ConfigurationHadNotBeenUploadedYet {
            get {
                return ResourceManager.GetString("ConfigurationHadNotBeenUploadedYet", resourceCulture);
            }
        }
        
        public static string Configurator {
            get {
                return ResourceManager.GetString("Configurator", resourceCulture);
            }
        }
        
        public static string ConfigWriteButton {
            get {
                return ResourceManager.GetString("ConfigWriteButton", resourceCulture);
            }
        }
        
        public static string ConfirmDialogueButtonText {
            get {
                return ResourceManager.GetString("ConfirmDialogueButtonText", resourceCulture);
            }
        }
        
        public static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }
        
        public static string ConnectionLost {
            get {
                return ResourceManager.GetString("ConnectionLost", resourceCulture);
            }
        }
        
        public static string ConnectionRestoredLine1 {
            get {
                return ResourceManager.GetString("ConnectionRestoredLine1", resourceCulture);
            }
        }
        
        public static string ConnectionRestoredLine2 {
            get {
                return ResourceManager.GetString("ConnectionRestoredLine2", resourceCulture);
            }
        }
        
        public static string ConstructionDescription {
            get {
                return ResourceManager.GetString("ConstructionDescription", resourceCulture);
            }
        }
        
        public static string ConstructionName {
            get {
                return ResourceManager.GetString("ConstructionName", resourceCulture);
            }
        }
        
        public static string ConsumptionCheckWarning {
            get {
                return ResourceManager.GetString("ConsumptionCheckWarning", resourceCulture);
            }
        }
        
        public static string ConsumptionWarning {
            get {
                return ResourceManager.GetString("ConsumptionWarning", resourceCulture);
            }
        }
        
        public static string ContactBounce {
            get {
                return ResourceManager.GetString("ContactBounce", resourceCulture);
            }
        }
        
        public static string ContactBouncePrompt {
            get {
                return ResourceManager.GetString("ContactBouncePrompt", resourceCulture);
            }
        }
        
        public static string ContactBounceValue {
            get {
                return ResourceManager.GetString("ContactBounceValue", resourceCulture);
            }
        }
        
        public static string ContinueCounting {
            get {
                return ResourceManager.GetString("ContinueCounting", resourceCulture);
            }
        }
        
        public static string Control {
            get {
                return ResourceManager.GetString("Control", resourceCulture);
            }
        }
        
        public static string ControlRemovedLoop {
            get {
                return ResourceManager.GetString("ControlRemovedLoop", resourceCulture);
            }
        }
        
        public static string ControlRemovedLoopPrompt {
            get {
                return ResourceManager.GetString("ControlRemovedLoopPrompt", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CopyDevice {
            get {
                return ResourceManager.GetString("CopyDevice", resourceCulture);
            }
        }
        
        public static string CopyKeySettings {
            get {
                return ResourceManager.GetString("CopyKeySettings", resourceCulture);
            }
        }
        
        public static string CopyLedSettings {
            get {
                return ResourceManager.GetString("CopyLedSettings", resourceCulture);
            }
        }
        
        public static string CopySettings {
            get {
                return ResourceManager.GetString("CopySettings", resourceCulture);
            }
        }
        
        public static string CopySettingsKeyboard {
            get {
                return ResourceManager.GetString("CopySettingsKeyboard", resourceCulture);
            }
        }
        
        public static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        public static string CountAlreadyAddedDevices {
            get {
                return ResourceManager.GetString("CountAlreadyAddedDevices", resourceCulture);
            }
        }
        
        public static string CountDetectorInRay {
            get {
                return ResourceManager.GetString("CountDetectorInRay", resourceCulture);
            }
        }
        
        public static string CountDevices {
            get {
                return ResourceManager.GetString("CountDevices", resourceCulture);
            }
        }
        
        public static string CountDeviceType {
            get {
                return ResourceManager.GetString("CountDeviceType", resourceCulture);
            }
        }
        
        public static string Counters {
            get {
                return ResourceManager.GetString("Counters", resourceCulture);
            }
        }
        
        public static string CountLostDevices {
            get {
                return ResourceManager.GetString("CountLostDevices", resourceCulture);
            }
        }
        
        public static string CountNewDevices {
            get {
                return ResourceManager.GetString("CountNewDevices", resourceCulture);
            }
        }
        
        public static string CountNoAddressDevice {
            get {
                return ResourceManager.GetString("CountNoAddressDevice", resourceCulture);
            }
        }
        
        public static string CreatedGroup {
            get {
                return ResourceManager.GetString("CreatedGroup", resourceCulture);
            }
        }
        
        public static string CreatedRay {
            get {
                return ResourceManager.GetString("CreatedRay", resourceCulture);
            }
        }
        
        public static string CreatingReport {
            get {
                return ResourceManager.GetString("CreatingReport", resourceCulture);
            }
        }
        
        public static string CriticalError {
            get {
                return ResourceManager.GetString("CriticalError", resourceCulture);
            }
        }
        
        public static string CriticalErrorCount {
            get {
                return ResourceManager.GetString("CriticalErrorCount", resourceCulture);
            }
        }
        
        public static string CsvHeader {
            get {
                return ResourceManager.GetString("CsvHeader", resourceCulture);
            }
        }
        
        public static string CutDevice {
            get {
                return ResourceManager.GetString("CutDevice", resourceCulture);
            }
        }
        
        public static string CutKeySettings {
            get {
                return ResourceManager.GetString("CutKeySettings", resourceCulture);
            }
        }
        
        public static string CutLedSettings {
            get {
                return ResourceManager.GetString("CutLedSettings", resourceCulture);
            }
        }
        
        public static string D64Description {
            get {
                return ResourceManager.GetString("D64Description", resourceCulture);
            }
        }
        
        public static string D64Name {
            get {
                return ResourceManager.GetString("D64Name", resourceCulture);
            }
        }
        
        public static string DarkThemeToolTip {
            get {
                return ResourceManager.GetString("DarkThemeToolTip", resourceCulture);
            }
        }
        
        public static string DataVersion {
            get {
                return ResourceManager.GetString("DataVersion", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DC3232Description {
            get {
                return ResourceManager.GetString("DC3232Description", resourceCulture);
            }
        }
        
        public static string DC3232Name {
            get {
                return ResourceManager.GetString("DC3232Name", resourceCulture);
            }
        }
        
        public static string DCFDescription {
            get {
                return ResourceManager.GetString("DCFDescription", resourceCulture);
            }
        }

        public static string DCFName {
            get {
                return ResourceManager.GetString("DCFName", resourceCulture);
            }
        }
        
        public static string DCWFDescription {
            get {
                return ResourceManager.GetString("DCWFDescription", resourceCulture);
            }
        }
        
        public static string DCWFName {
            get {
                return ResourceManager.GetString("DCWFName", resourceCulture);
            }
        }
        
        public static string Defect {
            get {
                return ResourceManager.GetString("Defect", resourceCulture);
            }
        }
        
        public static string DefectCountState {
            get {
                return ResourceManager.GetString("DefectCountState", resourceCulture);
            }
        }
        
        public static string DefectState {
            get {
                return ResourceManager.GetString("DefectState", resourceCulture);
            }
        }
        
        public static string DefectStateDevice {
            get {
                return ResourceManager.GetString("DefectStateDevice", resourceCulture);
            }
        }
        
        public static string DefectStateZone {
            get {
                return ResourceManager.GetString("DefectStateZone", resourceCulture);
            }
        }
        
        public static string DelayBeforeTurnOn {
            get {
                return ResourceManager.GetString("DelayBeforeTurnOn", resourceCulture);
            }
        }
        
        public static string DelayCountdownState {
            get {
                return ResourceManager.GetString("DelayCountdownState", resourceCulture);
            }
        }
        
        public static string DelayedStartCommand {
            get {
                return ResourceManager.GetString("DelayedStartCommand", resourceCulture);
            }
        }
        
        public static string DelayedStartDescription {
            get {
                return ResourceManager.GetString("DelayedStartDescription", resourceCulture);
            }
        }
        
        public static string DelaySettings {
            get {
                return ResourceManager.GetString("DelaySettings", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string DescriptionCommands {
            get {
                return ResourceManager.GetString("DescriptionCommands", resourceCulture);
            }
        }
        
        public static string Detector {
            get {
                return ResourceManager.GetString("Detector", resourceCulture);
            }
        }
        
        public static string DetectorEridan {
            get {
                return ResourceManager.GetString("DetectorEridan", resourceCulture);
            }
        }
        
        public static string DetectorExEridan {
            get {
                return ResourceManager.GetString("DetectorExEridan", resourceCulture);
            }
        }
        
        public static string DetectorInRayMessage {
            get {
                return ResourceManager.GetString("DetectorInRayMessage", resourceCulture);
            }
        }
        
        public static string DetectorProgressText {
            get {
                return ResourceManager.GetString("DetectorProgressText", resourceCulture);
            }
        }
        
        public static string Detectors {
            get {
                return ResourceManager.GetString("Detectors", resourceCulture);
            }
        }
        
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        public static string DeviceAndGroup {
            get {
                return ResourceManager.GetString("DeviceAndGroup", resourceCulture);
            }
        }
        
        public static string DeviceAndRay {
            get {
                return ResourceManager.GetString("DeviceAndRay", resourceCulture);
            }
        }
        
        public static string DeviceAssignedZone {
            get {
                return ResourceManager.GetString("DeviceAssignedZone", resourceCulture);
            }
        }
        
        public static string DeviceConditionElement {
            get {
                return ResourceManager.GetString("DeviceConditionElement", resourceCulture);
            }
        }
        
        public static string DeviceCount {
            get {
                return ResourceManager.GetString("DeviceCount", resourceCulture);
            }
        }
        
        public static string DeviceHasErrors {
            get {
                return ResourceManager.GetString("DeviceHasErrors", resourceCulture);
            }
        }
        
        public static string DeviceMessage {
            get {
                return ResourceManager.GetString("DeviceMessage", resourceCulture);
            }
        }
        
        public static string DeviceNoConnect {
            get {
                return ResourceManager.GetString("DeviceNoConnect", resourceCulture);
            }
        }
        
        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        public static string DeviceSelection {
            get {
                return ResourceManager.GetString("DeviceSelection", resourceCulture);
            }
        }
        
        public static string DeviceSelectionDescription {
            get {
                return ResourceManager.GetString("DeviceSelectionDescription", resourceCulture);
            }
        }
        
        public static string DeviceSerialExists {
            get {
                return ResourceManager.GetString("DeviceSerialExists", resourceCulture);
            }
        }
        
        public static string DevicesGroup {
            get {
                return ResourceManager.GetString("DevicesGroup", resourceCulture);
            }
        }
        
        public static string DevicesNotFound {
            get {
                return ResourceManager.GetString("DevicesNotFound", resourceCulture);
            }
        }
        
        public static string DevicesNotFoundCaption {
            get {
                return ResourceManager.GetString("DevicesNotFoundCaption", resourceCulture);
            }
        }
        
        public static string DevicesRay {
            get {
                return ResourceManager.GetString("DevicesRay", resourceCulture);
            }
        }
        
        public static string DeviceVersion {
            get {
                return ResourceManager.GetString("DeviceVersion", resourceCulture);
            }
        }
        
        public static string DisableControl {
            get {
                return ResourceManager.GetString("DisableControl", resourceCulture);
            }
        }
        
        public static string DisableControlTurnOn {
            get {
                return ResourceManager.GetString("DisableControlTurnOn", resourceCulture);
            }
        }
        
        public static string DisabledCategory {
            get {
                return ResourceManager.GetString("DisabledCategory", resourceCulture);
            }
        }
        
        public static string DisableNotificationCommand {
            get {
                return ResourceManager.GetString("DisableNotificationCommand", resourceCulture);
            }
        }
        
        public static string DisableNotificationDescription {
            get {
                return ResourceManager.GetString("DisableNotificationDescription", resourceCulture);
            }
        }
        
        public static string DisableSmokeCommand {
            get {
                return ResourceManager.GetString("DisableSmokeCommand", resourceCulture);
            }
        }
        
        public static string DisableSmokeCommandElement {
            get {
                return ResourceManager.GetString("DisableSmokeCommandElement", resourceCulture);
            }
        }
        
        public static string DisableSmokeDescription {
            get {
                return ResourceManager.GetString("DisableSmokeDescription", resourceCulture);
            }
        }
        
        public static string DisablingAlerts {
            get {
                return ResourceManager.GetString("DisablingAlerts", resourceCulture);
            }
        }
        
        public static string DisablingSmokeExtraction {
            get {
                return ResourceManager.GetString("DisablingSmokeExtraction", resourceCulture);
            }
        }
        
        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        public static string DisplayComboDescription {
            get {
                return ResourceManager.GetString("DisplayComboDescription", resourceCulture);
            }
        }
        
        public static string DisplayComboExDescription {
            get {
                return ResourceManager.GetString("DisplayComboExDescription", resourceCulture);
            }
        }
        
        public static string DisplayComboExName {
            get {
                return ResourceManager.GetString("DisplayComboExName", resourceCulture);
            }
        }
        
        public static string DisplayComboName {
            get {
                return ResourceManager.GetString("DisplayComboName", resourceCulture);
            }
        }
        
        public static string DisplayCommonName {
            get {
                return ResourceManager.GetString("DisplayCommonName", resourceCulture);
            }
        }
        
        public static string DisplayCommonSectionName {
            get {
                return ResourceManager.GetString("DisplayCommonSectionName", resourceCulture);
            }
        }
        
        public static string DisplayCommonSoundName {
            get {
                return ResourceManager.GetString("DisplayCommonSoundName", resourceCulture);
            }
        }
        
        public static string DisplayDescription {
            get {
                return ResourceManager.GetString("DisplayDescription", resourceCulture);
            }
        }
        
        public static string DisplayExDescription {
            get {
                return ResourceManager.GetString("DisplayExDescription", resourceCulture);
            }
        }
        
        public static string DisplayExName {
            get {
                return ResourceManager.GetString("DisplayExName", resourceCulture);
            }
        }
        
        public static string DisplayLightName {
            get {
                return ResourceManager.GetString("DisplayLightName", resourceCulture);
            }
        }
        
        public static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        public static string DisplayRGBCommonName {
            get {
                return ResourceManager.GetString("DisplayRGBCommonName", resourceCulture);
            }
        }
        
        public static string DisplayRGBDescription {
            get {
                return ResourceManager.GetString("DisplayRGBDescription", resourceCulture);
            }
        }
        
        public static string DisplayRGBExDescription {
            get {
                return ResourceManager.GetString("DisplayRGBExDescription", resourceCulture);
            }
        }
        
        public static string DisplayRGBExName {
            get {
                return ResourceManager.GetString("DisplayRGBExName", resourceCulture);
            }
        }
        
        public static string DisplayRGBName {
            get {
                return ResourceManager.GetString("DisplayRGBName", resourceCulture);
            }
        }
        
        public static string DisplayScript10Name {
            get {
                return ResourceManager.GetString("DisplayScript10Name", resourceCulture);
            }
        }
        
        public static string DisplayScript1Name {
            get {
                return ResourceManager.GetString("DisplayScript1Name", resourceCulture);
            }
        }
        
        public static string DisplayScript2Name {
            get {
                return ResourceManager.GetString("DisplayScript2Name", resourceCulture);
            }
        }
        
        public static string DisplayScript3Name {
            get {
                return ResourceManager.GetString("DisplayScript3Name", resourceCulture);
            }
        }
        
        public static string DisplayScript4Name {
            get {
                return ResourceManager.GetString("DisplayScript4Name", resourceCulture);
            }
        }
        
        public static string DisplayScript5Name {
            get {
                return ResourceManager.GetString("DisplayScript5Name", resourceCulture);
            }
        }
        
        public static string DisplayScript6Name {
            get {
                return ResourceManager.GetString("DisplayScript6Name", resourceCulture);
            }
        }
        
        public static string DisplayScript7Name {
            get {
                return ResourceManager.GetString("DisplayScript7Name", resourceCulture);
            }
        }
        
        public static string DisplayScript8Name {
            get {
                return ResourceManager.GetString("DisplayScript8Name", resourceCulture);
            }
        }
        
        public static string DisplayScript9Name {
            get {
                return ResourceManager.GetString("DisplayScript9Name", resourceCulture);
            }
        }
        
        public static string DisplaySectionName {
            get {
                return ResourceManager.GetString("DisplaySectionName", resourceCulture);
            }
        }
        
        public static string DisplaySoundName {
            get {
                return ResourceManager.GetString("DisplaySoundName", resourceCulture);
            }
        }
        
        public static string DisplayUnits {
            get {
                return ResourceManager.GetString("DisplayUnits", resourceCulture);
            }
        }
        
        public static string DoesntWork {
            get {
                return ResourceManager.GetString("DoesntWork", resourceCulture);
            }
        }
        
        public static string DoneOkDevice {
            get {
                return ResourceManager.GetString("DoneOkDevice", resourceCulture);
            }
        }
        
        public static string DoorDevice {
            get {
                return ResourceManager.GetString("DoorDevice", resourceCulture);
            }
        }
        
        public static string DoorOpenSignal {
            get {
                return ResourceManager.GetString("DoorOpenSignal", resourceCulture);
            }
        }
        
        public static string DoubleTriggering {
            get {
                return ResourceManager.GetString("DoubleTriggering", resourceCulture);
            }
        }
        
        public static string DurationOfOn {
            get {
                return ResourceManager.GetString("DurationOfOn", resourceCulture);
            }
        }
        
        public static string DustinessLevel {
            get {
                return ResourceManager.GetString("DustinessLevel", resourceCulture);
            }
        }
        
        public static string DustState {
            get {
                return ResourceManager.GetString("DustState", resourceCulture);
            }
        }
        
        public static string EBreak {
            get {
                return ResourceManager.GetString("EBreak", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string EditDescription {
            get {
                return ResourceManager.GetString("EditDescription", resourceCulture);
            }
        }
        
        public static string EditExit {
            get {
                return ResourceManager.GetString("EditExit", resourceCulture);
            }
        }
        
        public static string EditKeyboardElement {
            get {
                return ResourceManager.GetString("EditKeyboardElement", resourceCulture);
            }
        }
        
        public static string EditOnPowerOff {
            get {
                return ResourceManager.GetString("EditOnPowerOff", resourceCulture);
            }
        }
        
        public static string EditRangeEntry {
            get {
                return ResourceManager.GetString("EditRangeEntry", resourceCulture);
            }
        }
        
        public static string EditRangeExit {
            get {
                return ResourceManager.GetString("EditRangeExit", resourceCulture);
            }
        }
        
        public static string EditRangeGroup {
            get {
                return ResourceManager.GetString("EditRangeGroup", resourceCulture);
            }
        }
        
        public static string EditRangeRay {
            get {
                return ResourceManager.GetString("EditRangeRay", resourceCulture);
            }
        }
        
        public static string Element {
            get {
                return ResourceManager.GetString("Element", resourceCulture);
            }
        }
        
        public static string ElementModeGroupAttributeTypeError {
            get {
                return ResourceManager.GetString("ElementModeGroupAttributeTypeError", resourceCulture);
            }
        }
        
        public static string Elements {
            get {
                return ResourceManager.GetString("Elements", resourceCulture);
            }
        }
        
        public static string ElementSelection {
            get {
                return ResourceManager.GetString("ElementSelection", resourceCulture);
            }
        }
    }
}
