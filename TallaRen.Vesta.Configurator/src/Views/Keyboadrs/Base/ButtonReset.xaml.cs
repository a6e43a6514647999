/*
 * A user control with three styled properties, a Key, a command and a ShowText flag, that a parent
 * view sets or binds. Each property reads and writes its value through GetValue and SetValue. A
 * pointer press on the control runs the command with the current Key as its parameter.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using TallaRen.Vesta.Vesta.DB.Entities;
using Key = TallaRen.Vesta.Vesta.DB.Entities.Key;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;

internal sealed partial class ButtonReset : UserControl
{
    public static readonly StyledProperty<Key> KeyProperty = AvaloniaProperty.Register<ButtonReset, Key>(
        nameof(Key), null);

    public static readonly StyledProperty<ICommand> ClickKeyProperty = AvaloniaProperty.Register<ButtonReset, ICommand>(
        nameof(ClickKey), null);

    /// <summary>
    /// With no value set or bound by a parent, ShowText is false.
    /// </summary>
    public static readonly StyledProperty<bool> ShowTextProperty =
        AvaloniaProperty.Register<ButtonReset, bool>(nameof(ShowText), false);

    public ButtonReset() => InitializeComponent();

    public Key Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    public ICommand ClickKey
    {
        get => GetValue(ClickKeyProperty);
        set => SetValue(ClickKeyProperty, value);
    }

    public bool ShowText
    {
        get => GetValue(ShowTextProperty);
        set => SetValue(ShowTextProperty, value);
    }

    private void OnPointerPressed(object sender, PointerPressedEventArgs e)
    {
        // The command gets the Key property itself, not the pointer event, so it learns which
        // entry was pressed.
        ClickKey.Execute(Key);
    }
}
