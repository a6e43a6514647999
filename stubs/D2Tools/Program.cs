// Stands in for the panel programming tools D2_read.exe and D2_write.exe, which the Configurator starts
// beside itself (ReadProgressViewModel, WriteProgressViewModel) and which are not in the project. Started under
// the name D2_read.exe it reads, under D2_write.exe it writes, the configuration a device keeps (memory area 2
// of the panel stand-in, stubs/PanelStandIn), over the panel line on the COM port:
//   D2_read  /<port> [/<serial>] [/F] <file>     no serial: the panel that reports itself on the line
//   D2_write /<port> [/V2] /F <file>             the device is the one the file's root "serial" names
// It prints its progress as "NN%" lines. Exit codes (as the Configurator reads them): 0 done; 4 the file's
// format differs from the device's (it prints "формат=N", the device's format); 6 the device does not answer;
// 2 the device keeps no configuration.
using System.IO.Ports;
using System.Xml.Linq;

namespace D2Tools;

public static class Program
{
    private const int Chunk = 96;
    private const byte Area = 2;

    public static int Main(string[] args)
    {
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        var write = Path.GetFileNameWithoutExtension(Environment.ProcessPath ?? string.Empty)
            .Equals("D2_write", StringComparison.OrdinalIgnoreCase);
        string? port = null, file = null;
        uint? serial = null;
        for (var i = 0; i < args.Length; i++)
        {
            if (port == null && args[i].StartsWith('/'))
            {
                port = args[i][1..];
            }
            else if (args[i].Equals("/F", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
            {
                file = args[++i];
            }
            else if (args[i].Length > 1 && args[i][0] == '/' && uint.TryParse(args[i][1..], out var number))
            {
                serial = number;
            }
            else if (!args[i].Equals("/V2", StringComparison.OrdinalIgnoreCase))
            {
                file = args[i];
            }
        }

        if (port == null || file == null)
        {
            Console.WriteLine("usage: D2_read /<port> [/<serial>] [/F] <file> | D2_write /<port> [/V2] /F <file>");
            return 1;
        }

        using var line = new Line(port);
        return write ? Write(line, file) : Read(line, serial, file);
    }

    private static int Read(Line line, uint? serial, string file)
    {
        // Without a serial, the panel on the line: it reports its state (packet 5, serial LE24 at the end).
        serial ??= line.Wait(p => p[0] == 5 && p.Length >= 19, TimeSpan.FromSeconds(10)) is { } state
            ? (uint)(state[16] | state[17] << 8 | state[18] << 16)
            : null;
        if (serial == null)
        {
            Console.WriteLine("No panel on the line");
            return 6;
        }

        Console.WriteLine($"Чтение {serial}");
        var data = new List<byte>();
        while (true)
        {
            var offset = data.Count;
            var block = line.Request([32, .. Line.Serial(serial.Value), Area, (byte)offset, (byte)(offset >> 8), Chunk],
                p => p[0] == 32 && p.Length >= 7 && p.AsSpan(1, 4).SequenceEqual(Line.Serial(serial.Value)) && (p[5] | p[6] << 8) == offset);
            if (block == null)
            {
                Console.WriteLine("Нет ответа");
                return 6;
            }

            data.AddRange(block.Skip(7));
            Console.WriteLine($"{Math.Min(99, data.Count / 10)}%");
            if (block.Length - 7 < Chunk)
            {
                break;
            }
        }

        if (data.Count == 0)
        {
            Console.WriteLine("No configuration");
            return 2;
        }

        File.WriteAllBytes(file, data.ToArray());
        Console.WriteLine("100%");
        return 0;
    }

    private static int Write(Line line, string file)
    {
        var bytes = File.ReadAllBytes(file);
        var root = XDocument.Load(file).Root!;
        var serial = uint.Parse(root.Attribute("serial")!.Value);
        Console.WriteLine($"Запись {serial}");

        // The reader command by serial answers the device's type, version and format.
        var info = line.TypeVersion(serial);
        if (info == null)
        {
            Console.WriteLine("Нет ответа");
            return 6;
        }

        if (root.Attribute("format") is { } format && uint.TryParse(format.Value, out var fileFormat) && fileFormat != info.Value.format)
        {
            Console.WriteLine($"формат={info.Value.format}");
            return 4;
        }

        for (var offset = 0; offset == 0 || offset < bytes.Length; offset += Chunk)
        {
            var at = offset;
            var ack = line.Request([35, .. Line.Serial(serial), Area, (byte)at, (byte)(at >> 8), .. bytes.Skip(at).Take(Chunk)],
                p => p[0] == 35 && p.Length >= 7 && p.AsSpan(1, 4).SequenceEqual(Line.Serial(serial)) && (p[5] | p[6] << 8) == at);
            if (ack == null)
            {
                Console.WriteLine("Нет ответа");
                return 6;
            }

            Console.WriteLine($"{Math.Min(100, (at + Chunk) * 100 / Math.Max(1, bytes.Length))}%");
        }

        return 0;
    }
}

/// <summary>The panel line (the VestaSdk's framing): checksum = 0xAA XOR all bytes before it.</summary>
internal sealed class Line : IDisposable
{
    private readonly SerialPort port;
    private byte counter;

    public Line(string name)
    {
        port = new SerialPort(name, 9600);
        port.Open();
    }

    public void Dispose() => port.Close();

    private static byte Checksum(IEnumerable<byte> bytes) => bytes.Aggregate((byte)0xAA, (x, b) => (byte)(x ^ b));

    private static byte[] Close(List<byte> frame)
    {
        frame.Add(Checksum(frame));
        return frame.ToArray();
    }

    /// <summary>A serial as the line carries it: three 7-bit bytes and their high bits.</summary>
    public static byte[] Serial(uint serial) =>
    [
        (byte)(serial & 0x7F), (byte)(serial >> 8 & 0x7F), (byte)(serial >> 16 & 0x7F),
        (byte)((serial >> 7 & 1) | (serial >> 14 & 2) | (serial >> 21 & 4))
    ];

    private List<byte>? Exchange(byte[] frame, Func<List<byte>, bool> complete)
    {
        port.DiscardInBuffer();
        port.Write(frame, 0, frame.Length);
        var reply = new List<byte>();
        var until = DateTime.UtcNow.AddSeconds(1);
        while (!complete(reply) && DateTime.UtcNow < until)
        {
            if (port.BytesToRead > 0)
            {
                var buffer = new byte[port.BytesToRead];
                reply.AddRange(buffer.Take(port.Read(buffer, 0, buffer.Length)));
            }
            else
            {
                Thread.Sleep(5);
            }
        }

        return complete(reply) ? reply : null;
    }

    /// <summary>Packets of one read frame: 80 01 P E 00 [L C data]… CS.</summary>
    private static List<byte[]>? Packets(List<byte> frame)
    {
        if (frame.Count < 6 || frame[1] != 1)
        {
            return null;
        }

        var packets = new List<byte[]>();
        var position = 5;
        while (position < frame.Count - 1)
        {
            if (frame[position] < 2)
            {
                return null;
            }

            packets.Add(frame.GetRange(position + 1, Math.Min(frame[position] - 1, Math.Max(0, frame.Count - position - 1))).ToArray());
            position += frame[position];
        }

        return position == frame.Count - 1 && Checksum(frame) == 0 ? packets : null;
    }

    /// <summary>Reads frames until a packet the test accepts comes (other packets are passed by).</summary>
    public byte[]? Wait(Func<byte[], bool> wanted, TimeSpan time)
    {
        var until = DateTime.UtcNow + time;
        while (DateTime.UtcNow < until)
        {
            var frame = Exchange(Close([0x80, 6]), reply => Packets(reply) != null);
            if (frame != null && Packets(frame)!.FirstOrDefault(wanted) is { } packet)
            {
                return packet;
            }

            Thread.Sleep(20);
        }

        return null;
    }

    /// <summary>Sends one packet (80 01 00 E 00 L C data CS, acknowledged 80 08 CS) and waits for its answer.</summary>
    public byte[]? Request(byte[] packet, Func<byte[], bool> answer)
    {
        var frame = Close([0x80, 1, 0, counter++, 0, (byte)(packet.Length + 1), .. packet]);
        var ack = Exchange(frame, reply => reply.Count >= 3 && Checksum(reply.Take(3)) == 0);
        return ack == null || ack[1] != 8 ? null : Wait(answer, TimeSpan.FromSeconds(3));
    }

    /// <summary>Reader command 80 s0 s1 s2 s3|78: 80 type version(LE24) format(LE16) CS.</summary>
    public (uint version, uint format)? TypeVersion(uint serial)
    {
        var code = Serial(serial);
        code[3] |= 0x78;
        var reply = Exchange([0x80, .. code], r => r.Count >= 8);
        return reply == null || Checksum(reply.Take(8)) != 0
            ? null
            : ((uint)(reply[2] | reply[3] << 8 | reply[4] << 16), (uint)(reply[5] | reply[6] << 8));
    }
}
