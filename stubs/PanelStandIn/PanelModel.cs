// Stands in for the Vesta fire-alarm panel (the device the VestaSdk's PanelSdk polls over RS-485
// or an Ethernet converter): the panels' devices, zones, states and event archive.
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PanelStandIn;

public sealed class DeviceModel
{
    public byte Address { get; set; }
    public byte Type { get; set; }
    public uint Serial { get; set; }
    /// <summary>EDeviceState code (low 5 bits of the state byte).</summary>
    public byte State { get; set; }
    /// <summary>0x20 defect, 0x40 attention, 0x80 alarm.</summary>
    public byte Flags { get; set; }
    public byte Board { get; set; }
    public byte Firmware { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>Analog signal code (EAnalogType) to value.</summary>
    public Dictionary<string, byte> Analog { get; set; } = new();
    /// <summary>The configuration the programming tools (D2_write/D2_read) wrote and read, as the file's bytes.</summary>
    public byte[] Configuration { get; set; } = [];
    [JsonIgnore] public byte? SavedState { get; set; }

    public byte StateByte => (byte)((State & 0x1F) | (Flags & 0xE0));
}

public sealed class ZoneModel
{
    public byte Address { get; set; }
    /// <summary>EZoneState code (low 5 bits).</summary>
    public byte State { get; set; }
    public bool Defect { get; set; }
    public byte Param { get; set; }
    public string Name { get; set; } = string.Empty;
    [JsonIgnore] public byte? SavedState { get; set; }

    public byte StateByte => (byte)((State & 0x1F) | (Defect ? 0x80 : 0));
}

public sealed class PanelModel
{
    public const int ArchiveSize = 1000;

