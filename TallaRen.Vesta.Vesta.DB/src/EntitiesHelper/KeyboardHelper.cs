using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class KeyboardHelper
{
    /// <summary>LEDs and numbered keys of a keyboard whose model has no layout of its own (a panel's).</summary>
    public const int LedCount = 64, KeyCount = 32;

    /// <summary>
    /// New keyboard of <paramref name="device"/>, laid out as its model's view draws it and its XML (key_N, led_N,
    /// key_reset, key_test, section, reset/start/stop/autoOff/autoOn N) holds it: DC3232 32 LEDs and 32 numbered keys,
    /// D64 64 LEDs, DCWF 44 LEDs, 8 keys and one section, DCF four sections; the reset and test buttons its view has
    /// (address 0), the keys of each section (DCWF's reset is the keyboard's) and one public LED of each type.
    /// </summary>
    public static Keyboard AddKeyboard(Device device)
    {
        var (leds, keys, sections, reset) = device.Type switch
        {
            EDeviceType.DC3232 => (32, 32, 0, true),
            EDeviceType.D64 => (64, 0, 0, true),
            EDeviceType.DCWF => (44, 8, 1, true),
            EDeviceType.DCF => (0, 0, 4, false),
            _ => (LedCount, KeyCount, 0, true)
        };
        var keyboard = new Keyboard { Device = device, Name = device.Name };
        for (var i = 1; i <= leds; i++)
            keyboard.Elements.Add(new Led { Address = i, Keyboard = keyboard });
        for (var i = 1; i <= keys; i++)
            keyboard.Elements.Add(new Key { Address = i, Type = EKeyType.Key, Keyboard = keyboard });
        if (reset)
            keyboard.Elements.Add(new Key { Type = EKeyType.KeyReset, Keyboard = keyboard });
        keyboard.Elements.Add(new Key { Type = EKeyType.KeyTest, Keyboard = keyboard });
        for (var i = 1; i <= sections; i++)
        {
            keyboard.Elements.Add(new Section { Address = i, Keyboard = keyboard });
            foreach (var type in new[] { EKeyType.ResetSection, EKeyType.StartSection, EKeyType.StopSection, EKeyType.AutoOffSection, EKeyType.AutoOnSection }
                         .Where(item => !reset || item != EKeyType.ResetSection))
                keyboard.Elements.Add(new Key { Address = i, Type = type, Keyboard = keyboard });
        }
        foreach (var type in Enum.GetValues<ELedType>().Distinct())
            keyboard.Elements.Add(new PublicLed { Address = (int)type, Type = type, Keyboard = keyboard });
        device.Keyboard = keyboard;
        return keyboard;
    }

    /// <summary>Copies the drawing settings (font, orientation, descriptions) of one keyboard onto another.</summary>
    public static void PasteKeyboardSettings(Keyboard source, Keyboard target)
    {
        target.FontSize = source.FontSize;
        target.Orientation = source.Orientation;
        foreach (var item in target.Elements)
        {
            var from = source.Elements.FirstOrDefault(it => it.GetType() == item.GetType() && it.Address == item.Address && (it as Key)?.Type == (item as Key)?.Type);
            if (from == null) continue;
            item.Description = from.Description;
            item.FontSize = from.FontSize;
            item.Orientation = from.Orientation;
        }
    }
}
