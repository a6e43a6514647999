/*
 * A user control with two styled properties, a Key and a command, that a parent sets or binds. A
 * pointer press runs the command with the current Key as its parameter. It works like ButtonReset
 * but has no ShowText flag.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using TallaRen.Vesta.Vesta.DB.Entities;
using Key = TallaRen.Vesta.Vesta.DB.Entities.Key;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;

internal sealed partial class ButtonTest : UserControl
{
    public static readonly StyledProperty<Key> KeyProperty = AvaloniaProperty.Register<ButtonTest, Key>(
        nameof(Key), null);

    public static readonly StyledProperty<ICommand> ClickKeyProperty = AvaloniaProperty.Register<ButtonTest, ICommand>(
        nameof(ClickKey), null);

    public ButtonTest() => InitializeComponent();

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

    private void OnPointerPressed(object sender, PointerPressedEventArgs e)
    {
        // The Key is read when the press happens, so a binding change before it is used.
        ClickKey.Execute(Key);
    }
}
