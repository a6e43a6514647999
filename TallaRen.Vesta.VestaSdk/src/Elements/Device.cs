using TallaRen.Vesta.VestaSdk.Elements.State;
using Newtonsoft.Json;

namespace TallaRen.Vesta.VestaSdk.Elements;

/// <summary>
/// One device on a panel. It is identified by the pair of PanelAddress and Address.
/// </summary>
[JsonObject]
public sealed class Device
{
    public byte Address { get; set; }

    public byte PanelAddress { get; set; }

    public EDeviceState? State { get; set; }

    public EDeviceFlag? Flag { get; set; }

    public byte Parameter { get; set; }

    public byte Firmware { get; set; }

    public byte BoardVersion { get; set; }

    public uint? Serial { get; set; }

    public EPollerDeviceType DeviceType { get; set; }

    /// <summary>
    /// Аналоговые сигналы. НЕ ПРИНИМАЕТ значение null.
    /// </summary>
    // Хотелось бы, чтобы этим словарём можно было управлять из-вне - по этой причине get без set.
    public Dictionary<EAnalogType, byte> AnalogSignals { get; } = new();

    public string TextForLoaded { get; set; } = string.Empty;

    #region Constructors

    public Device() { }

    #endregion
}
