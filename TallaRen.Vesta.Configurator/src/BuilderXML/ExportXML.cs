/*
 * Turns the configurator's device models into PanelConfig XML elements for export, one element
 * each for a panel, keyboard, Modbus device or PooDevice. Each public Add…Config method asks a
 * Builder*Config class for a flat config object. It then writes the header values as attributes in
 * a fixed order and appends child elements made by the private helpers. Every node is created from
 * the caller's XmlDocument so it can be attached there, and the elements are returned unattached
 * for the caller to place. IsNeedReturn is a separate gate: it checks panels and keyboards through
 * CheckConfigurationViewModel, asks the user when warnings or critical errors exist, and prunes
 * what the user left unchecked.
 */
using System.Collections.ObjectModel;
using System.Xml;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.BuilderXML.Builder;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.BuilderXML;

/// <summary>
/// Static helpers only. Every method gets the target XmlDocument or the lists it works on as
/// arguments, and no fields hold state between calls.
/// </summary>
internal static class ExportXML
{
    /// <summary>
    /// Decides whether export should stop, and may shrink the lists. The first tuple item is true
    /// only when the user declines the dialog; the other two outcomes return false. The returned
    /// lists are the same instances passed in, changed in place when entries are removed, so
    /// callers holding the originals see the removals too.
    /// </summary>
    public static async Task<(bool returnExport, List<Panel> panels, List<Device> keyboards)> IsNeedReturn(List<Panel> panels, List<Device> keyboards,
        IDialogService dialogService)
    {
        // The view model runs the check over the given panels and keyboards. Its Elements carry an
        // error level per element and a Check flag that is read after the dialog closes.
        var vm = new CheckConfigurationViewModel(panels, keyboards);
        // Only the Critical and Warning levels count. With neither present, no dialog is shown and
        // returnExport is false with both lists untouched.
        if (!vm.Elements.Any(item => item.Error.Item1 is DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical or DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning))
            return (false, panels, keyboards);

        // The same view model is the window's DataContext, so the Check values as left in the
        // window are what the loop below reads.
        var yesNo = await dialogService.ShowDialog(new NeedWriteConfigurationWindow { DataContext = vm });
        // Declining returns true, which tells the caller to abandon the export; the lists come
        // back unchanged.
        if (!yesNo)
            return (true, panels, keyboards);

        // Accepting goes on: for each error element left unchecked, its matching panel and
        // keyboard are removed, and export continues without them.
        vm.Elements.ForEach(item =>
        {
            // Other kinds of element in Elements are ignored here.
            if (item is not CheckErrorElement errorElement)
                return;

            // A checked element stays in the export.
            if (errorElement.Check)
                return;
                
            // Panels match on the string form of the Guid of their first logical element. Every
            // panel scanned therefore needs at least one logical element, or First throws
            // InvalidOperationException. Only the first matching panel is removed.
            var deviceToDelete = panels.FirstOrDefault(it => it.LogicalElements.First().ElementGuid.ToString() == errorElement.ElementId);
            if (deviceToDelete != null)
                panels.Remove(deviceToDelete);

            // Keyboards match on Keyboard.ElementGuid in the same way. One ElementId can remove
            // both a panel and a keyboard if both match.
            var keyboardToDelete = keyboards.FirstOrDefault(it => it.Keyboard.ElementGuid.ToString() == errorElement.ElementId);
            if (keyboardToDelete != null)
                keyboards.Remove(keyboardToDelete);
        });
            
        // After pruning, returnExport is false and export continues with what is left, which may
        // be empty lists.
        return (false, panels, keyboards);
    }
        

