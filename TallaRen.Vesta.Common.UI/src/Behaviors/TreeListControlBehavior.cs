/*
 * Links a TreeListControl to a GridUpdateService and asks the service to refresh the commands in
 * CommandsForUpdate whenever focus enters or leaves the control. The service is attached through
 * Attach once both exist, and the focus handlers are hooked only in OnAttached.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Xaml.Interactivity;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common.UI.Services;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.UI.Behaviors;

public sealed class TreeListControlBehavior : Behavior<TreeListControl>
{
    public static readonly StyledProperty<GridUpdateService> ServiceProperty = AvaloniaProperty.Register<TreeListControlBehavior, GridUpdateService>(nameof(Service), null);
    /// <summary>
    /// Defaults to null and is passed to NotifyCommands unchanged, so the list bound at the moment
    /// focus changes is the one used.
    /// </summary>
    public static readonly StyledProperty<List<IRelayCommand>> CommandsForUpdateProperty = AvaloniaProperty.Register<TreeListControlBehavior, List<IRelayCommand>>(nameof(CommandsForUpdate), default);
    public GridUpdateService Service
    {
        get => GetValue(ServiceProperty);
        set => SetValue(ServiceProperty, value);
    }

    public List<IRelayCommand> CommandsForUpdate
    {
        get => GetValue(CommandsForUpdateProperty);
        set => SetValue(CommandsForUpdateProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        TryAttachService();
        if (AssociatedObject is null)
        {
            return;
        }
        // GotFocus and LostFocus are bubbling routed events, so focus moving onto or off child
        // elements inside the tree list also triggers a refresh.
        AssociatedObject.GotFocus += UpdateState;
        AssociatedObject.LostFocus += UpdateState;
    }

    /// <summary>
    /// Обновление состояний команд управления
    /// </summary>
    private void UpdateState(object? sender, RoutedEventArgs e)
    {
        // With no Service set, the refresh is skipped.
        Service?.NotifyCommands(CommandsForUpdate);
    }

    private void TryAttachService()
    {
        if (Service is not null && AssociatedObject is not null)
        {
            Service.Attach(AssociatedObject);
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == ServiceProperty)
        {
            TryAttachService();
        }
    }
}
