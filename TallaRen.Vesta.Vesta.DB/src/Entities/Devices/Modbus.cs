/*
 * Interface converter device that owns a list of Modbus registers. Validate adds a warning on Name
 * when that list is empty, and ResetCopy gives the device a fresh empty list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>Interface converter (Modbus) with its registers.</summary>
public partial class Modbus : RootDevice
{
    [ObservableProperty] private EBaudRate baudRate;
    [ObservableProperty] private EParity parity;

    public List<ModbusRegister> ModbusRegisters { get; set; } = [];

    /// <summary>
    /// Assigns a new list rather than calling Clear, so any other object still holding the old list
    /// keeps its registers.
    /// </summary>
    protected override void ResetCopy() => ModbusRegisters = [];

    /// <summary>An interface converter with no register is flagged.</summary>
    public override void Validate()
    {
        base.Validate();
        if (ModbusRegisters.Count == 0)
            SetError(nameof(Name), ResManager.EmptyModbusConfig, ErrorType.Warning);
    }
}
