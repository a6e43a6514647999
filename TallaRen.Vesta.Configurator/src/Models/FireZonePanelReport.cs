/*
 * Turns a panel entity into report data. The panel's name goes to Type and its loading text to
 * Name, alongside its address string and serial number. Only fire-type rays become FireZone items.
 */
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class FireZonePanelReport
{
    public string? Type { get; set; }

    public string? Address { get; set; }

    public string? Name { get; set; }

    public string? Serial { get; set; }

    public List<FireZone>? FireZones { get; set; }

    public FireZonePanelReport(Panel panel)
    {
        Type = panel.Name;
        Name = panel.TextForLoading;
        Address = panel.AddressString;
        Serial = panel.SerialNumber;
        // Sorting happens before wrapping, so zones are ordered by each ray's own numeric Address.
        FireZones = panel.Rays
            .Where(item => item.ERayType == Common.Enums.ERayType.Fire)
            .OrderBy(zone => zone.Address)
            .Select(item => new FireZone(item))
            .ToList();
    }
}