    /// <summary>
    /// Builds one panel's config via BuilderPanelConfig and renders it as a PanelConfig element.
    /// The panel is passed on with an as-cast, so a Device of another type reaches the builder as
    /// null. The built config is returned alongside the element.
    /// </summary>
    public static (XmlElement Node, PanelConfig) AddPanelConfig(XmlDocument doc, Device panel, uint format,
        List<Device> rootDevices, ObservableCollection<Tactic> globalTactics, IRepositoryManager manager)
    {
        // rootDevices, globalTactics and the repository manager go only to the builder; nothing
        // below reads them.
        var panelConfig = BuilderPanelConfig.BuildPanelConfig(panel as Panel, format, rootDevices, globalTactics, manager);
            
        // Header attributes follow in a fixed order. Each value is taken as-is from the built
        // config, so no conversion or formatting happens in this method.
        var panelConfigElement = doc.CreateElement("PanelConfig");
        panelConfigElement.AddAttribute(doc.CreateAttribute("format"), panelConfig.Format);
        panelConfigElement.AddAttribute(doc.CreateAttribute("serial"), panelConfig.Serial);
        panelConfigElement.AddAttribute(doc.CreateAttribute("type"), panelConfig.Type);
        panelConfigElement.AddAttribute(doc.CreateAttribute("panelId"), panelConfig.PanelId);
        panelConfigElement.AddAttribute(doc.CreateAttribute("password2"), panelConfig.Password2);
        panelConfigElement.AddAttribute(doc.CreateAttribute("password3"), panelConfig.Password3);
        panelConfigElement.AddAttribute(doc.CreateAttribute("dataVersion"), panelConfig.DataVersion);
        panelConfigElement.AddAttribute(doc.CreateAttribute("checkPower"), panelConfig.CheckPower);
        panelConfigElement.AddAttribute(doc.CreateAttribute("checkLoopDev"), panelConfig.CheckLoopDev);
        panelConfigElement.AddAttribute(doc.CreateAttribute("checkConnectRs1"), panelConfig.CheckConnectRs1);
        panelConfigElement.AddAttribute(doc.CreateAttribute("checkConnectRs2"), panelConfig.CheckConnectRs2);
        panelConfigElement.AddAttribute(doc.CreateAttribute("checkLoopRs"), panelConfig.CheckLoopRs);
        panelConfigElement.AddAttribute(doc.CreateAttribute("checkLeakage"), panelConfig.CheckLeakage);
        panelConfigElement.AddAttribute(doc.CreateAttribute("keepBadMsg"), panelConfig.KeepBadMsg);
        // Attribute names and config property names do not always match: KeepAttentionMsg is
        // written as keepAttenMsg, and LedAttentionMode as ledAttenMode.
        panelConfigElement.AddAttribute(doc.CreateAttribute("keepAttenMsg"), panelConfig.KeepAttentionMsg);
        panelConfigElement.AddAttribute(doc.CreateAttribute("noSound"), panelConfig.NoSound);
        panelConfigElement.AddAttribute(doc.CreateAttribute("consumption"), panelConfig.Consumption);
        panelConfigElement.AddAttribute(doc.CreateAttribute("ledFireMode"), panelConfig.LedFireMode);
        panelConfigElement.AddAttribute(doc.CreateAttribute("ledAttenMode"), panelConfig.LedAttentionMode);
        panelConfigElement.AddAttribute(doc.CreateAttribute("ledBadMode"), panelConfig.LedBadMode);
        panelConfigElement.AddAttribute(doc.CreateAttribute("ledNormaMode"), panelConfig.LedNormaMode);

        // Panels are sorted by Id parsed as an int, so ids "2" and "10" come out as 2 then 10
        // rather than in string order. An Id that is not an integer makes int.Parse throw
        // FormatException out of this method.
        panelConfig.Panels.OrderBy(item => int.Parse(item.Id)).ToList().ForEach(item => panelConfigElement.AppendChild(AddPanel(doc, item)));
        // Devices sort numerically the same way and are then dispatched by runtime type. Only
        // DeviceEntry and DeviceExit produce device elements; any other device type in the list
        // writes nothing.
        panelConfig.Devices.OrderBy(item => int.Parse(item.Id)).ToList().ForEach(item =>
        {
            switch (item)
            {
                case DeviceEntry entry:
                    panelConfigElement.AppendChild(AddEntryDevice(doc, entry));
                    break;
                    
                case DeviceExit exit:
                    panelConfigElement.AppendChild(AddExitDevice(doc, exit));
                    break;
            }
        });
            
        // Zones also sort by numeric Id and go by type to the four zone writers. A zone of any
        // other type writes nothing.
        panelConfig.Zones.OrderBy(item => int.Parse(item.Id)).ToList().ForEach(item =>
        {
            switch (item)
            {
                case ZKPS zkps:
                    panelConfigElement.AppendChild(AddZkpsZone(doc, zkps));
                    break;
                    
                case APT apt:
                    panelConfigElement.AppendChild(AddAptZone(doc, apt));
                    break;
                    
                case ONOFF onoff:
                    panelConfigElement.AppendChild(AddONOFFZone(doc, onoff));
                    break;
                    
                case MGN mgn:
                    panelConfigElement.AppendChild(AddMGNZone(doc, mgn));
                    break;
            }
        });

        // Buttons, links, common rooms and external devices keep the order the builder produced.
        // They follow all panels, devices and zones, so the child order is fixed by the order of
        // these statements.
        panelConfig.Buttons.ForEach(item => panelConfigElement.AppendChild(AddButtonElement(doc, item)));
        panelConfig.Links.ForEach(item => panelConfigElement.AppendChild(AddLink(doc, item)));
        panelConfig.CommonRooms.ForEach(item => panelConfigElement.AppendChild(AddCommonRoom(doc, item)));
        panelConfig.ExtDevices.ForEach(item => panelConfigElement.AppendChild(AddExtDevice(doc, item)));
        // auxData is always written; an empty AuxDate gives an element with empty text.
        panelConfigElement.AppendChild(AddAuxDate(doc, panelConfig));
        // The script element comes last and only when Script has text; AddScripts shows how each
        // line is copied.
        if (!string.IsNullOrEmpty(panelConfig.Script))
            panelConfigElement.AppendChild(AddScripts(doc, panelConfig));

        return (panelConfigElement, panelConfig);
    }

        
        
    /// <summary>
    /// Renders a keyboard much like a panel. BuilderKeyboardConfig produces the values and the root
    /// is also named PanelConfig, but the header carries keyboard LED flags instead of panel
    /// checks, and there are no devices, zones or script.
    /// </summary>
    public static (XmlElement Node, KeyboardConfig) AddKeyboardConfig(XmlDocument doc, Keyboard keyboard, uint format, List<Device> rootDevices, IRepositoryManager manager)
    {
        var keyboardConfig = BuilderKeyboardConfig.BuildKeyboardConfig(keyboard, format, rootDevices, manager);

        var keyboardElement = doc.CreateElement("PanelConfig");
        keyboardElement.AddAttribute(doc.CreateAttribute("format"), keyboardConfig.Format);
        keyboardElement.AddAttribute(doc.CreateAttribute("serial"), keyboardConfig.Serial);
        keyboardElement.AddAttribute(doc.CreateAttribute("type"), keyboardConfig.Type);
        keyboardElement.AddAttribute(doc.CreateAttribute("panelId"), keyboardConfig.PanelId);
        keyboardElement.AddAttribute(doc.CreateAttribute("checkConnectRs1"), keyboardConfig.CheckConnectRs1);
        keyboardElement.AddAttribute(doc.CreateAttribute("checkConnectRs2"), keyboardConfig.CheckConnectRs2);
        keyboardElement.AddAttribute(doc.CreateAttribute("ledBadIsLocal"), keyboardConfig.LedBadIsLocal);
        keyboardElement.AddAttribute(doc.CreateAttribute("ledFireIsLocal"), keyboardConfig.LedFireIsLocal);
        keyboardElement.AddAttribute(doc.CreateAttribute("ledStartIsLocal"), keyboardConfig.LedStartIsLocal);
        // ledStartStopIsLocal is written only for RKL429A keyboards, and every other attribute for
        // all types. This check reads keyboard.Device.Type, while the section choice below reads
        // the config's DeviceType.
        if (keyboard.Device.Type == EDeviceType.RKL429A)
            keyboardElement.AddAttribute(doc.CreateAttribute("ledStartStopIsLocal"), keyboardConfig.LedStartStopIsLocal);
        keyboardElement.AddAttribute(doc.CreateAttribute("ledBlockIsLocal"), keyboardConfig.LedBlockIsLocal);
        keyboardElement.AddAttribute(doc.CreateAttribute("ledAutoOffIsLocal"), keyboardConfig.LedAutoOffIsLocal);

        // Panels here sort by the Id string itself rather than a parsed int as in AddPanelConfig,
        // so ids "2" and "10" come out as "10", "2".
        keyboardConfig.Panels.OrderBy(item => item.Id).ToList().ForEach(item => keyboardElement.AppendChild(AddPanel(doc, item)));
        // Public LEDs sort by their ELedType value, that is by the enum's underlying numbers.
        keyboardConfig.PublicLeds.OrderBy(item => item.Type).ToList().ForEach(item => keyboardElement.AppendChild(AddPublicLedElement(doc, item)));
        // LEDs and keys sort by their own Id. Keys also get the keyboard, so that non-user keys
        // can be named by device type.
        keyboardConfig.Leds.OrderBy(item => item.Id).ToList().ForEach(item => keyboardElement.AppendChild(AddLedElement(doc, item)));
        keyboardConfig.Keys.OrderBy(item => item.Id).ToList().ForEach(item => keyboardElement.AppendChild(AddKeyElement(doc, item, keyboard)));
        // RKH314 keyboards write each section as an apt element through AddSectionAptElement;
        // every other type writes section elements. Sections and buttons keep the builder's order.
        keyboardConfig.Sections.ForEach(item => keyboardElement.AppendChild(keyboardConfig.DeviceType == EDeviceType.RKH314 ? AddSectionAptElement(doc, item) : AddSectionElement(doc, item)));
        keyboardConfig.Buttons.ForEach(item => keyboardElement.AppendChild(AddButtonElement(doc, item)));
        // The KeyboardConfig overload of AddAuxDate is chosen here by the argument's static type.
        keyboardElement.AppendChild(AddAuxDate(doc, keyboardConfig));

        return (keyboardElement, keyboardConfig);
    }

