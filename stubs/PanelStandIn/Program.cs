// Stands in for the Vesta fire-alarm panel, the device that Monitoring and the Configurator
// reach through the VestaSdk (PanelSdk): it serves the panel line on 127.0.0.1 TCP, as an
// Ethernet converter would, and on a pseudo-terminal for the RS-485 (serial) jobs.
//   PanelStandIn [--port 4001] [--pty] [--config panel.json] [--panels 1] [--devices 4] [--zones 2]
// Without --config it makes the panels from the counts. It prints "tcp 127.0.0.1:<port>" and, with
// --pty, "pty <path>" once it listens.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PanelStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        string Arg(string name, string fallback)
        {
            var i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
        }

        var port = int.Parse(Arg("--port", "4001"));
        var config = Arg("--config", string.Empty);
        var panels = config.Length > 0
            ? PanelModel.Load(config)
            : Enumerable.Range(1, int.Parse(Arg("--panels", "1")))
                .Select(p => PanelModel.Make((byte)p, int.Parse(Arg("--devices", "4")), int.Parse(Arg("--zones", "2")))).ToList();

        var line = new PanelLine(panels);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"tcp 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
        if (args.Contains("--pty"))
        {
            var pty = new Pty();
            Console.WriteLine($"pty {pty.Path}");
            new Thread(() => Serve(line, pty.Read, pty.Write)) { IsBackground = true }.Start();
        }

        Console.Out.Flush();
        new Thread(() =>
        {
            while (true)
            {
                line.ReportStates();
                Thread.Sleep(3000);
            }
        }) { IsBackground = true }.Start();

        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() =>
            {
                using (client)
                {
                    var stream = client.GetStream();
                    try
                    {
                        Serve(line, buffer => stream.Read(buffer), bytes => stream.Write(bytes));
                    }
                    catch (IOException)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// Reads the line, answers each frame it finds; bytes that stay unmatched longer than 150 ms
    /// (a frame with a wrong checksum) are dropped when the next bytes come.
    /// </summary>
    private static void Serve(PanelLine line, Func<byte[], int> read, Action<byte[]> write)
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

            if (buffer.Count > 0 && DateTime.UtcNow - last > TimeSpan.FromMilliseconds(150))
            {
                Console.Error.WriteLine("Dropped: " + Convert.ToHexString(buffer.ToArray()));
                buffer.Clear();
            }

            last = DateTime.UtcNow;
            buffer.AddRange(chunk.Take(count));
            while (true)
            {
                var length = PanelLine.Match(buffer, out var kind);
                if (length < 0)
                {
                    buffer.RemoveAt(0);
                    continue;
                }

                if (length == 0)
                {
                    break;
                }

                var frame = buffer.GetRange(0, length);
                buffer.RemoveRange(0, length);
                if (line.Answer(frame, kind) is { } answer)
                {
                    write(answer);
                }
            }
        }
    }
}
