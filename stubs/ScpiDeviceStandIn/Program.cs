// Stand-in for the SCPI instruments SOLBELIA drives through ObdeTra's ManagerPeripheralDevice: the
// SG384 RF generator, the ПАРНАС-НЧ switch (SolbeLia), the 2x4 switch (PelvizaCom2x4) and the other
// generators/switches of ObdeTra. Each device listens on 127.0.0.1 at its own TCP port and answers text
// lines: "*IDN?" gives "StandIn,<model>,<serial>,1.0"; "NAME value" keeps the value; "NAME?" gives
// the kept value ("0" until one is set). Several commands on a line are separated by ';'.
//   usage: ScpiDeviceStandIn [model=port ...]   (default: SG384=5025 SolbeLia=5026)
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

public static class Program
{
    public static async Task Main(string[] args)
    {
        if (args.Length == 0) args = new[] { "SG384=5025", "SolbeLia=5026" };
        var servers = new List<Task>();
        int serial = 1000;
        foreach (var arg in args)
        {
            var parts = arg.Split('=');
            var device = new ScpiDevice(parts[0], (serial++).ToString());
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(parts[1]));
            listener.Start();
            Console.WriteLine($"{device.Model} on 127.0.0.1:{parts[1]}");
            servers.Add(Serve(listener, device));
        }
        await Task.WhenAll(servers);
    }

    private static async Task Serve(TcpListener listener, ScpiDevice device)
    {
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(async () =>
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                    try
                    {
                        string? line;
                        while ((line = await reader.ReadLineAsync()) != null)
                            foreach (var reply in device.Handle(line))
                                await writer.WriteLineAsync(reply);
                    }
                    catch (IOException) { }
                }
            });
        }
    }
}

/// <summary>
/// One instrument: its identity and the values set on it.
/// </summary>
public class ScpiDevice
{
    public string Model { get; }
    private readonly string serial;
    private readonly ConcurrentDictionary<string, string> values = new();

    public ScpiDevice(string model, string serial)
    {
        Model = model;
        this.serial = serial;
    }

    /// <summary>
    /// Replies, one per query on the line.
    /// </summary>
    public IEnumerable<string> Handle(string line)
    {
        foreach (var raw in line.Split(';'))
        {
            var command = raw.Trim();
            if (command.Length == 0) continue;
            if (command.Equals("*IDN?", StringComparison.OrdinalIgnoreCase))
            {
                yield return $"StandIn,{Model},{serial},1.0";
                continue;
            }
            int space = command.IndexOf(' ');
            if (space < 0 && command.EndsWith('?'))
            {
                yield return values.TryGetValue(command[..^1].ToUpperInvariant(), out var value) ? value : "0";
                continue;
            }
            if (space > 0)
                values[command[..space].ToUpperInvariant()] = command[(space + 1)..].Trim();
        }
    }
}
