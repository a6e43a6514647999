/*
 * Passes the DockManager that carries this behavior to a DockLayoutManagerService through the
 * service's Attach call.
 */
using Avalonia;
using TallaRen.Vesta.Common.UI.Services;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Docking;

namespace TallaRen.Vesta.Common.UI.Behaviors;

public sealed class DockLayoutManagerBehavior : Behavior<DockManager>
{
    public static readonly StyledProperty<DockLayoutManagerService> ServiceProperty = AvaloniaProperty.Register<DockLayoutManagerBehavior, DockLayoutManagerService>(nameof(Service), null);

    public DockLayoutManagerService Service
    {
        get => GetValue(ServiceProperty);
        set => SetValue(ServiceProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        TryAttachService();
    }

    private void TryAttachService()
    {
        // Runs from OnAttached and on every change of Service, and calls Attach only when both the
        // control and a non-null service are present. A Service value set in markup before
        // attachment is therefore applied by OnAttached instead.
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
