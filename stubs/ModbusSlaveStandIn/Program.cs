// Stands in for the panel's Modbus RTU slave, the device ModbusMonitoring polls through
// ModbusSDK: a pseudo-terminal (the serial line) answering Modbus RTU frames from the registers and
// the panels, zones and devices it keeps.
//   ModbusSlaveStandIn [--slave 1] [--panels 1] [--zones 2] [--devices 4] [--link /tmp/ttyModbus]
// It prints "pty <path>" once it listens (and makes the --link symlink to it). Registers 1.. start out
// watching panel 1, its zones and devices, then panel 2, and so on; the rest watch nothing.
using PanelStandIn;

namespace ModbusSlaveStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        string Arg(string name, string fallback)
        {
            var i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
        }

        var slave = new Slave(byte.Parse(Arg("--slave", "1")), int.Parse(Arg("--panels", "1")),
            int.Parse(Arg("--zones", "2")), int.Parse(Arg("--devices", "4")));
        var pty = new Pty();
        var link = Arg("--link", string.Empty);
        if (link.Length > 0)
        {
            File.Delete(link);
            File.CreateSymbolicLink(link, pty.Path);
        }

        Console.WriteLine($"pty {pty.Path}");
        Console.Out.Flush();
        Serve(slave, pty.Read, pty.Write);
        return 0;
    }

    /// <summary>
    /// Reads the line and answers each whole request; bytes that stay unmatched longer than 50 ms
    /// (RTU frames are sent in one go) are dropped when the next bytes come.
    /// </summary>
    private static void Serve(Slave slave, Func<byte[], int> read, Action<byte[]> write)
    {
        var buffer = new List<byte>();
        var chunk = new byte[512];
        var last = DateTime.UtcNow;
        while (true)
        {
            var count = read(chunk);
            if (count <= 0)
            {
                return;
            }

            if (buffer.Count > 0 && DateTime.UtcNow - last > TimeSpan.FromMilliseconds(50))
            {
                buffer.Clear();
            }

            last = DateTime.UtcNow;
            buffer.AddRange(chunk.Take(count));
            while (Slave.FrameLength(buffer) is var length and > 0 && length <= buffer.Count)
            {
                var frame = buffer.GetRange(0, length).ToArray();
                buffer.RemoveRange(0, length);
                if (slave.Answer(frame) is { } answer)
                {
                    write(answer);
                }
            }
        }
    }
}
