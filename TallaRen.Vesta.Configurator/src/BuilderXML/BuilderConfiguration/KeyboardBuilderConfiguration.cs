/*
 * Turns a parsed keyboard configuration into a keyboard Device with its LEDs, keys, public LEDs,
 * sections and access codes. Everything it builds is staged in the inherited Devices,
 * LogicalElements and AccessKeys lists until Save hands them to the repository manager.
 * GetCompareKeyboard builds the device and calls the inherited BuildRootDevices. It then resolves
 * configuration address strings against two lists taken from Manager.AllLogicalElements: elements
 * of active devices whose parent has a device, used as device targets, and elements carrying a ray
 * or group, used as zone targets. Build runs that with isCompare false and links the new device
 * into panels already showing messages for the root device. In compare mode, access codes are not
 * looked up in the manager and new ones are not staged.
 */
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration;

/// <summary>
/// The Manager and the Devices, LogicalElements and AccessKeys lists come from
/// DefaultBuilderElement, so one instance keeps collecting everything it builds until Save is
/// called.
/// </summary>
internal sealed class KeyboardBuilderConfiguration(IRepositoryManager manager) : DefaultBuilderElement(manager)
{
    /// <summary>
    /// Returns the keyboard device and also appends it to Devices, so two calls on one instance
    /// stage two devices. The keyboard is created before BuildRootDevices and before any LED, key
    /// or section is filled, because every helper below looks up members on it.
    /// </summary>
    public Device GetCompareKeyboard(KeyboardConfig keyboardConfig, bool isCompare = false)
    {
        Device device = DeviceTypeHelper.CreateDevice(keyboardConfig.DeviceType);
        // int.Parse throws a FormatException when PanelId is not a whole number.
        device.Address = int.Parse(keyboardConfig.PanelId);
        device.SerialNumber = keyboardConfig.Serial;
        device.Type = keyboardConfig.DeviceType;
        device.Active = true;
        device.State = true;

        device.IsUniqTextForLoading = true;
        // The loading text comes from the panel entry whose serial equals the keyboard's own
        // serial. It is empty when no entry matches.
        device.TextForLoading = keyboardConfig.Panels.FirstOrDefault(item => item.Serial == keyboardConfig.Serial)?.TextForLoading ?? string.Empty;

        Keyboard keyboard = KeyboardHelper.AddKeyboard(device);

        BuildRootDevices(keyboardConfig, device, isCompare);

        // Only the exact string "1" gives true. "0", an empty string or any other value gives
        // false.
        keyboard.CheckConnectRs1 = keyboardConfig.CheckConnectRs1 == "1";
        keyboard.CheckConnectRs2 = keyboardConfig.CheckConnectRs2 == "1";
        keyboard.DataVersion = keyboardConfig.DataVersion.Date;
        keyboard.Format = Convert.ToUInt32(keyboardConfig.Format);
        device.Keyboard = keyboard;
        Devices.Add(device);
        AddLogicalDevice(device);

        // Single throws unless the keyboard has exactly one public LED of type PowerPu.
        PublicLed powerLed =
            keyboard.PublicLeds.Single(item => item.Type == ELedType.PowerPu);

        // For each panel entry flagged ShowMsg "1", the panel is searched first among devices
        // staged by this builder, then among the manager's panels. Its first logical element joins
        // the power LED. An unknown serial is skipped, and First throws if the found device has no
        // logical elements.
        keyboardConfig.Panels.ForEach(
            item =>
            {
                if (item.ShowMsg != "1")
                {
                    return;
                }

                Device? buffPanel =
                    Devices.FirstOrDefault(it =>
                        item.Serial == it.SerialNumber) ?? Manager.Panels.FirstOrDefault(it =>
                        it.SerialNumber == item.Serial);
                if (buffPanel != null)
                {
                    powerLed.Devices.Add(buffPanel.LogicalElements.First());
                }
            });

        // Each helper below resolves addresses by AddressString. zones is always passed as the
        // device-target list and deviceZones as the zone-target list, including to UpdateSection,
        // whose parameters come in the opposite order.
        List<LogicalElement> zones = Manager.AllLogicalElements.Where(i => i.Device is { Active: true } && i.Parent is { Device: not null }).ToList();
        List<LogicalElement> deviceZones = Manager.AllLogicalElements.Where(i => i.Ray is not null || i.Group is not null).ToList();

        UpdateLeds(keyboardConfig, keyboard, zones, deviceZones);
        UpdateKeys(keyboardConfig, keyboard, zones, deviceZones);
        // This runs after the panel elements were added to the power LED, so the duplicate check
        // for PowerPu also skips parents already added there.
        UpdatePublicLeds(keyboardConfig, keyboard, zones);
        UpdateSection(keyboardConfig, keyboard, deviceZones, zones);
        UpdateButton(keyboardConfig, keyboard, zones, deviceZones, isCompare);
        return device;
    }

