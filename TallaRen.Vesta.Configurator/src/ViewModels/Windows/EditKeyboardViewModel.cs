/*
 * Loads the font size and orientation shared by a keyboard's display elements so that a dialog can
 * edit them as one value. The constructor checks which parts to read by device type. If those
 * parts disagree, the value is left null. The Apply command stays disabled until both values are
 * non-null, and then closes the window with a true result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class EditKeyboardViewModel : ViewModelBase
{
    /// <summary>
    /// Null means the keyboard's elements have mixed sizes or none was read. Each assignment makes
    /// ApplyCommand re-check whether it can run.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    private double? fontSize;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    private EOrientation? orientation;

    /// <summary>
    /// Device types not listed in the switch set neither property. Both stay null, so Apply stays
    /// disabled until the user picks values.
    /// </summary>
    public EditKeyboardViewModel(Keyboard keyboard)
    {
        switch (keyboard.Device.Type)
        {
            case EDeviceType.P45Touch:
                {
                    // The first LED's value is the reference the rest are compared against.
                    // First() throws if the keyboard has no LEDs.
                    var expertFontSize = keyboard.Leds.First().FontSize;
                    FontSize = !keyboard.Leds.All(item => Equals(item.FontSize, expertFontSize))
                               ? null
                               : expertFontSize;

                    var expertOrientation = keyboard.Leds.First().Orientation;
                    Orientation = !keyboard.Leds.All(item => Equals(item.Orientation, expertOrientation))
                                  ? null
                                  : expertOrientation;

                    break;
                }

            case EDeviceType.P60Touch:
            case EDeviceType.P45TouchX4:
                {
                    var expertFontSize = keyboard.Leds.First().FontSize;
                    // On these devices, keys of type UserFKey must also match the first LED's
                    // value. Other key types are ignored, and if there are no UserFKey keys that
                    // check passes.
                    FontSize = !keyboard.Leds.All(item => Equals(item.FontSize, expertFontSize))
                               || !keyboard.Keys.Where(item => item.Type == EKeyType.UserFKey).All(item => Equals(item.FontSize, expertFontSize))
                                   ? null
                                   : expertFontSize;

                    var expertOrientation = keyboard.Leds.First().Orientation;
                    Orientation = !keyboard.Leds.All(item => Equals(item.Orientation, expertOrientation))
                                  || !keyboard.Keys.Where(item => item.Type == EKeyType.UserFKey).All(item => Equals(item.Orientation, expertOrientation))
                                      ? null
                                      : expertOrientation;

                    break;
                }

            case EDeviceType.P45Terminal:
                {
                    // Terminal keyboards keep font size and orientation per section rather than
                    // per LED.
                    var expertFontSize = keyboard.Sections.First().FontSize;
                    FontSize = !keyboard.Sections.All(item => Equals(item.FontSize, expertFontSize))
                               ? null
                               : expertFontSize;

                    var expertOrientation = keyboard.Sections.First().Orientation;
                    Orientation = !keyboard.Sections.All(item => Equals(item.Orientation, expertOrientation))
                                  ? null
                                  : expertOrientation;

                    break;
                }
        }
    }

    /// <summary>
    /// The getter builds a new collection on every access. It holds eleven sizes, from 6 to 11 in
    /// steps of 0.5.
    /// </summary>
    public static ObservableCollection<double> FontSizes =>
        new()
        {
            6,
            6.5,
            7,
            7.5,
            8,
            8.5,
            9,
            9.5,
            10,
            10.5,
            11
        };

    [RelayCommand(CanExecute = nameof(CanApply))]
    private void Apply(Window window)
    {
        window.Close(true);
    }

    private bool CanApply()
    {
        // For example, LEDs with sizes 8, 8 and 9 leave FontSize null, so Apply is disabled until
        // the user chooses a size.
        return FontSize is not null && Orientation is not null;
    }
}