    /// <summary>
    /// Renders a Modbus device; the explicit cast throws InvalidCastException if the Device is not
    /// a Modbus. shouldConvertToRS goes to the builder as well, and here it decides whether the
    /// serial settings appear.
    /// </summary>
    public static XmlElement AddModbusConfig(XmlDocument doc, Device modbus, bool shouldConvertToRS = false)
    {
        var modbusConfig = BuilderModbusConfig.BuildModbusConfig((Modbus)modbus, shouldConvertToRS);
            
        var modbusElement = doc.CreateElement("PanelConfig");
        modbusElement.AddAttribute(doc.CreateAttribute("format"), modbusConfig.Format);
        modbusElement.AddAttribute(doc.CreateAttribute("serial"), modbusConfig.Serial);
        modbusElement.AddAttribute(doc.CreateAttribute("type"), modbusConfig.Type);
        modbusElement.AddAttribute(doc.CreateAttribute("panelId"), modbusConfig.PanelId);
        modbusElement.AddAttribute(doc.CreateAttribute("mode"), modbusConfig.Mode);
        // With shouldConvertToRS true, modbus_address, modbus_baud and modbus_parity are left out.
        // mode and the two RS connection checks are written either way.
        if (!shouldConvertToRS)
        {
            modbusElement.AddAttribute(doc.CreateAttribute("modbus_address"), modbusConfig.ModbusAddress);
            modbusElement.AddAttribute(doc.CreateAttribute("modbus_baud"), modbusConfig.ModbusBaud);
            modbusElement.AddAttribute(doc.CreateAttribute("modbus_parity"), modbusConfig.ModbusParity);
        }
        modbusElement.AddAttribute(doc.CreateAttribute("checkConnectRs1"), modbusConfig.CheckConnectRs1);
        modbusElement.AddAttribute(doc.CreateAttribute("checkConnectRs2"), modbusConfig.CheckConnectRs2);
        // Each tag becomes a tag child, in the builder's order.
        modbusConfig.Tags.ForEach(item => modbusElement.AppendChild(AddModbusTag(doc, item)));
            
        return modbusElement;
    }
        
    /// <summary>
    /// Panel entry shared by panel and keyboard configs: TextForLoading becomes the element text,
    /// and id, serial, type and showMsg become its attributes.
    /// </summary>
    private static XmlElement AddPanel(XmlDocument doc, XmlPanel panel)
    {
        var panelElement = doc.CreateElement("panel");
        panelElement.InnerText = panel.TextForLoading;
        panelElement.AddAttribute(doc.CreateAttribute("id"), panel.Id);
        panelElement.AddAttribute(doc.CreateAttribute("serial"), panel.Serial);
        panelElement.AddAttribute(doc.CreateAttribute("type"), panel.Type);
        panelElement.AddAttribute(doc.CreateAttribute("showMsg"), panel.ShowMsg);

        return panelElement;
    }

