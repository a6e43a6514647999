/*
 * Editable register row. Changing Address also notifies ViewAddress, which is shown offset by
 * 40000. Setting the element notifies IsValidRegister. Changing Type clears the element, so the
 * register must be bound again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed partial class ModbusElement : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ViewAddress))]
    private int address;
    public int ViewAddress => Address + 40000;

    [ObservableProperty]
    private ERegisterType type;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsValidRegister))]
    private LogicalElement? logicalElement;

    public bool IsValidRegister => LogicalElement is not null;

    partial void OnTypeChanged(ERegisterType value)
    {
        LogicalElement = null;
    }
}
