/*
 * Serializable zone record: address, owning panel address, optional state, defect flag, parameter
 * and loaded text.
 */
using TallaRen.Vesta.VestaSdk.Elements.State;
using Newtonsoft.Json;

namespace TallaRen.Vesta.VestaSdk.Elements;

[JsonObject]
public sealed class Zone
{
    public byte Address { get; set; }

    public byte PanelAddress { get; set; }

    public EZoneState? State { get; set; }

    public bool IsDefect { get; set; }

    public int Parameter { get; set; }

    public string TextForLoaded { get; set; } = string.Empty;
}