    /// <summary>
    /// Writes a device element for an entry device in three parts. First comes a common block
    /// written for every DeviceEntry, then extra attributes picked by DeviceType, then an optional
    /// countNoAddressDevice.
    /// </summary>
    private static XmlElement AddEntryDevice(XmlDocument doc, DeviceEntry device)
    {
        var xmlElement = doc.CreateElement("device");
        xmlElement.InnerText = device.TextForLoading;
        xmlElement.AddAttribute(doc.CreateAttribute("id"), device.Id);
        xmlElement.AddAttribute(doc.CreateAttribute("serial"), device.Serial);
        xmlElement.AddAttribute(doc.CreateAttribute("type"), device.Type);
        xmlElement.AddAttribute(doc.CreateAttribute("signal"), device.Signal);
        xmlElement.AddAttribute(doc.CreateAttribute("zone"), device.Zone);
        xmlElement.AddAttribute(doc.CreateAttribute("alarmDelay"), device.AlarmDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("alarmOffDelay"), device.AlarmOffDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("failureDelay"), device.FailureDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("failureOffDelay"), device.FailureOffDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("noAnswerDelay"), device.NoAnswerDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("enableAlarmAfterBad"), device.EnableAlarmAfterBad);
        xmlElement.AddAttribute(doc.CreateAttribute("enableAutoRearm"), device.EnableAutoRearm);
        xmlElement.AddAttribute(doc.CreateAttribute("breakIsOk"), device.BreakIsOk);
        xmlElement.AddAttribute(doc.CreateAttribute("breakIsAlarm"), device.BreakIsAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("shortIsOk"), device.ShortIsOk);
        xmlElement.AddAttribute(doc.CreateAttribute("shortIsAlarm"), device.ShortIsAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("invertAlarm"), device.InvertAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("fire2IfAlarm"), device.Fire2IfAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("attenIsAlarm"), device.AttenIsAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("attenIsBad"), device.AttenIsBad);
        xmlElement.AddAttribute(doc.CreateAttribute("attenIsOk"), device.AttenIsOk);
        xmlElement.AddAttribute(doc.CreateAttribute("enableResetShl"), device.EnableResetShl);
        xmlElement.AddAttribute(doc.CreateAttribute("noBadIfZoneAlarm"), device.NoBadIfZoneAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("noBadToZone"), device.NoBadToZone);
        // leoType is omitted when null or empty, rather than written as an empty attribute.
        if (!string.IsNullOrEmpty(device.LeoType))
            xmlElement.AddAttribute(doc.CreateAttribute("leoType"), device.LeoType);

        // Only the listed types get extra attributes; any other DeviceType keeps just the common
        // block. For example, R3905 adds termFire, riseFire, noBadNet and internalLedOff, while
        // R2078, ZI_MZ and ZI_MN share one branch that adds only mode.
        switch (device.DeviceType)
        {
            case EDeviceType.SQ:
                xmlElement.AddAttribute(doc.CreateAttribute("termFire"), device.TermFire);
                xmlElement.AddAttribute(doc.CreateAttribute("riseFire"), device.RiseFire);
                xmlElement.AddAttribute(doc.CreateAttribute("noBadNet"), device.NoBadNet);
                break;
            case EDeviceType.R3905:
                xmlElement.AddAttribute(doc.CreateAttribute("termFire"), device.TermFire);
                xmlElement.AddAttribute(doc.CreateAttribute("riseFire"), device.RiseFire);
                xmlElement.AddAttribute(doc.CreateAttribute("noBadNet"), device.NoBadNet);
                xmlElement.AddAttribute(doc.CreateAttribute("internalLedOff"), device.InternalLedOff);
                break;
            case EDeviceType.R2078:
            case EDeviceType.ZI_MZ:
            case EDeviceType.ZI_MN:
                xmlElement.AddAttribute(doc.CreateAttribute("mode"), device.Mode);
                break;
            case EDeviceType.R3900:
                xmlElement.AddAttribute(doc.CreateAttribute("preSmokeDay"), device.PreSmokeDay);
                xmlElement.AddAttribute(doc.CreateAttribute("smokeDay"), device.SmokeDay);
                xmlElement.AddAttribute(doc.CreateAttribute("preSmokeNight"), device.PreSmokeNight);
                xmlElement.AddAttribute(doc.CreateAttribute("smokeNight"), device.SmokeNight);
                xmlElement.AddAttribute(doc.CreateAttribute("preDust"), device.PreDust);
                xmlElement.AddAttribute(doc.CreateAttribute("noBadNet"), device.NoBadNet);
                xmlElement.AddAttribute(doc.CreateAttribute("internalLedOff"), device.InternalLedOff);
                break;
            case EDeviceType.SDI:
                xmlElement.AddAttribute(doc.CreateAttribute("sensitivity"), device.Sensitivity);
                xmlElement.AddAttribute(doc.CreateAttribute("slowComp"), device.SlowComp);
                xmlElement.AddAttribute(doc.CreateAttribute("preDust"), device.PreDust);
                xmlElement.AddAttribute(doc.CreateAttribute("internalLedOff"), device.InternalLedOff);
                break;
            case EDeviceType.R2080:
            case EDeviceType.R2081m:
                xmlElement.AddAttribute(doc.CreateAttribute("internalLedOff"), device.InternalLedOff);
                break;
        }

        // countNoAddressDevice is written only for types whose DeviceInfos entry has
        // MaxCountNoAddressDevice above zero. The count itself is not compared with that maximum
        // here.
        if (DeviceInfoHelper.DeviceInfos[device.DeviceType].MaxCountNoAddressDevice > 0)
            xmlElement.AddAttribute(doc.CreateAttribute("countNoAddressDevice"), device.CountNoAddressDevice.ToString());

        return xmlElement;
    }
        
    /// <summary>
    /// Same layout as AddEntryDevice for exit devices: common attributes, then extras by
    /// DeviceType, then the optional countNoAddressDevice.
    /// </summary>
    private static XmlElement AddExitDevice(XmlDocument doc, DeviceExit device)
    {
        var xmlElement = doc.CreateElement("device");
        xmlElement.InnerText = device.TextForLoading;
        xmlElement.AddAttribute(doc.CreateAttribute("id"), device.Id);
        xmlElement.AddAttribute(doc.CreateAttribute("serial"), device.Serial);
        xmlElement.AddAttribute(doc.CreateAttribute("type"), device.Type);
        xmlElement.AddAttribute(doc.CreateAttribute("signal"), device.Signal);
        xmlElement.AddAttribute(doc.CreateAttribute("zone"), device.Zone);
        xmlElement.AddAttribute(doc.CreateAttribute("activeTime"), device.ActiveTime);
        xmlElement.AddAttribute(doc.CreateAttribute("startStage"), device.StartStage);
        xmlElement.AddAttribute(doc.CreateAttribute("noAnswerDelay"), device.NoAnswerDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("failureDelay"), device.FailureDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("failureOffDelay"), device.FailureOffDelay);
        xmlElement.AddAttribute(doc.CreateAttribute("noFailureIfOff"), device.NoFailureIfOff);
        xmlElement.AddAttribute(doc.CreateAttribute("noFailureIfOn"), device.NoFailureIfOn);
        xmlElement.AddAttribute(doc.CreateAttribute("noFailureIfZoneAlarm"), device.NoFailureIfZoneAlarm);
        xmlElement.AddAttribute(doc.CreateAttribute("noBadToZone"), device.NoBadToZone);
        xmlElement.AddAttribute(doc.CreateAttribute("autoOffIfBad"), device.AutoOffIfBad);
        xmlElement.AddAttribute(doc.CreateAttribute("passive"), device.Passive);
        xmlElement.AddAttribute(doc.CreateAttribute("active"), device.Active);
        xmlElement.AddAttribute(doc.CreateAttribute("onPowerOn"), device.OnPowerOn);
        xmlElement.AddAttribute(doc.CreateAttribute("onPowerOff"), device.OnPowerOff);

        // RM2 and RM2g add netCheckMode, and R3035, R3035m, R3041 and RM8 add onMode. Other types
        // add nothing here.
        switch (device.DeviceType)
        {
            case EDeviceType.RM2:
            case EDeviceType.RM2g:
                xmlElement.AddAttribute(doc.CreateAttribute("netCheckMode"), device.NetCheckMode);
                break;
            case EDeviceType.R3035:
            case EDeviceType.R3035m:
            case EDeviceType.R3041:
            case EDeviceType.RM8:
                xmlElement.AddAttribute(doc.CreateAttribute("onMode"), device.OnMode);
                break;
        }

        // Same rule for the non-addressed count as for entry devices.
        if (DeviceInfoHelper.DeviceInfos[device.DeviceType].MaxCountNoAddressDevice > 0)
            xmlElement.AddAttribute(doc.CreateAttribute("countNoAddressDevice"), device.CountNoAddressDevice.ToString());

        return xmlElement;
    }
        
