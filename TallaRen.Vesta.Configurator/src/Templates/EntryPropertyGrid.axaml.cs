/*
 * Avalonia user control holding a single Device value in a styled property, with its
 * markup-defined content loaded when constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class EntryPropertyGrid : UserControl
{
    public object Device
    {
        get { return GetValue(DeviceProperty); }
        set { SetValue(DeviceProperty, value); }
    }

    /// <summary>
    /// Bindings to Device default to one-way, so changes made inside the control do not flow back
    /// to the bound source.
    /// </summary>
    public static readonly StyledProperty<object> DeviceProperty =
        AvaloniaProperty.Register<EntryPropertyGrid, object>(nameof(Device), defaultBindingMode: BindingMode.OneWay);

    public EntryPropertyGrid()
    {
        InitializeComponent();
    }
}
