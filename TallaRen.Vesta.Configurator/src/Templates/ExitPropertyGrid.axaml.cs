/*
 * Avalonia user control whose Device value lives in the Avalonia property system, so XAML bindings
 * and styles can supply it; the constructor loads its markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class ExitPropertyGrid : UserControl
{
    public object Device
    {
        get => GetValue(DeviceProperty);
        set => SetValue(DeviceProperty, value);
    }

    /// <summary>
    /// Device's getter and setter read and write this registered property, so both paths see the
    /// same value.
    /// </summary>
    public static readonly StyledProperty<object> DeviceProperty = AvaloniaProperty.Register<ExitPropertyGrid, object>(
        nameof(Device));

    public ExitPropertyGrid()
    {
        InitializeComponent();
    }
}
