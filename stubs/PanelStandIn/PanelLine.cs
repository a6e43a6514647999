// Stands in for the Vesta fire-alarm panel (the device the VestaSdk's PanelSdk polls over RS-485
// or an Ethernet converter): answers the line's frames from the panels it keeps.
// Framing (as the SDK builds it): checksum = 0xAA XOR all bytes before it; poll 80+A 02 05 CS gets
// 80+A 02 F CS (F bit 1 = data waiting); read 80+A 06 CS gets one frame 80+A 01 P E 00 [L C data]… CS
// of at most 131 bytes; a write 80+A 01 M E 00 [L C data]… CS gets the acknowledgement 80+A 08 CS and
// its answer is queued for the following reads; a reader command 80 s0 s1 s2 s3|78 (type and version
// by serial) gets 80 type version(LE24) format(LE16) CS. Memory area 2 (read with 32, written with 35)
// holds the configuration the programming tools D2_read/D2_write read and write.
namespace PanelStandIn;

public sealed class PanelLine
{
    private const int MaxFrame = 131;

    private readonly object sync = new();
    private readonly List<PanelModel> panels;
    private readonly LinkedList<(byte panel, byte[] packet)> queue = new();
    private byte counter;

    public PanelLine(List<PanelModel> panels)
    {
        this.panels = panels;
        foreach (var panel in panels)
        {
            panel.SeedArchive();
        }
    }

    public static byte Checksum(IEnumerable<byte> bytes) => bytes.Aggregate((byte)0xAA, (x, b) => (byte)(x ^ b));

    private static byte[] Close(List<byte> frame)
    {
        frame.Add(Checksum(frame));
        return frame.ToArray();
    }

    /// <summary>Queues each panel's state record, as the panel reports itself on the line.</summary>
    public void ReportStates()
    {
        lock (sync)
        {
            foreach (var panel in panels.Where(p => !queue.Any(q => q.panel == p.Address && q.packet[0] == 5)).ToList())
            {
                Enqueue(panel.Address, [5, .. panel.StateRecord()]);
            }
        }
    }

    private void Enqueue(byte panel, byte[] packet) => queue.AddLast((panel, packet));

    /// <summary>Splits records into packets that fit one read frame.</summary>
    private void EnqueueRecords(byte panel, byte code, IEnumerable<byte[]> records, bool evenIfEmpty = false)
    {
        var packet = new List<byte> { code };
        foreach (var record in records)
        {
            if (packet.Count + record.Length > MaxFrame - 7)
            {
                Enqueue(panel, packet.ToArray());
                packet = [code];
            }

            packet.AddRange(record);
        }

        if (packet.Count > 1 || evenIfEmpty)
        {
            Enqueue(panel, packet.ToArray());
        }
    }

    /// <summary>Kinds of frame the line carries; Length gives how many bytes of the buffer it takes.</summary>
    public enum Kind { None, Poll, Read, Write, Reader }

    /// <summary>
    /// Finds the frame at the start of the buffer: 0 = more bytes needed, -1 = the first byte is no frame start.
    /// </summary>
    public static int Match(List<byte> b, out Kind kind)
    {
        kind = Kind.None;
        if (b.Count == 0) return 0;
        if ((b[0] & 0x80) == 0) return -1;
        if (b.Count < 3) return 0;
        if (b[1] == 6 && Checksum(b.Take(3)) == 0) { kind = Kind.Read; return 3; }
        if (b.Count >= 4 && b[1] == 2 && b[2] == 5 && Checksum(b.Take(4)) == 0) { kind = Kind.Poll; return 4; }
        if (b.Count >= 5 && b[0] == 0x80 && (b[4] & 0x78) == 0x78) { kind = Kind.Reader; return 5; }
        if (b[1] != 1) return b.Count >= 5 ? -1 : 0;

        // A write: packets [L, C, …] follow the 5-byte header; the frame ends where the checksum
        // holds at a packet boundary (the end of the buffer is preferred).
        var first = 0;
        var position = 5;
        while (position < b.Count)
        {
            if (position > 5 && Checksum(b.Take(position + 1)) == 0)
            {
                if (position + 1 == b.Count) { kind = Kind.Write; return b.Count; }
                if (first == 0) first = position + 1;
            }

            if (b[position] < 2) break;
            position += b[position];
        }

        if (first != 0) kind = Kind.Write;
        return first;
    }

