/*
 * Turns an XML device configuration into in-memory config objects. GetTypeConfig picks the device
 * mode from the root element's type attribute, and GetPanelConfig, GetKeyboardConfig,
 * GetModbusConfig and GetPooConfig each build one config type from the root element's attributes
 * and child elements. The panel and keyboard paths first load the auxData hex dump into the
 * config's AuxDate byte buffer. Later steps read packed fields from that buffer, such as device
 * subtypes, zone bit flags, key states, a data date and a version string, so the aux data must be
 * read before those steps run. Most attributes are copied as raw strings, and numeric ones go
 * through Convert.ToInt64, so a missing numeric attribute becomes 0.
 */
using System.Xml.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.BuilderXML.Model.ScriptElements;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.BuilderXML;

/// <summary>
/// All members are static and keep no state between calls; each Get*Config call builds a fresh
/// config from the element it is given.
/// </summary>
public static class ImportXML
{
    /// <summary>
    /// Returns null when the type attribute is absent, because a null switch value matches no case,
    /// and also for any value not listed. Both numeric codes and letter codes are accepted, e.g.
    /// "21" and "IC" both give EDeviceMode.IC.
    /// </summary>
    public static EDeviceMode? GetTypeConfig(XElement rootElement)
    {
        switch (GetAttributeValue(rootElement, "type"))
        {
            case "16":
            case "FP":
                return EDeviceMode.Panel;

            case "17":
            case "18":
            case "19":
            case "20":
            case "DC64":
            case "DCWF":
            case "DC3232":
            case "DCF":
                return EDeviceMode.Keyboard;

            case "21":
            case "IC":
                return EDeviceMode.IC;

            case "22":
            case "POO":
                return EDeviceMode.Poo;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the attribute is missing; callers that need a number
    /// pass the result to Convert, and several callers that split it guard with ?. first.
    /// </summary>
    private static string GetAttributeValue(this XElement element, string attribute) =>
        element.Attribute(attribute)?.Value;

    /// <summary>
    /// Pads the numeric serial to eight digits, e.g. serial="1234" becomes "00001234"; a missing
    /// attribute yields "00000000" because the parsed value is 0.
    /// </summary>
    private static string GetSerialValue(this XElement element)
    {
        return GetAttributeIntValue(element, "serial").ToString("00000000");
    }

    /// <summary>
    /// Convert.ToInt64 returns 0 for a null string, so an absent attribute reads as 0, while
    /// non-numeric text throws FormatException.
    /// </summary>
    private static long GetAttributeIntValue(this XElement element, string attribute) => Convert.ToInt64(GetAttributeValue(element, attribute));

    /// <summary>
    /// Fills the panel's AuxDate buffer from the auxData element's text, a list of hex bytes
    /// separated by single spaces, e.g. "0A FF" gives the values 10 and 255, each stored at the
    /// index ForEachM passes as num. When auxData is absent it returns at once and leaves the
    /// buffer as constructed.
    /// </summary>
    private static void ReadAuxData(XContainer rootElement, PanelConfig rootConfig)
    {
        var auxData = rootElement.Element("auxData");

        if (auxData == null)
        {
            return;
        }

        // Each token must be valid hex for Convert.ToInt32 with base 16, and the resulting int is
        // narrowed to a byte before it is stored.
        auxData.Value.Split(" ")
            .Select(item => Convert.ToInt32(item, fromBase: 16))
            .ForEachM((item, num) => rootConfig.AuxDate[num] = (byte)item);
    }

    /// <summary>
    /// Same parsing as the PanelConfig overload, writing into the keyboard config's AuxDate;
    /// GetKeyboardConfig calls it before the key loop and the date and firmware decoding that read
    /// the buffer.
    /// </summary>
    private static void ReadAuxData(XContainer rootElement, KeyboardConfig rootConfig)
    {
        var auxData = rootElement.Element("auxData");

        if (auxData == null)
        {
            return;
        }

        auxData.Value.Split(" ")
            .Select(item => Convert.ToInt32(item, fromBase: 16))
            .ForEachM((item, num) => rootConfig.AuxDate[num] = (byte)item);
    }

    /// <summary>
    /// Builds a panel config in a fixed order: root attributes, aux bytes, panels, devices, zones,
    /// links, common rooms, external devices, the script, iButtons, and finally the version and
    /// flags decoded from the aux bytes. Returns (null, null) for a null element; otherwise the
    /// version is an empty string unless the aux bytes hold one.
    /// </summary>
    public static (PanelConfig? config, string? DeviceVersion) GetPanelConfig(XElement rootElement)
    {
        if (rootElement == null)
        {
            return (null, null);
        }

        var config = CreatePanelConfig(rootElement);

        // Must run before devices and zones are created, because CreateDevice and CreateAPT index
        // into AuxDate to find subtypes, counts and zone bits.
        ReadAuxData(rootElement, config);

        rootElement.Elements("panel")
            .ForEachM(item => config.Panels.Add(CreatePanel(item)));

        // Devices are deduplicated by serial. A device is kept if its type's info marks it
        // IsChildrenPanel, or if no earlier device has the same Serial, so the first occurrence of
        // a serial wins. For example, two devices of a type that is not a children panel, both
        // with serial 00001234, leave only the first one in Devices.
        rootElement.Elements("device")
            .ForEachM(item =>
            {
                var newDevice = CreateDevice(item, config);

                if (DeviceInfoHelper.DeviceInfos.Single(newItem => newItem.Key == newDevice.DeviceType).Value.IsChildrenPanel
                    || !config.Devices.Any(deviceElement => deviceElement.Serial == newDevice.Serial))
                {
                    config.Devices.Add(newDevice);
                }
            });

        // CreateZone returns null for an unknown type attribute, and the result is added as is, so
        // Zones can contain null entries.
        rootElement.Elements("zone")
            .ForEachM(item => config.Zones.Add(CreateZone(item, config)));

        rootElement.Elements("extStart")
            .ForEachM(item => config.Links.Add(CreateLink(item)));

        rootElement.Elements("commonRoom")
            .ForEachM(item => config.CommonRooms.Add(CreateCommonRoom(item)));

        rootElement.Elements("extDevice")
            .ForEachM(item => config.ExtDevices.Add(CreateExtDevice(item)));

        // The script block is optional; when present, each child becomes a typed script element
        // and its raw XML text is also collected into config.Script.
        var script = rootElement.Element("script");

        if (script != null)
        {
            List<string> elementString = new();
            script.Elements().ForEachM(item =>
            {
                var type = item.Name.LocalName;

                // Element kinds are chosen by substring tests on the local name, in this order, so
                // a name containing both "dev" and "zone" becomes a device element, and a name
                // matching none of the tests is treated as a panel element. Missing or unparseable
                // numeric attributes fall back to 0.
                if (type.Contains("setScriptNum") || type == "skip")
                {
                    // For setScriptNum and skip, the jump value comes from the num attribute
                    // rather than else_skip.
                    config.ScriptElements.Add(
                        new XmlScriptElement { Type = item.Name.LocalName, ElseSkip = byte.TryParse(GetAttributeValue(item, "num"), out var num) ? num : (byte)0 });
                }
                else if (type.Contains("dev"))
                {
                    config.ScriptElements.Add(
                        new XmlDeviceScriptElement
                        {
                            Type = item.Name.LocalName,
                            Device = GetAttributeValue(item, "device"),
                            State = GetAttributeValue(item, "state"),
                            ElseSkip = byte.TryParse(GetAttributeValue(item, "else_skip"), out var skip) ? skip : (byte)0
                        });
                }
                else if (type.Contains("zone"))
                {
                    config.ScriptElements.Add(
                        new XmlZoneScriptElement
                        {
                            Type = item.Name.LocalName,
                            Zone = GetAttributeValue(item, "zone"),
                            State = GetAttributeValue(item, "state"),
                            ElseSkip = byte.TryParse(GetAttributeValue(item, "else_skip"), out var skip) ? skip : (byte)0
                        });
                }
                else if (type.Contains("flag"))
                {
                    config.ScriptElements.Add(
                        new XmlTacticScriptElement
                        {
                            Type = item.Name.LocalName,
                            FlagNum = int.TryParse(GetAttributeValue(item, "flagNum"), out var flag) ? flag : default,
                            ElseSkip = byte.TryParse(GetAttributeValue(item, "else_skip"), out var skip) ? skip : (byte)0
                        });
                }
                else if (type.Contains("timer"))
                {
                    config.ScriptElements.Add(
                        new XmlTimerScriptElement
                        {
                            Type = item.Name.LocalName,
                            Timer = int.TryParse(GetAttributeValue(item, "timer"), out var timer) ? timer : default,
                            Interval = int.TryParse(GetAttributeValue(item, "interval"), out var interval) ? interval : default,
                            ElseSkip = byte.TryParse(GetAttributeValue(item, "else_skip"), out var skip) ? skip : (byte)0
                        });
                }
                else
                {
                    config.ScriptElements.Add(
                        new XmlPanelScriptElement
                        {
                            Type = item.Name.LocalName,
                            Panel = GetAttributeValue(item, "panel"),
                            State = GetAttributeValue(item, "state"),
                            ElseSkip = byte.TryParse(GetAttributeValue(item, "else_skip"), out var skip) ? skip : (byte)0
                        });
                }

                elementString.Add(item.ToString());
            });
            // The children's serialized XML is joined with newline separators, one child per line;
            // Script is left unchanged when there is no script element.
            config.Script = string.Join("\n", elementString);
        }

        // Reads iButton elements through the LineRootConfig helper that the keyboard path also
        // uses.
        AddIButtons(rootElement, config);

        // Stays empty when either version byte is 0x00 or 0xFF.
        var version = string.Empty;

        if (!(config.AuxDate[1022] == 0x00 || config.AuxDate[1022] == 0xFF || config.AuxDate[1023] == 0x00 || config.AuxDate[1023] == 0xFF))
        {
            // Each nibble of AuxDate[1022] and AuxDate[1023] is written as a decimal number, high
            // nibble first, e.g. bytes 0x12 and 0x05 give "1205"; a nibble above 9 prints two
            // digits, so 0x1A contributes "110".
            version = $"{config.AuxDate[1022] >> 4}{config.AuxDate[1022] & 0x0F}{config.AuxDate[1023] >> 4}{config.AuxDate[1023] & 0x0F}";
        }

        // Unpacks eight bytes starting at AuxDate[1012] into 32 two-bit flags, high bits first:
        // byte k fills Flags[4k] to Flags[4k+3]. For example 0xB4 (binary 10110100) yields 2, 3,
        // 1, 0.
        Enumerable.Range(0, 8).ForEachM(item =>
        {
            config.Flags[4 * item] = (config.AuxDate[1012 + item] & 0xC0) >> 6;
            config.Flags[(4 * item) + 1] = (config.AuxDate[1012 + item] & 0x30) >> 4;
            config.Flags[(4 * item) + 2] = (config.AuxDate[1012 + item] & 0x0C) >> 2;
            config.Flags[(4 * item) + 3] = config.AuxDate[1012 + item] & 0x03;
        });

        return (config, version);
    }

    /// <summary>
    /// DeviceType is set to FP_01D whatever the type attribute says; every other property is the
    /// raw attribute string, null when the attribute is missing.
    /// </summary>
    private static PanelConfig CreatePanelConfig(XElement rootElement) => new PanelConfig()
    {
        DeviceType = EDeviceType.FP_01D,
        Format = GetAttributeValue(rootElement, "format"),
        Serial = GetAttributeValue(rootElement, "serial"),
        Type = GetAttributeValue(rootElement, "type"),
        PanelId = GetAttributeValue(rootElement, "panelId"),
        Password2 = GetAttributeValue(rootElement, "password2"),
        Password3 = GetAttributeValue(rootElement, "password3"),
        DataVersion = GetAttributeValue(rootElement, "dataVersion"),
        CheckPower = GetAttributeValue(rootElement, "checkPower"),
        CheckLoopDev = GetAttributeValue(rootElement, "checkLoopDev"),
        CheckConnectRs1 = GetAttributeValue(rootElement, "checkConnectRs1"),
        CheckConnectRs2 = GetAttributeValue(rootElement, "checkConnectRs2"),
        CheckLoopRs = GetAttributeValue(rootElement, "checkLoopRs"),
        CheckLeakage = GetAttributeValue(rootElement, "checkLeakage"),
        KeepBadMsg = GetAttributeValue(rootElement, "keepBadMsg"),
        KeepAttentionMsg = GetAttributeValue(rootElement, "keepAttenMsg"),
        NoSound = GetAttributeValue(rootElement, "noSound"),
        LedFireMode = GetAttributeValue(rootElement, "ledFireMode"),
        LedAttentionMode = GetAttributeValue(rootElement, "ledAttenMode"),
        LedBadMode = GetAttributeValue(rootElement, "ledBadMode"),
        LedNormaMode = GetAttributeValue(rootElement, "ledNormaMode")
    };

    /// <summary>
    /// The element's text becomes TextForLoading; both the panel and keyboard readers use this for
    /// their panel child elements.
    /// </summary>
    private static XmlPanel CreatePanel(XElement element) => new()
    {
        Id = GetAttributeValue(element, "id"),
        Serial = GetAttributeValue(element, "serial"),
        Type = GetAttributeValue(element, "type"),
        ShowMsg = GetAttributeValue(element, "showMsg"),
        TextForLoading = element.Value
    };

    /// <summary>
    /// Resolves the device type from the type attribute, the aux bytes and, for some types, the
    /// serial, leoType or signal attributes. It then builds an entry-style or exit-style device
    /// depending on the resolved mode. The config's AuxDate must already be loaded.
    /// </summary>
    private static XmlDevice CreateDevice(XElement element, PanelConfig rootConfig)
    {
        var type = GetAttributeValue(element, "type");
        var leoType = GetAttributeValue(element, "leoType");
        // Parsed as a number only because it indexes AuxDate; the device's stored Id stays the raw
        // attribute string.
        var id = GetAttributeIntValue(element, "id");

        // Starts as default, so a branch that matches nothing leaves Key at its default value and
        // Value null.
        KeyValuePair<EDeviceType, IDeviceInfo> deviceInfo = default;
        // Each device id owns two aux bytes: the subtype at 2*(id-1) and the count of unaddressed
        // devices right after it, e.g. id 5 reads AuxDate[8] and AuxDate[9].
        var subType = rootConfig.AuxDate[(int)(2 * (id - 1))];
        var countNoAddressDevice = rootConfig.AuxDate[(int)(2 * (id - 1)) + 1];

        switch (type)
        {
            case "aso":
                // An aso device is first classified by its serial range and last decimal digit,
                // and only falls back to the type and subtype lookup when the serial is in neither
                // range.
                var serial = GetAttributeIntValue(element, "serial");

                if (DeviceInfoHelper.DeviceInfos[EDeviceType.Display].MinSerialNumber <= serial
                    && serial <= DeviceInfoHelper.DeviceInfos[EDeviceType.Display].MaxSerialNumber)
                {
                    // Within the Display serial range the last digit picks the variant: 1 section,
                    // 2 sound, 3 light, e.g. a serial ending in 2 gives DisplaySound. Other digits
                    // leave deviceInfo at its default and still leave the switch here.
                    var res = serial % 10;

                    deviceInfo = res switch
                    {
                        1 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplaySection),
                        2 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplaySound),
                        3 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayLight),
                        _ => deviceInfo
                    };

                    break;
                }

                if (DeviceInfoHelper.DeviceInfos[EDeviceType.Display_RGB].MinSerialNumber <= serial
                    && serial <= DeviceInfoHelper.DeviceInfos[EDeviceType.Display_RGB].MaxSerialNumber)
                {
                    // Within the Display_RGB range, last digit d selects DisplayScript(d+1), so a
                    // serial ending in 0 gives DisplayScript1 and one ending in 9 gives
                    // DisplayScript10.
                    deviceInfo = (serial % 10) switch
                    {
                        0 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript1),
                        1 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript2),
                        2 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript3),
                        3 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript4),
                        4 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript5),
                        5 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript6),
                        6 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript7),
                        7 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript8),
                        8 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript9),
                        9 => DeviceInfoHelper.DeviceInfos.Single(item => item.Key == EDeviceType.DisplayScript10),
                        _ => deviceInfo
                    };

                    break;
                }

                // Outside both ranges, an exact type and subtype match is preferred, and the first
                // entry with the same type string is the fallback.
                deviceInfo = DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Value.TypeString == type && item.Value.SubType == subType);

                if (deviceInfo.Value == null)
                {
                    deviceInfo = DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Value.TypeString == type);
                }

                break;

            case "mc2_leo":
                // mc2_leo devices are matched by comparing the leoType attribute with SensorType,
                // not by the aux subtype.
                deviceInfo = DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Value.TypeString == type && item.Value.SensorType == leoType);

                break;

            // These type strings match on TypeString alone and ignore the aux subtype.
            case "bpr_akb":
            case "bpr_out":
            case "bpr_all":
            case "bpr_power":
            case "bpr_vzlom":
                deviceInfo = DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Value.TypeString == type);
                break;

            // An ipr with aux subtype 0 is resolved by its signal attribute: "fireIpr" selects
            // FDMSHA, and anything else, including a missing signal, selects RSDSHA. An ipr with
            // any other subtype goes to the default branch.
            case "ipr" when subType == 0:
                deviceInfo = GetAttributeValue(element, "signal") == "fireIpr"
                    ? DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Key == EDeviceType.FDMSHA)
                    : DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Key == EDeviceType.RSDSHA);

                break;

            default:
                // Same two-step lookup as the aso fallback: type and subtype first, then type
                // only.
                deviceInfo = DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Value.TypeString == type && item.Value.SubType == subType);

                if (deviceInfo.Value == null)
                {
                    deviceInfo = DeviceInfoHelper.DeviceInfos.FirstOrDefault(item => item.Value.TypeString == type);
                }

                break;
        }

        // Entry, Detector, PowerSupply and EntryExit modes produce a DeviceEntry; every other mode
        // produces a DeviceExit.
        switch (deviceInfo.Value.Mode)
        {
            case EDeviceMode.Entry:
            case EDeviceMode.Detector:
            case EDeviceMode.PowerSupply:
            case EDeviceMode.EntryExit:
                return CreateDeviceEntry(element, deviceInfo.Key, countNoAddressDevice);
        }

        return CreateDeviceExit(element, deviceInfo.Key, countNoAddressDevice);
    }

    /// <summary>
    /// Maps the zone type attribute to its zone class; only CreateAPT needs the config, for its aux
    /// byte.
    /// </summary>
    private static XmlZone? CreateZone(XElement element, PanelConfig rootConfig)
    {
        return GetAttributeValue(element, "type") switch
        {
            "zkps" => CreateZKPS(element),
            "apt" => CreateAPT(element, rootConfig),
            "mgn" => CreateMGN(element),
            "on_off" => CreateONOFF(element),
            _ => (XmlZone?)null,
        };
    }

    /// <summary>
    /// CountNoAddressDevice takes the attribute when it parses to 1 or more, and otherwise the aux
    /// byte passed in; a missing attribute reads as 0, so the aux value is used.
    /// </summary>
    private static DeviceEntry CreateDeviceEntry(XElement element, EDeviceType type, byte countNoAddressDevice) => new()
    {
        Id = GetAttributeValue(element, "id"),
        Serial = GetSerialValue(element),
        Type = GetAttributeValue(element, "type"),
        Zone = GetAttributeValue(element, "zone"),
        Signal = GetAttributeValue(element, "signal"),
        TextForLoading = element.Value,
        DeviceType = type,
        CountNoAddressDevice =
            (int)GetAttributeIntValue(element, "countNoAddressDevice") < 1 ? countNoAddressDevice : (int)GetAttributeIntValue(element, "countNoAddressDevice"),
        AlarmDelay = GetAttributeValue(element, "alarmDelay"),
        AlarmOffDelay = GetAttributeValue(element, "alarmOffDelay"),
        FailureDelay = GetAttributeValue(element, "failureDelay"),
        FailureOffDelay = GetAttributeValue(element, "failureOffDelay"),
        NoAnswerDelay = GetAttributeValue(element, "noAnswerDelay"),
        EnableAlarmAfterBad = GetAttributeValue(element, "enableAlarmAfterBad"),
        EnableAutoRearm = GetAttributeValue(element, "enableAutoRearm"),
        BreakIsOk = GetAttributeValue(element, "breakIsOk"),
        BreakIsAlarm = GetAttributeValue(element, "breakIsAlarm"),
        ShortIsOk = GetAttributeValue(element, "shortIsOk"),
        ShortIsAlarm = GetAttributeValue(element, "shortIsAlarm"),
        InvertAlarm = GetAttributeValue(element, "invertAlarm"),
        Fire2IfAlarm = GetAttributeValue(element, "fire2IfAlarm"),
        AttenIsAlarm = GetAttributeValue(element, "attenIsAlarm"),
        AttenIsBad = GetAttributeValue(element, "attenIsBad"),
        AttenIsOk = GetAttributeValue(element, "attenIsOk"),
        EnableResetShl = GetAttributeValue(element, "enableResetShl"),
        NoBadIfZoneAlarm = GetAttributeValue(element, "noBadIfZoneAlarm"),
        NoBadToZone = GetAttributeValue(element, "noBadToZone"),

        //lepestok
        LeoType = GetAttributeValue(element, "leoType"),
        TermFire = GetAttributeValue(element, "termFire"),
        RiseFire = GetAttributeValue(element, "riseFire"),
        Mode = GetAttributeValue(element, "mode"),
        PreSmokeDay = GetAttributeValue(element, "preSmokeDay"),
        SmokeDay = GetAttributeValue(element, "smokeDay"),
        PreSmokeNight = GetAttributeValue(element, "preSmokeNight"),
        SmokeNight = GetAttributeValue(element, "smokeNight"),
        PreDust = GetAttributeValue(element, "preDust"),
        NoBadNet = GetAttributeValue(element, "noBadNet"),
        Sensitivity = GetAttributeValue(element, "sensitivity"),
        SlowComp = GetAttributeValue(element, "slowComp"),
        InternalLedOff = GetAttributeValue(element, "internalLedOff")
    };

    /// <summary>
    /// Uses the same serial padding, count fallback and common fields as CreateDeviceEntry, then
    /// reads the attributes specific to DeviceExit.
    /// </summary>
    private static DeviceExit CreateDeviceExit(XElement element, EDeviceType type, byte countNoAddressDevice) => new()
    {
        Id = GetAttributeValue(element, "id"),
        Serial = GetSerialValue(element),
        Type = GetAttributeValue(element, "type"),
        Zone = GetAttributeValue(element, "zone"),
        Signal = GetAttributeValue(element, "signal"),
        TextForLoading = element.Value,
        DeviceType = type,
        CountNoAddressDevice =
            (int)GetAttributeIntValue(element, "countNoAddressDevice") < 1 ? countNoAddressDevice : (int)GetAttributeIntValue(element, "countNoAddressDevice"),
        ActiveTime = GetAttributeValue(element, "activeTime"),
        StartStage = GetAttributeValue(element, "startStage"),
        NoAnswerDelay = GetAttributeValue(element, "noAnswerDelay"),
        FailureDelay = GetAttributeValue(element, "failureDelay"),
        FailureOffDelay = GetAttributeValue(element, "failureOffDelay"),
        NoFailureIfOff = GetAttributeValue(element, "noFailureIfOff"),
        NoFailureIfOn = GetAttributeValue(element, "noFailureIfOn"),
        NoFailureIfZoneAlarm = GetAttributeValue(element, "noFailureIfZoneAlarm"),
        NoBadToZone = GetAttributeValue(element, "noBadToZone"),
        AutoOffIfBad = GetAttributeValue(element, "autoOffIfBad"),
        Passive = GetAttributeValue(element, "passive"),
        Active = GetAttributeValue(element, "active"),
        OnPowerOn = GetAttributeValue(element, "onPowerOn"),
        OnPowerOff = GetAttributeValue(element, "onPowerOff"),
        NetCheckMode = GetAttributeValue(element, "netCheckMode"),
        OnMode = GetAttributeValue(element, "onMode")
    };

    /// <summary>
    /// Flag fields go through GetAttributeIntValue, so a missing flag reads as 0; the other fields
    /// stay raw strings and Name is the element text.
    /// </summary>
    private static ZKPS CreateZKPS(XElement element) => new()
    {
        Id = GetAttributeValue(element, "id"),
        Name = element.Value,
        Tactic = GetAttributeValue(element, "tactic"),
        StateWhileReask = GetAttributeValue(element, "stateWhileReask"),
        Blocked = GetAttributeValue(element, "blocked"),
        ReaskTime = GetAttributeValue(element, "reaskTime"),
        NextZoneInRoom = GetAttributeValue(element, "nextZoneInRoom"),
        FlgIfAlarm = GetAttributeIntValue(element, "flgIfAlarm"),
        FlgIfAtten = GetAttributeIntValue(element, "flgIfAtten"),
        ZoneIfAlarm = GetAttributeValue(element, "zoneIfAlarm"),
        ZoneIfAtten = GetAttributeValue(element, "zoneIfAtten")
    };

    /// <summary>
    /// Reads the zone's aux byte at 510 + (id - 1): the low two bits give Type and bit 2 gives
    /// IgnoreLackDevices. For example id 3 reads AuxDate[512], and a value of 0x06 yields Type 2
    /// and IgnoreLackDevices 1.
    /// </summary>
    private static APT CreateAPT(XElement element, PanelConfig rootConfig)
    {
        var id = GetAttributeIntValue(element, "id");
        var type = rootConfig.AuxDate[510 + (id - 1)] & 0x03;
        var igoredDevice = (rootConfig.AuxDate[510 + (id - 1)] >> 2) & 0x01;

        return new APT
        {
            Id = GetAttributeValue(element, "id"),
            Name = element.Value,
            Blocked = GetAttributeValue(element, "blocked"),
            StartFromFlg = GetAttributeIntValue(element, "startFromFlg"),
            FlgIfStart = GetAttributeIntValue(element, "flgIfStart"),
            BlockStartFlg = GetAttributeIntValue(element, "blockStartFlg"),
            StartDelay = GetAttributeValue(element, "startDelay"),
            StartDelay2 = GetAttributeValue(element, "startDelay2"),
            StartDelay3 = GetAttributeValue(element, "startDelay3"),
            StartStepTime = GetAttributeValue(element, "startStepTime"),
            StartStepCount = GetAttributeValue(element, "startStepCount"),
            StartSuccessTime = GetAttributeValue(element, "startSuccessTime"),
            AutoOnInit = GetAttributeValue(element, "autoOnInit"),
            IsSoundZone = GetAttributeValue(element, "isSoundZone"),
            IsSmokeZone = GetAttributeValue(element, "isSmokeZone"),
            SkipStartMsg = GetAttributeValue(element, "skipStartMsg"),
            StopIfStartReserve = GetAttributeValue(element, "stopIfStartReserve"),
            StartReserveIfSuccessOff = GetAttributeValue(element, "startReserveIfSuccessOff"),
            RestoreAutoOnDoor = GetAttributeValue(element, "restoreAutoOnDoor"),
            FailureIfReserveFailure = GetAttributeValue(element, "failureIfReserveFailure"),
            FailureIfAuxFailure = GetAttributeValue(element, "failureIfAuxFailure"),
            ZoneIfStart = GetAttributeValue(element, "zoneIfStart"),
            ReserveZone = GetAttributeValue(element, "reserveZone"),
            ResumeStartOnDoor = GetAttributeValue(element, "resumeStartOnDoor"),
            ResumeStartRestart = GetAttributeValue(element, "resumeStartRestart"),

            Type = type,
            IgnoreLackDevices = igoredDevice
        };
    }

    /// <summary>
    /// Flag fields are parsed to numbers, with missing ones as 0, while zone references and delays
    /// stay strings.
    /// </summary>
    private static ONOFF CreateONOFF(XElement element) => new()
    {
        Id = GetAttributeValue(element, "id"),
        Name = element.Value,
        Blocked = GetAttributeValue(element, "blocked"),
        StartFromFlg = GetAttributeIntValue(element, "startFromFlg"),
        StartFromZone = GetAttributeValue(element, "startFromZone"),
        StopFromFlg = GetAttributeIntValue(element, "stopFromFlg"),
        StopFromZone = GetAttributeValue(element, "stopFromZone"),
        FlgIfStart = GetAttributeIntValue(element, "flgIfStart"),
        StartDelay = GetAttributeValue(element, "startDelay"),
        StopDelay = GetAttributeValue(element, "stopDelay"),
        InitOn = GetAttributeValue(element, "initOn"),
        StopIfNoStart = GetAttributeValue(element, "stopIfNoStart"),
        IgnoreReset = GetAttributeValue(element, "ignoreReset")
    };

    /// <summary>
    /// Reads the same flag and delay attributes as CreateAPT but does no aux byte lookup.
    /// </summary>
    private static MGN CreateMGN(XElement element) => new()
    {
        Id = GetAttributeValue(element, "id"),
        Name = element.Value,
        Blocked = GetAttributeValue(element, "blocked"),
        StartFromFlg = GetAttributeIntValue(element, "startFromFlg"),
        FlgIfStart = GetAttributeIntValue(element, "flgIfStart"),
        BlockStartFlg = GetAttributeIntValue(element, "blockStartFlg"),
        StartDelay = GetAttributeValue(element, "startDelay"),
        StartDelay2 = GetAttributeValue(element, "startDelay2"),
        StartDelay3 = GetAttributeValue(element, "startDelay3"),
        AutoOnInit = GetAttributeValue(element, "autoOnInit"),
        IsSoundZone = GetAttributeValue(element, "isSoundZone"),
        IsSmokeZone = GetAttributeValue(element, "isSmokeZone"),
        SkipStartMsg = GetAttributeValue(element, "skipStartMsg"),
        ZoneIfStart = GetAttributeValue(element, "zoneIfStart")
    };

    /// <summary>
    /// Each extStart element gives one link that pairs an external zone with a local zone, both
    /// kept as raw strings.
    /// </summary>
    private static XmlLink CreateLink(XElement element) => new()
    {
        ExtZone = GetAttributeValue(element, "extZone"),
        LocalZone = GetAttributeValue(element, "localZone")
    };

    /// <summary>
    /// Both attributes are parsed as 64-bit values and then cast to int; missing ones become 0.
    /// </summary>
    private static XmlCommonRoom CreateCommonRoom(XElement element) => new()
    {
        FlagNum = (int)(GetAttributeIntValue(element, "flagNum")),
        LocalZone = (int)(GetAttributeIntValue(element, "localZone"))
    };

    /// <summary>
    /// The zone attribute must be present and hold integers separated by single spaces, e.g. "3 7"
    /// gives [3, 7]; int.Parse throws on any other token.
    /// </summary>
    private static XmlExtDevice CreateExtDevice(XElement element) => new()
    {
        Device = GetAttributeValue(element, "device"),
        Zones = GetAttributeValue(element, "zone").Split(" ").Select(int.Parse).ToList(),
        Signal = GetAttributeValue(element, "signal")
    };

    /// <summary>
    /// Builds a keyboard config from root attributes, panels, the global reset and test keys, the
    /// aux bytes, keys and LEDs 1 to 64, public LEDs, sections with their buttons and iButtons. The
    /// data date and firmware string are decoded from the aux bytes last. Returns (null, null) for
    /// a null element.
    /// </summary>
    public static (KeyboardConfig? config, string? existFirmware) GetKeyboardConfig(XElement rootElement)
    {
        if (rootElement == null)
        {
            return (null, null);
        }

        var config = CreateKeyboardConfig(rootElement);

        rootElement.Elements("panel")
            .ForEachM(item => config.Panels.Add(CreatePanel(item)));

        // The global reset and test keys carry no Id and are added before the numbered keys, so
        // they come first in Keys.
        var reset = rootElement.Element("key_reset");

        if (reset != null)
        {
            config.Keys.Add(new XmlKey { Type = EKeyType.Reset, Access = GetAttributeValue(reset, "access") });
        }

        var test = rootElement.Element("key_test");

        if (test != null)
        {
            config.Keys.Add(new XmlKey { Type = EKeyType.Test, Access = GetAttributeValue(test, "access") });
        }

        // Must come before the key loop and the date and firmware decoding below, which all read
        // AuxDate.
        ReadAuxData(rootElement, config);

        // Numbers 1 to 64 are tried for both key_N and led_N; absent elements are skipped.
        Enumerable.Range(1, 64).ForEachM(item =>
        {
            AddKey(rootElement, config, item);
            AddLed(rootElement, config, item);
        });

        AddPublicLeds(rootElement, config);

        AddSections(rootElement, config);

        //iButtons
        AddIButtons(rootElement, config);

        string? firmware = string.Empty;
        // The data date is a day count since LineRootConfig.StartDate stored in AuxDate[60] and
        // [61]. BitConverter uses the machine's byte order, so on little-endian machines 0x0A,
        // 0x00 gives StartDate plus 10 days. Both bytes zero means no date and gives
        // DateTime.MinValue.
        var bytes = new byte[] {config.AuxDate[60], config.AuxDate[61]};
        config.DataVersion = config.AuxDate[60] == 0x00 && config.AuxDate[61] == 0x00
            ? DateTime.MinValue
            : LineRootConfig.StartDate.AddDays(BitConverter.ToInt16(bytes, 0)).Date;

        // Uses the same nibble encoding and 0x00/0xFF guard as the panel version, applied to
        // AuxDate[62] and [63]; e.g. 0x01, 0x23 give "0123".
        if (!(config.AuxDate[62] == 0x00 || config.AuxDate[62] == 0xFF || config.AuxDate[63] == 0x00 || config.AuxDate[63] == 0xFF))
        {
            firmware = $"{config.AuxDate[62] >> 4}{config.AuxDate[62] & 0x0F}{config.AuxDate[63] >> 4}" + $"{config.AuxDate[63] & 0x0F}";
        }

        return (config, firmware);
    }

    /// <summary>
    /// The action attribute is split on single spaces: the first token is the action and the rest
    /// are its elements, e.g. "start 1 2" gives action "start" and elements ["1","2"]. A missing
    /// key_N element or action attribute adds nothing.
    /// </summary>
    private static void AddKey(XContainer rootElement, KeyboardConfig keyboardConfig, int num)
    {
        var result = (rootElement.Element($"key_{num}")?.GetAttributeValue("action")?.Split(' '))?.ToList();

        if (result == null)
        {
            return;
        }

        var action = result.First();
        result.RemoveAt(0);
        var elements = result.ToArray();

        var data = 0;

        // Only DC3232 and DCWF keyboards read a two-bit state per key from the aux bytes, starting
        // at state index 32 or 44 respectively; other types keep 0.
        if (keyboardConfig.DeviceType is EDeviceType.DC3232 or EDeviceType.DCWF)
        {
            var offset = keyboardConfig.DeviceType == EDeviceType.DCWF ? 44 : 32;
            // Key num maps to state index num + offset - 1, e.g. key 1 on a DC3232 reads index 32,
            // which ReadState finds in the low two bits of AuxDate[8].
            data = ReadState(keyboardConfig.AuxDate, (num + offset) - 1);
        }

        keyboardConfig.Keys.Add(
            new XmlKey
            {
                Id = num,
                Access = rootElement.Element($"key_{num}")?.GetAttributeValue("access"),
                Action = action,
                Elements = elements,
                AuxDateValue = data
            });
    }

    /// <summary>
    /// Treats the buffer as packed two-bit states, four per byte with the lowest bits holding the
    /// first: it reads byte i/4, shifted right by 2*(i mod 4). For example i = 46 reads bits 4 and
    /// 5 of buffer[11].
    /// </summary>
    private static byte ReadState(IReadOnlyList<byte> buffer, int i)
    {
        var index = i >> 2;
        var offset = (i & 3) << 1;

        return (byte)((buffer[index] >> offset) & 0x03);
    }

    /// <summary>
    /// Splits the mode attribute the same way AddKey splits action: the first token is the mode and
    /// the rest are elements; sound is copied raw.
    /// </summary>
    private static void AddLed(XContainer rootElement, KeyboardConfig keyboardConfig, int num)
    {
        var result = (rootElement.Element($"led_{num}")?.GetAttributeValue("mode")?.Split(' '))?.ToList();

        if (result == null)
        {
            return;
        }

        var mode = result.First();
        result.RemoveAt(0);
        var elements = result.ToArray();

        keyboardConfig.Leds.Add(
            new XmlLed
            {
                Id = num,
                Mode = mode,
                Sound = rootElement.Element($"led_{num}")?.GetAttributeValue("sound"),
                Elements = elements
            });
    }

    /// <summary>
    /// Looks for one element per ELedType value, named "led" followed by the value's enum name. It
    /// casts 0 through count-1, so it relies on the enum values running from 0 without gaps.
    /// </summary>
    private static void AddPublicLeds(XContainer rootElement, KeyboardConfig keyboardConfig)
    {
        Enumerable.Range(0, Enum.GetValues<ELedType>().Length).ForEachM(item =>
        {
            var element = rootElement.Element($"led{(ELedType)item}");

            if (element != null)
            {
                keyboardConfig.PublicLeds.Add(
                    new XmlPublicLed
                    {
                        Type = (ELedType)item,
                        Use = GetAttributeValue(element, "use"),
                        Sound = GetAttributeValue(element, "sound"),
                        Device = GetAttributeValue(element, "device")
                    });
            }
        });
    }

    /// <summary>
    /// Each section element becomes an XmlSection whose list attributes are split on spaces, with
    /// missing ones becoming empty lists; the section's buttons are added to Keys before the
    /// section itself is stored.
    /// </summary>
    private static void AddSections(XContainer rootElement, KeyboardConfig keyboardConfig)
    {
        rootElement.Elements("section").ForEachM(item =>
        {
            var xmlSection = new XmlSection
            {
                Id = GetAttributeValue(item, "id"),
                Zone = GetAttributeValue(item, "zone"),
                FireZone = GetAttributeValue(item, "fireZone")?.Split(" ").ToList() ?? new List<string>(),
                LeakageDevice = GetAttributeValue(item, "leakageDevice")?.Split(" ").ToList() ?? new List<string>(),
                DoorDevice = GetAttributeValue(item, "doorDevice")?.Split(" ").ToList() ?? new List<string>(),
                DoneOkDevice = GetAttributeValue(item, "doneOkDevice")?.Split(" ").ToList() ?? new List<string>(),
                LeakageSound = GetAttributeValue(item, "leakageSound")
            };

            AddSectionButtons(rootElement, keyboardConfig, xmlSection);

            keyboardConfig.Sections.Add(xmlSection);
        });

        // A single apt element is also read as a section, after the section elements, with its Id
        // fixed to "1".
        var section_ = rootElement.Element("apt");

        if (section_ == null)
        {
            return;
        }

        var xmlSection_ = new XmlSection
        {
            Id = "1",
            Zone = GetAttributeValue(section_, "zone"),
            FireZone = GetAttributeValue(section_, "fireZone")?.Split(" ").ToList() ?? new List<string>(),
            LeakageDevice = GetAttributeValue(section_, "leakageDevice")?.Split(" ").ToList() ?? new List<string>(),
            DoorDevice = GetAttributeValue(section_, "doorDevice")?.Split(" ").ToList() ?? new List<string>(),
            DoneOkDevice = GetAttributeValue(section_, "doneOkDevice")?.Split(" ").ToList() ?? new List<string>(),
            LeakageSound = GetAttributeValue(section_, "leakageSound")
        };

        AddSectionButtons(rootElement, keyboardConfig, xmlSection_);

        keyboardConfig.Sections.Add(xmlSection_);
    }

    /// <summary>
    /// For each of reset, start, stop, autoOff and autoOn, looks for an element named with the
    /// section id appended, e.g. start2 for section 2. Except for reset, it falls back to the
    /// shared key_ element, so each section without its own element gets a key built from the same
    /// shared one. The keys take the section id as Id, which Convert.ToInt32 needs to be numeric.
    /// </summary>
    private static void AddSectionButtons(XContainer rootElement, KeyboardConfig keyboardConfig, XmlSection section)
    {
        var xmlResetSection = rootElement.Element("reset" + section.Id);

        if (xmlResetSection != null)
        {
            keyboardConfig.Keys.Add(
                new XmlKey
                {
                    Id = Convert.ToInt32(section.Id),
                    Type = EKeyType.ResetSection,
                    Access = GetAttributeValue(xmlResetSection, "access")
                });
        }

        var xmlStartSection = rootElement.Element("start" + section.Id) ?? rootElement.Element("key_start");

        if (xmlStartSection != null)
        {
            keyboardConfig.Keys.Add(
                new XmlKey
                {
                    Id = Convert.ToInt32(section.Id),
                    Type = EKeyType.StartSection,
                    Access = GetAttributeValue(xmlStartSection, "access")
                });
        }

        var xmlStopSection = rootElement.Element("stop" + section.Id) ?? rootElement.Element("key_stop");

        if (xmlStopSection != null)
        {
            keyboardConfig.Keys.Add(
                new XmlKey
                {
                    Id = Convert.ToInt32(section.Id),
                    Type = EKeyType.StopSection,
                    Access = GetAttributeValue(xmlStopSection, "access")
                });
        }

        var xmlAutoOffSection = rootElement.Element("autoOff" + section.Id) ?? rootElement.Element("key_auto_off");

        if (xmlAutoOffSection != null)
        {
            keyboardConfig.Keys.Add(
                new XmlKey
                {
                    Id = Convert.ToInt32(section.Id),
                    Type = EKeyType.AutoOffSection,
                    Access = GetAttributeValue(xmlAutoOffSection, "access")
                });
        }

        var xmlAutoOnSection = rootElement.Element("autoOn" + section.Id) ?? rootElement.Element("key_auto_on");

        if (xmlAutoOnSection != null)
        {
            keyboardConfig.Keys.Add(
                new XmlKey
                {
                    Id = Convert.ToInt32(section.Id),
                    Type = EKeyType.AutoOnSection,
                    Access = GetAttributeValue(xmlAutoOnSection, "access")
                });
        }
    }

    /// <summary>
    /// Shared by the panel and keyboard readers through LineRootConfig. An iButton without an
    /// action gets an empty action and no elements; otherwise the first space-separated token is
    /// the action and the rest are elements, and enable is split into a list.
    /// </summary>
    private static void AddIButtons(XContainer rootElement, LineRootConfig keyboardConfig)
    {
        rootElement.Elements("iButton").ForEachM(button =>
        {
            var result = (GetAttributeValue(button, "action")?.Split(' '))?.ToList();
            var action = string.Empty;
            var elements = new string[0];

            if (result != null)
            {
                action = result.First();
                result.RemoveAt(0);
                elements = result.ToArray();
            }

            keyboardConfig.Buttons.Add(
                new XmlButton
                {
                    Code = GetAttributeValue(button, "code"),
                    Enable = GetAttributeValue(button, "enable")?.Split(" ").ToList() ?? new List<string>(),
                    Action = action,
                    Elements = elements
                });
        });
    }

    /// <summary>
    /// DeviceType is the key of the first DeviceInfos entry whose TypeString equals the type
    /// attribute; First throws InvalidOperationException if no entry matches.
    /// </summary>
    private static KeyboardConfig CreateKeyboardConfig(XElement rootElement) => new()
    {
        DeviceType = DeviceInfoHelper.DeviceInfos.First(item => item.Value.TypeString == GetAttributeValue(rootElement, "type")).Key,
        Format = GetAttributeValue(rootElement, "format"),
        Serial = GetAttributeValue(rootElement, "serial"),
        Type = GetAttributeValue(rootElement, "type"),
        PanelId = GetAttributeValue(rootElement, "panelId"),
        CheckConnectRs1 = GetAttributeValue(rootElement, "checkConnectRs1"),
        CheckConnectRs2 = GetAttributeValue(rootElement, "checkConnectRs2"),
        LedBadIsLocal = GetAttributeValue(rootElement, "ledBadIsLocal"),
        LedFireIsLocal = GetAttributeValue(rootElement, "ledFireIsLocal"),
        LedStartIsLocal = GetAttributeValue(rootElement, "ledStartIsLocal"),
        LedStartStopIsLocal = GetAttributeValue(rootElement, "ledStartStopIsLocal"),
        LedBlockIsLocal = GetAttributeValue(rootElement, "ledBlockIsLocal"),
        LedAutoOffIsLocal = GetAttributeValue(rootElement, "ledAutoOffIsLocal")
    };

    /// <summary>
    /// Reads only root attributes and tag elements. The firmware part of the result is always an
    /// empty string, and there is no null check here, so rootElement must not be null.
    /// </summary>
    public static (ModbusConfig? config, string? existFirmware) GetModbusConfig(XElement rootElement)
    {
        var config = CreateModbusConfig(rootElement);

        rootElement.Elements("tag")
            .ForEachM(item => config.Tags.Add(AddTag(item)));

        string? firmware = string.Empty;

        return (config, firmware);
    }

    /// <summary>
    /// Constructed with the argument false; the other properties are raw attribute strings.
    /// </summary>
    private static ModbusConfig CreateModbusConfig(XElement rootElement) => new(false)
    {
        Serial = GetAttributeValue(rootElement, "serial"),
        Type = GetAttributeValue(rootElement, "type"),
        PanelId = GetAttributeValue(rootElement, "panelId"),
        ModbusBaud = GetAttributeValue(rootElement, "modbus_baud"),
        ModbusParity = GetAttributeValue(rootElement, "modbus_parity"),
        CheckConnectRs1 = GetAttributeValue(rootElement, "checkConnectRs1"),
        CheckConnectRs2 = GetAttributeValue(rootElement, "checkConnectRs2")
    };

    private static Tag AddTag(XElement element) => new()
    {
        Type = GetAttributeValue(element, "type"),
        Panel = GetAttributeValue(element, "panel"),
        Address = GetAttributeValue(element, "address")
    };

    /// <summary>
    /// Each server element becomes one client entry; firmware is always an empty string, and
    /// rootElement must not be null.
    /// </summary>
    public static (PooConfig? config, string? existFirmware) GetPooConfig(XElement rootElement)
    {
        var config = CreatePooConfig(rootElement);

        rootElement.Elements("server")
            .ForEachM(item => config.Clients.Add(AddClient(item)));

        string? firmware = string.Empty;

        return (config, firmware);
    }

    /// <summary>
    /// All properties are raw attribute strings, read under the exact names shown, including the
    /// uppercase DHCP, IP, MASK and GATE attributes.
    /// </summary>
    private static PooConfig CreatePooConfig(XElement rootElement) => new()
    {
        Serial = GetAttributeValue(rootElement, "serial"),
        Type = GetAttributeValue(rootElement, "type"),
        PanelId = GetAttributeValue(rootElement, "panelId"),
        IsDhcp = GetAttributeValue(rootElement, "DHCP"),
        Ip = GetAttributeValue(rootElement, "IP"),
        Mask = GetAttributeValue(rootElement, "MASK"),
        Gate = GetAttributeValue(rootElement, "GATE"),
        CheckConnectRs1 = GetAttributeValue(rootElement, "checkConnectRs1"),
        CheckConnectRs2 = GetAttributeValue(rootElement, "checkConnectRs2"),
        CheckPower = GetAttributeValue(rootElement, "checkPower"),
        NetMode = GetAttributeValue(rootElement, "buckupLineMode"),
        TimeoutReserveLine = GetAttributeValue(rootElement, "buckupLineCheckInterval"),
        TimeoutMainLine = GetAttributeValue(rootElement, "mainLineCheckInterval")
    };

    /// <summary>
    /// Copies one server element's IP, port, hbInterval and answerTimeout attributes, as strings,
    /// onto a client config.
    /// </summary>
    private static PooClientConfig AddClient(XElement element) => new()
    {
        IpClient = GetAttributeValue(element, "IP"),
        PortClient = GetAttributeValue(element, "port"),
        TimeoutMessage = GetAttributeValue(element, "hbInterval"),
        TimeoutAnswer = GetAttributeValue(element, "answerTimeout")
    };
}
