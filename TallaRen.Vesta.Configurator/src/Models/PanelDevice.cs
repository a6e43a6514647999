/*
 * Plain holder for a device's type, optional parent and element ids, number and address text.
 */
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class PanelDevice
{
    public EDeviceType Type { get; set; }

    public Guid? ParentId { get; set; }

    public Guid? ElementId { get; set; }

    public int Number { get; set; }

    public string Address { get; set; } = string.Empty;
}
