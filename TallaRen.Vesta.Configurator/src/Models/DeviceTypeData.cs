/*
 * Holds a list of system items and a list of panel devices, both starting empty.
 */
using System.Collections.Generic;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class DeviceTypeData
{
    public List<DeviceSystemItem> Systems { get; set; } = [];

    public List<PanelDevice> Panels { get; set; } = [];
}