    /// <summary>Answers one frame; null when the frame gets no answer.</summary>
    public byte[]? Answer(List<byte> frame, Kind kind)
    {
        lock (sync)
        {
            var head = frame[0];
            switch (kind)
            {
                case Kind.Poll:
                    return Close([head, 2, (byte)(queue.Count > 0 ? 2 : 0)]);
                case Kind.Read:
                    return ReadFrame(head);
                case Kind.Reader:
                    return TypeVersion(frame);
                case Kind.Write:
                    var position = 5;
                    while (position < frame.Count - 1)
                    {
                        var length = frame[position];
                        Apply(frame.GetRange(position + 1, length - 1));
                        position += length;
                    }

                    return Close([head, 8]);
                default:
                    return null;
            }
        }
    }

    private byte[] ReadFrame(byte head)
    {
        var frame = new List<byte> { head, 1, 0, counter++, 0 };
        if (queue.Count > 0)
        {
            var source = queue.First!.Value.panel;
            frame[2] = source;
            var node = queue.First;
            while (node != null)
            {
                var next = node.Next;
                if (node.Value.panel == source && frame.Count + node.Value.packet.Length + 2 <= MaxFrame)
                {
                    frame.Add((byte)(node.Value.packet.Length + 1));
                    frame.AddRange(node.Value.packet);
                    queue.Remove(node);
                }
                else if (node.Value.panel == source)
                {
                    break;
                }

                node = next;
            }
        }

        return Close(frame);
    }

    private static uint SerialOf(IReadOnlyList<byte> b, int i) =>
        (uint)(b[i] | b[i + 1] << 8 | b[i + 2] << 16 | (b[i + 3] & 1) << 7 | (b[i + 3] & 2) << 14 | (b[i + 3] & 4) << 21);

    private byte[]? TypeVersion(List<byte> frame)
    {
        var serial = SerialOf(frame, 1);
        var panel = panels.FirstOrDefault(p => p.Serial == serial);
        if (panel != null)
        {
            return Close([0x80, panel.Type, (byte)panel.Version, (byte)(panel.Version >> 8), (byte)(panel.Version >> 16), (byte)panel.Format, (byte)(panel.Format >> 8)]);
        }

        var device = panels.SelectMany(p => p.Devices).FirstOrDefault(d => d.Serial == serial);
        return device == null ? null : Close([0x80, device.Type, device.Firmware, 0, 0, device.Board, 0]);
    }

    private PanelModel? Panel(byte address) => panels.FirstOrDefault(p => p.Address == address);

    /// <summary>The panel with this serial; for area 2 (configuration) also the panel holding a device with it.</summary>
    private PanelModel? Owner(uint serial, byte area) =>
        panels.FirstOrDefault(p => p.Serial == serial) ?? (area == 2 ? panels.FirstOrDefault(p => p.Devices.Any(d => d.Serial == serial)) : null);

    /// <summary>(element, panel) pairs of a request, grouped by panel.</summary>
    private IEnumerable<(PanelModel panel, List<byte> elements)> Pairs(List<byte> data) =>
        data.Skip(1).Chunk(2).Where(p => p.Length == 2).GroupBy(p => p[1])
            .Select(g => (Panel(g.Key), g.Select(p => p[0]).ToList()))
            .Where(g => g.Item1 != null)!;

