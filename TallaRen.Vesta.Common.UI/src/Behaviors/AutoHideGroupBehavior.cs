/*
 * Hands the AutoHideGroup this behavior is placed on to an AutoHideGroupService by calling the
 * service's Attach, so the service can work with that control.
 */
using Avalonia;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Docking;
using TallaRen.Vesta.Common.UI.Services;

namespace TallaRen.Vesta.Common.UI.Behaviors;

public sealed class AutoHideGroupBehavior : Behavior<AutoHideGroup>
{
    public static readonly StyledProperty<AutoHideGroupService> ServiceProperty = AvaloniaProperty.Register<AutoHideGroupBehavior, AutoHideGroupService>(nameof(Service), null);
    public AutoHideGroupService Service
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
        // Both checks are needed because Service may be set before the behavior is attached, while
        // AssociatedObject is still null, or attached before Service is set. Whichever of the two
        // calls comes second does the work.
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
