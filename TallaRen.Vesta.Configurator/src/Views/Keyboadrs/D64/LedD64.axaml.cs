/*
 * A user control that holds an LED entity, a click command and a list of menu items as styled
 * properties, and runs that command with the current LED when pressed.
 */
using System.Collections.Generic;
using System.Windows.Input;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.D64;

internal sealed partial class LedD64 : UserControl
{

    /// <summary>
    /// Each is registered as a styled property so parent views can set it through bindings, and
    /// each defaults to null.
    /// </summary>
    public static readonly StyledProperty<Led?> LedProperty = AvaloniaProperty.Register<LedD64, Led?>("Led");
    public static readonly StyledProperty<ICommand?> ClickLedProperty = AvaloniaProperty.Register<LedD64, ICommand?>("ClickLed");
    public static readonly StyledProperty<List<MenuItem>?> MenuLedItemsProperty = AvaloniaProperty.Register<LedD64, List<MenuItem>?>("MenuLedItems");

    public LedD64()
    {
        InitializeComponent();
    }

    public List<MenuItem>? MenuLedItems 
    { 
        get => GetValue(MenuLedItemsProperty);
        set => SetValue(MenuLedItemsProperty, value);
    }

    public Led? Led
    {
        get => GetValue(LedProperty);
        set => SetValue(LedProperty, value);
    }

    public ICommand? ClickLed
    {
        get => GetValue(ClickLedProperty);
        set => SetValue(ClickLedProperty, value);
    }

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Assumes a command is bound before any press; CanExecute is not checked, and the LED,
        // possibly null, is the parameter.
        ClickLed!.Execute(Led);
    }
}
