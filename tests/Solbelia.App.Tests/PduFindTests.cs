using System.Net;
using System.Net.Sockets;
using ObdeTra;
using SolriTra;
using SOLBELIA;
using SOLBELIA.ViewModels;
using Avalonia.Headless.XUnit;
using Xunit;

namespace Solbelia.App.Tests;

public class PduFindTests
{
    /// <summary>
    /// The SCPI stand-in's SG384 answering on a free local port.
    /// </summary>
    static async Task Serve(TcpListener listener, ScpiDevice device)
    {
        using var client = await listener.AcceptTcpClientAsync();
        var stream = client.GetStream();
        var reader = new StreamReader(stream);
        var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
        string? line;
        while ((line = await reader.ReadLineAsync()) != null)
            foreach (var reply in device.Handle(line))
                await writer.WriteLineAsync(reply);
    }

    /// <summary>
    /// ФСБ ПДУ поиск from 100 to 102.5 MHz, its start pressed once for each list of answers, with the
    /// SG384 connected as App connects it at start.
    /// </summary>
    static async Task<FsbPduFind> Sweep(TcpListener listener, ScpiDevice sg384, params string[][] runs)
    {
        _ = Task.Run(() => Serve(listener, sg384));
        var viewModel = new MainViewModel();
        viewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
        viewModel.SetMethodsInLicense(Enum.GetValues<TypeMethodLF>());
        viewModel.ManagerPeripheralDevice.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        viewModel.ManagerPeripheralDevice.RegisterDeviceTypeMonitoring<SG384>();
        viewModel.ManagerGenerators.RegisterDeviceTypeMonitoring<GSG384>();
        Assert.True(viewModel.ManagerPeripheralDevice.TryConnect());

        await viewModel.TabFsbPduFindOpenCommand.ExecuteAsync(null);
        var method = viewModel.FsbPduFind;
        method.SelectedSignal.StartFrequency = 100e6;
        method.SelectedSignal.StopFrequency = 102.5e6;
        try
        {
            foreach (var answers in runs)
                using (new MessageBoxAnswers(answers))
                    await method.ButtonsStartStop.StartCommand.ExecuteAsync(null);
        }
        finally { await method.StopLoopAsync(); }
        return method;
    }

    [AvaloniaFact]
    public async Task FsbPduFind_SweepsTheSg384StandIn_OnePointPerStepWithModulationOn()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var sg384 = new ScpiDevice("SG384", "1");
        try
        {
            var method = await Sweep(listener, sg384, new[] { "ОК" });

            // With the auto step each point is the one before plus its step, from the start to the last under the stop,
            // one row a point, each tuned on the generator.
            var points = method.SelectedSignal.ChartSignal.Select(p => p.X * 1e6).ToList();
            Assert.Equal(100e6, points[0], 1);
            Assert.All(points.Zip(points.Skip(1)), p => Assert.Equal(p.First + ToolsMethodLF.GetStepPDU(p.First), p.Second, 1));
            Assert.True(points[^1] <= 102.5e6 && points[^1] + ToolsMethodLF.GetStepPDU(points[^1]) > 102.5e6);
            Assert.Equal(points.Count, method.SelectedSignal.Table.Count);
            Assert.Equal(points[^1], double.Parse(sg384.Handle("FREQ?").Single(), System.Globalization.CultureInfo.InvariantCulture), 1);
            // The modulation the sweep switched on is off again after it.
            Assert.Equal("0", sg384.Handle("MODL?").Single());
        }
        finally
        {
            listener.Stop();
        }
    }

    [AvaloniaFact]
    public async Task FsbPduFind_SecondRun_TableHoldsThatRunsRowsAlone()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            // The second start asks to replace the first run's data: Да.
            var method = await Sweep(listener, new ScpiDevice("SG384", "1"), new[] { "ОК" }, new[] { "Да", "ОК" });

            var signal = method.SelectedSignal;
            Assert.Equal(signal.ChartSignal.Count, signal.Table.Count);
            Assert.Equal(signal.ChartSignal.Select(p => p.Y), Enumerable.Range(0, signal.Table.Count).Select(i => signal.Table.GetValueCellDouble(signal.ColumnSignalNoise, i)!.Value));
        }
        finally
        {
            listener.Stop();
        }
    }
}
