using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

/// <summary>
/// Detector "mode" values of the configuration file: the settings packed into one number, four bits each
/// (lowest bits first), written by CalcMode and read back by the Get*ModeSettings methods.
/// </summary>
public static class EntryHelper
{
    public record IpfModeSettings(EThresholdLevel ThresholdLevel, bool IsHeating, EFireDetectorType FireDetectorType, EPerformanceMode PerformanceMode);

    public record IpdaModeSettings(int FlowRate, int FlowSensitivity);

    internal static int Pack(params int[] values) => values.Select((value, index) => (value & 0xF) << (4 * index)).Sum();

    internal static int Part(string? mode, int index) => int.TryParse(mode, out var value) ? (value >> (4 * index)) & 0xF : 0;

    public static string CalcMode(IPFDevice device) =>
        Pack((int)device.ThresholdLevel, device.IsHeating ? 1 : 0, (int)device.FireDetectorType, (int)device.PerformanceMode).ToString();

    public static string CalcMode(IPDADevice device) => Pack(device.FlowRate, device.FlowSensitivity).ToString();

    public static IpfModeSettings GetIpfModeSettings(string? mode) =>
        new((EThresholdLevel)Part(mode, 0), Part(mode, 1) == 1, (EFireDetectorType)Part(mode, 2), (EPerformanceMode)Part(mode, 3));

    public static IpdaModeSettings GetIpdaModeSettings(string? mode) => new(Part(mode, 0), Part(mode, 1));

    /// <summary>True when an entry with this type can no longer stand in a zone's entry folder (type not set).</summary>
    public static bool IsEntryCheck(ETypeEntry? typeEntry, EEntryTypeSignal? signal) => typeEntry is null || signal is null;
}

public static class ExitHelper
{
    public record ModeSettings(ETonality Tonality, ELightMode LightMode);

    public static string CalcMode(SirenDevice device) => EntryHelper.Pack((int)device.Tonality, (int)device.LightMode).ToString();

    public static ModeSettings GetModeSettings(string? mode) => new((ETonality)EntryHelper.Part(mode, 0), (ELightMode)EntryHelper.Part(mode, 1));
}