    public byte Address { get; set; } = 1;
    public uint Serial { get; set; } = 10300101;
    public byte Type { get; set; } = 1;
    public uint Version { get; set; } = 305;
    public uint Format { get; set; } = 3;
    public uint GlobalFlags { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>Key of the user at access level 2, 16 hex digits.</summary>
    public string AccessKey { get; set; } = "0000000000000000";
    /// <summary>The configuration the programming tools (D2_write/D2_read) wrote and read, as the file's bytes.</summary>
    public byte[] Configuration { get; set; } = [];
    public List<DeviceModel> Devices { get; set; } = new();
    public List<ZoneModel> Zones { get; set; } = new();

    [JsonIgnore] public TimeSpan ClockOffset { get; set; }
    [JsonIgnore] private readonly byte[][] archive = new byte[ArchiveSize][];
    [JsonIgnore] public int ArchiveTotal { get; private set; }

    public DateTime Now => DateTime.Now + ClockOffset;

    /// <summary>Index of the next archive slot and the number of stored records.</summary>
    public (int last, int stored) ArchiveInfo => (ArchiveTotal % ArchiveSize, Math.Min(ArchiveTotal, ArchiveSize));

    public byte[] ArchiveAt(int index) => archive[((index % ArchiveSize) + ArchiveSize) % ArchiveSize] ?? new byte[16];

    private void Log(DateTime time, byte type, Action<byte[]> fill)
    {
        var record = new byte[16];
        PackTime(time).CopyTo(record, 0);
        record[4] = type;
        record[6] = Address;
        fill(record);
        archive[ArchiveTotal % ArchiveSize] = record;
        ArchiveTotal++;
    }

    public void LogSystem(DateTime time, byte systemType, byte zone) =>
        Log(time, 1, r => { r[8] = systemType; r[10] = zone; r[11] = zone == 0 ? (byte)0 : Address; });

    public void LogDevice(DateTime time, DeviceModel device) =>
        Log(time, 2, r => { r[8] = device.Address; r[10] = device.StateByte; });

    public void LogZone(DateTime time, ZoneModel zone) =>
        Log(time, 6, r => { r[8] = zone.Address; r[12] = zone.StateByte; });

    /// <summary>
    /// Seconds 6 bits, minutes 6, hours 5, day 5, month 4, years since 2000 6, little-endian.
    /// </summary>
    public static byte[] PackTime(DateTime t)
    {
        var value = (uint)(t.Second | t.Minute << 6 | t.Hour << 12 | t.Day << 17 | t.Month << 22 | ((t.Year - 2000) & 0x3F) << 26);
        return BitConverter.GetBytes(value);
    }

    public static DateTime UnpackTime(IReadOnlyList<byte> b)
    {
        var v = (uint)(b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24);
        return new DateTime((int)(v >> 26 & 0x3F) + 2000, (int)(v >> 22 & 0xF), (int)(v >> 17 & 0x1F), (int)(v >> 12 & 0x1F), (int)(v >> 6 & 0x3F), (int)(v & 0x3F));
    }

    public ushort StateWord
    {
        get
        {
            var word = 0;
            if (Zones.Any(z => z.State is 4 or 5) || Devices.Any(d => (d.Flags & 0x80) != 0 || d.State is 15 or 16)) word |= 0x01;
            if (Zones.Any(z => z.State is 7 or 9 or 13 or 15)) word |= 0x02;
            if (Zones.Any(z => z.State is 18 or 19)) word |= 0x04;
            if (Zones.Any(z => z.State is 1 or 5)) word |= 0x08;
            if (Zones.Any(z => z.State == 3) || Devices.Any(d => (d.Flags & 0x40) != 0)) word |= 0x10;
            return (ushort)word;
        }
    }

    /// <summary>The 18-byte state record: address, type, counts, state word, flags, serial.</summary>
    public byte[] StateRecord()
    {
        var alarms = Devices.Count(d => (d.Flags & 0x80) != 0 || d.State is 15 or 16) + Zones.Count(z => z.State is 4 or 5);
        var defects = Devices.Count(d => (d.Flags & 0x20) != 0 || d.State is >= 1 and <= 5 or 11 or 13 or >= 17 and <= 20) + Zones.Count(z => z.Defect);
        var blocked = Devices.Count(d => d.State == 12) + Zones.Count(z => z.State == 10);
        var word = StateWord;
        return
        [
            Address, Type, (byte)alarms, (byte)(alarms >> 8), (byte)defects, (byte)(defects >> 8),
            (byte)blocked, (byte)(blocked >> 8), (byte)word, (byte)(word >> 8),
            (byte)GlobalFlags, (byte)(GlobalFlags >> 8), (byte)(GlobalFlags >> 16), (byte)(GlobalFlags >> 24), 0,
            (byte)Serial, (byte)(Serial >> 8), (byte)(Serial >> 16)
        ];
    }

    public static byte[] Text(string text)
    {
        var bytes = new byte[21];
        var encoded = Encoding.GetEncoding(1251).GetBytes(text);
        Array.Copy(encoded, bytes, Math.Min(encoded.Length, bytes.Length));
        return bytes;
    }

    /// <summary>
    /// Area 0: module table, serial (LE24) and address of each device, 4 bytes each; area 1: access key;
    /// area 2: the configuration of the panel or of its device with that serial.
    /// </summary>
    public byte[] Memory(byte area, uint serial)
    {
        if (area == 1)
        {
            return Convert.FromHexString(AccessKey.PadLeft(16, '0')[..16]);
        }

        if (area == 2)
        {
            return serial == Serial ? Configuration : Devices.First(d => d.Serial == serial).Configuration;
        }

        var data = new byte[1024];
        var i = 0;
        foreach (var device in Devices.Take(256))
        {
            data[i++] = (byte)device.Serial;
            data[i++] = (byte)(device.Serial >> 8);
            data[i++] = (byte)(device.Serial >> 16);
            data[i++] = device.Address;
        }

        return data;
    }

    public static List<PanelModel> Load(string path)
    {
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
        var file = JsonSerializer.Deserialize<PanelFile>(File.ReadAllText(path), options) ?? new PanelFile();
        return file.Panels;
    }

    /// <summary>
    /// A panel made from counts: devices alternate smoke detector (IPD), manual call point (AMNO),
    /// linear detector (IPDL) and exit-test device (0x44, the SDK's TestExitR01_1_3000, which Monitoring turns on/off for test);
    /// zone 1 is in automatic mode.
    /// </summary>
    public static PanelModel Make(byte address, int devices, int zones)
    {
        byte[] types = [0x19, 0x01, 0x20, 0x44];
        var panel = new PanelModel { Address = address, Serial = 10300100u + address, Name = $"ППК {address}", AccessKey = $"00000A1B2C3D4E{address:X2}" };
        for (var d = 1; d <= devices; d++)
        {
            var device = new DeviceModel
            {
                Address = (byte)d, Type = types[(d - 1) % types.Length], Serial = 1900000u + (uint)(address * 100 + d),
                Board = 2, Firmware = (byte)(10 + d), Name = $"Извещатель {d}"
            };
            if (device.Type == 0x19)
            {
                device.Analog["1"] = 95;
                device.Analog["2"] = 12;
            }

            panel.Devices.Add(device);
        }

        for (var z = 1; z <= zones; z++)
        {
            panel.Zones.Add(new ZoneModel { Address = (byte)z, State = (byte)(z == 1 ? 2 : 0), Name = $"Зона {z}" });
        }

        return panel;
    }

    /// <summary>The power-on record and one record per element, as a panel holds after start.</summary>
    public void SeedArchive()
    {
        var time = Now.AddMinutes(-10);
        LogSystem(time, 0, 0);
        foreach (var zone in Zones)
        {
            time = time.AddSeconds(30);
            LogZone(time, zone);
        }

        foreach (var device in Devices)
        {
            time = time.AddSeconds(30);
            LogDevice(time, device);
        }
    }

    private sealed class PanelFile
    {
        public List<PanelModel> Panels { get; set; } = new();
    }
}
