using System.Diagnostics;

namespace ModbusMonitoring.Tests;

/// <summary>Starts the Modbus slave stand-in (stubs/ModbusSlaveStandIn, slave 1) on a pseudo-terminal.</summary>
public sealed class StandIn : IDisposable
{
    private readonly Process process;

    public StandIn()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "ModbusSlaveStandIn.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --slave 1 --panels 2 --zones 2 --devices 3")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        })!;
        PtyPath = process.StandardOutput.ReadLine()!.Split(' ')[1];
        // The stand-in logs each write and command; the pipe is drained so it never blocks.
        Task.Run(() => process.StandardOutput.ReadToEnd());
    }

    public string PtyPath { get; }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
