/*
 * An Avalonia control that represents one keyboard key and its LED. It exposes a Key, a Led, a
 * click command for each, and a menu-item list for each as styled properties. Its pointer-press
 * handlers pass the bound entity to the matching command.
 */
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using System.Collections.Generic;
using System.Windows.Input;
using Key = TallaRen.Vesta.Vesta.DB.Entities.Key;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class KeyDCWF : UserControl
{
    /// <summary>
    /// Registering with KeyDCWF as owner makes these bindable and styleable, and each wrapper
    /// property below reads and writes only through GetValue and SetValue.
    /// </summary>
    public static readonly StyledProperty<Led> LedProperty =
        AvaloniaProperty.Register<KeyDCWF, Led>(nameof(Led));
    public static readonly StyledProperty<Key> KeyProperty =
        AvaloniaProperty.Register<KeyDCWF, Key>(nameof(Key));
    public static readonly StyledProperty<ICommand> ClickLedProperty =
        AvaloniaProperty.Register<KeyDCWF, ICommand>(nameof(ClickLed));
    public static readonly StyledProperty<ICommand> ClickKeyProperty =
        AvaloniaProperty.Register<KeyDCWF, ICommand>(nameof(ClickKey));
    /// <summary>
    /// Change notifications fire only when a new list is assigned, not when items are added to the
    /// current one.
    /// </summary>
    public static readonly StyledProperty<List<MenuItem>> MenuLedItemsProperty =
        AvaloniaProperty.Register<KeyDCWF, List<MenuItem>>(nameof(MenuLedItems));
    public static readonly StyledProperty<List<MenuItem>> MenuKeyItemsProperty =
        AvaloniaProperty.Register<KeyDCWF, List<MenuItem>>(nameof(MenuKeyItems));

    public KeyDCWF()
    {
        // Builds the control tree from the paired XAML markup.
        InitializeComponent();
    }

    public List<MenuItem> MenuLedItems
    {
        get => GetValue(MenuLedItemsProperty);
        set => SetValue(MenuLedItemsProperty, value);
    }
    public List<MenuItem> MenuKeyItems
    {
        get => GetValue(MenuKeyItemsProperty);
        set => SetValue(MenuKeyItemsProperty, value);
    }
    public Key Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }
    public Led Led
    {
        get => GetValue(LedProperty);
        set => SetValue(LedProperty, value);
    }
    public ICommand ClickKey
    {
        get => GetValue(ClickKeyProperty);
        set => SetValue(ClickKeyProperty, value);
    }
    public ICommand ClickLed
    {
        get => GetValue(ClickLedProperty);
        set => SetValue(ClickLedProperty, value);
    }

    private void OnKeyPointerPressed(object sender, PointerPressedEventArgs e)
    {
        // The bound Key is sent as the command parameter, so one shared command can tell which key
        // was pressed.
        ClickKey.Execute(Key);
    }

    private void OnLedPointerPressed(object sender, PointerPressedEventArgs e)
    {
        // The LED path mirrors the key path, sending the bound Led instead.
        ClickLed.Execute(Led);
    }
}
