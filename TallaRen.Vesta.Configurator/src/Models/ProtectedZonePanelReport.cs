using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using System.Linq;
using System.Collections.Generic;

namespace TallaRen.Vesta.Configurator.Models;

/// <summary>
/// Модель для отчета о настройках Панели.
/// </summary>
internal sealed class ProtectedZonePanelReport
{
    /// <summary>
    /// Zones are ordered by address, so the report lists them in address order whatever order
    /// panel.Groups holds them in.
    /// </summary>
    public ProtectedZonePanelReport(Panel panel)
    {
        Type = panel.Name;
        Name = panel.TextForLoading;
        Address = panel.AddressString;
        Serial = panel.SerialNumber;
        ProtectedZones = panel.Groups.OrderBy(zone => zone.Address).Select(item => new ProtectedZone(item)).ToList();
    }

    /// <summary>
    /// Тип устройства.
    /// </summary>
    public string Type { get; set; }
    /// <summary>
    /// Адрес.
    /// </summary>
    public string Address { get; set; }

    /// <summary>
    /// Имя.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Серийный номер.
    /// </summary>
    public string Serial { get; set; }

    /// <summary>
    /// Коллекция зон.
    /// </summary>
    public List<ProtectedZone> ProtectedZones { get; set; }
}
