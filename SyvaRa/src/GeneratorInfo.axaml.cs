/*
 * Describes one selectable generator entry, holding a name, a selected flag and an enabled flag as
 * Avalonia styled properties that views can bind to. The constructor links the flags so that
 * disabling an entry deselects it.
 */
using Avalonia;
using System;
using System.Reactive;

namespace SyvaRa;

public class GeneratorInfo : AvaloniaObject
{
    /// <summary>
    /// The name defaults to an empty string, while both flags default to false.
    /// </summary>
    public static readonly StyledProperty<string> NameProperty = AvaloniaProperty.Register<GeneratorInfo, string>(nameof(Name), "");
    
    public string Name
    {
        get => GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public static readonly StyledProperty<bool> IsSelectedProperty = AvaloniaProperty.Register<GeneratorInfo, bool>(nameof(IsSelected));
    
    public bool IsSelected
    {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public static readonly StyledProperty<bool> IsEnabledProperty = AvaloniaProperty.Register<GeneratorInfo, bool>(nameof(IsEnabled));
    
    public bool IsEnabled
    {
        get => GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }

    public GeneratorInfo(string name, bool isSelected, bool isEnabled)
    {
        // Whenever IsEnabled changes to false, IsSelected is cleared. Setting IsEnabled back to
        // true does not restore the selection.
        this.GetObservable(IsEnabledProperty).Subscribe(value =>
        {
            if (value == false)
            {
                IsSelected = false;
            }
        });
        // The subscription is made before these assignments, so the constructor's own values pass
        // through it.
        Name = name;
        IsSelected = isSelected;
        IsEnabled = isEnabled;
    }
}
