using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace TallaRen.Vesta.Common.UI.Icons
{
    public static class Command
    {
        /// <summary>
        /// Initialised once, on first use of Command; it is a separate instance from the one in
        /// Application.
        /// </summary>
        private static readonly SvgImageCache Cache = new();

        #region OldVesta

        /// <summary>
        /// File names do not always match property names: this group appends Command to the name,
        /// so DisableSmoke reads DisableSmokeCommand.svg.
        /// </summary>
        public static IImage DisableSmoke => Cache.GetSvgImage("avares://Common.UI/Resources/DisableSmokeCommand.svg");

        public static IImage DisableNotification => Cache.GetSvgImage("avares://Common.UI/Resources/DisableNotificationCommand.svg");
        
        public static IImage Reset => Cache.GetSvgImage("avares://Common.UI/Resources/ResetCommand.svg");

        public static IImage ResetAll => Cache.GetSvgImage("avares://Common.UI/Resources/ResetAllCommand.svg");

        public static IImage StartWithoutDelay => Cache.GetSvgImage("avares://Common.UI/Resources/StartWithoutDelayCommand.svg");

        public static IImage SuspendLaunch => Cache.GetSvgImage("avares://Common.UI/Resources/SuspendLaunchCommand.svg");

        public static IImage DelayedStart => Cache.GetSvgImage("avares://Common.UI/Resources/DelayedStartCommand.svg");

        public static IImage AutoOn => Cache.GetSvgImage("avares://Common.UI/Resources/AutoOnCommand.svg");

        public static IImage AutoOff => Cache.GetSvgImage("avares://Common.UI/Resources/AutoOffCommand.svg");

        public static IImage Block => Cache.GetSvgImage("avares://Common.UI/Resources/BlockCommand.svg");

        public static IImage Unblock => Cache.GetSvgImage("avares://Common.UI/Resources/UnblockCommand.svg");

        #region Test

        /// <summary>
        /// The test entries drop the Command suffix, so StartTestEntry maps straight to
        /// StartTestEntry.svg.
        /// </summary>
        public static IImage StartTestEntry => Cache.GetSvgImage("avares://Common.UI/Resources/StartTestEntry.svg");
        
        public static IImage StartTestExit => Cache.GetSvgImage("avares://Common.UI/Resources/StartTestExit.svg");

        #endregion
        
        #endregion

        #region APT

        /// <summary>
        /// GetDevicesType and GetDevicesTypeSystem load two distinct files; the Iridan configurator
        /// region adds the matching stop icon, StopGetDevicesTypeSystem.
        /// </summary>
        public static IImage GetDevicesType => Cache.GetSvgImage("avares://Common.UI/Resources/GetDevicesType.svg");

        public static IImage GetDevicesTypeSystem => Cache.GetSvgImage("avares://Common.UI/Resources/GetDevicesTypeSystem.svg");

        /// <summary>
        /// StopTest sits with these icons, apart from the StartTest entries in the test region.
        /// </summary>
        public static IImage StopTest => Cache.GetSvgImage("avares://Common.UI/Resources/StopTest.svg");

        #endregion

        /// <summary>
        /// These commands sit outside any region; SetTime and StartFireZone carry the Command
        /// suffix in their file names, while GetVersion and GetAnalogSignal do not.
        /// </summary>
        public static IImage SetTime => Cache.GetSvgImage("avares://Common.UI/Resources/SetTimeCommand.svg");

        public static IImage GetVersion => Cache.GetSvgImage("avares://Common.UI/Resources/GetVersion.svg");
        
        public static IImage GetAnalogSignal => Cache.GetSvgImage("avares://Common.UI/Resources/GetAnalogSignal.svg");
        
        public static IImage StartFireZone => Cache.GetSvgImage("avares://Common.UI/Resources/StartFireZoneCommand.svg");

        #region Configurator

        #region ConfiguratorIridan

        public static IImage StopGetDevicesTypeSystem => Cache.GetSvgImage("avares://Common.UI/Resources/StopGetDevicesTypeSystem.svg");
        
        #endregion

        #region ConfiguratorVesta

        /// <summary>
        /// Three related icons for loaded-configuration text, each with its own SVG, so renaming
        /// one file means updating only its own string.
        /// </summary>
        public static IImage StopUpdateTextForLoadedConfiguration => Cache.GetSvgImage("avares://Common.UI/Resources/StopUpdateTextForLoadedConfiguration.svg");

        public static IImage GetTextForLoadedConfiguration => Cache.GetSvgImage("avares://Common.UI/Resources/GetTextForLoadedConfiguration.svg");

        public static IImage GetTextForLoaded => Cache.GetSvgImage("avares://Common.UI/Resources/GetTextForLoaded.svg");

        #endregion

        #region

        /// <summary>
        /// CollectLogs has its own region inside the configurator block; regions only group code in
        /// the editor and do not affect the class's members.
        /// </summary>
        public static IImage CollectLogs => Cache.GetSvgImage("avares://Common.UI/Resources/CollectLogs.svg");

        #endregion

        #region MasterFilter

        /// <summary>
        /// The Mono pivot-table icons load different files from CollapseFieldPivotTable and
        /// ExpandFieldPivotTable further down, so the two pairs are separate images.
        /// </summary>
        public static IImage CollapseFieldPivotTableMono => Cache.GetSvgImage("avares://Common.UI/Resources/CollapseFieldPivotTableMono.svg");

        public static IImage ExpandFieldPivotTableMono => Cache.GetSvgImage("avares://Common.UI/Resources/ExpandFieldPivotTableMono.svg");

        /// <summary>
        /// MasterFilter, MultipleMasterFilter and SingleMasterFilter each map to an SVG of the same
        /// name.
        /// </summary>
        public static IImage MasterFilter => Cache.GetSvgImage("avares://Common.UI/Resources/MasterFilter.svg");
        
        public static IImage MultipleMasterFilter => Cache.GetSvgImage("avares://Common.UI/Resources/MultipleMasterFilter.svg");
        
        public static IImage ItemVisibilityShow => Cache.GetSvgImage("avares://Common.UI/Resources/ItemVisibilityShow.svg");

        public static IImage ItemVisibilityHide => Cache.GetSvgImage("avares://Common.UI/Resources/ItemVisibilityHide.svg");

        public static IImage SingleMasterFilter => Cache.GetSvgImage("avares://Common.UI/Resources/SingleMasterFilter.svg");

        public static IImage ItemTypeChecked => Cache.GetSvgImage("avares://Common.UI/Resources/ItemTypeChecked.svg");

        #endregion

        #region Reporter

        /// <summary>
        /// In the Reporter region, each property name equals its SVG file name.
        /// </summary>
        public static IImage SecurityWarningCircled => Cache.GetSvgImage("avares://Common.UI/Resources/SecurityWarningCircled.svg");

        public static IImage SecurityWarning => Cache.GetSvgImage("avares://Common.UI/Resources/SecurityWarning.svg");
        
        public static IImage ActionsInfo => Cache.GetSvgImage("avares://Common.UI/Resources/ActionsInfo.svg");

        public static IImage ActionsFlag => Cache.GetSvgImage("avares://Common.UI/Resources/ActionsFlag.svg");

        public static IImage SelectAll => Cache.GetSvgImage("avares://Common.UI/Resources/SelectAll.svg");

        public static IImage ActionsClear => Cache.GetSvgImage("avares://Common.UI/Resources/ActionsClear.svg");

        public static IImage StopCollectEvents => Cache.GetSvgImage("avares://Common.UI/Resources/StopCollectEvents.svg");

        public static IImage CollectEvents => Cache.GetSvgImage("avares://Common.UI/Resources/CollectEvents.svg");
        
        public static IImage ExportToXlsx => Cache.GetSvgImage("avares://Common.UI/Resources/ExportToXlsx.svg");
        
        public static IImage ExportToCSV => Cache.GetSvgImage("avares://Common.UI/Resources/ExportToCSV.svg");

        public static IImage ExportToXML => Cache.GetSvgImage("avares://Common.UI/Resources/ExportToXML.svg");

        #endregion

        /// <summary>
        /// Export, Import and ImportFromXML sit outside the Reporter region and use their own
        /// files, not ExportToXML or the other Reporter exports.
        /// </summary>
        public static IImage Export => Cache.GetSvgImage("avares://Common.UI/Resources/Export.svg");

        public static IImage Import => Cache.GetSvgImage("avares://Common.UI/Resources/Import.svg");

        public static IImage ImportFromXML => Cache.GetSvgImage("avares://Common.UI/Resources/ImportFromXML.svg");

        /// <summary>
        /// The file name differs from the property: CheckDuplicateAddresses reads SAddrGlyph.svg,
        /// so searching the resources for the property name will not find it.
        /// </summary>
        public static IImage CheckDuplicateAddresses => Cache.GetSvgImage("avares://Common.UI/Resources/SAddrGlyph.svg");

        public static IImage LightOff => Cache.GetSvgImage("avares://Common.UI/Resources/LightOff.svg");

        public static IImage LightOn => Cache.GetSvgImage("avares://Common.UI/Resources/LightOn.svg");
        
        public static IImage New => Cache.GetSvgImage("avares://Common.UI/Resources/New.svg");
        
        public static IImage Open => Cache.GetSvgImage("avares://Common.UI/Resources/Open.svg");
        
        public static IImage Save => Cache.GetSvgImage("avares://Common.UI/Resources/Save.svg");
        
        public static IImage Reload => Cache.GetSvgImage("avares://Common.UI/Resources/Reload.svg");

        /// <summary>
        /// BoList maps to BO_List.svg, with an underscore the property name lacks.
        /// </summary>
        public static IImage BoList => Cache.GetSvgImage("avares://Common.UI/Resources/BO_List.svg");

        public static IImage CollapseFieldPivotTable => Cache.GetSvgImage("avares://Common.UI/Resources/CollapseFieldPivotTable.svg");
        
        public static IImage ExpandFieldPivotTable => Cache.GetSvgImage("avares://Common.UI/Resources/ExpandFieldPivotTable.svg");
        
        public static IImage SearchButton => Cache.GetSvgImage("avares://Common.UI/Resources/SearchButton.svg");

        public static IImage ICCFG => Cache.GetSvgImage("avares://Common.UI/Resources/ICCFG.svg");

        /// <summary>
        /// Declared as object rather than IImage, so callers that need IImage members must cast the
        /// value; the getter still makes the same GetSvgImage call.
        /// </summary>
        public static object SearchDevice => Cache.GetSvgImage("avares://Common.UI/Resources/SearchDevice.svg");
        
        public static object CheckConfiguration => Cache.GetSvgImage("avares://Common.UI/Resources/CheckConfiguration.svg");


        #region Grid
        
        /// <summary>
        /// Grid toolbar icons; each getter is independent, so adding an icon needs only a new
        /// property and its SVG under Common.UI/Resources.
        /// </summary>
        public static IImage Add => Cache.GetSvgImage("avares://Common.UI/Resources/Add.svg");

        public static IImage Remove => Cache.GetSvgImage("avares://Common.UI/Resources/Remove.svg");

        public static IImage Edit => Cache.GetSvgImage("avares://Common.UI/Resources/Edit.svg");

        public static IImage Copy => Cache.GetSvgImage("avares://Common.UI/Resources/Copy.svg");

        /// <summary>
        /// CancelCopy has its own file next to Copy, Cut and Paste.
        /// </summary>
        public static IImage CancelCopy => Cache.GetSvgImage("avares://Common.UI/Resources/CancelCopy.svg");

        public static IImage Cut => Cache.GetSvgImage("avares://Common.UI/Resources/Cut.svg");

        public static IImage Paste => Cache.GetSvgImage("avares://Common.UI/Resources/Paste.svg");

        public static IImage ShowSetting => Cache.GetSvgImage("avares://Common.UI/Resources/ShowSetting.svg");

        public static IImage Print => Cache.GetSvgImage("avares://Common.UI/Resources/ShowSetting.svg");

        public static IImage GroupEdit => Cache.GetSvgImage("avares://Common.UI/Resources/GroupEdit.svg");

        /// <summary>
        /// FillDown and FillUp load separate files, one per direction.
        /// </summary>
        public static IImage FillDown => Cache.GetSvgImage("avares://Common.UI/Resources/FillDown.svg");

        public static IImage FillUp => Cache.GetSvgImage("avares://Common.UI/Resources/FillUp.svg");

        public static IImage LedControl => Cache.GetSvgImage("avares://Common.UI/Resources/LedControl.svg");

        public static IImage KeyControl => Cache.GetSvgImage("avares://Common.UI/Resources/KeyControl.svg");

        public static IImage AddFile => Cache.GetSvgImage("avares://Common.UI/Resources/AddFile.svg");

        /// <summary>
        /// Like every getter here, it takes no arguments and keeps no state of its own beyond the
        /// shared cache.
        /// </summary>
        public static IImage AutoRequestOptions => Cache.GetSvgImage("avares://Common.UI/Resources/AutoRequestOptions.svg");

        #endregion

        #endregion
    }
}
