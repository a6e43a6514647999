using System.Diagnostics;

namespace Monitoring.Tests;

/// <summary>
/// Starts the panel stand-in (stubs/PanelStandIn) on a free TCP port: one panel (address 1) with 4
/// devices and 2 zones.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process process;

    public StandIn()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "PanelStandIn.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port 0 --devices 4 --zones 2")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        })!;
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        Port = int.Parse(process.StandardOutput.ReadLine()!.Split(':')[1]);
    }

    public int Port { get; }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
