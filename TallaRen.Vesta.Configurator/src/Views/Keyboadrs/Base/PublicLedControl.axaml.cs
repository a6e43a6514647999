using System.Windows.Input;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using UserControl = Avalonia.Controls.UserControl;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;

internal sealed partial class PublicLedControl : UserControl
{
    //In Avalonia, there is a separation between a styled CLR property and a binding,
    //so styled CLR properties must be registered with the Avalonia property system
    //in order to be able to use them for a binding.
    public static readonly StyledProperty<PublicLed> PublicLedProperty =
        AvaloniaProperty.Register<PublicLedControl, PublicLed>(nameof(PublicLed));

    /// <summary>
    /// Registered so the screen can bind its own command here; the control executes it but never
    /// creates one.
    /// </summary>
    public static readonly StyledProperty<ICommand> ClickPublicLedProperty =
        AvaloniaProperty.Register<PublicLedControl, ICommand>(nameof(ClickPublicLed));

    public PublicLedControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Wrapper over the styled property so the XAML reflection bindings see changes to the light.
    /// </summary>
    public PublicLed PublicLed
    {
        get => GetValue(PublicLedProperty);
        set => SetValue(PublicLedProperty, value);
    }

    public ICommand ClickPublicLed
    {
        get => GetValue(ClickPublicLedProperty);
        set => SetValue(ClickPublicLedProperty, value);
    }

    /// <summary>
    /// Raised by the circle Path only, so clicks on the Grid margin around it do nothing. Only the
    /// left button runs the command, passing the current PublicLed as parameter; ClickPublicLed is
    /// not checked for null or CanExecute.
    /// </summary>
    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var point = e.GetCurrentPoint(sender as Control);
        if (point.Properties.IsLeftButtonPressed)
            ClickPublicLed.Execute(PublicLed);
    }
}
