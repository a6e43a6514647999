/*
 * Exposes eleven Led values, two Key values, two click commands and two menu item lists as
 * Avalonia styled properties on a user control, so a parent can set or bind each one. Each
 * property pairs a static registration field with a wrapper that only calls GetValue and SetValue,
 * so values live in Avalonia's property store rather than in backing fields. The only other code
 * is the constructor, which loads the control's markup.
 */
using Avalonia;
using Avalonia.Controls;
using TallaRen.Vesta.Vesta.DB.Entities;
using System.Collections.Generic;
using TallaRen.Vesta.Configurator.Models;
using System.Windows.Input;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using System.Text.Json.Serialization;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class DCWFLedsSection : UserControl
{
    /// <summary>
    /// Code-behind for the column of light and key rows. Every styled property here is read by name
    /// through Binding on the root element named DCWFS in the markup, so renaming a
    /// property or that element breaks its row silently at run time instead of failing the build.
    /// </summary>
    public DCWFLedsSection()
    {
        // Must stay the first call, since it builds the child controls from the markup before any
        // property value can reach them.
        InitializeComponent();
    }

    /// <summary>
    /// No default value is passed, so until something sets it the property holds the type's default
    /// (null for a reference type). The nameof argument must keep matching the wrapper's name,
    /// because that string is the property's registered name.
    /// </summary>
    public static readonly StyledProperty<Led> Led1Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led1));

    /// <summary>
    /// Bindings and styles write through SetValue on the registered field and skip this setter, so
    /// any logic added here would not run for bound values.
    /// </summary>
    public Led Led1
    {
        get => GetValue(Led1Property);
        set => SetValue(Led1Property, value);
    }

    public static readonly StyledProperty<Led> Led2Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led2));

    public Led Led2
    {
        get => GetValue(Led2Property);
        set => SetValue(Led2Property, value);
    }

    public static readonly StyledProperty<Led> Led3Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led3));

    public Led Led3
    {
        get => GetValue(Led3Property);
        set => SetValue(Led3Property, value);
    }

    public static readonly StyledProperty<Led> Led4Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led4));

    public Led Led4
    {
        get => GetValue(Led4Property);
        set => SetValue(Led4Property, value);
    }

    public static readonly StyledProperty<Led> Led5Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led5));

    public Led Led5
    {
        get => GetValue(Led5Property);
        set => SetValue(Led5Property, value);
    }

    public static readonly StyledProperty<Led> Led6Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led6));

    public Led Led6
    {
        get => GetValue(Led6Property);
        set => SetValue(Led6Property, value);
    }

    public static readonly StyledProperty<Led> Led7Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led7));

    public Led Led7
    {
        get => GetValue(Led7Property);
        set => SetValue(Led7Property, value);
    }

    public static readonly StyledProperty<Led> Led8Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led8));

    public Led Led8
    {
        get => GetValue(Led8Property);
        set => SetValue(Led8Property, value);
    }

    public static readonly StyledProperty<Led> Led9Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led9));

    public Led Led9
    {
        get => GetValue(Led9Property);
        set => SetValue(Led9Property, value);
    }

    public static readonly StyledProperty<Led> Led10Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led10));

    public Led Led10
    {
        get => GetValue(Led10Property);
        set => SetValue(Led10Property, value);
    }

    /// <summary>
    /// Led1 to Led11 are independent registrations; adding another light needs both a new static
    /// field and a new wrapper, each keeping the matching name.
    /// </summary>
    public static readonly StyledProperty<Led> Led11Property =
    AvaloniaProperty.Register<DCWFLedsSection, Led>(nameof(Led11));

    public Led Led11
    {
        get => GetValue(Led11Property);
        set => SetValue(Led11Property, value);
    }

    /// <summary>
    /// Registered the same way as the Led properties, with the same default-value rule.
    /// </summary>
    public static readonly StyledProperty<Key> Key1Property =
    AvaloniaProperty.Register<DCWFLedsSection, Key>(nameof(Key1));

    public Key Key1
    {
        get => GetValue(Key1Property);
        set => SetValue(Key1Property, value);
    }

    public static readonly StyledProperty<Key> Key2Property =
    AvaloniaProperty.Register<DCWFLedsSection, Key>(nameof(Key2));

    public Key Key2
    {
        get => GetValue(Key2Property);
        set => SetValue(Key2Property, value);
    }

    /// <summary>
    /// Declared nullable, so leaving the command unset is a valid state rather than an error.
    /// </summary>
    public static readonly StyledProperty<ICommand?> ClickLedCommandProperty =
    AvaloniaProperty.Register<DCWFLedsSection, ICommand?>(nameof(ClickLedCommand));

    public ICommand? ClickLedCommand
    {
        get => GetValue(ClickLedCommandProperty);
        set => SetValue(ClickLedCommandProperty, value);
    }

    /// <summary>
    /// Kept separate from ClickLedCommand, so the two kinds of click can be handled by different
    /// commands.
    /// </summary>
    public static readonly StyledProperty<ICommand?> ClickKeyCommandProperty =
    AvaloniaProperty.Register<DCWFLedsSection, ICommand?>(nameof(ClickKeyCommand));

    public ICommand? ClickKeyCommand
    {
        get => GetValue(ClickKeyCommandProperty);
        set => SetValue(ClickKeyCommandProperty, value);
    }


    /// <summary>
    /// A plain List raises no change notice when its items change. Only assigning a different list
    /// instance through SetValue makes the property report a change.
    /// </summary>
    public static readonly
        StyledProperty<List<MenuItem>>
        MenuLedItemsProperty =
        AvaloniaProperty.Register<DCWFLedsSection, List<MenuItem>>(
            nameof(MenuLedItems));

    public List<MenuItem> MenuLedItems
    {
        get => GetValue(MenuLedItemsProperty);
        set => SetValue(MenuLedItemsProperty, value);
    }

    public static readonly
        StyledProperty<List<MenuItem>>
        MenuKeyItemsProperty =
        AvaloniaProperty.Register<DCWFLedsSection, List<MenuItem>>(
            nameof(MenuKeyItems));

    /// <summary>
    /// Same rule as MenuLedItems: to update what depends on this value, replace the list rather
    /// than editing it in place.
    /// </summary>
    public List<MenuItem> MenuKeyItems
    {
        get => GetValue(MenuKeyItemsProperty);
        set => SetValue(MenuKeyItemsProperty, value);
    }
}
