/*
 * Holds thirty-five optional LED slots, numbered 3 through 37, for the keyboard view model. Each
 * nullable Led field is turned by the CommunityToolkit.Mvvm source generator into a public
 * property that raises change notifications when assigned, so bindings update when a slot is
 * filled or cleared to null.
 */
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    /// <summary>
    /// The generated property name drops the underscore and capitalizes, so _led3 becomes Led3;
    /// renaming a field renames the property that bindings use.
    /// </summary>
    [ObservableProperty]
    private Led? _led3;

    [ObservableProperty]
    private Led? _led4;

    [ObservableProperty]
    private Led? _led5;

    [ObservableProperty]
    private Led? _led6;

    [ObservableProperty]
    private Led? _led7;

    [ObservableProperty]
    private Led? _led8;

    [ObservableProperty]
    private Led? _led9;

    [ObservableProperty]
    private Led? _led10;

    [ObservableProperty]
    private Led? _led11;

    [ObservableProperty]
    private Led? _led12;

    [ObservableProperty]
    private Led? _led13;

    [ObservableProperty]
    private Led? _led14;

    [ObservableProperty]
    private Led? _led15;

    [ObservableProperty]
    private Led? _led16;

    [ObservableProperty]
    private Led? _led17;

    [ObservableProperty]
    private Led? _led18;

    [ObservableProperty]
    private Led? _led19;

    /// <summary>
    /// The generated setter raises no notification when the new value equals the current one, such
    /// as assigning null to an empty slot.
    /// </summary>
    [ObservableProperty]
    private Led? _led20;

    [ObservableProperty]
    private Led? _led21;

    [ObservableProperty]
    private Led? _led22;

    [ObservableProperty]
    private Led? _led23;

    [ObservableProperty]
    private Led? _led24;

    [ObservableProperty]
    private Led? _led25;

    [ObservableProperty]
    private Led? _led26;

    [ObservableProperty]
    private Led? _led27;

    [ObservableProperty]
    private Led? _led28;

    [ObservableProperty]
    private Led? _led29;

    [ObservableProperty]
    private Led? _led30;

    [ObservableProperty]
    private Led? _led31;

    [ObservableProperty]
    private Led? _led32;

    [ObservableProperty]
    private Led? _led33;

    [ObservableProperty]
    private Led? _led34;

    [ObservableProperty]
    private Led? _led35;

    [ObservableProperty]
    private Led? _led36;

    /// <summary>
    /// Each slot is its own field with its own generated property, so another slot needs another
    /// field here.
    /// </summary>
    [ObservableProperty]
    private Led? _led37;
}
