using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Modbus register of an interface converter, mapped to a zone or device.</summary>
public partial class ModbusRegister : Entity
{
    [ObservableProperty] private int address;

    public int? ModbusId { get; set; }
    public Modbus? Modbus { get; set; }

    public int? LogicalElementId { get; set; }
    public LogicalElement? LogicalElement { get; set; }
}
