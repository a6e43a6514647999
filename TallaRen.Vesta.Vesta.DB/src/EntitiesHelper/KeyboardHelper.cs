using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class KeyboardHelper
{
    /// <summary>LEDs, selector keys and sections a new keyboard gets.</summary>
    public const int LedCount = 16, SelectorKeyCount = 16, SectionCount = 4;

    /// <summary>
    /// New keyboard of <paramref name="device"/>: LEDs and selector keys 1..16, one service key of each other
    /// key type, sections 1..4 and one public LED of each type.
    /// </summary>
    public static Keyboard AddKeyboard(Device device)
    {
        var keyboard = new Keyboard { Device = device, Name = device.Name };
        for (var i = 1; i <= LedCount; i++)
            keyboard.Elements.Add(new Led { Address = i, Keyboard = keyboard });
        for (var i = 1; i <= SelectorKeyCount; i++)
            keyboard.Elements.Add(new Key { Address = i, Type = default, Keyboard = keyboard });
        foreach (var type in Enum.GetValues<EKeyType>().Where(item => !Equals(item, default(EKeyType))))
            keyboard.Elements.Add(new Key { Address = (int)type, Type = type, Keyboard = keyboard });
        for (var i = 1; i <= SectionCount; i++)
            keyboard.Elements.Add(new Section { Address = i, Keyboard = keyboard });
        foreach (var type in Enum.GetValues<ELedType>())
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
            var from = source.Elements.FirstOrDefault(it => it.GetType() == item.GetType() && it.Address == item.Address);
            if (from == null) continue;
            item.Description = from.Description;
            item.FontSize = from.FontSize;
            item.Orientation = from.Orientation;
        }
    }
}
