/*
 * A reusable control for one section of eight LEDs and eight keys, exposing a styled property for
 * each so a parent view can bind a Led and Key entity into every slot. Two commands and two
 * menu-item lists are shared by all eight slots of their kind, so the markup inside can route
 * clicks and context menus for any slot through the same handler. No logic runs in the class
 * itself; all values flow in through bindings or styles and out through the commands.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Vesta.DB.Entities;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232;

internal sealed partial class DC3232Section : UserControl
{
    public DC3232Section()
    {
        // This loads the paired markup; until it runs, the control has no children for these
        // properties to feed.
        InitializeComponent();
    }

    /// <summary>
    /// Each registration ties a styled property to its wrapper by the nameof string, so the string
    /// and the wrapper name must match. With no default given, an unbound slot holds the type's
    /// default value, so the markup has to tolerate an empty slot.
    /// </summary>
    public static readonly StyledProperty<Led> Led1Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led1));

    public static readonly StyledProperty<Led> Led2Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led2));

    public static readonly StyledProperty<Led> Led3Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led3));

    public static readonly StyledProperty<Led> Led4Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led4));

    public static readonly StyledProperty<Led> Led5Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led5));

    public static readonly StyledProperty<Led> Led6Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led6));

    public static readonly StyledProperty<Led> Led7Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led7));

    public static readonly StyledProperty<Led> Led8Property = AvaloniaProperty.Register<DC3232Section, Led>(nameof(Led8));

    /// <summary>
    /// The markup binds these by name through Binding, so the names are not checked at
    /// compile time. Renaming a property leaves its row unbound without a build error.
    /// </summary>
    public Led Led1
    {
        // Bindings and styles write through SetValue directly and never call these wrappers, so
        // any logic placed inside the getter or setter would be skipped for bound values.
        get => GetValue(Led1Property);
        set => SetValue(Led1Property, value);
    }

    public Led Led2
    {
        get => GetValue(Led2Property);
        set => SetValue(Led2Property, value);
    }

    public Led Led3
    {
        get => GetValue(Led3Property);
        set => SetValue(Led3Property, value);
    }

    public Led Led4
    {
        get => GetValue(Led4Property);
        set => SetValue(Led4Property, value);
    }

    public Led Led5
    {
        get => GetValue(Led5Property);
        set => SetValue(Led5Property, value);
    }

    public Led Led6
    {
        get => GetValue(Led6Property);
        set => SetValue(Led6Property, value);
    }

    public Led Led7
    {
        get => GetValue(Led7Property);
        set => SetValue(Led7Property, value);
    }

    public Led Led8
    {
        get => GetValue(Led8Property);
        set => SetValue(Led8Property, value);
    }

    /// <summary>
    /// The key properties mirror the LED ones slot for slot, so the same index in each set refers
    /// to the same position in the section.
    /// </summary>
    public static readonly StyledProperty<Key> Key1Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key1));

    public static readonly StyledProperty<Key> Key2Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key2));

    public static readonly StyledProperty<Key> Key3Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key3));

    public static readonly StyledProperty<Key> Key4Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key4));

    public static readonly StyledProperty<Key> Key5Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key5));

    public static readonly StyledProperty<Key> Key6Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key6));

    public static readonly StyledProperty<Key> Key7Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key7));

    public static readonly StyledProperty<Key> Key8Property = AvaloniaProperty.Register<DC3232Section, Key>(nameof(Key8));

    public Key Key1
    {
        get => GetValue(Key1Property);
        set => SetValue(Key1Property, value);
    }

    public Key Key2
    {
        get => GetValue(Key2Property);
        set => SetValue(Key2Property, value);
    }

    public Key Key3
    {
        get => GetValue(Key3Property);
        set => SetValue(Key3Property, value);
    }

    public Key Key4
    {
        get => GetValue(Key4Property);
        set => SetValue(Key4Property, value);
    }

    public Key Key5
    {
        get => GetValue(Key5Property);
        set => SetValue(Key5Property, value);
    }

    public Key Key6
    {
        get => GetValue(Key6Property);
        set => SetValue(Key6Property, value);
    }

    public Key Key7
    {
        get => GetValue(Key7Property);
        set => SetValue(Key7Property, value);
    }

    public Key Key8
    {
        get => GetValue(Key8Property);
        set => SetValue(Key8Property, value);
    }

    /// <summary>
    /// No default command is registered, so clicks do nothing until a parent binds one; the same
    /// command instance serves all eight LED slots.
    /// </summary>
    public static readonly StyledProperty<ICommand> ClickLedCommandProperty =
        AvaloniaProperty.Register<DC3232Section, ICommand>(nameof(ClickLedCommand));

    public static readonly StyledProperty<ICommand> ClickKeyCommandProperty =
        AvaloniaProperty.Register<DC3232Section, ICommand>(nameof(ClickKeyCommand));

    /// <summary>
    /// These lists are passed through as plain List values, which raise no change notifications.
    /// </summary>
    public static readonly StyledProperty<List<MenuItem>> MenuLedItemsProperty =
        AvaloniaProperty.Register<DC3232Section, List<MenuItem>>(nameof(MenuLedItems));

    public static readonly StyledProperty<List<MenuItem>> MenuKeyItemsProperty =
        AvaloniaProperty.Register<DC3232Section, List<MenuItem>>(nameof(MenuKeyItems));

    /// <summary>
    /// Adding or removing entries in the existing list does not notify the control; only assigning
    /// a new list raises a property change that bindings pick up.
    /// </summary>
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

    /// <summary>
    /// This getter returns whatever command was last bound or set, which may still be null if none
    /// was supplied.
    /// </summary>
    public ICommand ClickLedCommand
    {
        get => GetValue(ClickLedCommandProperty);
        set => SetValue(ClickLedCommandProperty, value);
    }

    public ICommand ClickKeyCommand
    {
        get => GetValue(ClickKeyCommandProperty);
        set => SetValue(ClickKeyCommandProperty, value);
    }
}