    private void Apply(List<byte> packet)
    {
        switch (packet[0])
        {
            case 0x14: // configuration map: [20, panel, 0 devices | 1 zones]
                if (Panel(packet[1]) is { } cp)
                {
                    var map = new byte[16];
                    foreach (var a in packet[2] == 0 ? cp.Devices.Select(d => d.Address) : cp.Zones.Select(z => z.Address))
                    {
                        map[(a - 1) / 8] |= (byte)(1 << ((a - 1) % 8));
                    }

                    Enqueue(cp.Address, [21, packet[2], cp.Address, .. map]);
                }

                break;
            case 7: // device states: one packet from every panel
                var asked = Pairs(packet).ToDictionary(g => g.panel, g => g.elements);
                foreach (var panel in panels)
                {
                    var list = asked.GetValueOrDefault(panel) ?? [];
                    EnqueueRecords(panel.Address, 2, list.Select(a => panel.Devices.FirstOrDefault(d => d.Address == a) is { } d
                        ? new[] { a, panel.Address, d.StateByte }
                        : new byte[] { a, panel.Address, 31 }), true);
                }

                break;
            case 6: // zone states: one packet from every panel
                var zonesAsked = Pairs(packet).ToDictionary(g => g.panel, g => g.elements);
                foreach (var panel in panels)
                {
                    var list = zonesAsked.GetValueOrDefault(panel) ?? [];
                    EnqueueRecords(panel.Address, 4, list.Select(a => panel.Zones.FirstOrDefault(z => z.Address == a))
                        .Where(z => z != null).Select(z => new[] { z!.Address, panel.Address, z.StateByte, z.Param }), true);
                }

                break;
            case 8: // device names
                foreach (var (panel, list) in Pairs(packet))
                {
                    EnqueueRecords(panel.Address, 9, panel.Devices.Where(d => list.Contains(d.Address))
                        .Select(d => new byte[] { d.Address, panel.Address }.Concat(PanelModel.Text(d.Name)).ToArray()));
                }

                break;
            case 10: // zone names
                foreach (var (panel, list) in Pairs(packet))
                {
                    EnqueueRecords(panel.Address, 11, panel.Zones.Where(z => list.Contains(z.Address))
                        .Select(z => new byte[] { z.Address, panel.Address }.Concat(PanelModel.Text(z.Name)).ToArray()));
                }

                break;
            case 28: // panel name
                if (Panel(packet[1]) is { } np)
                {
                    Enqueue(np.Address, [29, np.Address, 0, .. PanelModel.Text(np.Name)]);
                }

                break;
            case 33: // device types: address, type, serial (LE24), board, firmware, panel
                foreach (var (panel, list) in Pairs(packet))
                {
                    EnqueueRecords(panel.Address, 34, panel.Devices.Where(d => list.Contains(d.Address)).Select(d => new[]
                    {
                        d.Address, d.Type, (byte)d.Serial, (byte)(d.Serial >> 8), (byte)(d.Serial >> 16), d.Board, d.Firmware, panel.Address
                    }));
                }

                break;
            case 26: // analog values
                foreach (var (panel, list) in Pairs(packet))
                {
                    EnqueueRecords(panel.Address, 25, panel.Devices.Where(d => list.Contains(d.Address))
                        .SelectMany(d => d.Analog.Select(a => new[] { d.Address, byte.Parse(a.Key), a.Value })), true);
                }

                break;
            case 30: // firmware
                foreach (var (panel, list) in Pairs(packet))
                {
                    EnqueueRecords(panel.Address, 31, panel.Devices.Where(d => list.Contains(d.Address))
                        .Select(d => new[] { d.Address, d.Board, d.Firmware }), true);
                }

                break;
            case 12: // operator command: opcode, element, panel
                if (Panel(packet[3]) is { } cmd)
                {
                    Command(cmd, packet[1], packet[2]);
                }

                break;
            case 24: // set time
                var time = PanelModel.UnpackTime(packet.GetRange(1, 4));
                foreach (var panel in panels)
                {
                    panel.ClockOffset = time - DateTime.Now;
                    panel.LogSystem(panel.Now, 13, 0);
                }

                break;
            case 15: // archive info: panel, size, next slot, stored
                if (Panel(packet[1]) is { } ip)
                {
                    var (last, stored) = ip.ArchiveInfo;
                    Enqueue(ip.Address, [16, ip.Address, 0xE7, 0x03, (byte)last, (byte)(last >> 8), (byte)stored, (byte)(stored >> 8)]);
                }

                break;
            case 22: // archive: panel, slot to read below (LE16), count; newest first
                if (Panel(packet[1]) is { } ep)
                {
                    var to = packet[2] | packet[3] << 8;
                    var reply = new List<byte> { 23, packet[2], packet[3] };
                    for (var i = 1; i <= Math.Min((int)packet[4], 7); i++)
                    {
                        reply.AddRange(ep.ArchiveAt(to - i));
                    }

                    Enqueue(ep.Address, reply.ToArray());
                }

                break;
            case 32: // memory block: serial (4), area, offset (LE16), length
                var mp = Owner(SerialOf(packet, 1), packet[5]);
                if (mp != null)
                {
                    var memory = mp.Memory(packet[5], SerialOf(packet, 1));
                    var offset = packet[6] | packet[7] << 8;
                    var length = Math.Min(packet[8], Math.Max(0, memory.Length - offset));
                    Enqueue(mp.Address, [32, .. packet.GetRange(1, 4), packet[6], packet[7], .. memory.Skip(offset).Take(length)]);
                }

                break;
            case 35: // memory write (the programming tool): serial (4), area 2, offset (LE16), data; offset 0 starts anew
                var serial = SerialOf(packet, 1);
                if (Owner(serial, packet[5]) is { } wp && packet[5] == 2)
                {
                    var at = packet[6] | packet[7] << 8;
                    var blob = wp.Memory(2, serial).Take(at).Concat(packet.Skip(8)).ToArray();
                    if (wp.Serial == serial) wp.Configuration = blob;
                    else wp.Devices.First(d => d.Serial == serial).Configuration = blob;
                    Enqueue(wp.Address, [35, .. packet.GetRange(1, 4), packet[6], packet[7]]);
                }

                break;
            default:
                Console.Error.WriteLine($"Unknown request {packet[0]}");
                break;
        }
    }