    /// <summary>
    /// Writes a zone element with type zkps and the zone name as text. The three zone references
    /// fall back to an empty string when null, so those attributes are always present.
    /// </summary>
    private static XmlElement AddZkpsZone(XmlDocument doc, ZKPS zkps)
    {
        var zoneElement = doc.CreateElement("zone");
        zoneElement.InnerText = zkps.Name;
        zoneElement.AddAttribute(doc.CreateAttribute("id"), zkps.Id);
        zoneElement.AddAttribute(doc.CreateAttribute("type"), "zkps");
        zoneElement.AddAttribute(doc.CreateAttribute("tactic"), zkps.Tactic);
        zoneElement.AddAttribute(doc.CreateAttribute("stateWhileReask"), zkps.StateWhileReask);
        zoneElement.AddAttribute(doc.CreateAttribute("blocked"), zkps.Blocked);
        zoneElement.AddAttribute(doc.CreateAttribute("reaskTime"), zkps.ReaskTime);
        zoneElement.AddAttribute(doc.CreateAttribute("nextZoneInRoom"), zkps.NextZoneInRoom ?? string.Empty);
        zoneElement.AddAttribute(doc.CreateAttribute("flgIfAlarm"), zkps.FlgIfAlarm.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("flgIfAtten"), zkps.FlgIfAtten.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("zoneIfAlarm"), zkps.ZoneIfAlarm ?? string.Empty);
        zoneElement.AddAttribute(doc.CreateAttribute("zoneIfAtten"), zkps.ZoneIfAtten ?? string.Empty);

        return zoneElement;
    }
        
