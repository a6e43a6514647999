using Xunit;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using ObdeTra;
using SyvaRa.MessageBox;
using PelriLix;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Solbelia.Tests;

public class DeviceTests
{
    [AvaloniaFact]
    public void ManagerAudio_ListsStandInDevice_AndGeneratesSine()
    {
        var manager = new ManagerAudio();
        var device = Assert.Single(manager.All);
        Assert.Equal("Stand-in output", device.Name);
        Assert.Same(device, manager.SelectedGenerator);

        device.Frequency = 1000;
        device.Level = 50;
        device.Enable = true;

        // 0.1 s of stereo float frames, as the device pulls them from the stream procedure.
        const int frames = 4800;
        int length = frames * 2 * sizeof(float);
        IntPtr buffer = Marshal.AllocHGlobal(length);
        var samples = new float[frames * 2];
        try
        {
            var procedure = typeof(AudioDevice).GetMethod("Procedure", BindingFlags.NonPublic | BindingFlags.Instance)!;
            Assert.Equal(length, procedure.Invoke(device, new object[] { 0, (nint)buffer, length, (nint)0 }));
            Marshal.Copy(buffer, samples, 0, samples.Length);
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
            device.Free();
        }

        var left = Enumerable.Range(0, frames).Select(i => samples[2 * i]).ToArray();
        Assert.All(Enumerable.Range(0, frames), i => Assert.Equal(samples[2 * i], samples[2 * i + 1]));
        Assert.Equal(0.5, left.Max(), 2);
        int crossings = Enumerable.Range(1, frames - 1).Count(i => Math.Sign(left[i - 1]) != Math.Sign(left[i]) && left[i] != 0);
        Assert.InRange(crossings, 198, 202);
    }

    [AvaloniaFact]
    public void Switch_RoutesOnTheDevice_AndExportsImportsRanges()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var standIn = new ScpiDevice("SolbeLia", "1");
        _ = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            string? line;
            while ((line = await reader.ReadLineAsync()) != null)
                foreach (var reply in standIn.Handle(line))
                    await writer.WriteLineAsync(reply);
        });
        try
        {
            var peripheral = new ManagerPeripheralDevice { IPAddress = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, EnableMonitoringNet = false };
            peripheral.RegisterDeviceTypeMonitoring<SolbeLia>();
            var switches = new ManagerSwitches(peripheral) { AllowOutput = false };
            switches.RegisterDeviceTypeMonitoring<SSolbeLia>();

            Assert.True(peripheral.TryConnect());
            var sw = Assert.IsType<SSolbeLia>(Assert.Single(switches.All));
            Assert.Same(sw, switches.SelectedFromInput);

            sw.SelectedInputOutput = sw.InputOutputs[2];
            Assert.Equal("A3", sw.ComDevice.Query("route?"));
            sw.ComDevice.SendCommand("route A2");
            sw.GetInputOutput();
            Assert.Equal("A2", sw.SelectedInputOutput.ValueSet);

            sw.Ranges[1].FrequencyStart = 100;
            sw.Ranges[1].FrequencyStop = 20000;
            sw.Ranges[1].NameToolMeasure = "Пробник";
            string path = Path.Combine(Path.GetTempPath(), $"ranges-{Guid.NewGuid()}.{SwitchBase.ExtensionFileRanges}");
            var table = sw.GetDataSetRanges();
            table.TableName = "com";
            table.WriteXml(path);

            var other = new SSolbeLia(new SolbeLia());
            var read = new DataSet();
            read.ReadXml(path);
            other.SetDataSetRanges(read.Tables[0]);
            File.Delete(path);

            Assert.Equal(100, other.Ranges[1].FrequencyStart);
            Assert.Equal(20000, other.Ranges[1].FrequencyStop);
            Assert.Equal("Пробник", other.Ranges[1].NameToolMeasure);
            Assert.Equal("2", other.Ranges[1].InputOutput.Name);
        }
        finally
        {
            listener.Stop();
        }
    }

    [AvaloniaFact]
    public async Task Switch_ExportRangesIntoAMissingFolder_SaysTheExportFailed()
    {
        TestApp.UseDesktopLifetime();
        SavePicker.Path = Path.Combine(Path.GetTempPath(), $"missing-{Guid.NewGuid()}", $"ranges.{SwitchBase.ExtensionFileRanges}");
        var messages = new List<string>();
        using var answer = Window.WindowOpenedEvent.AddClassHandler<MessageBoxWindow>((window, _) =>
        {
            messages.Add(((MessageBoxViewModel)window.DataContext!).Message);
            Dispatcher.UIThread.Post(window.Close);
        });

        await new SSolbeLia(new SolbeLia()).ExportRangesCommand.ExecuteAsync(null);

        Assert.Equal(["Не удалось экспортировать данные"], messages);
    }
}