    /// <summary>Carries out an operator command, then reports the changed elements, the command and the panel state.</summary>
    private void Command(PanelModel panel, byte opcode, byte element)
    {
        var now = panel.Now;
        var zones = opcode == 0 && element == 0 ? panel.Zones : panel.Zones.Where(z => z.Address == element).ToList();
        var device = panel.Devices.FirstOrDefault(d => d.Address == element);
        var changedZones = new List<ZoneModel>();
        var changedDevices = new List<DeviceModel>();

        void SetZones(Func<ZoneModel, byte?> state, byte systemType)
        {
            foreach (var zone in zones)
            {
                var value = state(zone);
                if (value is { } s && s != zone.State)
                {
                    zone.State = s;
                    changedZones.Add(zone);
                    panel.LogZone(now, zone);
                }
            }

            panel.LogSystem(now, systemType, element);
        }

        void SetDevice(byte state, byte? flags)
        {
            if (device == null) return;
            device.State = state;
            device.Flags = flags ?? device.Flags;
            changedDevices.Add(device);
            panel.LogDevice(now, device);
        }

        switch (opcode)
        {
            case 0x00:
                SetZones(z => z.State switch { 5 => 1, 3 or 4 => 0, 6 or 7 or 9 or 12 or 13 or 15 or 18 or 19 => 2, _ => null }, 2);
                if (element == 0)
                {
                    foreach (var d in panel.Devices.Where(d => (d.Flags & 0xC0) != 0 || d.State is 15 or 16))
                    {
                        d.Flags &= 0x20;
                        d.State = d.State is 15 or 16 ? (byte)0 : d.State;
                        changedDevices.Add(d);
                        panel.LogDevice(now, d);
                    }
                }

                break;
            case 0x03: SetZones(_ => 2, 34); break;
            case 0x04: SetZones(_ => 1, 35); break;
            case 0x05: SetZones(_ => 6, 36); break;
            case 0x06: SetZones(_ => 9, 37); break;
            case 0x07: SetZones(_ => 18, 38); break;
            case 0x08:
                zones.ForEach(z => z.SavedState ??= z.State);
                SetZones(_ => 10, 39);
                break;
            case 0x09:
                SetZones(z => z.State == 10 ? z.SavedState ?? 0 : null, 40);
                zones.ForEach(z => z.SavedState = null);
                break;
            case 0x0A:
                if (device != null && device.State != 12) device.SavedState = device.State;
                SetDevice(12, null);
                panel.LogSystem(now, 41, 0);
                break;
            case 0x0B:
                SetDevice(device?.State == 12 ? device.SavedState ?? 0 : device?.State ?? 0, null);
                panel.LogSystem(now, 42, 0);
                break;
            case 0x0C: panel.LogSystem(now, 3, 0); break;
            case 0x0D: panel.LogSystem(now, 4, 0); break;
            case 0x0E: SetDevice(0, 0); break;
            case 0x0F: SetDevice(6, null); break;
            case 0x10: SetDevice(0, null); break;
        }

        if (changedDevices.Count > 0)
        {
            EnqueueRecords(panel.Address, 1, changedDevices.Distinct().Select(d => new[] { d.Address, panel.Address, d.StateByte }));
        }

        if (changedZones.Count > 0)
        {
            EnqueueRecords(panel.Address, 3, changedZones.Select(z => new[] { z.Address, panel.Address, z.StateByte, z.Param }));
        }

        Enqueue(panel.Address, [12, opcode, element, panel.Address]);
        Enqueue(panel.Address, [5, .. panel.StateRecord()]);
    }
}
