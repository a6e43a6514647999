using Zenlavo.AvaloniaUI.Controls.Common;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.ModbusMonitoring.Views;

/// <summary>
/// The register types a register can take here (Register.CalcType/OnTypeChanged, ModbusHelper.CalcValue):
/// ERegisterType also holds the Configurator's Modbus register kinds (AlarmZoneReadableCoil...), not listed.
/// </summary>
internal sealed class RegisterTypeItemsSource : EnumItemsSource
{
    public RegisterTypeItemsSource() => EnumType = typeof(ERegisterType);

    protected override Func<object, bool>? AcceptValueFunc => value => (ERegisterType)value <= ERegisterType.Device;
}
