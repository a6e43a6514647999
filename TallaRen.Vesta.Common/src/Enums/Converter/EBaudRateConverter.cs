/*
 * Converts EBaudRate values to and from their decimal text.
 */
namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EBaudRateConverter
{
    /// <summary>
    /// Any unrecognised text, including empty or whitespace-padded input, becomes E1200, so a bad
    /// setting reads as 1200 instead of failing.
    /// </summary>
    public static EBaudRate GetBaudRateEnum(string baudRate)
    {
        return baudRate switch
        {
            "1200" => EBaudRate.E1200,
            "9600" => EBaudRate.E9600,
            "19200" => EBaudRate.E19200,
            "38400" => EBaudRate.E38400,
            "57600" => EBaudRate.E57600,
            "115200" => EBaudRate.E115200,
            _ => EBaudRate.E1200
        };
    }

    /// <summary>
    /// Unlike parsing, an unmapped value throws ArgumentOutOfRangeException.
    /// </summary>
    public static string GetBaudRateString(EBaudRate baudRate)
    {
        return baudRate switch
        {
            EBaudRate.E1200 => "1200",
            EBaudRate.E9600 => "9600",
            EBaudRate.E19200 => "19200",
            EBaudRate.E38400 => "38400",
            EBaudRate.E57600 => "57600",
            EBaudRate.E115200 => "115200",
            _ => throw new ArgumentOutOfRangeException(nameof(baudRate), baudRate, null)
        };
    }
    
}
