/*
 * Decodes panel reply payloads into per-device state held in a Panel's Devices list and returns
 * events that describe each update. Each parser skips the first payload byte and cuts the rest
 * into fixed-size records whose first byte is a device address. It then finds the matching Device,
 * or adds a new one, writes the decoded fields, and builds events from the device's current
 * values. Analog and firmware replies also clear the panel's pending-response marker when a
 * record's address equals WaitResponseAddress. Raw memory bytes are copied into panel.Data at an
 * offset carried in the message, and GetSerials reads them back as 4-byte entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;

namespace TallaRen.Vesta.VestaSdk.Elements.Helper;

internal static class DeviceHelper
{
    /// <summary>
    /// Types whose serial's last decimal digit selects a more specific entry or exit variant in
    /// SetTypeCorrectionIfNeeded; AVO is refined there separately, by serial range.
    /// </summary>
    private static readonly List<EPollerDeviceType> ManyEntryExitDevices = new List<EPollerDeviceType>
    {
        EPollerDeviceType.AMZ_8,
        EPollerDeviceType.AMR_4,
        EPollerDeviceType.AMC_42Entry,
        EPollerDeviceType.AMC_42Exit,
        EPollerDeviceType.AMC_44Entry,
        EPollerDeviceType.AMC_44Exit
    };

    /// <summary>
    /// Records are 3 bytes: address, panel address and a status byte. The low 5 bits (mask 31) of
    /// the status byte are the state and the high 3 bits (mask 224) are the flag. Each record
    /// yields a Device event followed by an AnalogSignal event, so the result holds two entries per
    /// record.
    /// </summary>
    public static List<(EEventType, Event.Event, List<Message>)> ParseDeviceState(
        Panel panel,
        List<byte> messages,
        ILogger logger)
    {
        // Byte 0 is skipped; for example 7 bytes give records [1..3] and [4..6].
        IEnumerable<IEnumerable<byte>> receivedDevices = messages.GetRange(1, messages.Count - 1).Split(3);
        List<(EEventType, Event.Event, List<Message>)> newEvents = new List<(EEventType, Event.Event, List<Message>)>();
        foreach (IEnumerable<byte> received in receivedDevices)
        {
            List<byte> device = received.ToList();
            Device? currentDevice = panel.Devices.FirstOrDefault(it => it.Address == device[0]);
            if (currentDevice == null)
            {
                // An unknown address reporting the all-ones state code 31 is ignored instead of
                // being added to the panel.
                if ((device[2] & 31) == 31)
                {
                    continue;
                }

                currentDevice = new Device
                {
                    Address = device[0],
                    PanelAddress = device[1]
                };
                panel.Devices.Add(currentDevice);
            }

            // Object initializer members run in order, so OldState and OldFlag read the device
            // before the NewState and NewFlag assignments overwrite it. A state code not defined
            // in EDeviceState is stored as 666. Example: status 0x43 gives state 3 and flag 0x40.
            DeviceEvent deviceEvent = new DeviceEvent
            {
                PanelAddress = panel.Address,
                DeviceAddress = currentDevice.Address,
                OldState = currentDevice.State,
                NewState = currentDevice.State = Enum.IsDefined(typeof(EDeviceState), device[2] & 31) ? (EDeviceState)(device[2] & 31) : (EDeviceState)666,
                OldFlag = currentDevice.Flag,
                NewFlag = currentDevice.Flag = (EDeviceFlag)(device[2] & 224),
                TextForLoaded = currentDevice.TextForLoaded,
                Serial = currentDevice.Serial,
                DeviceType = currentDevice.DeviceType
            };
            logger.Info($"DeviceEvent: device {deviceEvent.PanelAddress}.{deviceEvent.DeviceAddress} oldState {deviceEvent.OldState} {deviceEvent.OldFlag}, newState {deviceEvent.NewState} {deviceEvent.NewFlag}");
            // A DeviceMessage is attached only when a previous state or flag existed and differs
            // from the new one, so the first report for a device (null old values) produces no
            // message.
            List<Message> messagesList = deviceEvent.OldState.HasValue && deviceEvent.OldState != deviceEvent.NewState || deviceEvent.OldFlag.HasValue && deviceEvent.OldFlag != deviceEvent.NewFlag
                ? new List<Message> { new DeviceMessage(DateTime.Now, currentDevice) }
                : new List<Message>();

            newEvents.Add((EEventType.Device, deviceEvent, messagesList));
            // Carries the device's stored analog values; this message does not change them.
            AnalogSignalEvent analogSignalEvent = new AnalogSignalEvent
            {
                PanelAddress = panel.Address,
                DeviceAddress = currentDevice.Address,
                AnalogSignals = currentDevice.AnalogSignals
            };
            newEvents.Add((EEventType.AnalogSignal, analogSignalEvent, new List<Message>()));
        }

        return newEvents;
    }

    /// <summary>
    /// Byte 3+index is a bitmap of 8 devices: bit b maps to address 8*index+b+1, so index 1, bit 2
    /// is address 11. Returns true only when the bit is set and no device with that address is
    /// known yet.
    /// </summary>
    public static bool IsDeviceExits(Panel panel, IReadOnlyList<byte> message, int index, int bitCount)
    {
        return (message[3 + index] & (1 << bitCount)) != 0 && panel.Devices.Find(item => item.Address == (byte)(8 * index + bitCount + 1)) == null;
    }

    /// <summary>
    /// Uses the same address mapping as IsDeviceExits; the returned event carries only the
    /// addresses, with state, flag and type left unset.
    /// </summary>
    public static (EEventType, Event.Event) AddDevice(Panel panel, int index, int bitCount)
    {
        Device device = new Device { Address = (byte)(8 * index + bitCount + 1), PanelAddress = panel.Address };
        panel.Devices.Add(device);
        return (EEventType.Device, new Event.DeviceEvent { PanelAddress = panel.Address, DeviceAddress = device.Address });
    }

    /// <summary>
    /// Groups items by index/count and keeps their order; the last group may be shorter, for
    /// example 5 items with count 3 give [0,1,2] and [3,4].
    /// </summary>
    public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> source, int count)
    {
        return source.Select((x, y) => new { Index = y, Value = x }).GroupBy(x => x.Index / count).Select(x => x.Select(y => y.Value));
    }

    /// <summary>
    /// Records are 3 bytes: address, analog type and value. Each record replaces that one type's
    /// value and emits an event holding all of the device's analog values.
    /// </summary>
    public static IEnumerable<(EEventType, Event.Event)> UpdateAnalogValue(Panel panel, List<byte> message, ILogger logger)
    {
        List<(EEventType, Event.Event)> newEvents = new List<(EEventType, Event.Event)>();
        message.GetRange(1, message.Count - 1).Chunk(3).ToList().ForEach(item =>
        {
            Device? currentDevice = panel.Devices.FirstOrDefault(it => it.Address == item[0]);
            if (currentDevice == null)
            {
                currentDevice = new Device { Address = item[0], PanelAddress = panel.Address };
                panel.Devices.Add(currentDevice);
            }

            currentDevice.AnalogSignals[(EAnalogType)item[1]] = item[2];
            newEvents.Add((EEventType.AnalogSignal, CreateAnalogSignalEvent(panel, currentDevice)));
            logger.Info($"AnalogSignalEvent: device {currentDevice.PanelAddress}.{currentDevice.Address} analogSignals {string.Join(", ", currentDevice.AnalogSignals.Select(i => $"{i.Key.ToString()} {i.Value}"))}");
            // Only the record for the awaited address clears the wait; this return ends the lambda
            // for the current record only, and later records are still processed.
            if (panel.WaitResponseAddress != currentDevice.Address)
            {
                return;
            }

            panel.WaitResponse = false;
            panel.WaitResponseAddress = 0;
        });
        return newEvents;
    }

    /// <summary>
    /// Records are 3 bytes: address, board version and firmware. Unlike the other parsers, it emits
    /// no events.
    /// </summary>
    public static void UpdateFirmwareBoardVersionValue(Panel panel, List<byte> message)
    {
        message.GetRange(1, message.Count - 1).Chunk(3).ToList().ForEach(item =>
        {
            Device? currentDevice = panel.Devices.FirstOrDefault(it => it.Address == item[0]);
            if (currentDevice == null)
            {
                currentDevice = new Device { Address = item[0], PanelAddress = panel.Address };
                panel.Devices.Add(currentDevice);
            }

            currentDevice.BoardVersion = item[1];
            currentDevice.Firmware = item[2];
            if (panel.WaitResponseAddress != currentDevice.Address)
            {
                return;
            }

            panel.WaitResponse = false;
            panel.WaitResponseAddress = 0;
        });
    }

    /// <summary>
    /// Records are 23 bytes: the address, one byte that is not read, then 21 text bytes decoded
    /// with code page 1251, with NUL padding removed.
    /// </summary>
    public static IEnumerable<(EEventType, Event.Event)> ParseText(Panel panel, List<byte> message)
    {
        List<(EEventType, Event.Event)> newEvents = new List<(EEventType, Event.Event)>();
        message.GetRange(1, message.Count - 1).Chunk(23).ToList().ForEach(item =>
        {
            Device? currentDevice = panel.Devices.FirstOrDefault(it => it.Address == item[0]);
            if (currentDevice == null)
            {
                currentDevice = new Device { Address = item[0], PanelAddress = panel.Address };
                panel.Devices.Add(currentDevice);
            }

            currentDevice.TextForLoaded = Encoding.GetEncoding(1251)
                .GetString(item, 2, item.Length - 2)
                .Replace("\0", string.Empty);
            // The event repeats the device's current state and flag as both old and new, so it
            // reports the text change without a state transition.
            newEvents.Add((EEventType.Device, CreateDeviceEvent(panel, currentDevice)));
        });
        return newEvents;
    }

    /// <summary>
    /// Records are 8 bytes: address, type code, 3-byte little-endian serial, board version and
    /// firmware; byte 7 is not read. Example: serial bytes 0x10 0x27 0x00 give 10000.
    /// </summary>
    public static IEnumerable<(EEventType, Event.Event)> UpdateDeviceType(Panel panel, List<byte> message)
    {
        List<(EEventType, Event.Event)> newEvents = new List<(EEventType, Event.Event)>();
        message.GetRange(1, message.Count - 1).Chunk(8).ToList().ForEach(item =>
        {
            Device? currentDevice = panel.Devices.FirstOrDefault(it => it.Address == item[0]);
            if (currentDevice == null)
            {
                currentDevice = new Device { Address = item[0], PanelAddress = panel.Address };
                panel.Devices.Add(currentDevice);
            }

            currentDevice.Serial = item[2] | (uint)(item[3] << 8) | (uint)(item[4] << 16);
            // Undefined type codes become None; defined codes may be refined by serial, which is
            // why Serial is assigned first.
            currentDevice.DeviceType = Enum.IsDefined(typeof(EPollerDeviceType), item[1])
                ? SetTypeCorrectionIfNeeded(currentDevice.Serial, (EPollerDeviceType)item[1])
                : EPollerDeviceType.None;
            currentDevice.BoardVersion = item[5];
            currentDevice.Firmware = item[6];
            newEvents.Add((EEventType.Device, CreateDeviceEvent(panel, currentDevice)));
        });
        return newEvents;
    }

    /// <summary>
    /// The serial's last decimal digit picks the variant, and digits without a variant keep the
    /// original type. Example: AMC_44Exit with serial 1234565 has digit 5, giving AMC_44Exit2. AVO
    /// is refined only for serials 14900000–14999999 (digits 1–3) and 15500000–15599999 (always
    /// DisplayRGB).
    /// </summary>
    private static EPollerDeviceType SetTypeCorrectionIfNeeded(uint? serial, EPollerDeviceType originalType)
    {
        if (!ManyEntryExitDevices.Contains(originalType)
            && originalType != EPollerDeviceType.AVO)
            return originalType;
        uint? subIndex = serial % 10;
        return originalType switch
        {
            EPollerDeviceType.AMZ_8 => subIndex switch
            {
                0 => EPollerDeviceType.AMZ_8Entry1,
                1 => EPollerDeviceType.AMZ_8Entry2,
                2 => EPollerDeviceType.AMZ_8Entry3,
                3 => EPollerDeviceType.AMZ_8Entry4,
                4 => EPollerDeviceType.AMZ_8Entry5,
                5 => EPollerDeviceType.AMZ_8Entry6,
                6 => EPollerDeviceType.AMZ_8Entry7,
                7 => EPollerDeviceType.AMZ_8Entry8,
                _ => originalType
            },
            EPollerDeviceType.AMR_4 => subIndex switch
            {
                0 => EPollerDeviceType.AMR_4Exit1,
                1 => EPollerDeviceType.AMR_4Exit2,
                2 => EPollerDeviceType.AMR_4Exit3,
                3 => EPollerDeviceType.AMR_4Exit4,
                _ => originalType
            },
            EPollerDeviceType.AMC_42Entry or EPollerDeviceType.AMC_42Exit => subIndex switch
            {
                0 => EPollerDeviceType.AMC_42Entry1,
                1 => EPollerDeviceType.AMC_42Entry2,
                2 => EPollerDeviceType.AMC_42Entry3,
                3 => EPollerDeviceType.AMC_42Entry4,
                4 => EPollerDeviceType.AMC_42Exit1,
                5 => EPollerDeviceType.AMC_42Exit2,
                _ => originalType
            },
            EPollerDeviceType.AMC_44Entry or EPollerDeviceType.AMC_44Exit => subIndex switch
            {
                0 => EPollerDeviceType.AMC_44Entry1,
                1 => EPollerDeviceType.AMC_44Entry2,
                2 => EPollerDeviceType.AMC_44Entry3,
                3 => EPollerDeviceType.AMC_44Entry4,
                4 => EPollerDeviceType.AMC_44Exit1,
                5 => EPollerDeviceType.AMC_44Exit2,
                6 => EPollerDeviceType.AMC_44Exit3,
                7 => EPollerDeviceType.AMC_44Exit4,
                _ => originalType
            },
            EPollerDeviceType.AVO when serial is >= 14900000 and < 15000000 => subIndex switch
            {
                1 => EPollerDeviceType.DisplayAdditionalSection,
                2 => EPollerDeviceType.DisplaySound,
                3 => EPollerDeviceType.Display,
                _ => originalType
            },
            EPollerDeviceType.AVO when serial is >= 15500000 and < 15600000 => EPollerDeviceType
                .DisplayRGB,
            _ => originalType
        };
    }

    /// <summary>
    /// Old and new values are equal, so the event is a snapshot of the device rather than a change.
    /// </summary>
    private static DeviceEvent CreateDeviceEvent(Panel panel, Device device) =>
        new DeviceEvent
        {
            PanelAddress = panel.Address,
            DeviceAddress = device.Address,
            OldState = device.State,
            NewState = device.State,
            OldFlag = device.Flag,
            NewFlag = device.Flag,
            TextForLoaded = device.TextForLoaded,
            DeviceType = device.DeviceType,
            Serial = device.Serial
        };

    internal static AnalogSignalEvent CreateAnalogSignalEvent(Panel panel, Device device) =>
        new AnalogSignalEvent
        {
            PanelAddress = panel.Address,
            DeviceAddress = device.Address,
            AnalogSignals = device.AnalogSignals
        };

    /// <summary>
    /// Bytes 5–6 give a little-endian start offset into panel.Data, and the bytes from index 7 on
    /// are written there in sequence while panel.Memory advances. Writing stops at the end of Data,
    /// so excess bytes are dropped. Example: offset 0x0010 with 3 data bytes fills Data[16..18] and
    /// leaves Memory at 19. Messages shorter than 7 bytes are ignored.
    /// </summary>
    public static void UpdateUnknownDeviceInfo(Panel panel, List<byte> message)
    {
        if (message.Count < 7)
        {
            return;
        }

        panel.Memory = (ushort)(message[5] | (message[6] << 8));
        int dataLength = panel.Data.Count();
        foreach (byte it in message.GetRange(7, message.Count - 7))
        {
            if (panel.Memory >= dataLength)
            {
                break;
            }

            panel.Data[panel.Memory] = it;
            panel.Memory++;
        }
    }

    /// <summary>
    /// Reads Data as 4-byte entries, each a 3-byte little-endian serial plus one extra byte.
    /// Entries with a zero serial are dropped, and the rest are sorted by serial in ascending
    /// order.
    /// </summary>
    public static IEnumerable<(uint, byte)> GetSerials(Panel panel)
    {
        return panel.Data.Chunk(4)
                .Select(bytes => (bytes[0] | (uint)(bytes[1] << 8) | (uint)(bytes[2] << 16), bytes[3])).Where(serial => serial.Item1 != 0)
                .OrderBy(it => it.Item1).ToList()
            ;
    }

    public static byte GetDeviceType(Panel panel)
    {
        return panel.Type;
    }
}