    /// <summary>
    /// The cast throws an InvalidCastException for any config that is not a KeyboardConfig.
    /// </summary>
    public override void Build(RootConfig config, Device rootDevice)
    {
        Device device = GetCompareKeyboard((KeyboardConfig)config);

        // Every panel that already shows messages from rootDevice also gains the new keyboard
        // device.
        Manager.AllDevices.Where(item => item is Panel buffPanel && buffPanel.ShowMsgDevices.Contains(rootDevice)).ForEach(item => (item as Panel)?.ShowMsgDevices.Add(device));
    }

    /// <summary>
    /// The keyboard device (with the root devices built under it) and the access codes it brought
    /// are handed to the manager, then everything is saved once.
    /// </summary>
    public override void Save()
    {
        Manager.AddNewDevices(Devices);
        Manager.AddLogicalElements(LogicalElements, true);
        AccessKeys.ForEach(Manager.AddAccessKey);
        Manager.Save();
    }

    /// <summary>
    /// Each LED entry's Id must match an LED address on the keyboard, otherwise First throws.
    /// Element addresses that match nothing are skipped without error.
    /// </summary>
    private static void UpdateLeds(KeyboardConfig keyboardConfig, Keyboard keyboard, IEnumerable<LogicalElement> devices, IReadOnlyCollection<LogicalElement> zones)
    {
        keyboardConfig.Leds.ForEach(
            item =>
            {
                Led led = keyboard.Leds.First(i => i.Address == item.Id);
                led.Sound = item.Sound == "1";
                (ELedMode? mode, ELedColor color) = ELedModConverter.GetModeEnum(item.Mode);
                // Group modes flip when the first listed element's group is an exit. For example,
                // mode GroupOn with first element "3", whose group type is Exit, becomes GroupOff.
                // If "3" is not found or has no group, GroupOn stays.
                led.Mode = mode switch
                {
                    ELedMode.GroupBlink when
                        item.Elements.Any() &&
                        zones.FirstOrDefault(i => i.AddressString == item.Elements.First())?.Group?.Type == EZoneExitType.Exit
                        => ELedMode.GroupOtl,

                    ELedMode.GroupOn when
                        item.Elements.Any() &&
                        zones.FirstOrDefault(i => i.AddressString == item.Elements.First())?.Group?.Type == EZoneExitType.Exit
                        => ELedMode.GroupOff,

                    _ => mode
                };
                led.LedColor = color;

                // The target list depends on the LED's ESwitchElement. Device LEDs resolve against
                // the device list and zone LEDs against the zone list. The other known values take
                // no elements, and an unknown value throws.
                switch (led.ESwitchElement)
                {
                    case ESwitchElement.Device:
                        item.Elements.ForEach(
                            i =>
                            {
                                LogicalElement? buffElem = devices.FirstOrDefault(it => i == it.AddressString);

                                if (buffElem is null)
                                {
                                    return;
                                }

                                led.DeviceLogicalElements.Add(buffElem);
                                // Once the mode has become PowerPu, later elements no longer meet
                                // this test, but they are still added.
                                if (led.Mode is ELedMode.DeviceOtl && buffElem.Device.DeviceType.PowerKeyboardDevice)
                                {
                                    led.Mode = ELedMode.PowerPu;
                                }
                            });
                        break;

                    case ESwitchElement.Zone:
                        item.Elements.ForEach(
                            i =>
                            {
                                LogicalElement? buffDev = zones.FirstOrDefault(it => i == it.AddressString);

                                if (buffDev is null)
                                {
                                    return;
                                }

                                led.ZoneLogicalElements.Add(buffDev);
                            });
                        break;

                    case ESwitchElement.None:
                    case ESwitchElement.Panel:
                    case ESwitchElement.Keyboard:
                    case ESwitchElement.Section:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
    }

    /// <summary>
    /// Keys are found by type and address, so each entry must name an existing key or First throws.
    /// Access and Action are set even when the entry lists no elements.
    /// </summary>
    private static void UpdateKeys(KeyboardConfig keyboardConfig, Keyboard keyboard, IEnumerable<LogicalElement> devices, IEnumerable<LogicalElement> zones)
    {
        keyboardConfig.Keys.ForEach(
            item =>
            {
                Key key = item.Type is EKeyType.Panel
                    ? keyboard.Keys.First(i => i.Address == item.Id && i.Type is EKeyType.Panel)
                    : keyboard.Keys.First(i => i.Type == item.Type && i.Address == item.Id);
                key.Access = EKeyAccessConverter.GetAccessEnum(item.Access);
                key.Action = EKeyActionConverter.GetActionEnum(item.Action, item.AuxDateValue);

                if (item.Elements is null || !item.Elements.Any())
                {
                    return;
                }

                // "all" is only checked as the first element. It overrides the converted action,
                // and the remaining elements are ignored.
                if (item.Elements.First() == "all")
                {
                    key.Action = EKeyAction.All;
                    return;
                }

                // Unmatched addresses are skipped. Section, Panel, Keyboard and None keys take no
                // elements here.
                switch (key.ESwitchElement)
                {
                    case ESwitchElement.Device:
                        item.Elements?.ForEach(
                            i =>
                            {
                                LogicalElement? buffElem = devices.FirstOrDefault(it => i == it.AddressString);

                                if (buffElem is not null)
                                {
                                    key.DeviceLogicalElements.Add(buffElem);
                                }
                            });
                        break;

                    case ESwitchElement.Zone:
                        item.Elements?.ForEach(
                            i =>
                            {
                                LogicalElement? buffZone = zones.FirstOrDefault(it => i == it.AddressString);

                                if (buffZone is not null)
                                {
                                    key.ZoneLogicalElements.Add(buffZone);
                                }
                            });
                        break;

                    case ESwitchElement.None:
                    case ESwitchElement.Panel:
                    case ESwitchElement.Keyboard:
                    case ESwitchElement.Section:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
    }

    /// <summary>
    /// Entries whose LED type is missing on this keyboard are skipped.
    /// </summary>
    private static void UpdatePublicLeds(KeyboardConfig keyboardConfig, Keyboard keyboard, IEnumerable<LogicalElement> devices)
    {
        keyboardConfig.PublicLeds.ForEach(
            item =>
            {
                PublicLed? buffLed = keyboard.PublicLeds.FirstOrDefault(i => i.Type == item.Type);

                if (buffLed is null)
                {
                    return;
                }

                // The six listed types derive FailType from their keyboard-level "is local" flag
                // and the entry's Use. Every other type only stores Use as a boolean.
                switch (buffLed.Type)
                {
                    case ELedType.Fault:
                        buffLed.FailType = GetFailType(keyboardConfig.LedBadIsLocal, item.Use);
                        break;

                    case ELedType.Fire:
                        buffLed.FailType = GetFailType(keyboardConfig.LedFireIsLocal, item.Use);
                        break;

                    case ELedType.Start:
                        buffLed.FailType = GetFailType(keyboardConfig.LedStartIsLocal, item.Use);
                        break;

                    case ELedType.StartStop:
                        buffLed.FailType = GetFailType(keyboardConfig.LedStartStopIsLocal, item.Use);
                        break;

                    case ELedType.Blocking:
                        buffLed.FailType = GetFailType(keyboardConfig.LedBlockIsLocal, item.Use);
                        break;

                    case ELedType.AutoOff:
                        buffLed.FailType = GetFailType(keyboardConfig.LedAutoOffIsLocal, item.Use);
                        break;

                    default:
                        buffLed.Use = item.Use is "1";
                        break;
                }

                buffLed.Sound = item.Sound is "1";

                // The Device field holds space-separated addresses, and each one is resolved
                // against the device list.
                if (!string.IsNullOrEmpty(item.Device))
                {
                    item.Device.Split(" ").ToList().ForEach(
                        i =>
                        {
                            LogicalElement? buffElem = devices.FirstOrDefault(it => i == it.AddressString);

                            if (buffElem is not null)
                            {
                                // A PowerPu LED takes the element's parent, once each. Other LEDs
                                // take the element itself, with no duplicate check.
                                if (buffLed.Type is ELedType.PowerPu)
                                {
                                    // The null-forgiving Parent is backed by the device list built
                                    // in GetCompareKeyboard, which only holds elements whose
                                    // Parent has a device.
                                    if (buffLed.Devices.Contains(buffElem.Parent!) is false)
                                    {
                                        buffLed.Devices.Add(buffElem.Parent!);
                                    }
                                }
                                else
                                {
                                    buffLed.Devices.Add(buffElem);
                                }
                            }
                        });
                }
            });
    }

    /// <summary>
    /// The section Id must parse as an integer and match a section address, otherwise int.Parse or
    /// First throws. Found targets are appended with AddRange, so existing entries on the section
    /// are kept.
    /// </summary>
    private static void UpdateSection(KeyboardConfig keyboardConfig, Keyboard keyboard, IReadOnlyCollection<LogicalElement> zones, IReadOnlyCollection<LogicalElement> devices)
    {
        keyboardConfig.Sections.ForEach(
            item =>
            {
                Section section = keyboard.Sections.First(i => i.Address == int.Parse(item.Id));
                // Zone becomes null when no zone-list element at that address has a group.
                section.Zone = zones.FirstOrDefault(it => it.AddressString == item.Zone && it.Group is not null)?.Group;
                // Fire zones take the Ray of zone-list elements whose address appears in FireZone.
                // Elements without a ray are left out.
                section.FireZones.AddRange(zones.Where(it => item.FireZone.Contains(it.AddressString) && it.Ray is not null)
                    .Select(it => it.Ray)!);

                // Leakage, door and done-ok lists take the Device of matching device-list
                // elements.
                section.LeakageDevices.AddRange(devices.Where(it => item.LeakageDevice.Contains(it.AddressString) && it.Device is not null)
                    .Select(it => it.Device)!);

                section.DoorDevices.AddRange(devices.Where(it => item.DoorDevice.Contains(it.AddressString) && it.Device is not null).Select(it => it.Device)!);
                section.DoneOkDevices.AddRange(devices.Where(it => item.DoneOkDevice.Contains(it.AddressString) && it.Device is not null).Select(it => it.Device)!);

                // LeakageSound is true exactly when the configured value is "0".
                section.LeakageSound = item.LeakageSound == "0";
            });
    }

    /// <summary>
    /// Buttons become access codes shared across keyboards. One code may already exist in the
    /// manager, or be staged by an earlier button of this builder, or be new.
    /// </summary>
    private void UpdateButton(LineRootConfig keyboardConfig, Keyboard keyboard, IEnumerable<LogicalElement> devices, IEnumerable<LogicalElement> zones,
        bool isCompare)
    {
        keyboardConfig.Buttons.ForEach(
            item =>
            {
                // In compare mode the manager's codes are not consulted, so only codes staged by
                // this builder can be reused.
                AccessKey? accessKey = null;
                if (isCompare is false)
                {
                    accessKey = Manager.AllAccessKeys.FirstOrDefault(it => it.Code == item.Code);
                }

                // A code found in the manager or in AccessKeys is reused as is, and its action and
                // elements are not rebuilt from this button.
                if (accessKey is null)
                {
                    accessKey = AccessKeys.FirstOrDefault(it => it.Code == item.Code);
                }

                if (accessKey is null)
                {
                    accessKey = new AccessKey
                    {
                        Code = item.Code,
                        Action = EAccessKeyActionConverter.GetActionEnum(item.Action)
                    };

                    // Elements is read through Length here, so a null Elements throws rather than
                    // being skipped as in UpdateKeys.
                    if (item.Elements.Length is not 0 && item.Elements.First() == "all")
                    {
                        accessKey.Action = EAccessKeyAction.All;
                    }
                    else
                    {
                        switch (accessKey.ESwitchElement)
                        {
                            case ESwitchElement.None:
                            case ESwitchElement.Keyboard:
                            case ESwitchElement.Section:
                                break;

                            case ESwitchElement.Device:
                                item.Elements.ForEach(
                                    i =>
                                    {
                                        LogicalElement? buffElem = devices.FirstOrDefault(it => i == it.AddressString);

                                        if (buffElem is not null)
                                        {
                                            accessKey.DeviceLogicalElements.Add(buffElem);
                                        }
                                    });
                                break;

                            // Panel codes resolve their elements against the zone list, just as
                            // zone codes do.
                            case ESwitchElement.Panel:
                            case ESwitchElement.Zone:
                                item.Elements.ForEach(
                                    i =>
                                    {
                                        LogicalElement? buffElem = zones.FirstOrDefault(it => i == it.AddressString);

                                        if (buffElem is not null)
                                        {
                                            accessKey.ZoneLogicalElements.Add(buffElem);
                                        }
                                    });
                                break;

                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }

                    // Staging the new code lets later buttons with the same code, in this or
                    // another keyboard of this builder, reuse it instead of creating a duplicate.
                    if (isCompare is false)
                    {
                        AccessKeys.Add(accessKey);
                    }
                }

                // Delete codes are not linked to this keyboard, but they still receive the keys
                // listed in Enable.
                if (accessKey.Action is not EAccessKeyAction.Delete)
                {
                    accessKey.Keyboards.Add(keyboard);
                }

                // The patterns are tried in order, and the first whose stripped remainder parses
                // wins. For example, "key_reset" fails as a number after "key_" (leaving "reset")
                // and after "reset" (leaving "key_"). It also fails every later pattern, so it
                // reaches the switch and maps to the ResetAll key.
                item.Enable.ForEach(key =>
                {
                    if (FindAndAddKey(accessKey, keyboard, key, "key_", EKeyType.Panel))
                    {
                        return;
                    }

                    if (FindAndAddKey(accessKey, keyboard, key, "reset", EKeyType.ResetSection))
                    {
                        return;
                    }

                    if (FindAndAddKey(accessKey, keyboard, key, "start", EKeyType.Start))
                    {
                        return;
                    }

                    if (FindAndAddKey(accessKey, keyboard, key, "stop", EKeyType.Stop))
                    {
                        return;
                    }

                    if (FindAndAddKey(accessKey, keyboard, key, "autoOff", EKeyType.AutoOff))
                    {
                        return;
                    }

                    if (FindAndAddKey(accessKey, keyboard, key, "autoOn", EKeyType.AutoOn))
                    {
                        return;
                    }

                    // Named keys are found by type alone, and First throws if the keyboard has
                    // none. Strings matching no pattern and no name are ignored.
                    switch (key)
                    {
                        case "key_reset":
                            accessKey.Keys.Add(keyboard.Keys.First(i => i.Type == EKeyType.ResetAll));
                            break;

                        case "key_test":
                            accessKey.Keys.Add(keyboard.Keys.First(i => i.Type == EKeyType.Test));
                            break;

                        case "key_start":
                            accessKey.Keys.Add(keyboard.Keys.First(i => i.Type == EKeyType.Start));
                            break;

                        case "key_stop":
                            accessKey.Keys.Add(keyboard.Keys.First(i => i.Type == EKeyType.Stop));
                            break;

                        case "key_auto_off":
                            accessKey.Keys.Add(keyboard.Keys.First(i => i.Type == EKeyType.AutoOff));
                            break;

                        case "key_auto_on":
                            accessKey.Keys.Add(keyboard.Keys.First(i => i.Type == EKeyType.AutoOn));
                            break;
                    }
                });
            });
    }

    /// <summary>
    /// Strips keyString and accepts the rest only if it parses as an integer. For example, "key_5"
    /// with "key_" gives Panel key 5, and "reset3" with "reset" gives the ResetSection key 3. First throws
    /// when the keyboard has no key with that address and type.
    /// </summary>
    private static bool FindAndAddKey(AccessKey accessKey, Keyboard keyboard, string key, string keyString, EKeyType eKeyType)
    {
        // Replace removes keyString wherever it occurs, not only at the start. For example,
        // "key_12" with "key_" leaves "12".
        if (int.TryParse(key.Replace(keyString, string.Empty), out int result) is false)
        {
            return false;
        }

        accessKey.Keys.Add(keyboard.Keys.First(i => i.Address == result && i.Type == eKeyType));
        return true;
    }

    /// <summary>
    /// A local flag of "1" wins over Use. For example, local "0" with use "1" gives AwayUse, and
    /// local "0" with use "0" gives Away.
    /// </summary>
    private static EFailType GetFailType(string local, string use)
    {
        return local is "1"
            ? EFailType.Local
            : use is "1"
                ? EFailType.AwayUse
                : EFailType.Away;
    }
}
