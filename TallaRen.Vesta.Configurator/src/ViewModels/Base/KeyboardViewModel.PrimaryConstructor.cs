/*
 * Copies a new Keyboard's LEDs, keys and sections into per-address observable properties, found by
 * reflection from names built with each item's Address, then raises change notifications for the
 * LED-type properties.
 */
using System;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Configurator.Extensions;
using TallaRen.Vesta.Configurator.Services.Scripting;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.Repository.Repositories.Keyboard;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using Zenlavo.Avalonia.UI.Data;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public sealed partial class KeyboardViewModel(bool isStandalone, IKeyboardScriptingService keyboardScriptingService,
    IKeyboardRepository keyboardRepository, Keyboard? keyboard = null) : ElementNavBarViewModel
{
    /// <summary>
    /// The toolkit generates properties Led38 to Led64 from these fields, so an LED with Address 40
    /// is written to Led40.
    /// </summary>
    [ObservableProperty] private Led? led38, led39, led40, led41, led42, led43, led44, led45, led46, led47,
        led48, led49, led50, led51, led52, led53, led54, led55, led56, led57, led58, led59, led60, led61,
        led62, led63, led64;

    [ObservableProperty]
    private Section section1, section2, section3, section4;

    /// <summary>
    /// On a null value only Settings is cleared and notifications raised, and address properties
    /// keep their earlier items.
    /// </summary>
    partial void OnKeyboardChanged(Keyboard? value)
    {
        Settings = string.Empty;

        Keyboard?.Leds.ForEachM(item => GetType().GetProperty($"Led{item.Address}")!.SetValue(this, item));

        Keyboard?.Keys.ForEachM(item =>
        {
            // Plain keys go by address and reset and test keys to their own properties, the listed
            // other types are skipped, and unknown values throw.
            switch (item.Type)
            {
                case EKeyType.Key:
                    GetType().GetProperty($"Key{item.Address}")!.SetValue(this, item);
                    break;
                case EKeyType.KeyReset:
                    KeyReset = item;
                    break;
                case EKeyType.KeyTest:
                    KeyTest = item;
                    break;
                case EKeyType.ShortKeyboard:
                case EKeyType.ShortKeyboardTest:
                case EKeyType.SpecialKeyboard:
                case EKeyType.SpecialKeyboardTest:
                case EKeyType.KeyLock:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        });

        // Casts 1 through the ELedType member count, so three members notify the names for values
        // 1, 2 and 3.
        Enumerable.Range(1, Enum.GetNames(typeof(ELedType)).Length)
            .ForEach(item => OnPropertyChanged($"Led{(ELedType)item}"));

        Keyboard?.Sections.ForEachM(item => GetType().GetProperty($"Section{item.Address}")!.SetValue(this, item));
    }
}
