// Stands in for the panel's Modbus RTU slave (the device ModbusMonitoring polls through
// ModbusSDK): its registers and the states of the panels, zones and devices they watch.
// Map: holding 40001..42048 = the element register n watches (panel 1..63, device panel*256+address,
// zone 0x8000+panel*256+zone), read with function 3 and written with 6 or 16; input 50001..52048 = that
// element's state, read with function 4: a zone or device state code (0 only for "watches nothing"),
// a panel's flag word with bit 15 set (1 = no link to the panel); holding 60000..60001 written with 16
// = a command (panel command code, element; element 0 = the whole system).
namespace ModbusSlaveStandIn;

public sealed class Slave
{
    private const int Count = 2048;
    private const ushort ZoneOk = 32, ZoneAutoOn = 2, ZoneAutoOff = 1, ZonePause = 6, ZoneStarted = 9, ZoneBlocked = 10;
    private const ushort ZoneNotPolled = 30, NoPanel = 34;
    private const ushort DeviceOk = 32, DeviceBlocked = 12, DeviceNotPolled = 31;
    private const ushort PanelLink = 0x8000, PanelNoLink = 1;

    private readonly object sync = new();
    private readonly byte address;
    private readonly ushort[] registers = new ushort[Count + 1];
    private readonly Dictionary<int, ushort> panels = new();
    private readonly Dictionary<ushort, ushort> zones = new();
    private readonly Dictionary<ushort, ushort> devices = new();

    public Slave(byte address, int panelCount, int zoneCount, int deviceCount)
    {
        this.address = address;
        var number = 1;
        for (var panel = 1; panel <= panelCount; panel++)
        {
            panels[panel] = PanelLink;
            registers[number++] = (ushort)panel;
            for (var zone = 1; zone <= zoneCount; zone++)
            {
                zones[(ushort)(0x8000 + panel * 256 + zone)] = ZoneOk;
                registers[number++] = (ushort)(0x8000 + panel * 256 + zone);
            }

            for (var device = 1; device <= deviceCount; device++)
            {
                devices[(ushort)(panel * 256 + device)] = DeviceOk;
                registers[number++] = (ushort)(panel * 256 + device);
            }
        }
    }

    /// <summary>CRC-16/MODBUS, low byte sent first.</summary>
    public static ushort Crc(IReadOnlyList<byte> bytes, int count)
    {
        var crc = 0xFFFF;
        for (var i = 0; i < count; i++)
        {
            crc ^= bytes[i];
            for (var bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) == 1 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
        }

        return (ushort)crc;
    }

    /// <summary>Length of the request at the start of the buffer, 0 while it is too short to tell.</summary>
    public static int FrameLength(List<byte> buffer) => buffer.Count < 2 ? 0
        : buffer[1] == 0x10 ? (buffer.Count < 7 ? 0 : 9 + buffer[6])
        : 8;

    /// <summary>The answer to one request; null for a corrupt frame, another slave's or a broadcast (address 0).</summary>
    public byte[]? Answer(byte[] frame)
    {
        var crc = Crc(frame, frame.Length - 2);
        if (frame[^2] != (byte)crc || frame[^1] != (byte)(crc >> 8) || (frame[0] != address && frame[0] != 0))
        {
            return null;
        }

        var function = frame[1];
        var start = frame[2] << 8 | frame[3];
        var value = (ushort)(frame[4] << 8 | frame[5]);
        byte[] reply;
        lock (sync)
        {
            reply = function switch
            {
                0x03 => Read(function, start - 40000, value, n => registers[n]) ?? Error(function, 2),
                0x04 => Read(function, start - 50000, value, n => StateOf(registers[n])) ?? Error(function, 2),
                0x06 => WriteRegister(start - 40000, value) ? frame[1..6] : Error(function, 2),
                0x10 => WriteMultiple(start, value, frame) ? frame[1..6] : Error(function, 2),
                _ => Error(function, 1),
            };
        }

        if (frame[0] == 0)
        {
            return null;
        }

        var answer = new byte[reply.Length + 3];
        answer[0] = address;
        reply.CopyTo(answer, 1);
        crc = Crc(answer, answer.Length - 2);
        answer[^2] = (byte)crc;
        answer[^1] = (byte)(crc >> 8);
        return answer;
    }

    private static byte[] Error(byte function, byte code) => [(byte)(function | 0x80), code];

    private static byte[]? Read(byte function, int first, int count, Func<int, ushort> get)
    {
        if (first < 1 || count < 1 || count > 125 || first + count - 1 > Count)
        {
            return null;
        }

        var reply = new byte[2 + count * 2];
        reply[0] = function;
        reply[1] = (byte)(count * 2);
        for (var i = 0; i < count; i++)
        {
            var v = get(first + i);
            reply[2 + 2 * i] = (byte)(v >> 8);
            reply[3 + 2 * i] = (byte)v;
        }

        return reply;
    }

    private bool WriteRegister(int number, ushort value)
    {
        if (number < 1 || number > Count)
        {
            return false;
        }

        registers[number] = value;
        Console.WriteLine($"register {number} = {value}");
        return true;
    }

    private bool WriteMultiple(int start, int count, byte[] frame)
    {
        var values = Enumerable.Range(0, count).Select(i => (ushort)(frame[7 + 2 * i] << 8 | frame[8 + 2 * i])).ToArray();
        if (start == 60000 && count == 2)
        {
            Command(values[0], values[1]);
            return true;
        }

        if (start - 40000 < 1 || start - 40000 + count - 1 > Count)
        {
            return false;
        }

        for (var i = 0; i < count; i++)
        {
            WriteRegister(start - 40000 + i, values[i]);
        }

        return true;
    }

    private ushort StateOf(ushort element)
    {
        if (element == 0)
        {
            return 0;
        }

        if (element <= 63)
        {
            return panels.GetValueOrDefault(element, PanelNoLink);
        }

        var panel = (element & 0x7FFF) >> 8;
        if (!panels.ContainsKey(panel))
        {
            return NoPanel;
        }

        return (element & 0x8000) != 0
            ? zones.GetValueOrDefault(element, ZoneNotPolled)
            : devices.GetValueOrDefault(element, DeviceNotPolled);
    }

    /// <summary>Panel command codes: 0 reset, 3/4 auto on/off, 5/6 start with/without delay, 7 stop,
    /// 8/9 block/unblock zone, A/B block/unblock device, C stop sound, E reset device.</summary>
    private void Command(ushort code, ushort element)
    {
        Console.WriteLine($"command {code:X} element {element}");
        void Zone(ushort state)
        {
            if (zones.ContainsKey(element))
            {
                zones[element] = state;
            }
        }

        void Device(ushort state)
        {
            if (devices.ContainsKey(element))
            {
                devices[element] = state;
            }
        }

        switch (code)
        {
            case 0x00 when element == 0:
                foreach (var zone in zones.Where(z => z.Value is ZonePause or ZoneStarted).Select(z => z.Key).ToList())
                {
                    zones[zone] = ZoneOk;
                }

                break;
            case 0x00: Zone(ZoneOk); break;
            case 0x03: Zone(ZoneAutoOn); break;
            case 0x04: Zone(ZoneAutoOff); break;
            case 0x05: Zone(ZonePause); break;
            case 0x06: Zone(ZoneStarted); break;
            case 0x07: Zone(ZoneOk); break;
            case 0x08: Zone(ZoneBlocked); break;
            case 0x09: Zone(ZoneOk); break;
            case 0x0A: Device(DeviceBlocked); break;
            case 0x0B: Device(DeviceOk); break;
            case 0x0E: Device(DeviceOk); break;
        }
    }
}
