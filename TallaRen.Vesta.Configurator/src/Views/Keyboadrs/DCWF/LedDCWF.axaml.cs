/*
 * Shows one LED as an Avalonia control bound through three styled properties; pressing the pointer
 * on it runs the bound command with the current LED as parameter.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using System.Windows.Input;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class LedDCWF : UserControl
{
    public LedDCWF()
    {
        // Builds the control's visual tree from the paired XAML markup.
        InitializeComponent();
    }

    public List<MenuItem> MenuLedItems
    {
        get { return this.GetValue(MenuLedItemsProperty); }
        set { this.SetValue(MenuLedItemsProperty, value); }
    }

    public Led Led
    {
        get { return this.GetValue(LedProperty); }
        set { this.SetValue(LedProperty, value); }
    }

    public ICommand ClickLed
    {
        get { return this.GetValue(ClickLedProperty); }
        set { this.SetValue(ClickLedProperty, value); }
    }

    /// <summary>
    /// Registering with no default value leaves all three properties null until they are bound or
    /// set.
    /// </summary>
    public static readonly StyledProperty<Led> LedProperty = AvaloniaProperty.Register<LedDCWF, Led>(nameof(Led));
    public static readonly StyledProperty<ICommand> ClickLedProperty = AvaloniaProperty.Register<LedDCWF, ICommand>(nameof(ClickLed));
    public static readonly StyledProperty<List<MenuItem>> MenuLedItemsProperty = AvaloniaProperty.Register<LedDCWF, List<MenuItem>>(nameof(MenuLedItems));

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Passes the current Led value so that a command shared by several LED controls knows
        // which one was pressed.
        ClickLed.Execute(Led);
    }
}
