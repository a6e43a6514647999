/*
 * Maps EExitMode to and from "off", "on" and "blink". Parsing falls back to Off for any other
 * text, while writing gives null for null or an unlisted value.
 */
namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EExitModeConverter
{
    public static EExitMode GetSignalEnum(string signal)
    {
        return signal switch
        {
            "off" => EExitMode.Off,
            "on" => EExitMode.On,
            "blink" => EExitMode.Blink,
            _ => EExitMode.Off
        };
    }

    public static string GetSignalString(EExitMode? signal)
    {
        return signal switch
        {
            EExitMode.Off => "off",
            EExitMode.On => "on",
            EExitMode.Blink => "blink",
            _ => null
        };
    }
}
