using System.Diagnostics;
using System.Text;

namespace PanelSdk.Tests;

/// <summary>
/// Starts the panel stand-in (stubs/PanelStandIn) on a free TCP port and a pseudo-terminal.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process process;

    public StandIn() : this("--devices 4 --zones 2")
    {
    }

    /// <summary>With the stand-in's own options: the panel counts or a --config file.</summary>
    internal StandIn(string panels)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var dll = Path.Combine(AppContext.BaseDirectory, "PanelStandIn.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port 0 --pty {panels}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        })!;
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        Port = int.Parse(process.StandardOutput.ReadLine()!.Split(':')[1]);
        PtyPath = process.StandardOutput.ReadLine()!.Split(' ')[1];
    }

    public int Port { get; }

    public string PtyPath { get; }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