    /// <summary>
    /// Writes a zone element with type apt. StartStepTime is its only attribute with a null
    /// fallback to empty, and the flag values are converted with ToString.
    /// </summary>
    private static XmlElement AddAptZone(XmlDocument doc, APT apt)
    {
        var zoneElement = doc.CreateElement("zone");
        zoneElement.InnerText = apt.Name;
        zoneElement.AddAttribute(doc.CreateAttribute("id"), apt.Id);
        zoneElement.AddAttribute(doc.CreateAttribute("type"), "apt");
        zoneElement.AddAttribute(doc.CreateAttribute("blocked"), apt.Blocked);
        zoneElement.AddAttribute(doc.CreateAttribute("startFromFlg"), apt.StartFromFlg.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("flgIfStart"), apt.FlgIfStart.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("blockStartFlg"), apt.BlockStartFlg.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay"), apt.StartDelay);
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay2"), apt.StartDelay2);
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay3"), apt.StartDelay3);
        zoneElement.AddAttribute(doc.CreateAttribute("startStepTime"), apt.StartStepTime ?? string.Empty);
        zoneElement.AddAttribute(doc.CreateAttribute("startStepCount"), apt.StartStepCount);
        zoneElement.AddAttribute(doc.CreateAttribute("startSuccessTime"), apt.StartSuccessTime);
        zoneElement.AddAttribute(doc.CreateAttribute("autoOnInit"), apt.AutoOnInit);
        zoneElement.AddAttribute(doc.CreateAttribute("isSoundZone"), apt.IsSoundZone);
        zoneElement.AddAttribute(doc.CreateAttribute("isSmokeZone"), apt.IsSmokeZone);
        zoneElement.AddAttribute(doc.CreateAttribute("skipStartMsg"), apt.SkipStartMsg);
        zoneElement.AddAttribute(doc.CreateAttribute("stopIfStartReserve"), apt.StopIfStartReserve);
        zoneElement.AddAttribute(doc.CreateAttribute("startReserveIfSuccessOff"), apt.StartReserveIfSuccessOff);
        zoneElement.AddAttribute(doc.CreateAttribute("restoreAutoOnDoor"), apt.RestoreAutoOnDoor);
        zoneElement.AddAttribute(doc.CreateAttribute("failureIfReserveFailure"), apt.FailureIfReserveFailure);
        zoneElement.AddAttribute(doc.CreateAttribute("failureIfAuxFailure"), apt.FailureIfAuxFailure);
        zoneElement.AddAttribute(doc.CreateAttribute("zoneIfStart"), apt.ZoneIfStart);
        zoneElement.AddAttribute(doc.CreateAttribute("reserveZone"), apt.ReserveZone);
        zoneElement.AddAttribute(doc.CreateAttribute("resumeStartOnDoor"), apt.ResumeStartOnDoor);
        zoneElement.AddAttribute(doc.CreateAttribute("resumeStartRestart"), apt.ResumeStartRestart);

        return zoneElement;
    }
        
    /// <summary>
    /// Writes a zone element with type on_off. Start and stop each have their own flag, zone and
    /// delay attribute.
    /// </summary>
    private static XmlElement AddONOFFZone(XmlDocument doc, ONOFF onoff)
    {
        var zoneElement = doc.CreateElement("zone");
        zoneElement.InnerText = onoff.Name;
        zoneElement.AddAttribute(doc.CreateAttribute("id"), onoff.Id);
        zoneElement.AddAttribute(doc.CreateAttribute("type"), "on_off");
        zoneElement.AddAttribute(doc.CreateAttribute("blocked"), onoff.Blocked);
        zoneElement.AddAttribute(doc.CreateAttribute("startFromFlg"), onoff.StartFromFlg.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("startFromZone"), onoff.StartFromZone);
        zoneElement.AddAttribute(doc.CreateAttribute("stopFromFlg"), onoff.StopFromFlg.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("stopFromZone"), onoff.StopFromZone);
        zoneElement.AddAttribute(doc.CreateAttribute("flgIfStart"), onoff.FlgIfStart.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay"), onoff.StartDelay);
        zoneElement.AddAttribute(doc.CreateAttribute("stopDelay"), onoff.StopDelay);
        zoneElement.AddAttribute(doc.CreateAttribute("initOn"), onoff.InitOn);
        zoneElement.AddAttribute(doc.CreateAttribute("stopIfNoStart"), onoff.StopIfNoStart);
        zoneElement.AddAttribute(doc.CreateAttribute("ignoreReset"), onoff.IgnoreReset);

        return zoneElement;
    }
        
    /// <summary>
    /// Writes a zone element with type mgn. It carries the same start flags and three start delays
    /// as apt, but none of apt's step, reserve, door or failure settings.
    /// </summary>
    private static XmlElement AddMGNZone(XmlDocument doc, MGN mgn)
    {
        var zoneElement = doc.CreateElement("zone");
        zoneElement.InnerText = mgn.Name;
        zoneElement.AddAttribute(doc.CreateAttribute("id"), mgn.Id);
        zoneElement.AddAttribute(doc.CreateAttribute("type"), "mgn");
        zoneElement.AddAttribute(doc.CreateAttribute("blocked"), mgn.Blocked);
        zoneElement.AddAttribute(doc.CreateAttribute("startFromFlg"), mgn.StartFromFlg.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("flgIfStart"), mgn.FlgIfStart.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("blockStartFlg"), mgn.BlockStartFlg.ToString());
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay"), mgn.StartDelay);
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay2"), mgn.StartDelay2);
        zoneElement.AddAttribute(doc.CreateAttribute("startDelay3"), mgn.StartDelay3);
        zoneElement.AddAttribute(doc.CreateAttribute("autoOnInit"), mgn.AutoOnInit);
        zoneElement.AddAttribute(doc.CreateAttribute("isSoundZone"), mgn.IsSoundZone);
        zoneElement.AddAttribute(doc.CreateAttribute("isSmokeZone"), mgn.IsSmokeZone);
        zoneElement.AddAttribute(doc.CreateAttribute("skipStartMsg"), mgn.SkipStartMsg);
        zoneElement.AddAttribute(doc.CreateAttribute("zoneIfStart"), mgn.ZoneIfStart);

        return zoneElement;
    }
        
    /// <summary>
    /// The element name is led plus the ELedType name, so ELedType.Bad gives ledBad.
    /// </summary>
    private static XmlElement AddPublicLedElement(XmlDocument doc, XmlPublicLed publicLed)
    {
        var element = doc.CreateElement($"led{publicLed.Type}");
        // use is written for every type except UndeliverableMessage.
        if (publicLed.Type != ELedType.UndeliverableMessage)
            element.AddAttribute(doc.CreateAttribute("use"), publicLed.Use);

        // sound is skipped for Bad, Normal, UndeliverableMessage and X1XLoopBreakIsAlarm, and
        // written for every other type.
        switch (publicLed.Type)
        {
            case ELedType.Bad:
            case ELedType.Normal:
            case ELedType.UndeliverableMessage:
            case ELedType.X1XLoopBreakIsAlarm:
                break;

            default:
                element.AddAttribute(doc.CreateAttribute("sound"), publicLed.Sound);
                break;
        }

        // device is added only for UndeliverableMessage and Device. Traced through all three
        // switches, UndeliverableMessage ends with device alone, and Device gets use, sound and
        // device.
        switch (publicLed.Type)
        {
            case ELedType.UndeliverableMessage:
            case ELedType.Device:
                element.AddAttribute(doc.CreateAttribute("device"), publicLed.Device);
                break;
        }

        return element;
    }
        
    /// <summary>
    /// The element is named led_ plus the LED's Id. mode is Mode followed by the space-joined
    /// Elements: Mode "A" with Elements "1" and "2" gives "A 1 2". With no elements the joined part
    /// is empty and the value is "A " with a trailing space.
    /// </summary>
    private static XmlElement AddLedElement(XmlDocument doc, XmlLed led)
    {
        var xmlElement = doc.CreateElement($"led_{led.Id}");
        xmlElement.AddAttribute(doc.CreateAttribute("sound"), led.Sound);
        xmlElement.AddAttribute(doc.CreateAttribute("mode"), string.Join(" ", new List<string> { led.Mode, string.Join(" ", led.Elements) }));

        return xmlElement;
    }
        
    /// <summary>
    /// User keys are named key_ plus Id and carry access and an action built like an LED mode:
    /// Action, a space, then the space-joined Elements. Every other key type takes its element name
    /// from EKeyTypeConverter, given the key type, its id and the keyboard's device type, and
    /// carries only access.
    /// </summary>
    private static XmlElement AddKeyElement(XmlDocument doc, XmlKey key, Keyboard keyboard)
    {
        XmlElement xmlElement;
        if (key.Type == EKeyType.User)
        {
            xmlElement = doc.CreateElement($"key_{key.Id}");
            xmlElement.AddAttribute(doc.CreateAttribute("access"), key.Access);
            xmlElement.AddAttribute(doc.CreateAttribute("action"), string.Join(" ", new List<string> { key.Action, string.Join(" ", key.Elements) }));
        }
        else
        {
            xmlElement = doc.CreateElement(EKeyTypeConverter.GetTypeString(key.Type, key.Id, keyboard.Device.Type));
            xmlElement.AddAttribute(doc.CreateAttribute("access"), key.Access);
        }

        return xmlElement;
    }
        
    /// <summary>
    /// Section for keyboards other than RKH314. Each of the four zone and device lists becomes one
    /// space-separated attribute, which is empty when the list is empty.
    /// </summary>
    private static XmlElement AddSectionElement(XmlDocument doc, XmlSection section)
    {
        var xmlElement = doc.CreateElement("section");
        xmlElement.AddAttribute(doc.CreateAttribute("id"), section.Id);
        xmlElement.AddAttribute(doc.CreateAttribute("zone"), section.Zone);
        xmlElement.AddAttribute(doc.CreateAttribute("fireZone"), string.Join(" ", section.FireZone));
        xmlElement.AddAttribute(doc.CreateAttribute("leakageDevice"), string.Join(" ", section.LeakageDevice));
        xmlElement.AddAttribute(doc.CreateAttribute("doorDevice"), string.Join(" ", section.DoorDevice));
        xmlElement.AddAttribute(doc.CreateAttribute("doneOkDevice"), string.Join(" ", section.DoneOkDevice));

        return xmlElement;
    }
        
    private static XmlElement AddButtonElement(XmlDocument doc, XmlButton button)
    {
        var xmlElement = doc.CreateElement("iButton");
        xmlElement.AddAttribute(doc.CreateAttribute("code"), button.Code);
        // A button built without Enable (an access key tied to no keyboard key) writes no enable attribute.
        if (button.Enable?.Any() == true)
            xmlElement.AddAttribute(doc.CreateAttribute("enable"), string.Join(" ", button.Enable ?? new List<string>()));
        // action is left out when empty. Otherwise it is Action followed by the space-joined
        // Elements, the same pattern as keys and LEDs.
        if (!string.IsNullOrEmpty(button.Action))
            xmlElement.AddAttribute(doc.CreateAttribute("action"), string.Join(" ", new List<string> { button.Action, string.Join(" ", button.Elements) }));

        return xmlElement;
    }
        
    /// <summary>
    /// Each link becomes an extStart element that pairs an extZone with a localZone.
    /// </summary>
    private static XmlNode AddLink(XmlDocument doc, XmlLink link)
    {
        var xmlElement = doc.CreateElement("extStart");
        xmlElement.AddAttribute(doc.CreateAttribute("extZone"), link.ExtZone);
        xmlElement.AddAttribute(doc.CreateAttribute("localZone"), link.LocalZone);

        return xmlElement;
    }
        
    /// <summary>
    /// commonRoom pairs a flag number with a local zone, both converted with ToString.
    /// </summary>
    private static XmlNode AddCommonRoom(XmlDocument doc, XmlCommonRoom commonRoom)
    {
        var xmlElement = doc.CreateElement("commonRoom");
        xmlElement.AddAttribute(doc.CreateAttribute("flagNum"), commonRoom.FlagNum.ToString());
        xmlElement.AddAttribute(doc.CreateAttribute("localZone"), commonRoom.LocalZone.ToString());

        return xmlElement;
    }
        
    /// <summary>
    /// extDevice lists its zones space-separated in a single zone attribute.
    /// </summary>
    private static XmlNode AddExtDevice(XmlDocument doc, XmlExtDevice extDevice)
    {
        var xmlElement = doc.CreateElement("extDevice");
        xmlElement.AddAttribute(doc.CreateAttribute("device"), extDevice.Device);
        xmlElement.AddAttribute(doc.CreateAttribute("zone"), string.Join(" ", extDevice.Zones));
        xmlElement.AddAttribute(doc.CreateAttribute("signal"), extDevice.Signal);

        return xmlElement;
    }
        
    /// <summary>
    /// The auxData text is each AuxDate value as at least two uppercase hex digits, separated by
    /// spaces: values 10 and 255 give "0A FF".
    /// </summary>
    private static XmlElement AddAuxDate(XmlDocument doc, PanelConfig rootConfig)
    {
        var xmlElement = doc.CreateElement("auxData");
        xmlElement.InnerText = string.Join(" ", rootConfig.AuxDate.Select(i => i.ToString("X2")));

        return xmlElement;
    }

    /// <summary>
    /// Rebuilds the config's script text as a script element with format 1. Each non-empty line
    /// must be a complete XML fragment and is parsed on its own. A new element with the same name
    /// is then created in doc, because a node owned by the temporary XmlDocument cannot be appended
    /// to doc directly. Only the twelve attributes checked below are copied, in that fixed order;
    /// any other attribute, child node or text of the line is dropped.
    /// </summary>
    private static XmlElement AddScripts(XmlDocument doc, PanelConfig rootConfig)
    {
        var scriptELement = doc.CreateElement("script");
        scriptELement.AddAttribute(doc.CreateAttribute("format"), "1");
        // A parse failure on any script line is logged and rethrown, so no partial script element
        // is returned and the export stops with the error.
        try
        {
            // Lines are split on the line break BuilderPanelConfig joins them with.
            rootConfig.Script.Split(Environment.NewLine).ForEach(s =>
            {
                // Blank lines are skipped, including the empty piece left after a trailing line
                // break.
                if(string.IsNullOrEmpty(s))
                    return;

                // A fresh document per line keeps the lines independent. Malformed XML makes
                // LoadXml throw XmlException, which the catch below logs and rethrows.
                var document = new XmlDocument();
                document.LoadXml(s);
                // Guard for a parsed document that has no nodes; such a line adds nothing.
                if (document.FirstChild == null)
                    return;

                var element = document.FirstChild;
                var scriptElement = doc.CreateElement(element.Name);
                    
                // Each attribute is copied only when present, and the null-conditional access
                // covers nodes whose Attributes is null. Values are copied as text, unchanged.
                if(element.Attributes?["id"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("id"), element.Attributes["id"].Value);
                    
                if(element.Attributes?["num"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("num"), element.Attributes["num"].Value);

                if(element.Attributes?["count"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("count"), element.Attributes["count"].Value);

                if(element.Attributes?["device"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("device"), element.Attributes["device"].Value);

                if(element.Attributes?["panel"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("panel"), element.Attributes["panel"].Value);

                if(element.Attributes?["zone"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("zone"), element.Attributes["zone"].Value);

                if(element.Attributes?["state"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("state"), element.Attributes["state"].Value);

                if(element.Attributes?["else_skip"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("else_skip"), element.Attributes["else_skip"].Value);

                if(element.Attributes?["flagNum"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("flagNum"), element.Attributes["flagNum"].Value);

                if(element.Attributes?["timer"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("timer"), element.Attributes["timer"].Value);

                if(element.Attributes?["interval"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("interval"), element.Attributes["interval"].Value);

                if(element.Attributes?["zoneNum"]?.Value != null)
                    scriptElement.AddAttribute(doc.CreateAttribute("zoneNum"), element.Attributes["zoneNum"].Value);
                    
                // Children are appended in line order, so the script element keeps the statement
                // order of Script.
                scriptELement.AppendChild(scriptElement);
            });
        }

        catch (Exception exception)
        {
            App.Logger.Error(exception);
            // The bare throw rethrows the same exception with its original stack trace after
            // logging.
            throw;
        }
        return scriptELement;
    }
        
    /// <summary>
    /// Same hex rendering as the PanelConfig overload, for keyboard configs.
    /// </summary>
    private static XmlElement AddAuxDate(XmlDocument doc, KeyboardConfig rootConfig)
    {
        var xmlElement = doc.CreateElement("auxData");
        xmlElement.InnerText = string.Join(" ", rootConfig.AuxDate.Select(i => i.ToString("X2")));

        return xmlElement;
    }

    /// <summary>
    /// RKH314 form of a section: an apt element with no id, writing zone, fireZone and
    /// leakageDevice. It adds leakageSound in place of the door and done-ok device lists.
    /// </summary>
    private static XmlElement AddSectionAptElement(XmlDocument doc, XmlSection section)
    {
        var xmlElement = doc.CreateElement("apt");
        xmlElement.AddAttribute(doc.CreateAttribute("zone"), section.Zone);
        xmlElement.AddAttribute(doc.CreateAttribute("fireZone"), string.Join(" ", section.FireZone));
        xmlElement.AddAttribute(doc.CreateAttribute("leakageDevice"), string.Join(" ", section.LeakageDevice));
        xmlElement.AddAttribute(doc.CreateAttribute("leakageSound"), section.LeakageSound);

        return xmlElement;
    }
        
    /// <summary>
    /// Modbus tag with type and panel; address is omitted when null or empty.
    /// </summary>
    private static XmlNode AddModbusTag(XmlDocument doc, Tag tag)
    {
        var xmlElement = doc.CreateElement("tag");
        xmlElement.AddAttribute(doc.CreateAttribute("type"), tag.Type);
        xmlElement.AddAttribute(doc.CreateAttribute("panel"), tag.Panel);
        if (!string.IsNullOrEmpty(tag.Address))
            xmlElement.AddAttribute(doc.CreateAttribute("address"), tag.Address);

        return xmlElement;
    }
        
    /// <summary>
    /// Private extension used by every writer above. It sets the value on an attribute created by
    /// doc, then appends the attribute to the element. A null element or attribute throws
    /// ArgumentNullException; value is not checked. XmlAttributeCollection.Append replaces an
    /// existing attribute of the same name, so writing a name twice keeps the last value.
    /// </summary>
    private static void AddAttribute(this XmlElement element, XmlAttribute attribute, string value)
    {
        ArgumentNullException.ThrowIfNull(element);
        ArgumentNullException.ThrowIfNull(attribute);

        attribute.Value = value;
        element.Attributes.Append(attribute);
    }

    /// <summary>
    /// Renders a PooDevice from BuilderPooConfig; the cast throws InvalidCastException for any
    /// other Device. The header goes in this order: identity, network (DHCP, IP, MASK, GATE),
    /// connection and power checks, line settings, then three fixed values. One server child per
    /// client follows.
    /// </summary>
    public static XmlElement AddPooConfig(XmlDocument doc, Device poo)
    {
        var pooConfig = BuilderPooConfig.BuildPooConfig((PooDevice)poo);

        var pooElement = doc.CreateElement("PanelConfig");
        pooElement.AddAttribute(doc.CreateAttribute("format"), pooConfig.Format);
        pooElement.AddAttribute(doc.CreateAttribute("serial"), pooConfig.Serial);
        pooElement.AddAttribute(doc.CreateAttribute("type"), pooConfig.Type);
        pooElement.AddAttribute(doc.CreateAttribute("panelId"), pooConfig.PanelId);

        pooElement.AddAttribute(doc.CreateAttribute("DHCP"), pooConfig.IsDhcp);
        pooElement.AddAttribute(doc.CreateAttribute("IP"), pooConfig.Ip);
        pooElement.AddAttribute(doc.CreateAttribute("MASK"), pooConfig.Mask);
        pooElement.AddAttribute(doc.CreateAttribute("GATE"), pooConfig.Gate);
        
        pooElement.AddAttribute(doc.CreateAttribute("checkConnectRs1"), pooConfig.CheckConnectRs1);
        pooElement.AddAttribute(doc.CreateAttribute("checkConnectRs2"), pooConfig.CheckConnectRs2);
        
        pooElement.AddAttribute(doc.CreateAttribute("checkPower"), pooConfig.CheckPower);
        
        // Config names and attribute names differ here: NetMode is written as buckupLineMode,
        // TimeoutReserveLine as buckupLineCheckInterval, and TimeoutMainLine as
        // mainLineCheckInterval.
        pooElement.AddAttribute(doc.CreateAttribute("buckupLineMode"), pooConfig.NetMode);
        pooElement.AddAttribute(doc.CreateAttribute("buckupLineCheckInterval"), pooConfig.TimeoutReserveLine);
        pooElement.AddAttribute(doc.CreateAttribute("mainLineCheckInterval"), pooConfig.TimeoutMainLine);
        
        // These three attributes are constants written for every PooDevice; nothing in the config
        // changes them.
        pooElement.AddAttribute(doc.CreateAttribute("rs34mode"), "0");
        pooElement.AddAttribute(doc.CreateAttribute("ring1num"), "1");
        pooElement.AddAttribute(doc.CreateAttribute("ring2num"), "2");
        
        // Each client becomes a server element: IpClient and PortClient as IP and port,
        // TimeoutMessage as hbInterval, and TimeoutAnswer as answerTimeout.
        pooConfig.Clients.ForEach(item =>
        {
            var client = doc.CreateElement("server");
            client.AddAttribute(doc.CreateAttribute("IP"), item.IpClient);
            client.AddAttribute(doc.CreateAttribute("port"), item.PortClient);
            client.AddAttribute(doc.CreateAttribute("hbInterval"), item.TimeoutMessage);
            client.AddAttribute(doc.CreateAttribute("answerTimeout"), item.TimeoutAnswer);
            pooElement.AppendChild(client);
        });

        return pooElement;
    }
}
